// Engine stand-in: the renderer, audio, particles and animation are not rebuilt. These are plain
// components that keep their fields (an Animator's state ends after a fixed length); the camera maps the
// screen to the world as an orthographic camera does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Defaults to true in this stub; a new Unity camera is perspective unless set otherwise.
        /// </summary>
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float depth;
        public int cullingMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = Color.black;
        public Rect rect = new Rect(0, 0, 1, 1);

        // The camera tagged MainCamera that is switched on.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.Objects())
                    if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() is Camera c && c.enabled) return c;
                return null;
            }
        }
        public float pixelWidth => Screen.width * rect.width;
        public float pixelHeight => Screen.height * rect.height;
        public float aspect => pixelWidth / pixelHeight;

        /// <summary>
        /// Always maps as an orthographic camera, even when orthographic is false, where Unity
        /// would use a perspective projection.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float x = (p.x - Screen.width * rect.x) / pixelWidth - 0.5f, y = (p.y - Screen.height * rect.y) / pixelHeight - 0.5f;
            Vector3 offset = new Vector3(x * 2 * orthographicSize * aspect, y * 2 * orthographicSize, p.z);
            return transform.position + transform.rotation * offset;
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 o = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3((o.x / (2 * orthographicSize * aspect) + 0.5f) * pixelWidth + Screen.width * rect.x,
                               (o.y / (2 * orthographicSize) + 0.5f) * pixelHeight + Screen.height * rect.y, o.z);
        }
        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), transform.forward);
    }

    public class Shader : Object { }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        // A 1x1 transparent PNG: what the stand-in renderer writes for a picture.
        internal static readonly byte[] BlankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// The format and mipmap arguments are ignored here; Unity builds the texture in the given
        /// format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
    }
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5, DXT1 = 10 }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);
        /// <summary>
        /// The rect and pivot are ignored, so bounds stay a unit box at the origin, unlike Unity,
        /// which sizes the sprite from them.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, name = texture?.name };
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>
        /// A box centred on the transform with lossyScale as its size; Unity takes renderer bounds
        /// from the drawn mesh or sprite.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Vector2 size = Vector2.one;
    }

    public class LineRenderer : Renderer
    {
        // Not readonly: a copy (Instantiate) keeps the positions, as the engine saves them.
        List<Vector3> points = new List<Vector3> { Vector3.zero, Vector3.zero };
        public float startWidth, endWidth;
        public Color startColor, endColor;
        public bool useWorldSpace = true;
        public int positionCount
        {
            get => points.Count;
            set { while (points.Count < value) points.Add(Vector3.zero); if (points.Count > value) points.RemoveRange(value, points.Count - value); }
        }
        public void SetPosition(int index, Vector3 position) => points[index] = position;
        public Vector3 GetPosition(int index) => points[index];
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    // Particles are not simulated: the system only records that it plays.
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule(this);
        internal float duration = 1f, startLifetime = 1f, startSize = 1f, rate = 10f;
        internal bool emissionEnabled = true, colorOverLifetimeEnabled;
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        /// <summary>
        /// Does nothing here, while Unity advances the particle simulation by the given time.
        /// </summary>
        public void Simulate(float t, bool withChildren, bool restart) { }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float duration { get => ps.duration; set => ps.duration = value; }
            public MinMaxCurve startLifetime { get => ps.startLifetime; set => ps.startLifetime = value.constant; }
            public float startSizeMultiplier { get => ps.startSize; set => ps.startSize = value; }
        }
        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.emissionEnabled; set => ps.emissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => ps.rate; set => ps.rate = value.constant; }
        }
        public struct ColorOverLifetimeModule
        {
            readonly ParticleSystem ps;
            internal ColorOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.colorOverLifetimeEnabled; set => ps.colorOverLifetimeEnabled = value; }
        }
        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float c) { constant = c; }
            public static implicit operator MinMaxCurve(float c) => new MinMaxCurve(c);
        }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        internal float stateLength, started;
        /// <summary>
        /// Only an exact state name matches here; Unity also accepts the name prefixed with its
        /// layer path.
        /// </summary>
        public bool IsName(string name) => state == name;
        public float length => stateLength;
        public float normalizedTime => stateLength <= 0 ? 1 : (Time.time - started) / stateLength;
    }

    // An animation state plays for a fixed length (StateLength), then the Animator is back in its entry state.
    public class Animator : Behaviour
    {
        public static float StateLength = 1f;
        public float speed = 1f;
        public string entryState = "Idle";
        string state;
        float started = -1;
        public void Play(string stateName) { state = stateName; started = Time.time; }
        public void Play(string stateName, int layer) => Play(stateName);
        /// <summary>
        /// Layer and normalizedTime are ignored, so the state always restarts at its beginning,
        /// unlike Unity, which starts it at that point.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) => Play(stateName);
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            bool playing = state != null && Time.time - started < StateLength / Math.Max(speed, 1e-3f);
            return new AnimatorStateInfo { state = playing ? state : entryState, stateLength = StateLength, started = started };
        }
    }

    public class AudioClip : Object
    {
        public float length = 1f;
    }

    // Audio is not played: the source records what it was asked to do.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool isPlaying { get; private set; }
        public int PlayCount { get; private set; }
        public void Play() { isPlaying = true; PlayCount++; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
    }
}
