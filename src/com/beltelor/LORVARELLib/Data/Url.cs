/*
 * Wraps a URL string that Unity can serialize; s() and ToString() both return it unchanged.
 */
using System;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Data {
    [Serializable]
    public struct Url {
        [SerializeField] string url;

        public Url(string url) { this.url = url; }

        public string s() => url;
        public override string ToString() => url;
    }
}
