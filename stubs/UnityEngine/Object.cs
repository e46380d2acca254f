/*
 * Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour and
 * MonoBehaviour, with the one scene every live object belongs to. Unity is not on this machine;
 * this holds only what the game's scripts and the host's part call.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        string m_name;
        internal bool m_destroyed;
        internal bool m_keep;

        public virtual string name { get { return m_name; } set { m_name = value; } }

        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object && this == (Object)o; }
        public override int GetHashCode() { return base.GetHashCode(); }
        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }

        /// <summary>
        /// Takes effect at once, OnDestroy included, where Unity waits until the end of the frame;
        /// a Transform is removed like any other component, where Unity refuses to destroy it.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (o is GameObject) ((GameObject)o).DestroyTree();
            else if (o is Component) ((Component)o).gameObject.RemoveComponent((Component)o);
            else if (!IsNull(o)) o.m_destroyed = true;
        }

        public static void DontDestroyOnLoad(Object o)
        {
            Transform t = o is GameObject ? ((GameObject)o).transform : ((Component)o).transform;
            while (t.parent != null) t = t.parent;
            t.gameObject.m_keep = true;
        }

        /// A copy of a loaded resource (or of a scene object), with its components and children,
        /// put in the scene.
        public static Object Instantiate(Object original)
        {
            // Only a GameObject can be copied here; Unity also takes a component, copying its
            // object and returning the copy's component.
            return ((GameObject)original).Copy(null);
        }

        internal Object Clone() { return (Object)MemberwiseClone(); }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> s_scene = new List<GameObject>();
        internal readonly List<Component> m_components = new List<Component>();
        bool m_active = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string p_name) : this(p_name, true) { }
        public GameObject(string p_name, params Type[] p_components) : this(p_name, true)
        {
            foreach (Type t in p_components) AddComponent(t);
        }
        internal GameObject(string p_name, bool p_inScene)
        {
            name = p_name;
            Attach(new Transform());
            if (p_inScene) s_scene.Add(this);
        }

        public Transform transform { get { return (Transform)m_components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool active { get { return m_active; } set { m_active = value; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }

        public static GameObject Find(string p_name)
        {
            // Only the object's own flag is checked and the name must match whole; Unity also
            // skips objects under an inactive parent and reads a name with slashes as a path.
            foreach (GameObject go in s_scene)
                if (go.name == p_name && go.m_active) return go;
            return null;
        }

        public void SetActiveRecursively(bool p_state)
        {
            m_active = p_state;
            foreach (Transform child in transform) child.gameObject.SetActiveRecursively(p_state);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type p_type)
        {
            Component c = (Component)Activator.CreateInstance(p_type, true);
            Attach(c);
            c.SendMessage("Awake");
            return c;
        }

        void Attach(Component c)
        {
            c.m_gameObject = this;
            m_components.Add(c);
        }

        internal void RemoveComponent(Component c)
        {
            if (c.m_destroyed) return;
            c.SendMessage("OnDestroy");
            c.m_destroyed = true;
            m_components.Remove(c);
        }

        internal void DestroyTree()
        {
            if (m_destroyed) return;
            foreach (Transform child in transform) child.gameObject.DestroyTree();
            foreach (Component c in m_components.ToArray()) c.SendMessage("OnDestroy");
            foreach (Component c in m_components) c.m_destroyed = true;
            m_destroyed = true;
            transform.parent = null;
            s_scene.Remove(this);
        }

        internal GameObject Copy(Transform p_parent)
        {
            GameObject go = new GameObject(p_parent == null ? name + "(Clone)" : name);
            go.m_active = m_active;
            go.transform.parent = p_parent;
            go.transform.CopyLocal(transform);
            foreach (Component c in m_components.GetRange(1, m_components.Count - 1))
            {
                // A field-for-field copy, so references to objects in the copied tree still point
                // at the originals, where Unity points them at the copies; Awake is sent even to
                // inactive copies, which Unity does not wake.
                Component copy = (Component)c.Clone();
                go.Attach(copy);
                copy.m_started = false;
                copy.SendMessage("Awake");
            }
            foreach (Transform child in transform) child.gameObject.Copy(go.transform);
            return go;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in m_components)
                if (c is T) return (T)c;
            return null;
        }

        public T[] GetComponents<T>() where T : Component
        {
            List<T> found = new List<T>();
            foreach (Component c in m_components)
                if (c is T) found.Add((T)c);
            return found.ToArray();
        }

        /// This object first, then its children depth first; inactive objects are left out.
        public T[] GetComponentsInChildren<T>() where T : Component
        {
            List<T> found = new List<T>();
            CollectInChildren(found);
            return found.ToArray();
        }

        void CollectInChildren<T>(List<T> p_found) where T : Component
        {
            // Children of an inactive object are still searched, where Unity leaves out the whole
            // inactive branch.
            if (m_active) p_found.AddRange(GetComponents<T>());
            foreach (Transform child in transform) child.gameObject.CollectInChildren(p_found);
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            T[] found = GetComponentsInChildren<T>();
            return found.Length > 0 ? found[0] : null;
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal bool m_started;

        public GameObject gameObject { get { return m_gameObject; } }
        public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }
        public Transform transform { get { return m_gameObject.transform; } }
        public Renderer renderer { get { return m_gameObject.renderer; } }
        public Animation animation { get { return m_gameObject.animation; } }
        public Camera camera { get { return m_gameObject.camera; } }
        public bool active { get { return m_gameObject.active; } set { m_gameObject.active = value; } }

        public T GetComponent<T>() where T : Component { return m_gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() where T : Component { return m_gameObject.GetComponents<T>(); }
        public T[] GetComponentsInChildren<T>() where T : Component { return m_gameObject.GetComponentsInChildren<T>(); }
        public T GetComponentInChildren<T>() where T : Component { return m_gameObject.GetComponentInChildren<T>(); }

        /// Calls the named message if the runtime type or one of its bases declares it, private
        /// ones too; a method with one parameter gets p_arg. Exceptions reach the caller as thrown.
        internal void SendMessage(string p_name, object p_arg = null)
        {
            if (!(this is MonoBehaviour)) return;
            for (Type t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(p_name, BindingFlags.Instance | BindingFlags.Public |
                    BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (m == null) continue;
                object[] args = m.GetParameters().Length == 1 ? new object[] { p_arg } : null;
                try { m.Invoke(this, args); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
                return;
            }
        }
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour { }
}
