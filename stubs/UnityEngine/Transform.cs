// Stand-in for the Unity engine: Transform and RectTransform, a parent chain of local positions, rotations and scales.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component
    {
        internal Vector3 lp = Vector3.zero, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;
        internal Transform _parent;
        internal List<Transform> children = new List<Transform>();

        public Transform parent { get => _parent; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t._parent != null) t = t._parent; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
        public Vector3 position
        {
            get => _parent == null ? lp : _parent.TransformPoint(lp);
            set => lp = _parent == null ? value : _parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => _parent == null ? lr : _parent.rotation * lr;
            set => lr = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }
        public Vector3 lossyScale => _parent == null ? ls : Vector3.Scale(_parent.lossyScale, ls);
        /// <summary>
        /// Read-only in this stub; Unity's Transform.up also has a setter that turns the transform
        /// so its up axis points along the given vector.
        /// </summary>
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = lp + lr * Vector3.Scale(ls, p);
            return _parent == null ? v : _parent.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (_parent != null) p = _parent.InverseTransformPoint(p);
            return Div(Quaternion.Inverse(lr) * (p - lp), ls);
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        static float Div(float a, float b) => b == 0 ? 0 : a / b;
        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z));

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == _parent) return;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            Attach(p);
            if (worldPositionStays) { position = wp; rotation = wr; ls = p == null ? ws : Div(ws, p.lossyScale); }
            Host.Refresh(gameObject);
        }

        internal void Attach(Transform p)
        {
            if (_parent != null) RemoveRef(_parent.children, this); else RemoveRef(Host.roots, gameObject);
            _parent = p;
            if (p != null) p.children.Add(this); else Host.roots.Add(gameObject);
        }

        // Adding a RectTransform replaces the plain Transform in place.
        internal void TakeOver(Transform old)
        {
            lp = old.lp; lr = old.lr; ls = old.ls;
            _parent = old._parent;
            if (_parent != null) _parent.children[_parent.children.FindIndex(c => ReferenceEquals(c, old))] = this;
            children = old.children;
            foreach (var c in children) c._parent = this;
        }

        // Inactive children included, as Unity's Transform.Find.
        public Transform Find(string n) => Walk(this, n.Split('/'), 0, true);
        internal static Transform Walk(Transform t, string[] parts, int i, bool inactive)
        {
            if (i == parts.Length) return t;
            foreach (var c in t.children)
                if (c.gameObject.objName == parts[i] && (inactive || c.gameObject.activeInHier))
                {
                    var r = Walk(c, parts, i + 1, inactive);
                    if (r != null) return r;
                }
            return null;
        }

        public void DetachChildren() { foreach (var c in children.ToArray()) c.SetParent(null, true); }

        public void Translate(Vector3 translation, Space relativeTo = Space.Self) =>
            position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self) lr = lr * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }
        /// <summary>
        /// worldUp has no default here; Unity also offers LookAt with worldUp defaulting to
        /// Vector3.up, and overloads that take a Transform target.
        /// </summary>
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 0) rotation = Quaternion.LookRotation(d, worldUp);
        }
    }

    // The rect is sizeDelta around the pivot; anchoredPosition is the local x, y (anchors meet at the parent's centre).
    public class RectTransform : Transform
    {
        [field: SerializeField] public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        [field: SerializeField] public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition { get => new Vector2(lp.x, lp.y); set => lp = new Vector3(value.x, value.y, lp.z); }
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }
}
