// Stand-in for Unity's engine (UnityEngine): Object, Component, Behaviour, MonoBehaviour, Coroutine,
// WaitForSeconds, WaitForSecondsRealtime and the SerializeField and Tooltip attributes.
// Plain objects in memory; the frame loop, messages and physics events are driven by Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string m_name;
        internal bool m_destroyed;

        public virtual string name { get => m_name; set => m_name = value; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && m_destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().Name + ")";

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (IsNull(obj)) return;
            Host.s_toDestroy.Add(obj);
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Copy(original, Vector3.zero, Quaternion.identity, false);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Copy(original, position, rotation, true);

        static Object Copy(Object original, Vector3 position, Quaternion rotation, bool place)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject;
            // A Component passed in is memberwise-cloned alone here, without any GameObject. Unity
            // instead clones the component's whole GameObject and returns the matching component
            // on the copy.
            if (go == null)
            {
                // A plain object such as a Mesh: a copy of its fields, arrays copied too.
                var copy = (Object)original.MemberwiseClone();
                foreach (var f in AllFields(original.GetType()))
                    if (f.GetValue(copy) is Array a) f.SetValue(copy, a.Clone());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var clone = go.CloneTree(map);
            foreach (var pair in map)
                if (pair.Value is Component c) Remap((Component)pair.Key, c, map);
            clone.name = go.name + "(Clone)";
            if (place) { clone.transform.position = position; clone.transform.rotation = rotation; }
            clone.Activate();
            return clone;
        }

        internal static IEnumerable<FieldInfo> AllFields(Type t)
        {
            for (; t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        /// <summary>Copies the fields of a component, pointing references into the copied tree at their counterparts.</summary>
        static void Remap(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Transform) return;
            // Every field is copied here, including private and non-serialized ones. Unity's
            // Instantiate carries over only serialized fields and leaves the others at their
            // initial values.
            foreach (var f in AllFields(from.GetType()))
            {
                if (f.DeclaringType == typeof(Component) || f.DeclaringType == typeof(Behaviour) || f.DeclaringType == typeof(MonoBehaviour)) continue;
                f.SetValue(to, CopyValue(f.GetValue(from), map));
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case Array a:
                    var arr = (Array)a.Clone();
                    for (int i = 0; i < arr.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map), i);
                    return arr;
                case IList list when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var l = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in list) l.Add(CopyValue(e, map));
                    return l;
                case IDictionary d when v.GetType().IsGenericType:
                    return Activator.CreateInstance(v.GetType(), d);
                default: return v;
            }
        }

    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string t) { } }

    public class Component : Object
    {
        internal GameObject m_gameObject;
        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public bool CompareTag(string t) => gameObject.tag == t;
        public void SendMessage(string method, object value = null) => gameObject.SendMessage(method, value);
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;
        internal bool m_awoken, m_started;
        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (m_awoken && gameObject.activeInHierarchy) Host.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
        internal void SetEnabledSilently(bool value) { m_enabled = value; }
    }

    public class Coroutine
    {
        internal IEnumerator m_routine;
        internal MonoBehaviour m_owner;
        internal object m_wait;
        internal bool m_done;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // There is no check here that the GameObject is active. Unity refuses to start a
            // coroutine on an inactive object: it logs an error and returns null.
            var c = new Coroutine { m_routine = routine, m_owner = this };
            Host.s_coroutines.Add(c);
            Host.Step(c);
            return c;
        }
        /// <summary>Calls the method by name after that many seconds of game time, unless this is destroyed.</summary>
        public void Invoke(string method, float time) => Host.After(time, false, () => { if (this) Host.Send(this, method); });
    }

    public class WaitForSeconds
    {
        internal float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public class WaitForSecondsRealtime
    {
        internal float m_seconds;
        public WaitForSecondsRealtime(float seconds) { m_seconds = seconds; }
    }
}
