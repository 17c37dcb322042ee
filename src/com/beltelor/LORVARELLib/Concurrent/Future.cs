using System;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using DG.Tweening;

namespace com.beltelor.LORVARELLib.Concurrent {
    /// <summary>
    /// A value that arrives later, once. onComplete callbacks run when it arrives, or at once if it
    /// already has.
    /// </summary>
    public sealed class Future<A> {
        Option<A> result;
        /// <summary>Null once complete, and for a future that never completes.</summary>
        List<Act<A>> listeners;

        Future(Option<A> result, List<Act<A>> listeners) {
            this.result = result;
            this.listeners = listeners;
        }

        /// <summary>Runs body at once with the promise that completes the returned future.</summary>
        public static Future<A> async(Act<Promise<A>> body) {
            var future = new Future<A>(default, new List<Act<A>>());
            body(new Promise<A>(future));
            return future;
        }

        public static Future<A> successful(A a) => new Future<A>(a.some(), null);
        public static Future<A> unfulfilled => new Future<A>(default, null);

        public void onComplete(Act<A> f) {
            if (result.isSome) f(result.__unsafeGetValue);
            else listeners?.Add(f);
        }

        internal void complete(A a) {
            if (listeners == null) throw new InvalidOperationException($"{this} cannot be completed with {a}");
            result = a.some();
            var toRun = listeners;
            listeners = null;
            foreach (var f in toRun) f(a);
        }

        public Future<B> flatMap<B>(Fn<A, Future<B>> f) =>
            Future<B>.async(p => onComplete(a => f(a).onComplete(p.complete)));

        /// <summary>None until the value arrives, then Some(value).</summary>
        public IRxVal<Option<A>> toRxVal() {
            var rx = RxRef.a(result);
            onComplete(a => rx.value = a.some());
            return rx;
        }

        public override string ToString() => $"Future({result})";
    }

    public sealed class Promise<A> {
        readonly Future<A> future;
        internal Promise(Future<A> future) { this.future = future; }
        /// <summary>Throws if the future is already complete.</summary>
        public void complete(A a) => future.complete(a);
    }

    public static class Future {
        public static Future<A> successful<A>(A a) => Future<A>.successful(a);

        /// <summary>
        /// Completes when the tween completes, or at once if it already has or was killed. (A later
        /// OnComplete on the tween replaces this.)
        /// </summary>
        public static Future<Unit> toFuture(this Tween tween) => Future<Unit>.async(p => {
            if (tween == null || !tween.IsActive() || tween.IsComplete()) p.complete(F.unit);
            else tween.onComplete += () => p.complete(F.unit);
        });
    }
}
