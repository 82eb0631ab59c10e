// Stand-in for the Unity engine's object model: UnityEngine.Object (with Unity's "fake null"),
// GameObject, Component, Behaviour and MonoBehaviour. Only what the scripts call; the frame loop that
// sends the messages is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_Destroyed;
        string m_Name = "";

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        internal virtual bool IsDead { get { return m_Destroyed; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.IsDead; }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) { Engine.Destroy(obj); }

        public static Object Instantiate(Object original) { return Engine.Clone(original, null, null); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Engine.Clone(original, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null, null); }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in Engine.Objects())
            {
                if (!go.activeInHierarchy) continue;
                var c = go.GetComponent<T>();
                if (c != null) return c;
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> m_Components = new List<Component>();
        internal bool m_Active = true;
        internal bool m_Prefab;

        public string tag { get; set; } = "Untagged";
        public Transform transform { get; internal set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            transform.gameObject = this;
            m_Components.Add(transform);
            Engine.Register(this);
            foreach (var t in components)
            {
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
            }
        }

        public bool activeSelf { get { return m_Active; } }

        /// <summary>Prefabs are kept out of the scene: never active in the hierarchy.</summary>
        public bool activeInHierarchy
        {
            get
            {
                if (!m_Active || IsDead) return false;
                var parent = transform.m_Parent;
                return ReferenceEquals(parent, null) ? !m_Prefab : parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            Engine.SetActive(this, value);
        }

        public T GetComponent<T>()
        {
            foreach (var c in m_Components)
            {
                if (c is T t && !c.m_Destroyed) return t;
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type) { return Engine.AddComponent(this, type); }

        /// <summary>This object and its active descendants.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            Collect(this, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> list)
        {
            foreach (var c in go.m_Components)
            {
                if (c is T t) list.Add(t);
            }
            foreach (var child in go.transform.m_Children)
            {
                if (child.gameObject.activeInHierarchy) Collect(child.gameObject, list);
            }
        }

        public void SendMessage(string methodName, object value = null)
        {
            foreach (var c in m_Components.ToArray())
            {
                // A message that no component takes is dropped silently; Unity's SendMessage logs
                // an error for it unless told the receiver is optional.
                if (c is MonoBehaviour) Engine.Call(c, methodName, value, true);
            }
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // An undefined tag simply finds nothing in this stub, unlike Unity, which throws for a
            // tag not defined in its tag list.
            var list = new List<GameObject>();
            foreach (var go in Engine.Objects())
            {
                if (go.tag == tag && go.activeInHierarchy) list.Add(go);
            }
            return list.ToArray();
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            var all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }
    }

    public class Component : Object
    {
        internal bool m_Awoken;
        internal bool m_Started;

        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        internal override bool IsDead { get { return m_Destroyed || gameObject.m_Destroyed; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }

        /// <summary>Resets what a copy made by Instantiate must not share with its original.</summary>
        internal virtual void OnCloned() { m_Awoken = false; m_Started = false; }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (m_Awoken && gameObject.activeInHierarchy && !Engine.Loading)
                {
                    Engine.Call(this, value ? "OnEnable" : "OnDisable");
                }
            }
        }
    }

    public class YieldInstruction { }

    public class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal float m_Until;
        internal bool m_Done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal sealed class Invocation
        {
            public string Method;
            public float Due;
            public float Rate;
        }

        internal List<Invocation> m_Invokes = new List<Invocation>();
        internal List<Coroutine> m_Coroutines = new List<Coroutine>();

        internal override void OnCloned()
        {
            base.OnCloned();
            m_Invokes = new List<Invocation>();
            m_Coroutines = new List<Coroutine>();
        }

        public void Invoke(string methodName, float time)
        {
            m_Invokes.Add(new Invocation { Method = methodName, Due = Time.time + time, Rate = -1f });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            m_Invokes.Add(new Invocation { Method = methodName, Due = Time.time + time, Rate = repeatRate });
        }

        public void CancelInvoke() { m_Invokes.Clear(); }

        public void CancelInvoke(string methodName) { m_Invokes.RemoveAll(i => i.Method == methodName); }

        public bool IsInvoking(string methodName) { return m_Invokes.Exists(i => i.Method == methodName); }

        /// <summary>Runs to the first yield at once, then on the frame loop (scaled time).</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Unity refuses to start a coroutine on an inactive object and logs an error; here it
            // runs to its first yield and then waits until the object is active.
            var co = new Coroutine();
            co.m_Stack.Push(routine);
            m_Coroutines.Add(co);
            Engine.Resume(co);
            return co;
        }
    }
}
