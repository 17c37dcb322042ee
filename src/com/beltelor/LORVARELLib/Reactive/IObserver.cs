using System;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Reactive {
    /// <summary>
    /// out Elem makes this covariant, so a SubscribeFn of a derived type fits where one of a base
    /// type is expected.
    /// </summary>
    public delegate ISubscription SubscribeFn<out Elem>(IObserver<Elem> observer);

    public interface IObserver {
        void finish();
    }

    /// <summary>
    /// V should be immutable.
    /// </summary>
    public interface IRxDictObs<K, V> {
        IObservable<KeyValuePair<K, V>> keyAdded { get; }
        IObservable<KeyValuePair<K, V>> keyRemoved { get; }
        IObservable<KeyValuePair<K, DictValChange<V>>> keyChanged { get; }
        /// <summary>
        /// Will only contain currently set keys. Will not see newly added keys, or removed keys.
        /// keyAdded and keyRemoved will see add/remove of keys.
        /// </summary>
        IObservable<KeyValuePair<K, V>> keySet { get; }
    }

    public interface IRxList<A> : IList<A> {
        IRxVal<int> rxSize { get; }
        /// <summary>
        /// The element is wrapped in Option, so an index may have no value.
        /// </summary>
        IRxVal<Option<A>> rxElement(int index);
    }
}
