// Stand-in for Unity's MonoBehaviour and coroutines: StartCoroutine by IEnumerator or name, the
// yield instructions (null or a number for the next frame, WaitForSeconds, a nested IEnumerator,
// a Coroutine, an AsyncOperation), StopCoroutine in all three forms, Invoke and InvokeRepeating.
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

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal float resumeAt = -1;
        internal object waitFor;
        internal int steppedFrame = -1;

        internal bool Ready()
        {
            if (waitFor is Coroutine c) return c.done;
            if (waitFor is AsyncOperation a) return a.isDone;
            return Time.time >= resumeAt;
        }

        /// <summary>Runs the coroutine to its next yield; a nested IEnumerator starts at once.</summary>
        internal void Step()
        {
            steppedFrame = Time.frameCount;
            waitFor = null;
            resumeAt = -1;
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { World.LogException(e); Finish(); return; }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) Finish();
                    continue;
                }
                object cur = top.Current;
                if (cur is IEnumerator nested) { stack.Push(nested); continue; }
                if (cur is WaitForSeconds w) resumeAt = Time.time + w.seconds - 1e-5f;
                else if (cur is Coroutine || cur is AsyncOperation) waitFor = cur;
                return;
            }
        }

        internal void Finish()
        {
            done = true;
            owner?.coroutines.Remove(this);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnabled, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = World.FindMethod(GetType(), methodName);
            return StartCoroutine((IEnumerator)m.Invoke(this, null), methodName);
        }

        internal Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            var c = new Coroutine { owner = this, root = routine, methodName = methodName };
            // On an inactive object this stub returns a Coroutine already marked done and logs
            // nothing, unlike Unity, which logs an error that the coroutine couldn't be started
            // because the game object is inactive.
            if (routine == null || !gameObject.activeInHierarchy) { c.done = true; return c; }
            c.stack.Push(routine);
            coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(string methodName) { foreach (var c in coroutines.ToArray()) if (c.methodName == methodName) c.Finish(); }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in coroutines.ToArray()) if (c.root == routine) c.Finish(); }
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.Finish(); }
        public void StopAllCoroutines() { foreach (var c in coroutines.ToArray()) c.Finish(); }

        public void Invoke(string methodName, float time) => World.invokes.Add(new World.Invocation { target = this, method = methodName, at = Time.time + time, rate = -1 });
        /// <summary>
        /// A repeat rate of zero or less gives a single call here, because Frame drops an
        /// invocation whose rate is not positive; Unity rejects such a rate with an exception.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) => World.invokes.Add(new World.Invocation { target = this, method = methodName, at = Time.time + time, rate = repeatRate });
    }
}
