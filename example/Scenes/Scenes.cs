// The start's scenes: what each scene file would hold (objects, names, tags, references), built in code.
// A builder is a static method marked [Scene("Name", ...)]. Engine-typed fields that a builder leaves
// empty get blank placeholders (missing art), as the scene would hold them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The attribute may only be placed on methods, and Build looks for it on Scenes' static
    /// methods.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class SceneAttribute : Attribute
    {
        /// <summary>
        /// One builder may answer to several names; Build passes it the name asked for.
        /// </summary>
        public readonly string[] Names;
        public SceneAttribute(params string[] names) { Names = names; }
    }

    public static partial class Scenes
    {
        // `place PREFAB X Y`: what the next level's layout holds.
        public static readonly List<(string prefab, float x, float y)> Placements = new List<(string, float, float)>();

        public static bool Build(string name)
        {
            // All static methods of Scenes, public or not, are scanned, and the first whose
            // attribute lists the name wins; the name match is case-sensitive.
            MethodInfo builder = typeof(Scenes).GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.GetCustomAttribute<SceneAttribute>()?.Names.Contains(name) == true);
            // With no builder the world is left untouched and false is returned.
            if (builder == null) return false;
            // This snapshot limits the Fill pass to objects this build creates, so objects kept
            // from earlier scenes are not filled again.
            var before = new HashSet<GameObject>(Engine.AllObjects);
            // StaticScripts and its children are built only when no StaticScripts singleton
            // exists. Because they are created after the snapshot, they are filled with the scene.
            if (StaticScripts.Instance == null) BuildStaticScripts();
            // A builder with one parameter receives the scene name; the rest get no arguments.
            builder.Invoke(null, builder.GetParameters().Length == 1 ? new object[] { name } : null);
            // ToList is needed because Fill creates placeholder objects while running, which would
            // otherwise change the sequence being read.
            foreach (GameObject go in Engine.AllObjects.Where(g => !before.Contains(g)).ToList())
                foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>()) Fill(mb);
            return true;
        }

        public static GameObject Obj(string name, GameObject parent = null, string tag = null, bool active = true)
        {
            var go = new GameObject(name);
            // With false, the child keeps its local position and does not keep its world one, so
            // it starts at the parent's origin.
            if (parent != null) go.transform.SetParent(parent.transform, false);
            if (tag != null) go.tag = tag;
            if (!active) go.SetActive(false);
            return go;
        }

        public static GameObject Obj(string name, float x, float y, GameObject parent = null, string tag = null)
        {
            GameObject go = Obj(name, parent, tag);
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        /// <summary>
        /// The init runs at once, before Build's Fill pass, so whatever it assigns is never
        /// replaced by a placeholder.
        /// </summary>
        public static T Add<T>(GameObject go, Action<T> init = null) where T : Component
        {
            T c = go.AddComponent<T>();
            init?.Invoke(c);
            return c;
        }

        // A panel: the object and the child that panels animate.
        public static GameObject Panel(string name, GameObject parent, bool active = false)
        {
            // Panels start inactive unless asked otherwise. Both objects get a RectTransform, and
            // the Content child is always child 0, which callers reach with GetChild(0).
            GameObject panel = Obj(name, parent, active: active);
            Add<RectTransform>(panel);
            Add<RectTransform>(Obj(name + "Content", panel));
            return panel;
        }

        public static GameObject Camera(float size = 8f)
        {
            // The MainCamera tag is what Camera.main finds, and Tap relies on it.
            GameObject cam = Obj("Main Camera", tag: "MainCamera");
            // At z -10 the camera sits in front of objects placed at z 0.
            cam.transform.position = new Vector3(0, 0, -10);
            Add<Camera>(cam, c => c.orthographicSize = size);
            return cam;
        }

        // The singletons that every scene holds under StaticScripts, kept from scene to scene.
        static void BuildStaticScripts()
        {
            GameObject root = Obj("StaticScripts");
            Add<StaticScripts>(root);
            Add<GameConstants>(Obj("GameConstants", root));
            Add<LevelParameters>(Obj("LevelParameters", root));
            Add<MarketItems>(Obj("MarketItems", root));
            Add<SoundManager>(Obj("SoundManager", root));
            Add<LanguageLocalization>(Obj("LanguageLocalization", root));
            Add<StanCustomInAppManager>(Obj("StanCustomInAppManager", root));
            Add<CustomAdsManager>(Obj("CustomAdsManager", root));
            Add<FBManager>(Obj("FBManager", root));
            GameObject clouds = Obj("CloudTransaction", root);
            Add<CloudTransaction>(clouds, c =>
            {
                c.leftTopCloud = Cloud("LeftTopCloud", clouds);
                c.leftBottomCloud = Cloud("LeftBottomCloud", clouds);
                c.rightTopCloud = Cloud("RightTopCloud", clouds);
                c.rightBottomCloud = Cloud("RightBottomCloud", clouds);
            });
            GameObject gm = Obj("GameManager", root);
            Add<GameManager>(gm);
            Prefabs(root);
        }

        static GameObject Cloud(string name, GameObject parent)
        {
            GameObject cloud = Obj(name, parent);
            cloud.transform.localScale = new Vector3(4, 4, 1);
            Add<SpriteRenderer>(cloud);
            return cloud;
        }

        // Prefabs: inactive templates under StaticScripts, kept from scene to scene.
        static GameObject prefabRoot;
        /// <summary>
        /// The root is inactive, so templates under it stay inactive in the hierarchy even though
        /// they are created active.
        /// </summary>
        static void Prefabs(GameObject root)
        {
            prefabRoot = Obj("Prefabs", root, active: false);
        }

        public static GameObject Prefab(string name, Action<GameObject> build)
        {
            // A template is built once per name; later calls return the existing one and skip
            // build. BuildStaticScripts must have run first, because prefabRoot is read here.
            Transform existing = prefabRoot.transform.Find(name);
            if (existing != null) return existing.gameObject;
            GameObject p = Obj(name, prefabRoot);
            build(p);
            return p;
        }

        // Blank placeholders for the engine-typed fields left empty; empty arrays and lists as a scene saves them.
        static readonly Assembly EngineAssembly = typeof(GameObject).Assembly;
        static void Fill(MonoBehaviour mb)
        {
            // Components from the engine's own assembly get no placeholders.
            if (mb.GetType().Assembly == EngineAssembly) return;
            GameObject holder = null;
            // The walk goes from the concrete type up to MonoBehaviour with DeclaredOnly, so each
            // field, including private fields of base classes, is seen once.
            for (Type t = mb.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Only fields a scene would save are considered: public or [SerializeField],
                    // not [NonSerialized], and still null.
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsNotSerialized || f.GetValue(mb) != null) continue;
                    // Placeholders are named after the type and field. The holder is made lazily,
                    // at most one per component, and only when a placeholder needs an object.
                    object value = Placeholder(f.FieldType, mb.GetType().Name + "." + f.Name, () => holder ?? (holder = Holder(mb)));
                    // A null result means the field has no placeholder and stays null.
                    if (value != null) f.SetValue(mb, value);
                }
        }

        static GameObject Holder(MonoBehaviour mb)
        {
            // The holder hangs under the component's root object, named after the component's
            // type.
            GameObject holder = Obj("[Placeholders " + mb.GetType().Name + "]", mb.transform.root.gameObject);
            holder.transform.localPosition = Vector3.zero;
            return holder;
        }

        static object Placeholder(Type type, string name, Func<GameObject> holder)
        {
            if (type == typeof(string)) return "";
            if (type == typeof(GameObject)) return Obj(name, holder());
            if (type.IsArray)
            {
                Type e = type.GetElementType();
                // Arrays of engine types other than GameObject and Transform get one placeholder
                // element; all other arrays are empty. For example, a Sprite[] field f on type X
                // gives one Sprite named "X.f[0]", while a GameObject[] gives length 0.
                bool one = e.Assembly == EngineAssembly && e != typeof(GameObject) && e != typeof(Transform);
                Array a = Array.CreateInstance(e, one ? 1 : 0);
                if (one) a.SetValue(Placeholder(e, name + "[0]", holder), 0);
                return a;
            }
            // Any List<T> becomes an empty list, whatever T is.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            // Game types and abstract types get no placeholder.
            if (type.Assembly != EngineAssembly || type.IsAbstract) return null;
            if (typeof(Component).IsAssignableFrom(type))
            {
                // A Transform cannot be added as a component, so the new object's own transform is
                // used.
                if (type == typeof(Transform)) return Obj(name, holder()).transform;
                GameObject go = Obj(name, holder());
                return go.AddComponent(type);
            }
            // Assets with a parameterless constructor are created and named with the field's path.
            if (typeof(UnityEngine.Object).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
            {
                var asset = (UnityEngine.Object)Activator.CreateInstance(type);
                asset.name = name;
                return asset;
            }
            return null;
        }
    }
}
