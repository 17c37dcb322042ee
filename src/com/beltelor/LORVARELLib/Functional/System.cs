namespace System {
    public delegate void Act();
    public delegate void Act<in A>(A a);
    public delegate R Fn<out R>();
    public delegate R Fn<in A, out R>(A a);
    public delegate R Fn<in A, in B, out R>(A a, B b);
    public delegate R Fn<in A, in B, in C, out R>(A a, B b, C c);

    /// <summary>A pair, equal to another when both parts are equal.</summary>
    public readonly record struct Tpl<A, B>(A _1, B _2) {
        public override string ToString() => $"({_1}, {_2})";
    }
}
