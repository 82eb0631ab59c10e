// Stand-in for the Unity player loop: the host's side of the engine stand-in. The host builds the
// scene, calls Load() (Awake/OnEnable of what is active), then Step() once a frame: Starts,
// FixedUpdate and physics, Update, invokes and coroutines, LateUpdate, animator events and sound
// time, then the end-of-frame destroys. Input for the next frame is set through the methods below.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Engine
    {
        static List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<Object> s_Destroy = new List<Object>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly List<Action> s_Pending = new List<Action>();

        /// <summary>Seconds per frame, unscaled.</summary>
        public static float FrameTime = 0.02f;
        public static bool Loading { get; private set; } = true;
        public static bool QuitRequested { get; internal set; }
        /// <summary>Exceptions thrown by scripts; like Unity, the loop logs them and goes on.</summary>
        public static int ExceptionCount { get; private set; }

        /// <summary>Destroys everything and starts an empty scene with its data kept in dataPath.</summary>
        public static void Reset(string dataPath)
        {
            foreach (var go in s_Objects) go.m_Destroyed = true;
            s_Objects = new List<GameObject>();
            s_Destroy.Clear();
            s_Pending.Clear();
            Loading = true;
            QuitRequested = false;
            ExceptionCount = 0;
            Time.Reset();
            Input.PointerUp();
            Input.EndFrame();
            Input.mousePosition = Vector3.zero;
            Input.pointerOverUI = false;
            Application.persistentDataPath = dataPath;
            System.IO.Directory.CreateDirectory(dataPath);
            PlayerPrefs.Reset();
            AudioListener.volume = 1f;
            AudioListener.pause = false;
            EventSystem.current = null;
        }

        /// <summary>The scene is built: Awake and OnEnable for every active object, in creation order.</summary>
        public static void Load()
        {
            Loading = false;
            foreach (var go in s_Objects.ToArray())
            {
                if (go.activeInHierarchy) Enable(go);
            }
        }

        /// <summary>Keeps an object out of the scene: no messages, not found; Instantiate makes live copies.</summary>
        public static GameObject Prefab(GameObject go)
        {
            go.m_Prefab = true;
            return go;
        }

        public static void Step()
        {
            Time.Advance(FrameTime);
            RunPending();
            foreach (var b in Live<Behaviour>()) Start(b);
            if (Time.timeScale > 0f)
            {
                // FixedUpdate runs once per frame while time runs, whatever FrameTime is; Unity
                // runs it as many times as fixed timesteps fit in the frame, possibly none.
                foreach (var b in Live<Behaviour>()) Update(b, "FixedUpdate");
                foreach (var rb in Live<Rigidbody2D>()) rb.Simulate(Time.deltaTime);
            }
            foreach (var b in Live<Behaviour>()) Update(b, "Update");
            foreach (var mb in Live<MonoBehaviour>(false, false))
            {
                RunInvokes(mb);
                foreach (var co in mb.m_Coroutines.ToArray())
                {
                    if (mb.gameObject.activeInHierarchy) Resume(co);
                }
                mb.m_Coroutines.RemoveAll(c => c.m_Done);
            }
            foreach (var b in Live<Behaviour>()) Update(b, "LateUpdate");
            // Animator events come after LateUpdate here; Unity updates animation after Update and
            // its coroutines but before LateUpdate.
            foreach (var a in Live<Animator>()) a.Tick(Time.deltaTime);
            foreach (var s in Live<AudioSource>(false)) s.Tick(Time.unscaledDeltaTime);
            EndOfFrame();
            Input.EndFrame();
            if (QuitRequested) Quit();
        }

        /// <summary>Runs an action at the start of the next frame, before the Updates (the EventSystem's turn).</summary>
        public static void Next(Action action) { s_Pending.Add(action); }

        /// <summary>Sends an event to the handlers on the object, or on the first parent that has one.</summary>
        public static bool Execute<T>(GameObject go, Action<T> action) where T : IEventSystemHandler
        {
            for (var t = go.transform; t != null; t = t.parent)
            {
                // Disabled handlers count here and get the event too; Unity's ExecuteEvents passes
                // over a behaviour that is not active and enabled.
                var own = t.gameObject.m_Components.FindAll(c => c is T);
                if (own.Count == 0) continue;
                foreach (var h in own) Guard(() => action((T)(object)h));
                return true;
            }
            return false;
        }

        public static void ApplicationPause(bool paused)
        {
            foreach (var mb in Live<MonoBehaviour>(false)) Call(mb, "OnApplicationPause", paused, true);
        }

        public static void Quit()
        {
            foreach (var mb in Live<MonoBehaviour>(false)) Call(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
            QuitRequested = true;
        }

        internal static void Register(GameObject go) { s_Objects.Add(go); }

        /// <summary>Every live object, roots first in creation order, each followed by its children.</summary>
        public static List<GameObject> Objects()
        {
            var list = new List<GameObject>();
            foreach (var go in s_Objects)
            {
                if (go.transform.m_Parent == null && !go.m_Destroyed) Walk(go.transform, list);
            }
            return list;
        }

        static void Walk(Transform t, List<GameObject> list)
        {
            list.Add(t.gameObject);
            foreach (var c in t.m_Children.ToArray()) Walk(c, list);
        }

        static List<T> Live<T>(bool needEnabled = true, bool needActive = true) where T : Component
        {
            var list = new List<T>();
            foreach (var go in Objects())
            {
                if (needActive && !go.activeInHierarchy) continue;
                foreach (var c in go.m_Components)
                {
                    if (c is T t && (!needEnabled || !(c is Behaviour b) || b.enabled)) list.Add(t);
                }
            }
            return list;
        }

        static void Start(Behaviour b)
        {
            if (b.m_Started || !b.m_Awoken || !b.enabled || !b.gameObject.activeInHierarchy) return;
            b.m_Started = true;
            Call(b, "Start");
        }

        static void Update(Behaviour b, string message)
        {
            if (!b.enabled || !b.gameObject.activeInHierarchy || b.m_Destroyed) return;
            Start(b);
            Call(b, message);
        }

        static void RunPending()
        {
            var actions = s_Pending.ToArray();
            s_Pending.Clear();
            foreach (var a in actions) Guard(a);
        }

        static void RunInvokes(MonoBehaviour mb)
        {
            foreach (var inv in mb.m_Invokes.ToArray())
            {
                if (!mb.m_Invokes.Contains(inv) || inv.Due > Time.time) continue;
                if (inv.Rate < 0f) mb.m_Invokes.Remove(inv);
                else inv.Due += Math.Max(inv.Rate, Time.time - inv.Due);
                Call(mb, inv.Method);
            }
        }

        internal static void Resume(Coroutine co)
        {
            while (co.m_Stack.Count > 0)
            {
                switch (co.m_Wait)
                {
                    case WaitForSeconds _ when Time.time < co.m_Until: return;
                    case WWW w when !w.isDone: return;
                    case Coroutine inner when !inner.m_Done: return;
                }
                co.m_Wait = null;
                var top = co.m_Stack.Peek();
                bool more = false;
                Guard(() => more = top.MoveNext());
                if (!more)
                {
                    co.m_Stack.Pop();
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested) { co.m_Stack.Push(nested); continue; }
                co.m_Wait = current;
                if (current is WaitForSeconds ws) co.m_Until = Time.time + ws.m_Seconds;
                if (current == null) return;
            }
            co.m_Done = true;
        }

        /// <summary>Calls a message by name, private ones too; with passArg a one-parameter form is tried first.</summary>
        internal static void Call(Component c, string method, object arg = null, bool passArg = false)
        {
            var m = passArg ? Method(c.GetType(), method, 1) : null;
            object[] args = null;
            if (m != null) args = new[] { arg };
            else m = Method(c.GetType(), method, 0);
            if (m != null) Guard(() => m.Invoke(c, args));
        }

        static MethodInfo Method(Type type, string name, int parameters)
        {
            if (s_Methods.TryGetValue((type, name, parameters), out var found)) return found;
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == parameters) { found = m; break; }
                }
                if (found != null) break;
            }
            s_Methods[(type, name, parameters)] = found;
            return found;
        }

        static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                ExceptionCount++;
                Console.Error.WriteLine("Exception: " + ((e as TargetInvocationException)?.InnerException ?? e));
            }
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                bool has = go.m_Components.Exists(c => req.m_Type.IsInstanceOfType(c));
                if (!has) AddComponent(go, req.m_Type);
            }
            var comp = (Component)Activator.CreateInstance(type, true);
            comp.gameObject = go;
            go.m_Components.Add(comp);
            if (!Loading && go.activeInHierarchy) Awake(comp);
            return comp;
        }

        static void Awake(Component c)
        {
            if (c.m_Awoken) return;
            c.m_Awoken = true;
            if (!(c is Behaviour b)) return;
            Call(b, "Awake");
            if (b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }

        static void Enable(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
            {
                if (!c.m_Awoken) Awake(c);
                else if (c is Behaviour b && b.enabled) Call(b, "OnEnable");
            }
        }

        internal static List<(GameObject, bool)> ActiveStates(GameObject root)
        {
            var list = new List<(GameObject, bool)>();
            var all = new List<GameObject>();
            Walk(root.transform, all);
            foreach (var go in all) list.Add((go, go.activeInHierarchy));
            return list;
        }

        internal static void SetActive(GameObject go, bool value)
        {
            var before = ActiveStates(go);
            go.m_Active = value;
            ActivationChanged(before);
        }

        internal static void ActivationChanged(List<(GameObject, bool)> before)
        {
            if (Loading) return;
            foreach (var (go, was) in before)
            {
                bool now = go.activeInHierarchy;
                if (now == was) continue;
                if (now)
                {
                    if (go.activeInHierarchy) Enable(go);
                    continue;
                }
                foreach (var c in go.m_Components.ToArray())
                {
                    if (c is Behaviour b && b.enabled && c.m_Awoken) Call(b, "OnDisable");
                    if (c is MonoBehaviour mb) mb.m_Coroutines.Clear();
                }
            }
        }

        internal static void Destroy(Object obj)
        {
            if (obj == null || s_Destroy.Contains(obj)) return;
            s_Destroy.Add(obj);
        }

        static void EndOfFrame()
        {
            while (s_Destroy.Count > 0)
            {
                var obj = s_Destroy[0];
                if (!obj.IsDead)
                {
                    if (obj is GameObject go) DestroyNow(go);
                    else if (obj is Component c)
                    {
                        // Only OnDestroy: a destroyed component gets no OnDisable here, while
                        // Unity sends OnDisable first when it was enabled on an active object.
                        if (c.m_Awoken && c is Behaviour) Call(c, "OnDestroy");
                        c.m_Destroyed = true;
                        c.gameObject.m_Components.Remove(c);
                    }
                }
                s_Destroy.RemoveAt(0);
            }
        }

        static void DestroyNow(GameObject root)
        {
            var all = new List<GameObject>();
            Walk(root.transform, all);
            foreach (var go in all)
            {
                bool active = go.activeInHierarchy;
                foreach (var c in go.m_Components.ToArray())
                {
                    if (!(c is Behaviour b) || !c.m_Awoken) continue;
                    if (active && b.enabled) Call(b, "OnDisable");
                    Call(b, "OnDestroy");
                }
            }
            foreach (var go in all) go.m_Destroyed = true;
            if (root.transform.m_Parent != null) root.transform.m_Parent.m_Children.Remove(root.transform);
            s_Objects.RemoveAll(o => o.m_Destroyed);
        }

        /// <summary>
        /// Copies the whole hierarchy with its components; fields that point inside the copied
        /// hierarchy point at the copies. The copy's components then get Awake/OnEnable.
        /// </summary>
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copies = new List<GameObject>();
            var all = new List<GameObject>();
            Walk(source.transform, all);
            foreach (var go in all)
            {
                // MemberwiseClone copies every field, private and unserialized ones too, and
                // leaves lists and other objects shared with the original unless Remap replaces
                // them; Unity's Instantiate copies serialized data, so unserialized fields start
                // fresh in the copy.
                var copy = (GameObject)Copy(go);
                map[go] = copy;
                copies.Add(copy);
                foreach (var c in go.m_Components)
                {
                    var cc = (Component)Copy(c);
                    cc.OnCloned();
                    map[c] = cc;
                }
            }
            foreach (var copy in copies)
            {
                Remap(copy, map);
                foreach (var c in copy.m_Components) Remap(c, map);
            }
            var root = (GameObject)map[source];
            root.m_Prefab = false;
            root.transform.m_Parent = null;
            root.name = source.name + "(Clone)";
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            foreach (var copy in copies) Register(copy);
            if (!Loading && root.activeInHierarchy)
            {
                foreach (var copy in copies)
                {
                    if (copy.activeInHierarchy) Enable(copy);
                }
            }
            return original is GameObject ? root : (Object)map[original];
        }

        static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static object Copy(object o) { return s_MemberwiseClone.Invoke(o, null); }

        static void Remap(object target, Dictionary<object, object> map)
        {
            for (var t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var value = f.GetValue(target);
                    if (value is Object o && map.TryGetValue(o, out var mapped)) f.SetValue(target, mapped);
                    else if (value is Array arr && typeof(Object).IsAssignableFrom(arr.GetType().GetElementType()))
                    {
                        var copy = (Array)arr.Clone();
                        for (int i = 0; i < copy.Length; i++)
                        {
                            var e = copy.GetValue(i);
                            if (e != null && map.TryGetValue(e, out var m)) copy.SetValue(m, i);
                        }
                        f.SetValue(target, copy);
                    }
                    else if (value is IList list && f.FieldType.IsGenericType && typeof(Object).IsAssignableFrom(f.FieldType.GetGenericArguments()[0]))
                    {
                        var copy = (IList)Activator.CreateInstance(f.FieldType);
                        foreach (var e in list) copy.Add(e != null && map.TryGetValue(e, out var m) ? m : e);
                        f.SetValue(target, copy);
                    }
                }
            }
        }
    }
}
