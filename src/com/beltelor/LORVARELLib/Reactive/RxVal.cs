using System;
using System.Collections.Generic;
using System.Linq;

namespace com.beltelor.LORVARELLib.Reactive {
    /// <summary>A value over time: a subscriber gets the current value at once, then each change.</summary>
    public interface IRxVal<out A> : IObservable<A> {
        A value { get; }
    }

    /// <summary>A settable IRxVal; setting an equal value emits nothing.</summary>
    public interface IRxRef<A> : IRxVal<A> {
        new A value { get; set; }
    }

    sealed class RxRef<A> : IRxRef<A> {
        readonly Subject<A> changes = new Subject<A>();
        A current;

        public RxRef(A initial) { current = initial; }

        public A value {
            get => current;
            set {
                if (EqualityComparer<A>.Default.Equals(current, value)) return;
                current = value;
                changes.push(value);
            }
        }

        public ISubscription subscribe(IObserver<A> observer) {
            var subscription = changes.subscribe(observer);
            observer.push(current);
            return subscription;
        }

        public override string ToString() => $"RxRef({current})";
    }

    public static class RxRef {
        public static IRxRef<A> a<A>(A value) => new RxRef<A>(value);
        public static IRxRef<A> create<A>(A value) => new RxRef<A>(value);
    }

    public static class RxVal {
        /// <summary>A value that never changes.</summary>
        public static IRxVal<A> cached<A>(A value) => new RxRef<A>(value);
    }

    /// <summary>
    /// A value derived from sources. It follows them (and emits only on change) while it has
    /// subscribers; without any, reading value computes it afresh.
    /// </summary>
    sealed class DerivedRxVal<A> : IRxVal<A> {
        readonly Fn<A> compute;
        /// <summary>Subscribes to the sources, passing each newly derived value to the given action.</summary>
        readonly Fn<Act<A>, IDisposable> connect;
        readonly Subject<A> changes = new Subject<A>();
        IDisposable connection;
        int subscribers;
        bool hasValue;
        A current;

        public DerivedRxVal(Fn<A> compute, Fn<Act<A>, IDisposable> connect) {
            this.compute = compute;
            this.connect = connect;
        }

        public A value => hasValue ? current : compute();

        public ISubscription subscribe(IObserver<A> observer) {
            var subscription = changes.subscribe(observer);
            if (subscribers++ == 0) {
                var c = connect(set);
                if (subscribers == 0) c.Dispose(); else connection = c;
            }
            else observer.push(value);
            return new Subscription(() => {
                subscription.Dispose();
                if (--subscribers > 0) return;
                hasValue = false;
                connection?.Dispose();
                connection = null;
            });
        }

        void set(A a) {
            if (hasValue && EqualityComparer<A>.Default.Equals(current, a)) return;
            hasValue = true;
            current = a;
            changes.push(a);
        }
    }

    public static class RxValOps {
        public static IRxVal<B> map<A, B>(this IRxVal<A> source, Fn<A, B> f) =>
            combine(() => f(source.value), on(source));

        public static IRxVal<R> zip<A, B, R>(this IRxVal<A> a, IRxVal<B> b, Fn<A, B, R> f) =>
            combine(() => f(a.value, b.value), on(a), on(b));

        public static IRxVal<R> zip<A, B, C, R>(this IRxVal<A> a, IRxVal<B> b, IRxVal<C> c, Fn<A, B, C, R> f) =>
            combine(() => f(a.value, b.value, c.value), on(a), on(b), on(c));

        /// <summary>Follows the val that f gives for the source's value; f runs once per source change.</summary>
        public static IRxVal<B> flatMap<A, B>(this IRxVal<A> source, Fn<A, IRxVal<B>> f) =>
            new DerivedRxVal<B>(() => f(source.value).value, set => {
                ISubscription inner = null;
                var outer = source.subscribe(a => {
                    inner?.Dispose();
                    inner = f(a).subscribe(set);
                });
                return new Subscription(() => {
                    outer.Dispose();
                    inner?.Dispose();
                });
            });

        static Fn<Act, ISubscription> on<A>(IRxVal<A> source) => changed => source.subscribe(_ => changed());

        /// <summary>Recomputes on any source change, once all sources are subscribed.</summary>
        static IRxVal<R> combine<R>(Fn<R> compute, params Fn<Act, ISubscription>[] sources) =>
            new DerivedRxVal<R>(compute, set => {
                var ready = false;
                var subscriptions = sources.Select(s => s(() => { if (ready) set(compute()); })).ToArray();
                ready = true;
                set(compute());
                return new Subscription(() => { foreach (var s in subscriptions) s.Dispose(); });
            });
    }
}
