// Stand-in for UnityEngine.GameObject: components, tags, layers, activation with OnEnable/OnDisable down
// the hierarchy, and the Find/FindWithTag lookups over the loaded scene.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool isAsset;
        internal bool dontDestroyOnLoad;
        string tagName = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, Array.Empty<Type>()) { }

        public GameObject(string name, params Type[] components)
        {
            base.name = name;
            isAsset = Engine.BuildingAsset;
            // Objects made through these public constructors get a RectTransform even outside a
            // canvas, where Unity gives a new GameObject a plain Transform.
            AddTransform(new RectTransform());
            Engine.Register(this);
            foreach (Type type in components)
                if (!typeof(Transform).IsAssignableFrom(type))
                    AddComponent(type);
        }

        internal GameObject(string name, bool asset)
        {
            base.name = name;
            isAsset = asset;
        }

        internal void AddTransform(Transform t)
        {
            t.gameObjectRef = this;
            components.Insert(0, t);
        }

        public override string name
        {
            get => base.name;
            set
            {
                string old = base.name;
                base.name = value;
                if (components.Count > 0)
                    Engine.Renamed(this, old);
            }
        }

        public Transform transform => (Transform)components[0];

        public GameObject gameObject => this;

        public string tag
        {
            get => tagName;
            // Any string is taken as a tag and null becomes Untagged; Unity throws for a tag that
            // is not defined in the project.
            set => tagName = value ?? "Untagged";
        }

        public int layer { get; set; }

        public bool activeSelf => activeSelfFlag;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parentRef)
                    if (!t.gameObjectRef.activeSelfFlag)
                        return false;
                return true;
            }
        }

        public bool isStatic { get; set; }

        /// <summary>
        /// Gives the active scene, not the scene the object belongs to as in Unity, so objects of
        /// an additively loaded scene report the active one.
        /// </summary>
        public Scene scene => Engine.ActiveScene;

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value)
                return;
            bool wasActive = activeInHierarchy;
            activeSelfFlag = value;
            bool isActive = activeInHierarchy;
            if (wasActive != isActive)
                Engine.ActivationChanged(this, isActive);
        }

        public bool CompareTag(string tag) => tagName == tag;

        // ---- Components ----

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
                return transform;
            var component = (Component)Activator.CreateInstance(componentType, true);
            component.gameObjectRef = this;
            Serializer.ApplyDefaults(component);
            components.Add(component);
            Engine.ComponentAdded(component);
            return component;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.isDestroyed && type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in components)
                if (!c.isDestroyed && c.GetType().Name == type)
                    return c;
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>() => components.Where(c => !c.isDestroyed).OfType<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            Collect(transform, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !t.gameObjectRef.activeInHierarchy)
                return;
            found.AddRange(t.gameObjectRef.components.Where(c => !c.isDestroyed).OfType<T>());
            foreach (Transform child in t.children.ToArray())
                Collect(child, includeInactive, found);
        }

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);

        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (Transform t = transform; t != null; t = t.parentRef)
            {
                if (!includeInactive && !t.gameObjectRef.activeInHierarchy)
                    continue;
                T c = t.gameObjectRef.GetComponent<T>();
                if (c != null)
                    return c;
            }
            return default;
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            for (Transform t = transform; t != null; t = t.parentRef)
                if (includeInactive || t.gameObjectRef.activeInHierarchy)
                    found.AddRange(t.gameObjectRef.GetComponents<T>());
            return found.ToArray();
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null);

        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb)
                    Messages.Call(mb, methodName, value == null ? Array.Empty<object>() : new[] { value });
        }

        // ---- Static lookups over the loaded scene ----

        public static GameObject Find(string name) => Engine.Find(name);

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);

        /// <summary>
        /// A tag that is not defined simply finds nothing and gives null here; Unity throws for it.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
            => Engine.SceneObjects().FirstOrDefault(go => go.tagName == tag && go.activeInHierarchy);

        public static GameObject[] FindGameObjectsWithTag(string tag)
            => Engine.SceneObjects().Where(go => go.tagName == tag && go.activeInHierarchy).ToArray();

        /// <summary>
        /// Makes only an empty object named after the type; unlike Unity, no mesh filter, renderer
        /// or collider is added.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type) => new GameObject(type.ToString());
    }

    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
}
