// Stand-in for the game engine's object model (UnityEngine.Object, GameObject, Component, Transform,
// MonoBehaviour). No engine runs here: EngineHost (in EngineHost.cs) does the host's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        public static void Destroy(Object o) { EngineHost.Destroy(o); }
        public static void DontDestroyOnLoad(Object o) { ((o as Component)?.gameObject ?? (GameObject)o).Root().dontDestroy = true; }

        public static T Instantiate<T>(T original) where T : Object { return EngineHost.Clone(original); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T clone = EngineHost.Clone(original);
            Transform t = (clone as GameObject)?.transform ?? ((Component)(Object)clone).transform;
            t.position = position;
            t.rotation = rotation;
            return clone;
        }

        public static T FindObjectOfType<T>() where T : class { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : class
        {
            return EngineHost.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
        }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public bool CompareTag(string t) { return gameObject.CompareTag(t); }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        internal bool awoken, started;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (awoken && gameObject.activeInHierarchy && !EngineHost.loading)
                    EngineHost.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string method, float time) { EngineHost.AddInvoke(this, method, time, -1); }
        public void InvokeRepeating(string method, float time, float repeatRate) { EngineHost.AddInvoke(this, method, time, repeatRate); }
        public void CancelInvoke() { EngineHost.invokes.RemoveAll(i => i.target == this); }

        public void StartCoroutine(string method)
        {
            MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + method + "' couldn't be started!");
                return;
            }
            EngineHost.StepCoroutine(new EngineHost.Routine { owner = this, it = (IEnumerator)m.Invoke(this, null) });
        }

        public static void print(object message) { Debug.Log(message); }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal bool activeSelfField = true, dontDestroy, prefab;
        internal string scene;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            scene = EngineHost.loadingScene ?? EngineHost.activeScene;
            transform = new Transform { gameObject = this, name = name };
            components.Add(transform);
            EngineHost.objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfField; } }
        public bool activeInHierarchy
        {
            get { return !destroyed && !prefab && activeSelfField && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        internal GameObject Root() { return transform.parent == null ? this : transform.parent.gameObject.Root(); }

        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (Transform c in transform.children.ToList())
                foreach (GameObject g in c.gameObject.Tree())
                    yield return g;
        }

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            List<GameObject> before = Tree().Where(g => g.activeInHierarchy).ToList();
            activeSelfField = value;
            if (EngineHost.loading) return;
            foreach (GameObject g in Tree())
            {
                bool was = before.Contains(g);
                if (was == g.activeInHierarchy) continue;
                foreach (Behaviour b in g.components.OfType<Behaviour>().ToList())
                {
                    if (!was) EngineHost.Wake(b);
                    else if (b.awoken && b.enabled) EngineHost.Call(b, "OnDisable");
                }
            }
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this, name = name };
            components.Add(c);
            if (c is Behaviour b)
            {
                if (EngineHost.loading) EngineHost.pending.Add(b);
                else if (activeInHierarchy) EngineHost.Wake(b);
            }
            return c;
        }

        public bool CompareTag(string t) { return tag == t; }

        public static GameObject Find(string name)
        {
            // Only exact names match; Unity also accepts a path with "/".
            return EngineHost.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
            {
                MethodInfo m = b.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (m == null) continue;
                received = true;
                m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Transform : Component
    {
        /// <summary>
        /// Each transform keeps its own world values with no local space, so children do not follow
        /// when a parent moves, unlike Unity.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal Transform parentField;
        internal List<Transform> children = new List<Transform>();

        public Transform parent { get { return parentField; } set { SetParent(value); } }

        public void SetParent(Transform p) { SetParent(p, true); }
        /// <summary>
        /// worldPositionStays is ignored. Since no local space exists, both overloads leave
        /// positions unchanged.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            parentField?.children.Remove(this);
            parentField = p;
            p?.children.Add(this);
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            rotation = Quaternion.LookRotation(worldPosition - position, worldUp);
        }
    }
}
