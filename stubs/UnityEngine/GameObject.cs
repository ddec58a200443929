// Stand-in for the Unity engine: GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool self = true, keep;
        string tg = "Untagged";

        public GameObject(string name) : this(name, typeof(Transform)) { }

        internal GameObject(string name, Type transformType)
        {
            nm = name;
            var t = (Transform)Activator.CreateInstance(transformType, true);
            t.go = this;
            comps.Add(t);
            EngineLoop.objects.Add(this);
        }

        public Transform transform => (Transform)comps[0];
        public GameObject gameObject => this;
        public bool activeSelf => self;
        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws when the tag is not defined in
        /// the project's tag list.
        /// </summary>
        public string tag { get => tg; set => tg = value; }

        internal bool ActiveInHierarchy
        {
            get
            {
                for (var g = this; g != null; g = g.transform.p?.go)
                    if (!g.self || g.dead) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (self == value || dead) return;
            bool was = ActiveInHierarchy;
            self = value;
            bool now = ActiveInHierarchy;
            if (was && !now) EngineLoop.Deactivate(this);
            else if (!was && now) EngineLoop.Activate(this);
        }

        public T GetComponent<T>()
        {
            foreach (var c in comps) if (c is T t) return t;
            return default;
        }

        public T GetComponentInChildren<T>()
        {
            if (!ActiveInHierarchy) return default;
            foreach (var c in comps) if (c is T t) return t;
            foreach (var k in transform.kids)
            {
                var r = k.go.GetComponentInChildren<T>();
                if (r != null) return r;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            Collect(list);
            return list.ToArray();
        }

        void Collect<T>(List<T> list)
        {
            if (!ActiveInHierarchy) return;
            foreach (var c in comps) if (c is T t) list.Add(t);
            foreach (var k in transform.kids) k.go.Collect(list);
        }

        public T AddComponent<T>() where T : Component
        {
            if (typeof(T) == typeof(RectTransform))
            {
                if (!(transform is RectTransform)) new RectTransform().Replace(transform);
                return (T)(Component)transform;
            }
            var c = (T)Activator.CreateInstance(typeof(T), true);
            c.go = this;
            comps.Add(c);
            Serializer.FillNulls(c);
            if (ActiveInHierarchy) EngineLoop.Wake(c);
            return c;
        }

        public static GameObject Find(string name)
        {
            var parts = name.Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return null;
            foreach (var g in EngineLoop.objects)
            {
                if (g.nm != parts[parts.Length - 1] || !g.ActiveInHierarchy) continue;
                var t = g.transform;
                int i = parts.Length - 1;
                while (i > 0 && t.p != null && t.p.go.nm == parts[i - 1]) { t = t.p; i--; }
                if (i == 0 && (!name.StartsWith("/") || t.p == null)) return g;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        /// <summary>
        /// An undefined tag simply finds nothing in this stub, where Unity throws for a tag that is
        /// not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var g in EngineLoop.objects) if (g.tg == tag && g.ActiveInHierarchy) return g;
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (var g in EngineLoop.objects) if (g.tg == tag && g.ActiveInHierarchy) list.Add(g);
            return list.ToArray();
        }
    }
}
