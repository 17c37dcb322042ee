using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Extensions {
    public static class UnityExts {
        public static void setLayerRecursively(this GameObject go, int layer) {
            go.layer = layer;
            var t = go.transform;
            for (var i = 0; i < t.childCount; i++) t.GetChild(i).gameObject.setLayerRecursively(layer);
        }

        public static Color withAlpha(this Color c, float alpha) => new Color(c.r, c.g, c.b, alpha);
        public static Vector2 withY(this Vector2 v, float y) => new Vector2(v.x, y);

        /// <summary>Clicks on the object, through its UIClickForwarder (added if missing).</summary>
        public static Reactive.IObservable<Unit> uiClick(this GameObject go) {
            var forwarder = go.GetComponent<UIClickForwarder>();
            if (!forwarder) forwarder = go.AddComponent<UIClickForwarder>();
            return forwarder.onClick;
        }

        /// <summary>Marks a value that is made only for what its creation does.</summary>
        public static void forSideEffects<A>(this A a) {}
    }
}
