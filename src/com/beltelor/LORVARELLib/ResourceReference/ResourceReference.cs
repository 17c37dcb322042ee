using System;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Filesystem;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;
using Object = UnityEngine.Object;

namespace com.beltelor.LORVARELLib.ResourceReference {
    /// <summary>Loads assets from Resources; a missing one gives an error text on the left.</summary>
    public static class ResourceReference {
        public static Either<string, A> load<A>(PathStr path) where A : Object =>
            result<A>(path, Resources.Load<A>(path.unityPath));

        /// <summary>The request (e.g. to set its priority) and the load's outcome.</summary>
        public static Tpl<ResourceRequest, Future<Either<string, A>>> loadAsync<A>(PathStr path) where A : Object {
            var request = Resources.LoadAsync<A>(path.unityPath);
            return F.t(request, Future<Either<string, A>>.async(p =>
                request.completed += _ => p.complete(result<A>(path, request.asset))
            ));
        }

        static Either<string, A> result<A>(PathStr path, Object asset) where A : Object =>
            asset is A a && a
                ? F.right<string, A>(a)
                : F.left<string, A>($"No {typeof(A).Name} in Resources at '{path.unityPath}'");
    }
}
