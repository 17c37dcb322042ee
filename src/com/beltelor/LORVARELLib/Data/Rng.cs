using System;

namespace com.beltelor.LORVARELLib.Data {
    /// <summary>An immutable random number generator (SplitMix64): each draw also gives the next generator.</summary>
    public readonly struct Rng {
        readonly ulong state;

        public Rng(ulong seed) { state = seed; }

        public static Rng now => new Rng((ulong) DateTime.Now.Ticks);

        /// <summary>A number from this generator; next gets the generator for the following draw.</summary>
        public int nextInt(ref Rng next) {
            var s = state + 0x9E3779B97F4A7C15UL;
            var z = (s ^ (s >> 30)) * 0xBF58476D1CE4E5B9UL;
            z = (z ^ (z >> 27)) * 0x94D049BB133111EBUL;
            next = new Rng(s);
            return (int) (z ^ (z >> 31));
        }
    }
}
