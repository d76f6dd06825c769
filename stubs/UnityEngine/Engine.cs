// Stand-in for UnityEngine, the game engine (not rebuilt): scene objects, components, coroutines
// and the frame loop that the project's code runs in. EngineLoop.Frame() is the host's call for one
// frame: it advances Time.time, runs Start and Update, the InvokeRepeating calls that are due, and
// steps the coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
    }

    public class YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitFor;
        internal bool done;

        internal bool Waiting()
        {
            if (waitFor is Coroutine c) return !c.done;
            if (waitFor is WWW w) return !w.isDone;
            return false;
        }

        internal void Step()
        {
            while (!done && !Waiting())
            {
                bool more;
                try { more = routine.MoveNext(); }
                catch (Exception e) { Debug.LogError(e.ToString()); more = false; }
                if (!more) { done = true; return; }
                object y = routine.Current;
                waitFor = y is IEnumerator nested ? owner.StartCoroutine(nested) : y;
                if (!(waitFor is Coroutine) && !(waitFor is WWW)) return;
            }
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            all.Add(this);
            transform = (Transform)AddComponent(typeof(Transform));
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        /// <summary>
        /// Only the flag changes here. Unlike Unity, no OnEnable or OnDisable runs and the children
        /// stay live, since the frame loop checks each object's own activeSelf and not its
        /// parents'.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public Component AddComponent(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.gameObject = this;
            components.Add(c);
            EngineLoop.Call(c, "Awake");
            return c;
        }

        public Component AddComponent(string className)
        {
            return AddComponent(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).First(t => t != null));
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }

        /// <summary>
        /// Unlike Unity, the old parent keeps this transform in its child list, and a null parent
        /// throws here instead of detaching.
        /// </summary>
        public void SetParent(Transform p)
        {
            parent = p;
            p.children.Add(this);
        }

        /// <summary>Finds a descendant by a path of child names, "a/b"; null where there is none.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = this, routine = routine };
            EngineLoop.coroutines.Add(c);
            c.Step();
            return c;
        }

        /// <summary>Stops the running coroutine of this same IEnumerator instance, if there is one.</summary>
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in EngineLoop.coroutines.Where(c => c.owner == this && c.routine == routine))
                c.done = true;
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineLoop.invokes.Add(new EngineLoop.Invoke { owner = this, method = methodName, next = Time.time + time, rate = repeatRate });
        }
    }

    /// <summary>The host's part of the engine: one call, one frame.</summary>
    public static class EngineLoop
    {
        public const float Step = 0.02f;
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invoke> invokes = new List<Invoke>();
        internal static event Action beforeFrame;

        internal class Invoke
        {
            public MonoBehaviour owner;
            public string method;
            public float next, rate;
        }

        public static void Frame()
        {
            // Time.time moves by a fixed 0.02 each frame, however long the frame took, where Unity
            // uses the measured frame time.
            Time.time += Step;
            if (beforeFrame != null) beforeFrame();
            List<MonoBehaviour> live = GameObject.all.Where(g => g.activeSelf).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour b in live.Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (MonoBehaviour b in live) Call(b, "Update");
            foreach (Invoke i in invokes.Where(i => i.next <= Time.time).ToList())
            {
                i.next += i.rate;
                Call(i.owner, i.method);
            }
            // A coroutine started during this frame's Start or Update is stepped again here, so it
            // passes its first yield in the same frame, where Unity resumes it in the next one.
            foreach (Coroutine c in coroutines.ToList()) c.Step();
            coroutines.RemoveAll(c => c.done);
        }

        /// <summary>Clears the scene, as a new start of the player would.</summary>
        public static void Reset()
        {
            foreach (Component c in GameObject.all.SelectMany(g => g.components).ToList()) Call(c, "OnDestroy");
            GameObject.all.Clear();
            coroutines.Clear();
            invokes.Clear();
        }

        internal static void Call(object target, string method)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m == null) continue;
                try { m.Invoke(target, null); }
                catch (TargetInvocationException e) { Debug.LogError(e.InnerException.ToString()); }
                return;
            }
        }
    }
}
