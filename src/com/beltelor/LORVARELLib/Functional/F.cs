/*
 * Gathers small functional helpers: Unit as a value that carries no information, factory functions
 * for Option, Either and Tpl, and LazyVal, which runs its creator on the first read and keeps the
 * result.
 */
using System;

namespace com.beltelor.LORVARELLib.Functional {
    public readonly struct Unit {
        public override string ToString() => "()";
    }

    public static class F {
        public static readonly Unit unit;
        public static readonly None none_;

        public static Option<A> some<A>(this A a) => new Option<A>(a);
        public static Option<A> none<A>() => default;
        /// <summary>None for null and for a destroyed Unity object.</summary>
        public static Option<A> opt<A>(this A a) where A : class =>
            a == null || a is UnityEngine.Object o && !o ? default : new Option<A>(a);
        /// <summary>
        /// Gives Some(a) only when condition holds; the caller evaluates a either way.
        /// </summary>
        public static Option<A> opt<A>(this bool condition, A a) => condition ? new Option<A>(a) : default;

        public static Either<A, B> left<A, B>(A a) => new Either<A, B>(a, default, false);
        public static Either<A, B> right<A, B>(B b) => new Either<A, B>(default, b, true);
        public static Tpl<A, B> t<A, B>(A a, B b) => new Tpl<A, B>(a, b);
        public static LazyVal<A> lazy<A>(Fn<A> create) => new LazyVal<A>(create);
    }

    /// <summary>Computes its value on the first get and keeps it.</summary>
    public sealed class LazyVal<A> {
        Fn<A> create;
        A value;

        public LazyVal(Fn<A> create) { this.create = create; }

        public A get { get {
            // A non-null create marks the value as not yet computed. It is cleared after the first
            // call, so later reads return the stored value even when that is null. If create
            // throws, it stays set and the next read tries again.
            if (create != null) {
                value = create();
                create = null;
            }
            return value;
        } }
    }
}
