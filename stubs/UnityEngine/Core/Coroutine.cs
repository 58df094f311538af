// Stand-in for UnityEngine's Coroutine and yield instructions (WaitForSeconds, WaitForSecondsRealtime, WaitForEndOfFrame, WaitForFixedUpdate, AsyncOperation, CustomYieldInstruction).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    // Base of operations a coroutine can wait on (a web request's send); the routine resumes once isDone.
    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get { return true; } }
    }

    // Unity runs it as a nested routine that waits while keepWaiting.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Phase { Frame, Fixed, EndOfFrame }

        internal static readonly List<Coroutine> all = new List<Coroutine>();

        private readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        private readonly List<Coroutine> waiters = new List<Coroutine>();
        internal bool done;
        private Phase phase;
        private int resumeFrame;
        private double resumeAt = double.MinValue;
        private bool realtime;
        private Coroutine waitOn, nested;
        private Func<bool> until;

        private Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

        internal static Coroutine start(MonoBehaviour owner, IEnumerator routine, Coroutine parent)
        {
            var c = new Coroutine(owner, routine);
            all.Add(c);
            c.advance();
            return c;
        }

        private void advance()
        {
            while (!done)
            {
                if (owner.destroyed) { stop(); return; }
                bool more;
                try { more = routine.MoveNext(); }
                catch (Exception e) { done = true; Debug.LogException(e); return; }
                if (done) return;
                if (!more) { finish(); return; }
                if (!waitFor(routine.Current)) return;
            }
        }

        // Sets what the routine waits for; true when it may go on at once (a nested routine already done).
        private bool waitFor(object y)
        {
            phase = Phase.Frame;
            resumeFrame = Time.frameCount + 1;
            resumeAt = double.MinValue;
            until = null;
            waitOn = nested = null;
            switch (y)
            {
                case WaitForSeconds w: realtime = false; resumeAt = World.time + w.seconds; break;
                case WaitForSecondsRealtime w: realtime = true; resumeAt = World.realtime + w.seconds; break;
                case WaitForEndOfFrame _: phase = Phase.EndOfFrame; break;
                case WaitForFixedUpdate _: phase = Phase.Fixed; break;
                case Coroutine c:
                    // Any number of routines may wait on the same Coroutine here; Unity logs an
                    // error when a second coroutine waits on one that already has a waiter.
                    if (!c.done) { waitOn = c; c.waiters.Add(this); }
                    break;
                case IEnumerator e:
                    var child = start(owner, e, this);
                    if (child.done) return true;
                    waitOn = nested = child;
                    child.waiters.Add(this);
                    break;
                case AsyncOperation op: until = () => op.isDone; break;
                // Unity treats a yielded object of any other type like null, a wait of one frame;
                // this stub also polls any object with a public bool isDone property until it
                // turns true.
                case object o when o.GetType().GetProperty("isDone", BindingFlags.Public | BindingFlags.Instance)?.PropertyType == typeof(bool):
                    PropertyInfo p = o.GetType().GetProperty("isDone");
                    until = () => (bool)p.GetValue(o);
                    break;
            }
            return false;
        }

        private bool ready(Phase p)
        {
            if (done || waitOn != null || phase != p) return false;
            if (p == Phase.Frame && Time.frameCount < resumeFrame) return false;
            if ((realtime ? World.realtime : World.time) < resumeAt - 1e-6) return false;
            return until == null || until();
        }

        private void finish()
        {
            done = true;
            foreach (var w in waiters.ToArray())
                if (!w.done && w.waitOn == this) { w.waitOn = w.nested = null; w.advance(); }
        }

        internal void stop()
        {
            done = true;
            nested?.stop();
        }

        internal static void run(Phase p)
        {
            foreach (var c in all.ToArray())
                if (c.ready(p)) c.advance();
            all.RemoveAll(c => c.done);
        }

        internal static void stopAll(MonoBehaviour owner)
        {
            foreach (var c in all.ToArray()) if (c.owner == (object)owner) c.stop();
        }

        internal static void stopRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var c in all.ToArray()) if (c.owner == (object)owner && c.routine == routine) c.stop();
        }
    }
}
