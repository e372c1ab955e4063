// Stand-in for UnityEngine (Unity engine core): coroutines, yield instructions, AsyncOperation and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        // Scaled time; one instance may be yielded many times.
        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;

        /// <summary>
        /// Not virtual here, unlike Unity's CustomYieldInstruction.Reset, so a subclass cannot
        /// override it.
        /// </summary>
        public void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        /// <summary>
        /// Fixed at construction here, whereas Unity exposes the duration as a settable waitTime
        /// property.
        /// </summary>
        readonly float seconds;
        double until = -1;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }

        // Restarts on each use, so one instance may be reused.
        public override bool keepWaiting
        {
            get
            {
                if (until < 0)
                    until = Time.real + seconds;
                if (Time.real + 1e-6 < until)
                    return true;
                until = -1;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting => predicate();
    }

    // Scene loads and unloads; they complete at the start of a later frame step.
    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Unity's AsyncOperation also raises a completed event when it finishes; this stub has
        /// none, so only isDone and yielding the operation report the end.
        /// </summary>
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
    }

    // Opaque handle of a running coroutine; a stack of enumerators (nested IEnumerators run inside it).
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait
        {
            NextFrame,
            Scaled,
            Fixed,
            EndOfFrame,
            Custom,
            Async,
            Other,
        }

        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal Wait wait;
        internal double due;
        internal int frame;
        internal long fixedStep;
        internal object waitOn;
        internal List<Coroutine> waiters;

        internal Coroutine()
        {
        }
    }

    internal static class Scheduler
    {
        static readonly List<Coroutine> running = new List<Coroutine>();
        static readonly List<(MonoBehaviour target, MethodInfo method, double due, int frame)> invokes =
            new List<(MonoBehaviour, MethodInfo, double, int)>();
        internal static long fixedSteps;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            co.stack.Push(routine);
            owner.coroutines.Add(co);
            running.Add(co);
            Run(co);
            return co;
        }

        internal static void Stop(Coroutine co)
        {
            if (co.done)
                return;
            co.done = true;
            co.owner.coroutines.Remove(co);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var co in owner.coroutines.ToArray())
                Stop(co);
        }

        static void Finish(Coroutine co)
        {
            Stop(co);
            if (co.waiters == null)
                return;
            foreach (var w in co.waiters)
                if (!w.done)
                    Run(w);
        }

        // Advances until the next real wait. A nested IEnumerator is pushed and run at once; when one
        // ends, the one below continues in the same step. An exception ends the coroutine.
        static void Run(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.done)
                    return; // stopped while running (e.g. its object was deactivated)
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        Finish(co);
                        return;
                    }
                    continue;
                }
                var y = top.Current;
                co.frame = Time.frames;
                co.waitOn = y;
                switch (y)
                {
                    case Coroutine other:
                        if (other.done)
                            continue;
                        co.wait = Coroutine.Wait.Other;
                        (other.waiters ??= new List<Coroutine>()).Add(co);
                        return;
                    case CustomYieldInstruction custom:
                        if (!custom.keepWaiting)
                            goto default;
                        co.wait = Coroutine.Wait.Custom;
                        return;
                    case IEnumerator nested:
                        co.stack.Push(nested);
                        continue;
                    case WaitForSeconds w:
                        co.wait = Coroutine.Wait.Scaled;
                        co.due = Time.now + w.seconds;
                        return;
                    case WaitForFixedUpdate _:
                        co.wait = Coroutine.Wait.Fixed;
                        co.fixedStep = fixedSteps;
                        return;
                    case WaitForEndOfFrame _:
                        co.wait = Coroutine.Wait.EndOfFrame;
                        return;
                    case AsyncOperation _:
                        co.wait = Coroutine.Wait.Async;
                        return;
                    default:
                        co.wait = Coroutine.Wait.NextFrame; // null, 0 and anything else
                        return;
                }
            }
        }

        static bool Ready(Coroutine co)
        {
            if (co.frame >= Time.frames)
                return false; // never resumed in the frame it yielded
            switch (co.wait)
            {
                case Coroutine.Wait.NextFrame:
                    return true;
                case Coroutine.Wait.Scaled:
                    return Time.now + 1e-5 >= co.due;
                case Coroutine.Wait.Custom:
                    try
                    {
                        return !((CustomYieldInstruction)co.waitOn).keepWaiting;
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                        Finish(co);
                        return false;
                    }
                case Coroutine.Wait.Async:
                    return ((AsyncOperation)co.waitOn).isDone;
                default:
                    return false;
            }
        }

        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (var co in running.ToArray())
                if (!co.done && ready(co))
                    Run(co);
            running.RemoveAll(c => c.done);
        }

        // After Update: coroutines waiting for a frame, for time, a custom instruction or an AsyncOperation.
        internal static void ResumeFrame() => Resume(co => co.wait != Coroutine.Wait.Other && Ready(co));

        // After each fixed step (FixedUpdate and the physics hook).
        internal static void ResumeFixed()
        {
            fixedSteps++;
            Resume(co => co.wait == Coroutine.Wait.Fixed && co.fixedStep < fixedSteps);
        }

        internal static void ResumeEndOfFrame() => Resume(co => co.wait == Coroutine.Wait.EndOfFrame);

        internal static void Invoke(MonoBehaviour target, string methodName, float time)
        {
            var m = Messages.FindMethod(target.GetType(), methodName, 0);
            if (m == null)
            {
                Debug.LogError($"Trying to Invoke method: {target.GetType().Name}.{methodName} couldn't be called.");
                return;
            }
            invokes.Add((target, m, Time.now + time, Time.frames));
        }

        // Due invokes, in request order; those of destroyed components are dropped.
        internal static void RunInvokes()
        {
            if (invokes.Count == 0)
                return;
            var due = new List<(MonoBehaviour target, MethodInfo method)>();
            invokes.RemoveAll(i =>
            {
                if (i.target.destroyed)
                    return true;
                if (i.frame >= Time.frames || Time.now + 1e-5 < i.due)
                    return false;
                due.Add((i.target, i.method));
                return true;
            });
            foreach (var (target, method) in due)
                if (!target.destroyed)
                    Messages.Call(target, method, null);
        }

        internal static void Reset()
        {
            foreach (var co in running)
                co.done = true;
            running.Clear();
            invokes.Clear();
            fixedSteps = 0;
        }
    }
}
