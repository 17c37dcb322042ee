/*
 * Collects items through track and is itself disposable.
 */
using System;

namespace com.beltelor.LORVARELLib.dispose {
    public interface IDisposeTracker<in A> : IDisposable {
        void track(A a);
    }
}
