// Stand-in for UnityEngine.Object: engine-side lifetime (a destroyed object equals null and is false),
// Instantiate with hierarchy cloning, timed Destroy, DontDestroyOnLoad and the FindObject(s)OfType lookups.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public class Object
    {
        static int nextId = 1;
        readonly int instanceId = nextId++;
        string objectName = "";

        internal bool isDestroyed;
        internal bool destroyPending;

        public virtual string name
        {
            get => objectName;
            set => objectName = value ?? "";
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() => instanceId;

        internal bool IsAlive => !isDestroyed;

        public override string ToString() => $"{name} ({GetType().Name})";

        public static implicit operator bool(Object o) => o is not null && o.IsAlive;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || !a.IsAlive;
            bool bNull = b is null || !b.IsAlive;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other is null && !IsAlive;

        public override int GetHashCode() => instanceId;

        // ---- Instantiate ----

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null);

        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
            => (T)Clone(original, parent, instantiateInWorldSpace, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Clone(original, null, true, (position, rotation));

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => (T)Clone(original, parent, true, (position, rotation));

        public static Object Instantiate(Object original) => Clone(original, null, false, null);

        public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, false, null);

        static Object Clone(Object original, Transform parent, bool worldSpace, (Vector3 position, Quaternion rotation)? placement)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
                return Serializer.CloneScriptableObject(so);

            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            GameObject copy = Serializer.CloneHierarchy(source, parent, worldSpace, placement);
            if (original is GameObject)
                return copy;
            int index = source.components.IndexOf((Component)original);
            return copy.components[index];
        }

        // ---- Destroy ----

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.isDestroyed)
                return;
            // Here this throws, while Unity only logs this error and leaves the Transform in
            // place.
            if (obj is Transform)
                throw new InvalidOperationException("Can't destroy Transform component of '" + obj.name + "'.");
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj is null || obj.isDestroyed)
                return;
            Engine.DestroyNow(obj);
        }

        /// <summary>
        /// A child object here marks its whole root hierarchy, while Unity keeps only root objects
        /// across loads and warns for a child.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
                go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        // ---- Finding ----

        public static T FindObjectOfType<T>() where T : Object => FindObjectOfType<T>(false);

        public static T FindObjectOfType<T>(bool includeInactive) where T : Object
            => Engine.FindObjects(typeof(T), includeInactive).OfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
            => Engine.FindObjects(typeof(T), includeInactive).OfType<T>().ToArray();

        public static Object FindObjectOfType(Type type) => Engine.FindObjects(type, false).FirstOrDefault();

        /// <summary>The array's element type is the type asked for, as in the engine, so `(T[])FindObjectsOfType(typeof(T))` works.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            Object[] found = Engine.FindObjects(type, false).ToArray();
            var typed = (Object[])Array.CreateInstance(type, found.Length);
            Array.Copy(found, typed, found.Length);
            return typed;
        }

        public static T FindFirstObjectByType<T>() where T : Object => FindObjectOfType<T>();

        public static T FindAnyObjectByType<T>() where T : Object => FindObjectOfType<T>();
    }

    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61
    }
}
