using System;
using System.Collections.Generic;

namespace com.beltelor.LORVARELLib.Functional {
    /// <summary>A value that may be missing; default(Option&lt;A&gt;) is None.</summary>
    public readonly record struct Option<A> {
        readonly A value;
        public readonly bool isSome;

        public Option(A value) {
            this.value = value;
            isSome = true;
        }

        public bool isNone => !isSome;
        public A get => isSome ? value : throw new InvalidOperationException("Option.get on None");
        /// <summary>The value without a check: default(A) on None.</summary>
        public A __unsafeGetValue => value;
        public Option<A> none => default;

        public Option<B> map<B>(Fn<A, B> f) => isSome ? new Option<B>(f(value)) : default;
        public void each(Act<A> f) { if (isSome) f(value); }
        public IEnumerator<A> GetEnumerator() { if (isSome) yield return value; }

        /// <summary>Some(a) gives Left(a); None gives Right(right()).</summary>
        public Either<A, B> toLeft<B>(Fn<B> right) => isSome ? F.left<A, B>(value) : F.right<A, B>(right());
        /// <summary>Some(a) gives Right(a); None gives Left(left).</summary>
        public Either<B, A> toRight<B>(B left) => isSome ? F.right<B, A>(value) : F.left<B, A>(left);

        public override string ToString() => isSome ? $"Some({value})" : "None";
        public static implicit operator Option<A>(None _) => default;
    }

    /// <summary>The type of F.none_: converts to None of any Option.</summary>
    public readonly struct None {}
}
