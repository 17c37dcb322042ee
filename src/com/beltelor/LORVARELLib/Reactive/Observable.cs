/*
 * Implements a small push-based observer pattern. An Observable keeps (observer, subscription)
 * pairs, Subject lets outside code push values into it, and each subscription removes its own pair
 * when disposed. ObservableOps subscribes with a plain action, through a dispose tracker, or bound
 * to a GameObject, whose DisposeOnDestroy component is added on demand and disposes that object's
 * subscriptions in OnDestroy.
 */
using System;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Reactive {
    public interface IObserver<in A> {
        void push(A a);
    }

    public interface IObservable<out A> {
        ISubscription subscribe(IObserver<A> observer);
    }

    public interface ISubscription : IDisposable {
        bool isSubscribed { get; }
    }

    public readonly record struct DictValChange<V>(V from, V to);

    /// <summary>Runs its action on the first Dispose only.</summary>
    public sealed class Subscription : ISubscription {
        Action onUnsubscribe;

        public Subscription(Action onUnsubscribe) { this.onUnsubscribe = onUnsubscribe; }

        public bool isSubscribed => onUnsubscribe != null;

        public void Dispose() {
            // Clearing the field before invoking makes a repeated or reentrant Dispose do nothing,
            // and isSubscribed is already false while the action runs.
            var action = onUnsubscribe;
            onUnsubscribe = null;
            action?.Invoke();
        }
    }

    sealed class Observer<A> : IObserver<A> {
        readonly Act<A> onPush;
        public Observer(Act<A> onPush) { this.onPush = onPush; }
        public void push(A a) => onPush(a);
    }

    /// <summary>
    /// Pushes each submitted value to the observers subscribed at that moment, in subscription
    /// order; an observer unsubscribed meanwhile gets nothing more.
    /// </summary>
    public class Observable<A> : IObservable<A> {
        readonly List<Tpl<IObserver<A>, Subscription>> observers = new List<Tpl<IObserver<A>, Subscription>>();

        protected void submit(A a) {
            // Loops over a copy so observers may subscribe or unsubscribe during a push; the check
            // skips pairs disposed earlier in the same submit, and new subscribers wait for the
            // next value.
            foreach (var (observer, subscription) in observers.ToArray())
                if (subscription.isSubscribed) observer.push(a);
        }

        public ISubscription subscribe(IObserver<A> observer) {
            // Declared before it is assigned so the lambda can capture it and remove exactly its
            // own pair, even when the same observer is subscribed twice.
            Subscription subscription = null;
            subscription = new Subscription(() => observers.RemoveAll(t => t._2 == subscription));
            observers.Add(F.t(observer, subscription));
            return subscription;
        }
    }

    public class Subject<A> : Observable<A>, IObserver<A> {
        public void push(A a) => submit(a);
    }

    public static class ObservableOps {
        public static ISubscription subscribe<A>(this IObservable<A> observable, Act<A> onPush) =>
            observable.subscribe(new Observer<A>(onPush));

        /// <summary>The tracker ends the subscription when it is disposed.</summary>
        public static ISubscription subscribe<A>(
            this IObservable<A> observable, IDisposeTracker<IDisposable> tracker, Act<A> onPush
        ) {
            var subscription = observable.subscribe(onPush);
            tracker.track(subscription);
            return subscription;
        }

        /// <summary>Ends when the game object is destroyed; a destroyed one gets no subscription.</summary>
        public static ISubscription subscribe<A>(this IObservable<A> observable, GameObject owner, Act<A> onPush) {
            // A Subscription with a null action reports isSubscribed as false and does nothing
            // when disposed.
            if (!owner) return new Subscription(null);
            var onDestroy = owner.GetComponent<DisposeOnDestroy>();
            // One DisposeOnDestroy per game object, so all of its subscriptions share one tracker.
            if (!onDestroy) onDestroy = owner.AddComponent<DisposeOnDestroy>();
            return observable.subscribe(onDestroy.tracker, onPush);
        }
    }

    /// <summary>Added by subscribe(GameObject, ..): ends the object's subscriptions in OnDestroy.</summary>
    sealed class DisposeOnDestroy : MonoBehaviour {
        internal readonly DisposableTracker tracker = new DisposableTracker();
        void OnDestroy() => tracker.Dispose();
    }
}
