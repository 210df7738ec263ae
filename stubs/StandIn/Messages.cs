// How the stand-in engine calls a script's messages (Awake, Update, OnTriggerEnter2D, Invoke targets...):
// by name, private ones too, the way Unity finds them; an exception is logged and the loop carries on.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace StandIn
{
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (cache.TryGetValue(key, out MethodInfo found))
                return found;
            MethodInfo fallback = null;
            for (Type t = type; t != null && t != typeof(object) && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                        continue;
                    int count = m.GetParameters().Length;
                    if (count == argCount)
                    {
                        found = m;
                        break;
                    }
                    if (count == 0 && fallback == null)
                        fallback = m;
                }
            found ??= fallback;
            cache[key] = found;
            return found;
        }

        internal static object Call(object target, string name) => Call(target, name, Array.Empty<object>(), false);

        internal static object Call(object target, string name, object[] args, bool returnResult = false)
        {
            MethodInfo m = Find(target.GetType(), name, args.Length);
            if (m == null)
                return null;
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Engine.LogException(e.InnerException ?? e);
                return null;
            }
        }
    }
}
