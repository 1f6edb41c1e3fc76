// Stand-in for Unity's engine (UnityEngine): GameObject, with its components, tag, layer and active state.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        bool m_activeSelf = true;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Host.s_objects.Add(this);
        }

        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy => m_activeSelf && !m_destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            bool was = activeInHierarchy;
            m_activeSelf = value;
            if (was && !value) Deactivated();
            else if (!was && activeInHierarchy) Activate();
        }

        /// <summary>Awake (once) and OnEnable for each behaviour of this active tree, as on activation.</summary>
        internal void Activate()
        {
            if (!activeInHierarchy) return;
            foreach (var b in m_components.OfType<Behaviour>().ToList())
                Host.Wake(b);
            foreach (Transform child in transform.Children())
                child.gameObject.Activate();
        }

        void Deactivated()
        {
            foreach (var b in m_components.OfType<Behaviour>().ToList())
                if (b.m_awoken && b.enabled) Host.Send(b, "OnDisable");
            Host.s_coroutines.RemoveAll(c => c.m_owner != null && c.m_owner.gameObject == this);
            foreach (Transform child in transform.Children())
                if (child.gameObject.m_activeSelf) child.gameObject.Deactivated();
        }

        internal void Attach(Component c)
        {
            c.m_gameObject = this;
            m_components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is Behaviour b && activeInHierarchy) Host.Wake(b);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => m_components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.m_destroyed);
        public T[] GetComponents<T>() => m_components.Where(c => c is T && !c.m_destroyed).Cast<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform.Children()) Collect(child.gameObject, includeInactive, found);
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent<T>() is T c && c != null) return c;
            return default;
        }

        /// <summary>Calls the method of that name on every behaviour of this object; a receiver with one parameter gets the value.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var c in m_components.ToList())
                if (c is MonoBehaviour b && !b.m_destroyed) Host.Send(b, methodName, value);
        }

        /// <summary>The active object of that name, or of that "A/B/C" path from a root.</summary>
        public static GameObject Find(string name)
        {
            var parts = name.Split('/');
            foreach (var go in Host.s_objects.ToList())
            {
                if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
                var t = go.transform;
                int i = parts.Length - 1;
                while (i > 0 && t.parent != null && t.parent.name == parts[i - 1]) { t = t.parent; i--; }
                if (i == 0) return go;
            }
            return null;
        }

        /// <summary>A copy of this tree, inactive roots not woken; map gets each original's counterpart.</summary>
        internal GameObject CloneTree(Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name) { tag = tag, layer = layer, m_activeSelf = m_activeSelf };
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            foreach (var c in m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)cc).SetEnabledSilently(b.enabled);
                copy.Attach(cc);
                map[c] = cc;
            }
            foreach (Transform child in transform.Children())
                child.gameObject.CloneTree(map).transform.SetParent(copy.transform, false);
            return copy;
        }
    }
}
