// Engine stand-in: scenes. There are no scene files: loading a scene destroys the old scene's objects
// (but those kept with DontDestroyOnLoad) and runs the host's builder for that name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        bool allow = true;
        public bool isDone { get; internal set; }
        public float progress => isDone ? 1f : 0.9f;
        public bool allowSceneActivation
        {
            get => allow;
            set { allow = value; if (value && !isDone) SceneManagement.SceneManager.Queue(this); }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        // The host's builder: makes the scene's objects for a name; false when there is no such scene.
        public static Func<string, bool> Builder;
        static Scene active;
        static AsyncOperation pending;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string name) => Queue(new AsyncOperation { scene = name });
        public static AsyncOperation LoadSceneAsync(string name)
        {
            var op = new AsyncOperation { scene = name };
            Queue(op);
            return op;
        }

        internal static void Queue(AsyncOperation op)
        {
            if (op.allowSceneActivation && (pending == null || !pending.allowSceneActivation)) pending = op;
            else if (pending == null) pending = op;
        }

        // At the end of a frame: the scene that was asked for (and let through) replaces the old one.
        public static void LoadPending()
        {
            if (pending == null || !pending.allowSceneActivation) return;
            AsyncOperation op = pending;
            pending = null;
            Load(op.scene);
            op.isDone = true;
        }

        public static void Load(string name)
        {
            foreach (GameObject go in Engine.Objects().Where(g => g.transform.parent == null && !g.keepOnLoad).ToList())
                Engine.DestroyNow(go);
            active = new Scene { name = name };
            Debug.Log("[engine] scene " + name);
            bool built = false;
            Engine.Load(() => built = Builder != null && Builder(name));
            if (!built) Debug.LogError("Scene '" + name + "' couldn't be loaded: the start builds no such scene");
        }

        internal static void Reset() { pending = null; active = default; }
    }
}
