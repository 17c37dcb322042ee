using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Extensions {
    public static class CollectionExts {
        public static Option<A> random<A>(this IReadOnlyList<A> list) =>
            list.Count == 0 ? default : list[UnityEngine.Random.Range(0, list.Count)].some();

        public static bool isEmpty<A>(this IReadOnlyCollection<A> c) => c.Count == 0;
        public static bool nonEmpty<A>(this IReadOnlyCollection<A> c) => c.Count != 0;

        public static B[] map<A, B>(this A[] arr, Fn<A, B> f) {
            var result = new B[arr.Length];
            for (var i = 0; i < arr.Length; i++) result[i] = f(arr[i]);
            return result;
        }

        public static ImmutableArray<B> map<A, B>(this ImmutableArray<A> arr, Fn<A, B> f) {
            var builder = ImmutableArray.CreateBuilder<B>(arr.Length);
            foreach (var a in arr) builder.Add(f(a));
            return builder.MoveToImmutable();
        }

        /// <summary>Pairs elements up; stops at the end of the shorter one.</summary>
        public static IEnumerable<Tpl<A, B>> zip<A, B>(this IEnumerable<A> a, IEnumerable<B> b) =>
            a.Zip(b, (x, y) => F.t(x, y));

        /// <summary>
        /// Stable sort that computes each key once, in element order, before returning, so keys
        /// may have side effects (like drawing random numbers).
        /// </summary>
        public static IEnumerable<A> OrderBySafe<A, K>(this IEnumerable<A> source, Fn<A, K> key) =>
            source.OrderBy(a => key(a)).ToList();
    }

    public static class IDictionaryExts {
        public static V getOrUpdate<K, V>(this IDictionary<K, V> dict, K key, Fn<V> create) {
            if (!dict.TryGetValue(key, out var value)) dict[key] = value = create();
            return value;
        }
    }
}
