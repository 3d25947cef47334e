// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, Transform.
// Destroyed objects compare equal to null, as in Unity; a hierarchy of transforms carries world
// position, rotation and scale through its parents; the lifecycle messages are sent by World.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name;
        public virtual string name { get => _name; set => _name = value; }

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other is null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Gives the bare name in this stub; Unity's Object.ToString puts the type in parentheses
        /// after the name.
        /// </summary>
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => World.Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => World.Clone(original, parent);
        public static void Destroy(Object obj) => World.Destroy(obj, 0);
        public static void Destroy(Object obj, float t) => World.Destroy(obj, t);
        /// <summary>
        /// The allowDestroyingAssets argument is ignored here, so an asset is destroyed like any
        /// other object; Unity refuses to destroy an asset unless that argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) => World.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keptOnLoad = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool keptOnLoad;
        internal bool asset;
        /// <summary>
        /// A plain field in this stub, so any string is taken as a tag; in Unity, setting a tag
        /// that is not defined in the tag manager throws.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            World.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => !asset && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) World.ActiveChanged(this, !was);
        }

        public T GetComponent<T>() => (T)(object)components.FirstOrDefault(c => c is T && !c.destroyed);
        internal Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            if (c is Transform t)
            {
                // As in Unity, a RectTransform takes the place of the plain Transform.
                Transform old = transform;
                t.CopyFrom(old);
                components[0] = t;
                foreach (Transform child in old.children) child.parentT = t;
                if (old.parentT != null) old.parentT.children[old.parentT.children.IndexOf(old)] = t;
                return t;
            }
            components.Add(c);
            World.Added(c);
            return c;
        }

        public static GameObject Find(string name) => World.objects.FirstOrDefault(g => !g.destroyed && g.name == name && g.activeInHierarchy);
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get => go; internal set { go = value; } }
        public Transform transform => go.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public override string name { get => go.name; set => go.name = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public bool CompareTag(string t) => go.tag == t;
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour mb) World.EnabledChanged(mb);
            }
        }
    }

    public enum Space { Self }

    public class Transform : Component
    {
        internal Vector3 localPos;
        internal Quaternion localRot = Quaternion.identity;
        internal Vector3 scale = Vector3.one;
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        internal void CopyFrom(Transform t) { localPos = t.localPos; localRot = t.localRot; scale = t.scale; parentT = t.parentT; children.AddRange(t.children); }

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Vector3 localScale { get => scale; set => scale = value; }
        public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRot = Quaternion.Euler(value); }
        public Quaternion rotation
        {
            get => parentT == null ? localRot : parentT.rotation * localRot;
            set => localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        internal Vector3 lossyScale => parentT == null ? scale : Vector3.Scale(parentT.lossyScale, scale);
        public Vector3 position
        {
            get => parentT == null ? localPos : parentT.TransformPoint(localPos);
            set => localPos = parentT == null ? value : parentT.InverseTransformPoint(value);
        }

        internal Vector3 TransformPoint(Vector3 p)
        {
            Vector3 q = localRot * Vector3.Scale(scale, p) + localPos;
            return parentT == null ? q : parentT.TransformPoint(q);
        }

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = (parentT == null ? p : parentT.InverseTransformPoint(p)) - localPos;
            q = Quaternion.Inverse(localRot) * q;
            return new Vector3(Div(q.x, scale.x), Div(q.y, scale.y), Div(q.z, scale.z));
        }

        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Transform parent { get => parentT; set => SetParent(value, true); }
        internal Transform root => parentT == null ? this : parentT.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentT) return;
            bool was = gameObject.activeInHierarchy;
            Vector3 pos = position, s = lossyScale;
            Quaternion rot = rotation;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                scale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
            }
            if (was != gameObject.activeInHierarchy) World.ActiveChanged(gameObject, !was);
        }

        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);
        public void Rotate(Vector3 eulers, Space relativeTo) => localRot = localRot * Quaternion.Euler(eulers);

        public void Translate(Vector3 translation) => position += rotation * translation;
        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position, Vector3.up);
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// Same as localPosition in this stub, which keeps no anchors or pivot; in Unity,
        /// anchoredPosition3D is measured from the anchor reference point, so it differs from
        /// localPosition for most anchor and pivot settings.
        /// </summary>
        public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }
    }
}
