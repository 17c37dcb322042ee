/*
 * Stores an optional value as a flag and a value field that Unity can serialize, turned into an
 * Option on read; UnityOptionGameObject is a concrete non-generic type for GameObject.
 */
using System;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace com.beltelor.LORVARELLib.unity_serialization {
    /// <summary>An Option that Unity can serialize (use a non-generic subclass for a field).</summary>
    [Serializable]
    public class UnityOption<A> {
        [SerializeField] bool isSome;
        [SerializeField] A _value;

        public UnityOption() {}

        public UnityOption(A value) {
            isSome = true;
            _value = value;
        }

        /// <summary>
        /// A parameterless instance has isSome false, so it reads as None whatever _value holds.
        /// </summary>
        public Option<A> value => isSome ? _value.some() : default;
    }

    [Serializable]
    public class UnityOptionGameObject : UnityOption<GameObject> {
        public UnityOptionGameObject() {}
        public UnityOptionGameObject(GameObject value) : base(value) {}
    }
}
