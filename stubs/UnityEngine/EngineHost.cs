// Stand-in for the game engine's player loop: the host's part, not engine API. One call of Frame runs
// a frame: queued scene loads, Start of new behaviours, Update, due Invokes, coroutines, OnGUI and the
// end-of-frame destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal class Pending { public MonoBehaviour target; public string method; public float time, repeat; }
        internal class Routine { public MonoBehaviour owner; public IEnumerator it; public bool endOfFrame; }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Behaviour> pending = new List<Behaviour>();
        internal static List<Pending> invokes = new List<Pending>();
        internal static List<Routine> routines = new List<Routine>();
        internal static List<Object> toDestroy = new List<Object>();
        internal static List<(string, LoadSceneMode)> sceneQueue = new List<(string, LoadSceneMode)>();
        internal static List<string> loadedScenes = new List<string>();
        internal static List<string> clicks = new List<string>();
        internal static bool loading;
        internal static string loadingScene, activeScene = "";

        /// <summary>Runs one frame that took deltaTime seconds.</summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            LoadQueuedScenes();
            foreach (Behaviour b in Live()) if (!b.started) { b.started = true; Call(b, "Start"); }
            foreach (Behaviour b in Live()) if (b.started) Call(b, "Update");
            foreach (Pending p in invokes.Where(i => i.time <= Time.time).ToList())
            {
                if (!invokes.Contains(p)) continue;
                if (p.repeat > 0) p.time += p.repeat; else invokes.Remove(p);
                if (p.target) CallByName(p.target, p.method);
            }
            foreach (Routine r in routines.Where(r => !r.endOfFrame).ToList()) StepCoroutine(r);
            // No LateUpdate or FixedUpdate pass runs in this frame, unlike the engine's loop.
            foreach (Behaviour b in Live()) if (b.started) Call(b, "OnGUI");
            clicks.Clear();
            foreach (Routine r in routines.Where(r => r.endOfFrame).ToList()) StepCoroutine(r);
            foreach (Object o in toDestroy.ToList()) DestroyNow(o);
            toDestroy.Clear();
        }

        /// <summary>Takes a GameObject and its children out of the scene, to serve as a prefab.</summary>
        public static GameObject Prefab(GameObject go)
        {
            foreach (GameObject g in go.Tree()) objects.Remove(g);
            go.prefab = true;
            return go;
        }

        /// <summary>Queues an IMGUI click: GUI.Button with this label returns true in the next OnGUI pass.</summary>
        public static void Click(string label) { clicks.Add(label); }

        static List<Behaviour> Live()
        {
            return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Behaviour>()
                .Where(b => b.awoken && b.enabled).ToList();
        }

        static void LoadQueuedScenes()
        {
            List<(string, LoadSceneMode)> queue = sceneQueue.ToList();
            sceneQueue.Clear();
            foreach ((string name, LoadSceneMode mode) in queue)
            {
                if (mode == LoadSceneMode.Single)
                {
                    foreach (GameObject g in objects.Where(g => !g.Root().dontDestroy).ToList()) DestroyNow(g);
                    loadedScenes.Clear();
                    activeScene = name;
                }
                loadedScenes.Add(name);
                loading = true;
                loadingScene = name;
                try { SceneManager.RaiseLoaded(new Scene { name = name }, mode); }
                finally { loading = false; loadingScene = null; }
                // Behaviours created while the load event ran are woken only after it, so their
                // Awake and OnEnable follow sceneLoaded here, whereas the engine runs them before
                // it.
                List<Behaviour> woken = pending.ToList();
                pending.Clear();
                foreach (Behaviour b in woken) if (b.gameObject.activeInHierarchy) Wake(b);
            }
        }

        internal static void Wake(Behaviour b)
        {
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }

        internal static void Call(Behaviour b, string method)
        {
            MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (m == null) return;
            // A Start or other message that returns IEnumerator is not run as a coroutine: the
            // returned iterator is dropped, so its body never executes, whereas the engine starts
            // it as a coroutine.
            try { m.Invoke(b, null); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException.ToString()); }
        }

        static void CallByName(MonoBehaviour b, string method)
        {
            if (b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                Debug.LogError("Trying to Invoke method: " + b.GetType().Name + "." + method + " couldn't be called.");
            else Call(b, method);
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
        {
            invokes.Add(new Pending { target = target, method = method, time = Time.time + time, repeat = repeat });
        }

        internal static void StepCoroutine(Routine r)
        {
            routines.Remove(r);
            if (!r.owner || !r.owner.gameObject.activeInHierarchy) return;
            try
            {
                if (!r.it.MoveNext()) return;
            }
            catch (Exception e) { Debug.LogError(e.ToString()); return; }
            // Any yielded value but WaitForEndOfFrame resumes on the next frame: a yielded
            // WaitForSeconds or nested IEnumerator is not waited on, unlike the engine.
            r.endOfFrame = r.it.Current is WaitForEndOfFrame;
            routines.Add(r);
        }

        internal static void Destroy(Object o)
        {
            if (o) toDestroy.Add(o);
        }

        static void DestroyNow(Object o)
        {
            if (!o) return;
            if (!(o is Component) && !(o is GameObject)) { o.destroyed = true; return; }
            if (o is Component c && !(o is Transform))
            {
                Retire(c);
                c.gameObject.components.Remove(c);
                return;
            }
            GameObject go = (o as Component)?.gameObject ?? (GameObject)o;
            go.transform.parent?.children.Remove(go.transform);
            foreach (GameObject g in go.Tree().ToList())
            {
                foreach (Component comp in g.components.ToList()) Retire(comp);
                g.destroyed = true;
                objects.Remove(g);
            }
        }

        static void Retire(Component c)
        {
            if (c is Behaviour b && b.awoken)
            {
                if (b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnDisable");
                Call(b, "OnDestroy");
            }
            c.destroyed = true;
            invokes.RemoveAll(i => i.target == c);
        }

        internal static T Clone<T>(T original) where T : Object
        {
            GameObject source = (original as GameObject) ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component).ToList())
            {
                // Only public fields are copied, from the component's type down to Behaviour or
                // Component; private fields marked SerializeField keep their defaults, unlike the
                // engine's Instantiate, which copies them too.
                for (Type t = pair.Key.GetType(); t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                        f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
            }
            foreach (GameObject g in copy.Tree())
                foreach (Behaviour b in g.components.OfType<Behaviour>())
                {
                    if (loading) pending.Add(b);
                    else if (g.activeInHierarchy) Wake(b);
                }
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(source.name) { tag = source.tag, activeSelfField = source.activeSelfField };
            map[source] = g;
            map[source.transform] = g.transform;
            g.transform.SetParent(parent);
            foreach (Component c in source.components.Skip(1))
            {
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = g;
                n.name = g.name;
                if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
                g.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform.children) CloneTree(child.gameObject, g.transform, map);
            return g;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object n) ? n : o;
            if (value is Array a)
            {
                Array copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
    }
}
