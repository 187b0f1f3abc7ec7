/*
 * Stand-in for the Unity engine, written from the calls that the project's scripts make (not from
 * the engine's own code): objects, components, the scene's hierarchy and the frame loop that the
 * host drives. No rendering, no physics, no audio.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum HideFlags { None, DontSave = 52 }

    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }
        public HideFlags hideFlags;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => !a || !b ? !a && !b : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        // Takes effect at the end of the frame.
        public static void Destroy(Object o) { if (o) Engine.doomed.Add(o); }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (original is GameObject g) return Engine.Clone(g) as T;
            var c = original as Component;
            int i = c.gameObject.components.IndexOf(c);
            return Engine.Clone(c.gameObject).components[i] as T;
        }

        public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = Engine.Active().SelectMany(g => g.components.Cast<Object>().Prepend(g)).Where(type.IsInstanceOfType).ToArray();
            var array = Array.CreateInstance(type, found.Length);
            Array.Copy(found, array, found.Length);
            return (Object[])array;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf = true;
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<RectTransform>();
            Engine.roots.Add(this);
        }

        // Makes this object an asset, as a prefab is: outside the scene, its scripts never run.
        public GameObject AsPrefab() { Engine.roots.Remove(this); return this; }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default;
            var own = GetComponent<T>();
            if (own != null) return own;
            return transform.children.Select(t => t.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        }

        // This object's own, else the nearest parent's.
        public T GetComponentInParent<T>()
        {
            if (GetComponent<T>() is T own) return own;
            return transform.parent == null ? default : transform.parent.gameObject.GetComponentInParent<T>();
        }

        public static GameObject Find(string name) => string.IsNullOrEmpty(name) ? null : Engine.Active().FirstOrDefault(g => g.name == name);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Active().Where(g => g.tag == tag).ToArray();
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        internal virtual Component CopyTo(GameObject owner)
        {
            var c = (Component)MemberwiseClone();
            c.gameObject = owner;
            if (c is MonoBehaviour m) m.awoken = m.started = false;
            return c;
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 eulerAngles;

        public Transform parent => parentTransform;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Transform Find(string childName) => children.FirstOrDefault(c => c.name == childName);
        public void Rotate(Vector3 angles) => eulerAngles += angles;

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var world = position;
            Detach();
            parentTransform = newParent;
            Attach();
            if (worldPositionStays) position = world;
        }

        public void SetAsLastSibling()
        {
            Detach();
            Attach();
        }

        // The roots of the scene stand as siblings too.
        void Detach()
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            else Engine.roots.Remove(gameObject);
        }

        void Attach()
        {
            if (parentTransform != null) parentTransform.children.Add(this);
            else Engine.roots.Add(gameObject);
        }

        internal override Component CopyTo(GameObject owner)
        {
            var t = (Transform)base.CopyTo(owner);
            t.parentTransform = null;
            t.children = new List<Transform>();
            return t;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal bool done;
        internal int frame;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        // The first step runs at once; the rest in the frame loop.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            Engine.Step(c);
            if (!c.done) Engine.coroutines.Add(c);
            return c;
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return StartCoroutine((IEnumerator)m.Invoke(this, new[] { value }));
        }

        public void StopCoroutine(IEnumerator routine) => Engine.coroutines.ForEach(c => c.done |= c.routine == routine);
        public void StopAllCoroutines() => Engine.coroutines.ForEach(c => c.done |= c.owner == this);
    }

    public class WaitForSeconds
    {
        internal float until;
        public WaitForSeconds(float seconds) { until = Time.time + seconds; }
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime;
    }

    // The frame loop that the engine runs and the host drives, one call a frame.
    public static class Engine
    {
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Object> doomed = new List<Object>();
        static int frameCount;

        // The active objects of the loaded scene, parents before children.
        public static IEnumerable<GameObject> Active()
        {
            IEnumerable<GameObject> Walk(GameObject g) =>
                g.activeSelf ? g.transform.children.ToList().SelectMany(t => Walk(t.gameObject)).Prepend(g) : Enumerable.Empty<GameObject>();
            return roots.ToList().SelectMany(Walk);
        }

        public static void Reset()
        {
            roots.Clear();
            coroutines.Clear();
            doomed.Clear();
            Time.time = 0;
        }

        public static void Frame(float step)
        {
            SceneManager.LoadPending();
            frameCount++;
            Time.deltaTime = step;
            Time.time += step;
            Graphics.blits.Clear();
            var behaviours = Active().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (var b in behaviours.Where(b => !b.awoken))
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            foreach (var b in behaviours.Where(b => b.enabled && !b.started && b))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (var b in behaviours.Where(b => b.enabled && b.started && b && b.gameObject.activeInHierarchy))
                Call(b, "Update");
            foreach (var c in coroutines.ToList())
            {
                if (c.done || !c.owner || !c.owner.gameObject.activeInHierarchy) c.done = true;
                else if (c.frame != frameCount && Ready(c.wait)) Step(c);
            }
            coroutines.RemoveAll(c => c.done);
            foreach (var cam in Active().Select(g => g.GetComponent<Camera>()).Where(c => c != null && c.enabled).ToList())
            {
                var scripts = cam.gameObject.components.OfType<MonoBehaviour>().Where(b => b.enabled).ToList();
                var source = new RenderTexture(Screen.width, Screen.height);
                scripts.ForEach(b => Call(b, "OnPreCull"));
                scripts.ForEach(b => Call(b, "OnRenderImage", source, cam.targetTexture));
                scripts.ForEach(b => Call(b, "OnPostRender"));
            }
            foreach (var o in doomed.ToList()) Kill(o);
            doomed.Clear();
            Input.EndFrame();
        }

        internal static void Step(Coroutine c)
        {
            c.frame = frameCount;
            if (c.routine.MoveNext()) c.wait = c.routine.Current;
            else c.done = true;
        }

        static bool Ready(object wait) => wait switch
        {
            WaitForSeconds w => Time.time >= w.until,
            AsyncOperation op => op.isDone,
            _ => true,
        };

        static void Call(MonoBehaviour b, string method, params object[] args)
        {
            var m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null && m.GetParameters().Length == args.Length) m.Invoke(b, args);
        }

        static void Kill(Object o)
        {
            o.destroyed = true;
            if (o is GameObject g)
            {
                if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
                roots.Remove(g);
                foreach (var c in g.components) c.destroyed = true;
                foreach (var t in g.transform.children.ToList()) Kill(t.gameObject);
            }
            else if (o is Component c) c.gameObject.components.Remove(c);
        }

        internal static GameObject Clone(GameObject source, string suffix = "(Clone)")
        {
            var copy = new GameObject(source.name + suffix) { tag = source.tag, layer = source.layer, activeSelf = source.activeSelf };
            copy.components = source.components.Select(c => c.CopyTo(copy)).ToList();
            copy.transform = (Transform)copy.components[0];
            foreach (var child in source.transform.children)
                Clone(child.gameObject, "").transform.SetParent(copy.transform, false);
            return copy;
        }

        internal static void Unload()
        {
            foreach (var g in roots.ToList()) Kill(g);
            coroutines.Clear();
        }
    }
}
