/*
 * Wraps a PlayerPrefs entry as a settable reactive value. A PrefValStorage method reads the stored
 * value once, or the default, and create builds a PrefVal whose write action stores each new value
 * and, when saveOnEveryWrite is set, saves PlayerPrefs at once. Setting value writes before
 * updating the inner RxRef, so subscribers hear of a value only after it is stored.
 */
using System;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Data {
    /// <summary>A value kept in PlayerPrefs: it starts from the stored value (or the default), and each change is written back.</summary>
    public sealed class PrefVal<A> : IRxRef<A> {
        readonly IRxRef<A> rx;
        readonly Act<A> write;

        internal PrefVal(A initial, Act<A> write) {
            rx = RxRef.a(initial);
            this.write = write;
        }

        public A value {
            get => rx.value;
            set {
                // An equal value returns here, so neither PlayerPrefs nor subscribers see it.
                if (EqualityComparer<A>.Default.Equals(rx.value, value)) return;
                write(value);
                rx.value = value;
            }
        }

        public ISubscription subscribe(Reactive.IObserver<A> observer) => rx.subscribe(observer);
    }

    public static class PrefVal {
        public static readonly PrefValStorage player = new PrefValStorage();
    }

    public sealed class PrefValStorage {
        internal PrefValStorage() {}

        public PrefVal<int> integer(string key, int defaultValue, bool saveOnEveryWrite = false) =>
            create(PlayerPrefs.GetInt(key, defaultValue), v => PlayerPrefs.SetInt(key, v), saveOnEveryWrite);

        public PrefVal<bool> boolean(string key, bool defaultValue, bool saveOnEveryWrite = false) =>
            create(PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0, v => PlayerPrefs.SetInt(key, v ? 1 : 0), saveOnEveryWrite);

        static PrefVal<A> create<A>(A initial, Act<A> set, bool saveOnEveryWrite) =>
            new PrefVal<A>(initial, v => {
                set(v);
                if (saveOnEveryWrite) PlayerPrefs.Save();
            });
    }
}
