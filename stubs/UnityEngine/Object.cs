// Stand-in for the Unity engine (not Unity): objects, components and the transform hierarchy that the
// game's scripts use, with Unity's destroyed-equals-null rule and Instantiate's cloning of a hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }

    public class Object {
        internal bool destroyed;
        public virtual string name { get; set; }

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) => Host.pendingDestroy.Add(obj);

        public static void DontDestroyOnLoad(Object target) => Host.GameObjectOf(target).transform.root.gameObject.sceneIndex = Host.DontDestroyScene;

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Host.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        public static Object Instantiate(Object original) => Instantiate<Object>(original);

        /// <summary>Clones the whole hierarchy; the clone's fields that pointed inside the original point
        /// at the clone's own objects.</summary>
        public static T Instantiate<T>(T original, Transform parent = null) where T : Object {
            GameObject source = Host.GameObjectOf(original);
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                Host.CopyFields((Component)pair.Key, (Component)pair.Value, map);
            clone.sceneIndex = SceneManager.activeScene;
            if (parent != null) clone.transform.Attach(parent);
            foreach (var c in clone.GetComponentsInChildren<MonoBehaviour>(true)) Host.Awake(c);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map) {
            var go = new GameObject(source.name) { active = source.active };
            Transform from = source.transform, to = go.transform;
            to.localPosition = from.localPosition; to.localRotation = from.localRotation; to.localScale = from.localScale;
            if (from is RectTransform rf && to is RectTransform rt) { rt.sizeDelta = rf.sizeDelta; rt.anchoredPosition = rf.anchoredPosition; }
            map[source] = go; map[from] = to;
            foreach (var c in source.components.Where(c => !(c is Transform)))
                map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (Transform child in from) CloneTree(child.gameObject, map).transform.Attach(to);
            return go;
        }
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        /// <summary>Build index of the scene a root object belongs to.</summary>
        internal int sceneIndex = SceneManager.activeScene;
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject(string name = "New Game Object") {
            this.name = name;
            transform = Attach(new RectTransform());
            Host.objects.Add(this);
        }

        internal T Attach<T>(T c) where T : Component { c.go = this; components.Add(c); return c; }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => active = value;

        public T AddComponent<T>() where T : Component {
            T c = Attach((T)Activator.CreateInstance(typeof(T), true));
            Host.Awake(c);
            return c;
        }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
            if (!includeInactive && !activeInHierarchy) return new T[0];
            return components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>(includeInactive))).ToArray();
        }

        public static GameObject Find(string name) => Host.Live().FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        /// <summary>Calls the method of that name, public or private, on every script of this object.</summary>
        public void SendMessage(string methodName, object value = null) {
            foreach (var b in components.OfType<MonoBehaviour>().ToList()) Host.Call(b, methodName, value);
        }
    }

    public class Component : Object {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName, object value = null) => go.SendMessage(methodName, value);
    }

    public class Behaviour : Component {
        public bool enabled = true;
        internal bool started;
        internal virtual void Tick(float deltaTime) { }
    }

    public class MonoBehaviour : Behaviour {
        public void Invoke(string methodName, float time) => Host.invokes.Add(new Host.Invocation(this, methodName, Time.time + time, -1));
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Host.invokes.Add(new Host.Invocation(this, methodName, Time.time + time, repeatRate));
        public void CancelInvoke(string methodName) => Host.invokes.RemoveAll(i => i.target == this && i.method == methodName);
        public bool IsInvoking(string methodName) => Host.invokes.Any(i => i.target == this && i.method == methodName);
        /// <summary>Runs to the first yield now, then a step a frame after Update.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) {
            var co = new Coroutine(this, routine);
            if (co.Step()) Host.coroutines.Add(co);
            return co;
        }
    }

    public sealed class Coroutine {
        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }
        /// <summary>Moves on unless it waits for an unfinished operation; false once it has ended.</summary>
        internal bool Step() {
            if (owner == null || !owner.gameObject.activeInHierarchy) return false;
            if (routine.Current is AsyncOperation op && !op.isDone) return true;
            return routine.MoveNext();
        }
    }

    public class Transform : Component, IEnumerable {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public Transform root => parentTransform is null ? this : parentTransform.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public Vector3 lossyScale => parentTransform is null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);
        public Quaternion rotation {
            get => parentTransform is null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }
        public Vector3 position {
            get => parentTransform is null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform is null ? value : parentTransform.InverseTransformPoint(value);
        }
        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 up {
            get => rotation * Vector3.up;
            set => rotation = Quaternion.Euler(0, 0, Mathf.Atan2(-value.x, value.y) * Mathf.Rad2Deg);
        }

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p) {
            Vector3 s = lossyScale, q = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(q.x / s.x, q.y / s.y, q.z / s.z);
        }

        /// <summary>Keeps the world position, rotation and scale unless told otherwise.</summary>
        public void SetParent(Transform newParent, bool worldPositionStays = true) {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            if (newParent is null) gameObject.sceneIndex = root.gameObject.sceneIndex;
            Attach(newParent);
            if (!worldPositionStays) return;
            position = pos; rotation = rot;
            Vector3 ps = newParent is null ? Vector3.one : newParent.lossyScale;
            localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
        }

        internal void Attach(Transform newParent) {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }
    }

    public class RectTransform : Transform {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition;
    }
}
