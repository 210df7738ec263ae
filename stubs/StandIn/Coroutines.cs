// The stand-in's coroutine and Invoke schedulers, run by the player loop: yield null, WaitForSeconds (scaled),
// WaitForSecondsRealtime, WaitForEndOfFrame, WaitUntil/WaitWhile, nested IEnumerators and Coroutines;
// Invoke/InvokeRepeating by method name on Time.time, so a time scale of 0 holds them.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace StandIn
{
    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static void Clear() => running.Clear();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
        {
            var co = new Coroutine { owner = owner, routine = routine, method = method };
            co.stack.Push(routine);
            running.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            co.lastFrame = Time.frameCount;
            co.wait = null;
            co.resumeAt = float.NegativeInfinity;
            co.endOfFrame = false;
            while (!co.done)
            {
                if (co.stack.Count == 0)
                {
                    Finish(co);
                    return;
                }
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Engine.LogException(e);
                    Finish(co);
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    continue;
                }
                switch (top.Current)
                {
                    case Coroutine other:
                        co.wait = other;
                        return;
                    case WaitForSeconds w:
                        co.resumeAt = Time.time + w.seconds;
                        co.realtime = false;
                        return;
                    case WaitForEndOfFrame:
                        co.endOfFrame = true;
                        return;
                    case CustomYieldInstruction custom:
                        co.wait = custom;
                        return;
                    case IEnumerator nested:
                        co.stack.Push(nested);
                        continue;
                    // Any other yielded value, WaitForFixedUpdate included, resumes on a later
                    // frame here, whereas Unity resumes after WaitForFixedUpdate at the next
                    // physics step.
                    default:
                        return;
                }
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            running.Remove(co);
        }

        static bool Ready(Coroutine co)
        {
            switch (co.wait)
            {
                case Coroutine other:
                    return other.done;
                case CustomYieldInstruction custom:
                    return !custom.keepWaiting;
            }
            return co.realtime ? Time.unscaledTime >= co.resumeAt : Time.time >= co.resumeAt;
        }

        internal static void Run(bool endOfFrame)
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.done)
                    continue;
                if (!co.owner.IsAlive || co.owner.gameObjectRef == null || !co.owner.gameObjectRef.activeInHierarchy)
                {
                    Finish(co);
                    continue;
                }
                if (co.endOfFrame != endOfFrame)
                    continue;
                if (!endOfFrame && (co.lastFrame == Time.frameCount || !Ready(co)))
                    continue;
                Advance(co);
            }
        }

        internal static void Stop(MonoBehaviour owner, Coroutine co)
        {
            if (co != null && co.owner == owner)
                Finish(co);
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in running.ToArray())
                if (co.owner == (object)owner && co.routine == routine)
                    Finish(co);
        }

        internal static void Stop(MonoBehaviour owner, string method)
        {
            foreach (Coroutine co in running.ToArray())
                if (co.owner == (object)owner && co.method == method)
                    Finish(co);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in running.ToArray())
                if (co.owner == (object)owner)
                    Finish(co);
        }
    }

    internal static class Invokes
    {
        sealed class Entry
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
            public float rate;
            public bool cancelled;
        }

        static readonly List<Entry> entries = new List<Entry>();

        internal static void Clear() => entries.Clear();

        internal static void Add(MonoBehaviour owner, string method, float time, float rate)
            => entries.Add(new Entry { owner = owner, method = method, due = Time.time + Math.Max(0f, time), rate = rate });

        internal static void Cancel(MonoBehaviour owner, string method)
        {
            foreach (Entry e in entries)
                if (e.owner == (object)owner && (method == null || e.method == method))
                    e.cancelled = true;
            entries.RemoveAll(e => e.cancelled);
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
            => entries.Exists(e => !e.cancelled && e.owner == (object)owner && (method == null || e.method == method));

        internal static void Run()
        {
            foreach (Entry e in entries.ToArray())
            {
                if (e.cancelled || !e.owner.IsAlive)
                {
                    entries.Remove(e);
                    continue;
                }
                if (Time.time < e.due)
                    continue;
                if (e.rate > 0f)
                    e.due += e.rate;
                else
                    entries.Remove(e);
                Messages.Call(e.owner, e.method);
            }
        }
    }
}

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float resumeAt;
        internal bool realtime;
        internal bool endOfFrame;
        internal bool done;
        internal int lastFrame;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
            // The end time is fixed here at construction, so setting waitTime later changes
            // nothing, while Unity counts waitTime from the first keepWaiting check.
            until = Time.unscaledTime + time;
        }
        public override bool keepWaiting => Time.unscaledTime < until;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) => this.predicate = predicate;
        public override bool keepWaiting => predicate();
    }
}
