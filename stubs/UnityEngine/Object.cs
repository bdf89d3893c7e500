// Stand-in for the Unity engine: Object, GameObject, Component and MonoBehaviour. A destroyed object
// compares equal to null, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private string m_name;
        internal bool m_destroyed;

        public virtual string name { get => m_name; set => m_name = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.m_destroyed, bNull = b is null || b.m_destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other is null && m_destroyed;
        public override int GetHashCode() => base.GetHashCode();

        public static GameObject Instantiate(GameObject original) => Engine.Clone(original);

        /// <summary>A component is copied with its whole GameObject; the copy's component is returned.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            if (original is GameObject go)
                return (T)(Object)Engine.Clone(go);
            var component = (Component)(Object)original;
            GameObject copy = Engine.Clone(component.gameObject);
            return (T)(Object)copy.m_components[component.gameObject.m_components.IndexOf(component)];
        }

        /// <summary>Position and rotation are world values; the copy goes under parent.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            GameObject copy = Engine.Clone(original, parent, false);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Engine.AwakeTree(copy);
            return copy;
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj != null) Engine.s_destroyQueue.Add(obj);
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        /// <summary>The first component of that type on an object active in the hierarchy.</summary>
        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Engine.s_objects)
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.m_components)
                    if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        private bool m_activeSelf = true;
        public string tag = "Untagged";
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.s_objects.Add(this);
        }

        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy => m_activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>Awake runs for behaviours that this makes active for the first time.</summary>
        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            m_activeSelf = value;
            if (value) Engine.AwakeTree(this);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
                if (c is T t && !c.m_destroyed) return t;
            return default;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            Attach(component);
            Engine.AwakeTree(this);
            return component;
        }

        internal void Attach(Component component)
        {
            component.m_gameObject = this;
            m_components.Add(component);
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;
        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject.transform;
        public string tag { get => m_gameObject.tag; set => m_gameObject.tag = value; }
        public override string name { get => m_gameObject.name; set => m_gameObject.name = value; }
        public T GetComponent<T>() => m_gameObject.GetComponent<T>();

        /// <summary>Calls the named method on every behaviour of this GameObject.</summary>
        public void SendMessage(string methodName)
        {
            foreach (Component c in m_gameObject.m_components.ToArray())
                if (c is MonoBehaviour b) Engine.Call(b, methodName);
        }
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken, m_started;

        /// <summary>Runs to the first yield at once.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Engine.Call(this, methodName));
        public Coroutine StartCoroutine(string methodName, object value) =>
            StartCoroutine((IEnumerator)Engine.Call(this, methodName, value));

        /// <summary>Calls the named method after time seconds of scaled time.</summary>
        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal double m_resumeAt;
        internal int m_resumeFrame;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }
}
