// Stand-in for the Unity engine: coroutines and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        readonly List<IEnumerator> stack = new List<IEnumerator>();
        internal bool done;
        object wait;
        int waitFrame;
        double due;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; root = routine; stack.Add(routine); }

        internal void Stop() { done = true; EngineLoop.coroutines.Remove(this); }

        internal bool Ready(bool endOfFrame)
        {
            if (wait is WaitForEndOfFrame || endOfFrame) return wait is WaitForEndOfFrame && endOfFrame;
            switch (wait)
            {
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                case WaitForSeconds _: return Time.now >= due - 1e-6 && Time.frame > waitFrame;
                case CustomYieldInstruction y: return Time.frame > waitFrame && !y.keepWaiting;
                default: return Time.frame > waitFrame;
            }
        }

        // Runs the routine up to its next yield; a yielded IEnumerator runs nested, a CustomYieldInstruction is checked from the next frame on.
        internal void Step()
        {
            while (!done)
            {
                var top = stack[stack.Count - 1];
                object cur;
                try
                {
                    if (!top.MoveNext())
                    {
                        stack.RemoveAt(stack.Count - 1);
                        if (stack.Count == 0) Stop();
                        continue;
                    }
                    cur = top.Current;
                }
                catch (Exception e) { EngineLoop.Report(e); Stop(); return; }
                if (cur is IEnumerator nested && !(cur is CustomYieldInstruction)) { stack.Add(nested); continue; }
                wait = cur;
                waitFrame = Time.frame;
                if (cur is WaitForSeconds w) due = Time.now + w.seconds;
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        object IEnumerator.Current => null;
        bool IEnumerator.MoveNext() => keepWaiting;
        void IEnumerator.Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly double end;
        public WaitForSecondsRealtime(float time) { end = Time.unscaled + time; }
        public override bool keepWaiting => Time.unscaled < end - 1e-6;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        internal float prog;
        /// <summary>
        /// isDone is an internal field in this stub, so game code cannot read it, while Unity
        /// exposes it as a public read-only property.
        /// </summary>
        internal bool isDone;
        public bool allowSceneActivation { get; set; } = true;
        public float progress => prog;
    }
}
