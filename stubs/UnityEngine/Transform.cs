// Stand-in for the Unity engine: Transform, RectTransform, RectTransformUtility.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [SerializeField] internal Vector3 lp;
        [SerializeField] internal Quaternion lr = Quaternion.identity;
        [SerializeField] internal Vector3 ls = new Vector3(1, 1, 1);
        internal Transform p;
        internal readonly List<Transform> kids = new List<Transform>();

        internal Vector3 TransformPoint(Vector3 v)
        {
            var r = lp + Quaternion.Rot(lr, Vector3.Scale(ls, v));
            return p != null ? p.TransformPoint(r) : r;
        }
        internal Vector3 InverseTransformPoint(Vector3 v)
        {
            if (p != null) v = p.InverseTransformPoint(v);
            var d = Quaternion.Rot(Quaternion.Inv(lr), Vector3.Sub(v, lp));
            return new Vector3(Div(d.x, ls.x), Div(d.y, ls.y), Div(d.z, ls.z));
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;
        internal Vector3 lossyScale => p != null ? Vector3.Scale(p.lossyScale, ls) : ls;

        public Vector3 position
        {
            get => p != null ? p.TransformPoint(lp) : lp;
            set => lp = p != null ? p.InverseTransformPoint(value) : value;
        }
        public Quaternion rotation
        {
            get => p != null ? Quaternion.Mul(p.rotation, lr) : lr;
            set => lr = p != null ? Quaternion.Mul(Quaternion.Inv(p.rotation), value) : value;
        }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 forward => Quaternion.Rot(rotation, new Vector3(0, 0, 1));
        public Vector3 up => Quaternion.Rot(rotation, new Vector3(0, 1, 0));
        public Transform parent { get => p; set => SetParent(value); }
        public int childCount => kids.Count;
        public Transform GetChild(int index) => kids[index];

        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                var f = t.kids.Find(k => k.go.nm == part);
                if (f == null) return null;
                t = f;
            }
            return t;
        }

        /// <summary>
        /// SetParent always keeps world position and rotation, like Unity's default, but leaves
        /// local scale unchanged, unlike Unity, which also adjusts local scale to keep the world
        /// scale.
        /// </summary>
        public void SetParent(Transform parent)
        {
            if (ReferenceEquals(parent, p)) return;
            var wp = position;
            var wr = rotation;
            bool was = go.ActiveInHierarchy;
            p?.kids.Remove(this);
            p = parent;
            parent?.kids.Add(this);
            position = wp;
            rotation = wr;
            bool now = go.ActiveInHierarchy;
            if (was && !now) EngineLoop.Deactivate(go);
            else if (!was && now) EngineLoop.Activate(go);
        }

        public void LookAt(Vector3 worldPosition)
        {
            var d = Vector3.Sub(worldPosition, position);
            if (Vector3.Dot(d, d) > 1e-10f) rotation = Quaternion.LookRotation(d);
        }

        public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();
    }

    // Offsets are taken against the parent's rect (or the screen), as with stretched anchors.
    public class RectTransform : Transform
    {
        [SerializeField] Vector2 m_SizeDelta = new Vector2(100, 100);

        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
        [SerializeField] Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMin { get => m_AnchorMin; set => m_AnchorMin = value; } // set by the host, as the scene does
        public Vector2 anchorMax { get => m_AnchorMax; set => m_AnchorMax = value; } // set by the host, as the scene does
        // offsets are the rect's corners measured from its anchors in the parent rect (the screen at the root)
        public Vector2 offsetMin { set => SetRect(Add(Anchor(m_AnchorMin), value), Max); }
        /// <summary>
        /// offsetMin and offsetMax can only be set in this stub, whereas Unity's can also be read.
        /// </summary>
        public Vector2 offsetMax { set => SetRect(Min, Add(Anchor(m_AnchorMax), value)); }

        /// <summary>
        /// Min and Max take the world position as the rect's center and ignore pivot, rotation and
        /// scale, unlike Unity.
        /// </summary>
        internal Vector2 Min => new Vector2(position.x - m_SizeDelta.x / 2, position.y - m_SizeDelta.y / 2);
        internal Vector2 Max => new Vector2(position.x + m_SizeDelta.x / 2, position.y + m_SizeDelta.y / 2);
        Vector2 Anchor(Vector2 a)
        {
            Vector2 min = p is RectTransform r ? r.Min : new Vector2(0, 0), max = p is RectTransform q ? q.Max : new Vector2(Screen.width, Screen.height);
            return new Vector2(min.x + a.x * (max.x - min.x), min.y + a.y * (max.y - min.y));
        }
        static Vector2 Add(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        static Vector2 Sub(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);

        void SetRect(Vector2 min, Vector2 max)
        {
            m_SizeDelta = Sub(max, min);
            position = new Vector3((min.x + max.x) / 2, (min.y + max.y) / 2, position.z);
        }

        internal void Replace(Transform old)
        {
            go = old.go;
            lp = old.lp; lr = old.lr; ls = old.ls; p = old.p;
            if (p != null) p.kids[p.kids.IndexOf(old)] = this;
            foreach (var k in old.kids) { k.p = this; kids.Add(k); }
            old.kids.Clear();
            go.comps[0] = this;
            old.dead = true;
        }
    }

    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            if (!rect) return false;
            Vector2 min = rect.Min, max = rect.Max;
            return screenPoint.x >= min.x && screenPoint.x <= max.x && screenPoint.y >= min.y && screenPoint.y <= max.y;
        }
    }
}
