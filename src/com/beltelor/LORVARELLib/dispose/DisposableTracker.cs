using System;
using System.Collections.Generic;

namespace com.beltelor.LORVARELLib.dispose {
    /// <summary>Disposes everything tracked so far on Dispose; it can track again afterwards.</summary>
    public sealed class DisposableTracker : IDisposeTracker<IDisposable> {
        readonly List<IDisposable> tracked = new List<IDisposable>();

        public void track(IDisposable a) => tracked.Add(a);

        public void Dispose() {
            var all = tracked.ToArray();
            tracked.Clear();
            foreach (var d in all) d.Dispose();
        }
    }
}
