using System;
using System.Diagnostics;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.LORVARELLib.Utilities {
    public interface ITiming {
        /// <summary>Times the work done until the result is disposed.</summary>
        IDisposable frameScope(string name);
    }

    /// <summary>Writes how long each scope took, in milliseconds and frames, to the debug log.</summary>
    public sealed class Timing : ITiming {
        readonly ILog log;

        public Timing(ILog log = null) { this.log = log ?? Log.d.withScope("timing"); }

        public IDisposable frameScope(string name) {
            var watch = Stopwatch.StartNew();
            var frame = UnityEngine.Time.frameCount;
            return new Subscription(() => {
                if (log.isDebug())
                    log.debug($"{name}: {watch.Elapsed.TotalMilliseconds:0.#} ms, {UnityEngine.Time.frameCount - frame} frames");
            });
        }
    }
}
