/*
 * Holds a span of time as whole milliseconds that Unity can serialize, with int extensions
 * building one from whole seconds.
 */
using System;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Data {
    [Serializable]
    public struct Duration {
        [SerializeField] int millis;

        public Duration(int millis) { this.millis = millis; }

        /// <summary>
        /// Float division, so 1500 ms gives 1.5 rather than 1.
        /// </summary>
        public float seconds => millis / 1000f;

        public override string ToString() => $"{seconds}s";
    }

    public static class DurationExts {
        public static Duration second(this int n) => new Duration(n * 1000);
        public static Duration seconds(this int n) => new Duration(n * 1000);
    }
}
