// The start's engine side: brings the world up, builds the scene that SceneManager asks for, runs frames
// and passes on the player's input, one command a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Start
{
    public static class Host
    {
        static GameServer server;
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        // A fresh world: no objects, no singletons; the game server's stand-in on this machine unless the
        // setting GAME_SERVER_URL names one.
        public static void Start()
        {
            // The engine reset runs before the singleton sweep and before the scene builder is
            // hooked up, so every Start begins from the same empty world.
            Engine.Reset();
            // Any type in the game's assembly that has a public static field named Instance of its
            // own type is treated as a singleton and set back to null. Fields of another type, or
            // non-public ones, are left alone.
            foreach (Type t in typeof(GameManager).Assembly.GetTypes())
            {
                FieldInfo instance = t.GetField("Instance", BindingFlags.Static | BindingFlags.Public);
                if (instance != null && instance.FieldType == t) instance.SetValue(null, null);
            }
            // Layouts queued with `place` in an earlier run are dropped, so they cannot reach the
            // next level.
            Scenes.Placements.Clear();
            Facebook.Unity.FacebookStandIn.Reset();
            Store.BillingStore.Reset();
            UnityEngine.Advertisements.AdStandIn.Reset();
            UM_AdManager.Reset();
            // Every scene load now goes through Scenes.Build, which looks up a [Scene] method by
            // name and returns false when none answers to it.
            SceneManager.Builder = Scenes.Build;
            // A local server starts only when GAME_SERVER_URL is unset and none is running yet.
            // Because server is assigned only here, a second Start reuses the first server and its
            // Url.
            if (Environment.GetEnvironmentVariable("GAME_SERVER_URL") == null && server == null)
            {
                // The key comes from a fresh GameConstants, and the data setting comes from
                // GAME_SERVER_DATA, which may be null.
                server = GameServer.Start(0, new GameConstants().secretKey, Environment.GetEnvironmentVariable("GAME_SERVER_DATA"));
                WWW.ServerUrl = server.Url;
            }
        }

        public static void Stop()
        {
            // Stop only reports the count gathered in Engine.Errors; it stops nothing, so the
            // server and the world remain for the next Start.
            if (Engine.Errors.Count > 0) Console.WriteLine("[start] " + Engine.Errors.Count + " error(s) in the game's scripts");
        }

        public static void Frames(int n)
        {
            // The loop stops early once the game asks to quit, and an n of zero or less runs no
            // frame.
            for (int i = 0; i < n && !Engine.QuitRequested; i++) Engine.Step();
        }

        // One command; false once the game has quit.
        public static bool Execute(string line)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are not echoed and return true, even after the
            // game has quit.
            if (line.Length == 0 || line.StartsWith("#")) return true;
            Console.WriteLine("> " + line);
            // A null separator list splits on any whitespace, and RemoveEmptyEntries drops runs of
            // spaces, so w[0] exists once the blank check has passed.
            string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            // A missing word (an IndexOutOfRangeException) or a bad number lands in the general
            // catch as a one-line message, so a script goes on to its next command.
            try
            {
                switch (w[0])
                {
                    // LoadPending runs straight after LoadScene, so the very next command already
                    // sees the new scene's objects.
                    case "scene": SceneManager.LoadScene(w[1]); SceneManager.LoadPending(); break;
                    case "frames": Frames(int.Parse(w[1])); break;
                    case "call": Call(w[1], w.Skip(2).ToArray()); break;
                    case "tap": Tap(w[1]); break;
                    // The text keeps the rest of the line, inner spaces included. The search for
                    // the name starts at index 4, past "type", and the text is whatever follows
                    // the name. For example, "type Box one two" gives Box the text "one two"; with
                    // no text the field is set to "".
                    case "type": TypeText(w[1], w.Length > 2 ? line.Substring(line.IndexOf(w[1], 4) + w[1].Length).Trim() : ""); break;
                    // This and the input commands below run one frame after the input, so the game
                    // reacts before the next command.
                    case "touch": Input.Press(Point(w)); Frames(1); break;
                    case "drag": Input.Move(Point(w)); Frames(1); break;
                    case "release": Input.Release(w.Length > 1 ? int.Parse(w[1]) : 0); Frames(1); break;
                    // The key name is parsed case-insensitively, and the third word must be
                    // exactly "hold" to pass true.
                    case "key": Input.KeyPress((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true), w.Length > 2 && w[2] == "hold"); Frames(1); break;
                    case "keyup": Input.KeyRelease((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); Frames(1); break;
                    // The mouse button index is the fourth word, after X and Y.
                    case "mouse": Input.Press(Point(w), int.Parse(w[3]), false); Frames(1); break;
                    case "hit": Hit(w[1], w[2], w.Length > 3 ? w[3] : "Enter"); break;
                    case "place": Scenes.Placements.Add((w[1], float.Parse(w[2], Inv), float.Parse(w[3], Inv))); break;
                    // When no GameManager exists yet, Instance is null and the resulting exception
                    // ends up as a message from the general catch.
                    case "level": GameManager.Instance.currentLevel = int.Parse(w[1]); break;
                    // The name is the rest of the line after the four letters of "show", so names
                    // with spaces work, for example "show Main Camera".
                    case "show": Console.WriteLine(Show(line.Substring(4).Trim())); break;
                    // The prefs are sorted by key so the output is the same from run to run.
                    case "prefs": foreach (var p in PlayerPrefs.All.OrderBy(p => p.Key)) Console.WriteLine(p.Key + " = " + p.Value); break;
                    default: Console.WriteLine("[start] unknown command: " + w[0]); break;
                }
            }
            catch (TargetInvocationException e)
            {
                // Calls made through MethodInfo.Invoke arrive wrapped. The inner exception is the
                // game's own, so it goes to Engine.Report rather than to the console.
                Engine.Report(e.InnerException);
            }
            catch (Exception e) when (!(e is OutOfMemoryException))
            {
                Console.WriteLine("[start] " + line + ": " + e.Message);
            }
            // This returns false once the game has asked to quit, including when this very command
            // caused the quit.
            return !Engine.QuitRequested;
        }

        static Vector2 Point(string[] w) => new Vector2(float.Parse(w[1], Inv), float.Parse(w[2], Inv));

        // Any object by name, switched on or not; the active one first.
        public static GameObject Find(string name) =>
            Engine.AllObjects.Where(g => g.name == name).OrderBy(g => g.activeInHierarchy ? 0 : 1).FirstOrDefault()
            ?? throw new ArgumentException("no object named " + name);

        // What a UI button does: the public method on the active component of that type.
        public static object Call(string target, params string[] args)
        {
            // The type name is everything before the last dot and the method is everything after
            // it. A target with no dot gives -1, and Substring then throws.
            int dot = target.LastIndexOf('.');
            string typeName = target.Substring(0, dot), method = target.Substring(dot + 1);
            // Only enabled components on active objects count, matched by short type name; when
            // several match, the order of Engine.AllObjects decides.
            MonoBehaviour component = Engine.AllObjects.Where(g => g.activeInHierarchy)
                .SelectMany(g => g.GetComponents<MonoBehaviour>()).FirstOrDefault(c => c.GetType().Name == typeName && c.enabled)
                ?? throw new ArgumentException("no active " + typeName);
            // Overloads are narrowed by argument count first. Fits then prefers the one whose enum
            // parameters each name their argument. When none fits, the first overload with the
            // right count is still taken, and the parse in Argument throws.
            MethodInfo[] candidates = component.GetType().GetMethods().Where(x => x.Name == method && x.GetParameters().Length == args.Length).ToArray();
            MethodInfo m = candidates.FirstOrDefault(x => x.GetParameters().Select((p, i) => Fits(args[i], p.ParameterType)).All(f => f))
                ?? candidates.FirstOrDefault()
                ?? throw new ArgumentException(typeName + " has no method " + method + " taking " + args.Length);
            object[] values = m.GetParameters().Select((p, i) => Argument(args[i], p.ParameterType)).ToArray();
            // Exceptions thrown inside the method come out wrapped in TargetInvocationException,
            // which Execute unwraps.
            object result = m.Invoke(component, values);
            // Calling an IEnumerator method through reflection only creates the iterator, so it is
            // started as a coroutine on the same component to run over the following frames.
            if (result is System.Collections.IEnumerator e) component.StartCoroutine(e);
            return result;
        }

        // Of overloads (PlaySound(SoundTypes), PlaySound(BgSoundTypes), ...) the one whose enum names the argument.
        static bool Fits(string arg, Type type) => !type.IsEnum || Enum.GetNames(type).Contains(arg, StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Anything that is not a string, enum, int, float or bool is read as an object name. The
        /// result is that GameObject, or its component of the parameter type, which may be null
        /// when the object lacks it.
        /// </summary>
        static object Argument(string arg, Type type)
        {
            if (type == typeof(string)) return arg;
            if (type.IsEnum) return Enum.Parse(type, arg, true);
            if (type == typeof(int)) return int.Parse(arg, Inv);
            if (type == typeof(float)) return float.Parse(arg, Inv);
            if (type == typeof(bool)) return bool.Parse(arg);
            GameObject go = Find(arg);
            return type == typeof(GameObject) ? go : (object)go.GetComponent(type);
        }

        // The player types into an InputField: the rest of the line becomes its text.
        public static void TypeText(string name, string text)
        {
            // Find throws for an unknown name; an object found without an InputField throws its
            // own message.
            UnityEngine.UI.InputField field = Find(name).GetComponent<UnityEngine.UI.InputField>() ?? throw new ArgumentException(name + " has no InputField");
            field.text = text;
        }

        public static void Tap(string name)
        {
            GameObject go = Find(name);
            // The pointer is over what is tapped: a handler may raycast from it (the level map's 3D boxes).
            Collider box = go.GetComponent<Collider>();
            // The pointer moves only when the object has a 3D Collider and a main camera exists;
            // the box's world centre is turned into screen coordinates.
            if (box != null && Camera.main != null) Input.PointAt(Camera.main.WorldToScreenPoint(box.bounds.center));
            // The messages go down first and then up-as-button, the order of a mouse click.
            go.SendMessage("OnMouseDown");
            go.SendMessage("OnMouseUpAsButton");
            Frames(1);
        }

        // The physics engine reports that A and B touch.
        public static void Hit(string a, string b, string phase = "Enter")
        {
            // Both objects need a Collider2D; A's is the one that moves into the contact.
            Collider2D ca = Find(a).GetComponent<Collider2D>() ?? throw new ArgumentException(a + " has no collider");
            Collider2D cb = Find(b).GetComponent<Collider2D>() ?? throw new ArgumentException(b + " has no collider");
            Bounds bb = cb.bounds;
            Vector3 pa = ca.transform.position;
            // The point is A's position clamped into B's bounds. For example, A at (3, 0) against
            // B spanning x -1..1 and y -0.5..0.5 gives (1, 0), the nearest point on B's box.
            Vector2 point = new Vector2(Mathf.Clamp(pa.x, bb.min.x, bb.max.x), Mathf.Clamp(pa.y, bb.min.y, bb.max.y));
            Physics2D.ReportContact(ca, cb, point, phase);
            Frames(1);
        }

        public static string Show(string name)
        {
            GameObject go = Find(name);
            // The text comes from the first of UI Text, TextMesh and InputField present. A missing
            // component makes ?. give null, and the lookup moves on to the next.
            string text = go.GetComponent<UnityEngine.UI.Text>()?.text ?? go.GetComponent<TextMesh>()?.text ?? go.GetComponent<UnityEngine.UI.InputField>()?.text;
            AudioSource audio = go.GetComponent<AudioSource>();
            Vector3 p = go.transform.position;
            // The rotation, scale, velocity and what is switched off, where they tell something.
            float z = go.transform.eulerAngles.z, scale = go.transform.localScale.x;
            Rigidbody2D body = go.GetComponent<Rigidbody2D>();
            Renderer look = go.GetComponent<Renderer>();
            Collider2D collider = go.GetComponent<Collider2D>();
            // The rotation is folded into -180..180, so 359.98 becomes -0.02, under 0.05, and
            // prints nothing. Scale reads only x and prints unless it is exactly 1.
            string state = (Mathf.Abs(z > 180 ? z - 360 : z) < 0.05f ? "" : string.Format(Inv, " rotation={0:0.#}", z))
                + (scale == 1 ? "" : string.Format(Inv, " scale={0:0.##}", scale))
                + (body == null ? "" : string.Format(Inv, " velocity=({0:0.##}, {1:0.##})", body.velocity.x, body.velocity.y))
                + (look != null && !look.enabled ? " renderer=off" : "")
                + (collider != null && !collider.enabled ? " collider=off" : "");
            // The output looks like "Tree: active=True position=(0, 1.5, 0)", followed by the
            // optional parts, then text, then audio.
            return string.Format(Inv, "{0}: active={1} position=({2:0.##}, {3:0.##}, {4:0.##}){5}{6}{7}", name, go.activeInHierarchy, p.x, p.y, p.z, state,
                text == null ? "" : " text=\"" + text + "\"",
                audio == null ? "" : " audio: playing=" + audio.isPlaying + " plays=" + audio.PlayCount + " mute=" + audio.mute);
        }
    }
}
