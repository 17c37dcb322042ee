/*
 * Holds an immutable list or array that has been checked to have at least one element, so holders
 * can skip the empty check.
 */
using System.Collections.Immutable;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Collection {
    /// <summary>A collection that holds at least one element; made by toNonEmpty.</summary>
    public readonly struct NonEmpty<A> {
        public readonly A a;
        /// <summary>
        /// Internal, so outside code gets one only through toNonEmpty.
        /// </summary>
        internal NonEmpty(A a) { this.a = a; }
    }

    public static class NonEmptyExts {
        public static Option<NonEmpty<ImmutableList<A>>> toNonEmpty<A>(this ImmutableList<A> list) =>
            list.IsEmpty ? default : new NonEmpty<ImmutableList<A>>(list).some();
        /// <summary>
        /// A default, uninitialized array also counts as empty and yields none.
        /// </summary>
        public static Option<NonEmpty<ImmutableArray<A>>> toNonEmpty<A>(this ImmutableArray<A> arr) =>
            arr.IsDefaultOrEmpty ? default : new NonEmpty<ImmutableArray<A>>(arr).some();
    }
}
