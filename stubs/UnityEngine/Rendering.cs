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
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float depth, fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f;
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
        public Vector3 ViewportToWorldPoint(Vector3 v) => ScreenToWorldPoint(new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z));
        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), transform.forward);
    }

    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Shader shader;
        public Texture mainTexture;
        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { color = source.color; shader = source.shader; }
        public void SetFloat(string name, float value) { }
        public void SetColor(string name, Color value) { }
    }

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
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
        public void ReadPixels(Rect source, int x, int y) { }
        public void Apply() { }
        public byte[] EncodeToPNG() => (byte[])BlankPng.Clone();
        public bool LoadImage(byte[] data) => data != null && data.Length > 0;
    }
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5, DXT1 = 10 }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, name = texture?.name };
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
        public Material sharedMaterial;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
        public Vector2 size = Vector2.one;
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        public float time = 1f;
        public void Clear() { }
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

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public int fontSize;
        public float characterSize = 1;
        public TextAnchor anchor;
    }

    // Particles are not simulated: the system only records that it plays.
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool isStopped => !isPlaying;
        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule(this);
        internal float duration = 1f, startLifetime = 1f, startSize = 1f, rate = 10f;
        internal bool loop, emissionEnabled = true, colorOverLifetimeEnabled;
        internal MinMaxGradient gradient;
        public void Play() { isPlaying = true; }
        public void Play(bool withChildren) => Play();
        public void Stop() { isPlaying = false; }
        public void Stop(bool withChildren) => Stop();
        public void Pause() { isPlaying = false; }
        public void Clear() { }
        public void Emit(int count) { }
        public void Simulate(float t, bool withChildren, bool restart) { }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float duration { get => ps.duration; set => ps.duration = value; }
            public bool loop { get => ps.loop; set => ps.loop = value; }
            public MinMaxCurve startLifetime { get => ps.startLifetime; set => ps.startLifetime = value.constant; }
            public MinMaxGradient startColor { get => ps.gradient; set => ps.gradient = value; }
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
            public MinMaxGradient color { get => ps.gradient; set => ps.gradient = value; }
        }
        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float c) { constant = c; }
            public static implicit operator MinMaxCurve(float c) => new MinMaxCurve(c);
        }
        public struct MinMaxGradient
        {
            public Color color;
            public Gradient gradient;
            public MinMaxGradient(Color c) { color = c; gradient = null; }
            public MinMaxGradient(Gradient g) { color = Color.white; gradient = g; }
            public static implicit operator MinMaxGradient(Color c) => new MinMaxGradient(c);
            public static implicit operator MinMaxGradient(Gradient g) => new MinMaxGradient(g);
        }
    }

    public class Gradient
    {
        public GradientColorKey[] colorKeys = new GradientColorKey[0];
        public GradientAlphaKey[] alphaKeys = new GradientAlphaKey[0];
        public void SetKeys(GradientColorKey[] c, GradientAlphaKey[] a) { colorKeys = c; alphaKeys = a; }
    }
    public struct GradientColorKey { public Color color; public float time; public GradientColorKey(Color c, float t) { color = c; time = t; } }
    public struct GradientAlphaKey { public float alpha, time; public GradientAlphaKey(float a, float t) { alpha = a; time = t; } }

    public struct AnimatorStateInfo
    {
        internal string state;
        internal float stateLength, started;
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
        public void Play(string stateName, int layer, float normalizedTime) => Play(stateName);
        public void SetTrigger(string name) => Play(name);
        public void SetBool(string name, bool value) { }
        public void SetFloat(string name, float value) { }
        public void SetInteger(string name, int value) { }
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
        public bool mute, loop, playOnAwake;
        public float volume = 1f, pitch = 1f;
        public bool isPlaying { get; private set; }
        public int PlayCount { get; private set; }
        public void Play() { isPlaying = true; PlayCount++; }
        public void PlayOneShot(AudioClip c) { PlayCount++; }
        public void PlayOneShot(AudioClip c, float volumeScale) { PlayCount++; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }
}
