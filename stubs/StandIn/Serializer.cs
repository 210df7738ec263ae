// What Unity's serializer does for the stand-in: which fields are serialized (public or [SerializeField],
// of a serializable type), the defaults a scene or prefab object gets ("" strings, created [Serializable]
// classes, empty lists), and Instantiate's copy of a hierarchy with references inside it pointed at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    internal static class Serializer
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        /// <summary>
        /// Nesting of plain classes stops at this depth, both when defaults are filled in and when
        /// values are copied; Unity's serializer allows ten levels.
        /// </summary>
        const int MaxDepth = 7;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        /// <summary>The fields Unity would serialize on an object of this type.</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] fields))
                return fields;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute)))
                        continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField)) && !f.IsDefined(typeof(SerializeReference)))
                        continue;
                    // Compiler-made backing fields are skipped even when marked [field:
                    // SerializeField]. Such auto-properties get no default and are not copied on
                    // Instantiate, whereas Unity serializes them.
                    if (f.Name.Contains('<'))
                        continue;
                    // A [SerializeReference] field of an interface or abstract type fails
                    // IsSerializable and is left out; Unity serializes it by reference.
                    if (IsSerializable(f.FieldType))
                        list.Add(f);
                }
            return fieldCache[type] = list.ToArray();
        }

        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            if (t.IsArray)
                return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return IsSerializable(t.GetGenericArguments()[0]);
            if (t.Namespace != null && t.Namespace.StartsWith("System"))
                return false;
            if (t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t))
                return false;
            return t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && t.Namespace == "UnityEngine");
        }

        static bool IsPlainClass(Type t)
            => t.IsClass && t != typeof(string) && !t.IsArray && !typeof(Object).IsAssignableFrom(t) && !IsList(t) && !typeof(IDictionary).IsAssignableFrom(t);

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        internal static object New(Type t)
        {
            ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }

        // ---- Defaults ----

        internal static void ApplyDefaults(object obj) => ApplyDefaults(obj, 0);

        static void ApplyDefaults(object obj, int depth)
        {
            foreach (FieldInfo f in SerializedFields(obj.GetType()))
            {
                if (f.GetValue(obj) != null)
                    continue;
                Type t = f.FieldType;
                if (t == typeof(string))
                    f.SetValue(obj, "");
                else if (t.IsArray)
                    f.SetValue(obj, Array.CreateInstance(t.GetElementType(), 0));
                else if (IsList(t) || typeof(IDictionary).IsAssignableFrom(t))
                    f.SetValue(obj, New(t));
                else if (IsPlainClass(t) && depth < MaxDepth)
                {
                    object value = New(t);
                    ApplyDefaults(value, depth + 1);
                    f.SetValue(obj, value);
                }
            }
        }

        // ---- Instantiate ----

        internal static GameObject CloneHierarchy(GameObject source, Transform parent, bool worldSpace, (Vector3 position, Quaternion rotation)? placement)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyObjects(source, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component from && from is not Transform)
                    CopyFields(from, pair.Value, map, 0);
            copy.name = source.name + "(Clone)";

            Transform t = copy.transform;
            Transform s = source.transform;
            if (parent != null)
            {
                t.parentRef = parent;
                parent.children.Add(t);
            }
            if (placement is { } p)
            {
                t.position = p.position;
                t.rotation = p.rotation;
            }
            else if (worldSpace && parent != null)
            {
                t.position = s.position;
                t.rotation = s.rotation;
            }

            bool asset = parent != null && parent.gameObjectRef.isAsset;
            if (!asset)
            {
                foreach (GameObject g in Engine.Subtree(copy))
                    g.isAsset = false;
                if (parent == null)
                    Engine.RootAdded(copy);
                Engine.AttachClone(copy);
            }
            return copy;
        }

        static GameObject CopyObjects(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, true)
            {
                activeSelfFlag = source.activeSelfFlag,
                tag = source.tag,
                layer = source.layer
            };
            map[source] = copy;
            foreach (Component c in source.components)
            {
                if (c.isDestroyed)
                    continue;
                if (c is Transform st)
                {
                    var tt = (Transform)Activator.CreateInstance(st.GetType(), true);
                    tt.localPosition = st.localPosition;
                    tt.localRotation = st.localRotation;
                    tt.localScale = st.localScale;
                    if (st is RectTransform sr && tt is RectTransform tr)
                    {
                        tr.sizeDelta = sr.sizeDelta;
                        tr.pivot = sr.pivot;
                        tr.anchorMin = sr.anchorMin;
                        tr.anchorMax = sr.anchorMax;
                    }
                    copy.AddTransform(tt);
                    map[st] = tt;
                    continue;
                }
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObjectRef = copy;
                if (c is Behaviour sb)
                    ((Behaviour)cc).enabled = sb.enabled;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
            {
                if (child.isDestroyed)
                    continue;
                GameObject childCopy = CopyObjects(child.gameObjectRef, map);
                childCopy.transform.parentRef = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string:
                    return value;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum)
                return value;
            if (depth > MaxDepth)
                return null;
            if (value is Array array)
            {
                Array result = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    result.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                return result;
            }
            if (value is IDictionary dict)
            {
                var result = (IDictionary)New(t);
                foreach (DictionaryEntry e in dict)
                    result[CopyValue(e.Key, map, depth + 1)] = CopyValue(e.Value, map, depth + 1);
                return result;
            }
            if (value is IList list && IsList(t))
            {
                var result = (IList)New(t);
                foreach (object item in list)
                    result.Add(CopyValue(item, map, depth + 1));
                return result;
            }
            // A struct is returned as is. An object reference inside a serializable struct
            // therefore still points into the source hierarchy after Instantiate, where Unity
            // points it at the copy.
            if (t.IsValueType)
                return value;
            object copy = New(t);
            CopyFields(value, copy, map, depth + 1);
            return copy;
        }

        internal static ScriptableObject CloneScriptableObject(ScriptableObject source)
        {
            var copy = (ScriptableObject)New(source.GetType());
            CopyFields(source, copy, new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance), 0);
            copy.name = source.name + "(Clone)";
            return copy;
        }
    }
}
