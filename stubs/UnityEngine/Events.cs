// Stand-in for UnityEngine.Events: UnityEvent with runtime listeners (AddListener) and persistent ones
// (what the inspector wires: a target object and a method name, copied and re-pointed by Instantiate).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>What an inspector-wired call passes: the event's own arguments, nothing, or a fixed value.</summary>
    public enum PersistentListenerMode { EventDefined, Void, Object, Int, Float, String, Bool }

    /// <summary>An inspector-wired call: a method of a target object, called by name, with its fixed argument.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName = "";
        public PersistentListenerMode mode;
        public Object objectArgument;
        public int intArgument;
        public float floatArgument;
        public string stringArgument = "";
        public bool boolArgument;

        internal object[] Arguments(object[] eventArgs) => mode switch
        {
            PersistentListenerMode.Void => Array.Empty<object>(),
            PersistentListenerMode.Object => new object[] { objectArgument },
            PersistentListenerMode.Int => new object[] { intArgument },
            PersistentListenerMode.Float => new object[] { floatArgument },
            PersistentListenerMode.String => new object[] { stringArgument },
            PersistentListenerMode.Bool => new object[] { boolArgument },
            _ => eventArgs
        };
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        /// <summary>Wires a call as the inspector would; it survives Instantiate, pointed at the copy.</summary>
        public void AddPersistentListener(Object target, string methodName)
            => m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName });

        public void AddPersistentListener(Object target, string methodName, int argument)
            => m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, mode = PersistentListenerMode.Int, intArgument = argument });

        public void AddPersistentListener(Object target, string methodName, float argument)
            => m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, mode = PersistentListenerMode.Float, floatArgument = argument });

        public void AddPersistentListener(Object target, string methodName, string argument)
            => m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, mode = PersistentListenerMode.String, stringArgument = argument });

        public void AddPersistentListener(Object target, string methodName, bool argument)
            => m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, mode = PersistentListenerMode.Bool, boolArgument = argument });

        public void AddPersistentListener(Object target, string methodName, Object argument)
            => m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, mode = PersistentListenerMode.Object, objectArgument = argument });

        public int GetPersistentEventCount() => m_PersistentCalls.Count;

        protected void InvokePersistent(object[] args)
        {
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
                if (call.target)
                    StandIn.Messages.Call(call.target, call.methodName, call.Arguments(args));
        }

        public void RemoveAllListeners() => ClearRuntime();

        protected abstract void ClearRuntime();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => (listeners ??= new List<UnityAction>()).Add(call);

        /// <summary>
        /// List.Remove drops only the first matching entry, so a listener added twice still fires
        /// once after one removal; Unity's RemoveListener drops every registration with that target
        /// and method.
        /// </summary>
        public void RemoveListener(UnityAction call) => listeners?.Remove(call);

        protected override void ClearRuntime() => listeners?.Clear();

        public void Invoke()
        {
            InvokePersistent(Array.Empty<object>());
            foreach (UnityAction a in (listeners ?? new List<UnityAction>()).ToArray())
                a();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => (listeners ??= new List<UnityAction<T0>>()).Add(call);

        /// <summary>
        /// As in the parameterless event, only the first matching registration is removed here,
        /// unlike Unity.
        /// </summary>
        public void RemoveListener(UnityAction<T0> call) => listeners?.Remove(call);

        protected override void ClearRuntime() => listeners?.Clear();

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (UnityAction<T0> a in (listeners ?? new List<UnityAction<T0>>()).ToArray())
                a(arg0);
        }
    }
}
