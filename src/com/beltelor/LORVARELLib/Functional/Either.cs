/*
 * Holds one of two values, with isRight saying which field is meaningful; the internal
 * constructor, used by F.left and F.right, leaves the unused field at its default.
 */
using System;

namespace com.beltelor.LORVARELLib.Functional {
    /// <summary>Either a Left (by convention the error) or a Right value.</summary>
    public readonly record struct Either<A, B> {
        readonly A left;
        readonly B right;
        public readonly bool isRight;

        internal Either(A left, B right, bool isRight) {
            this.left = left;
            this.right = right;
            this.isRight = isRight;
        }

        /// <summary>
        /// Asking for the absent side throws, with the whole Either in the message, e.g.
        /// "rightOrThrow on Left(no file)".
        /// </summary>
        public B rightOrThrow => isRight ? right : throw new InvalidOperationException($"rightOrThrow on {this}");
        public A leftOrThrow => isRight ? throw new InvalidOperationException($"leftOrThrow on {this}") : left;
        public Option<B> rightValue => isRight ? new Option<B>(right) : default;

        /// <summary>
        /// Exactly one of the two functions runs, chosen by isRight.
        /// </summary>
        public C fold<C>(Fn<A, C> onLeft, Fn<B, C> onRight) => isRight ? onRight(right) : onLeft(left);
        public void voidFold(Act<A> onLeft, Act<B> onRight) {
            if (isRight) onRight(right); else onLeft(left);
        }

        public override string ToString() => isRight ? $"Right({right})" : $"Left({left})";
    }
}
