/*
 * Abstracts crash reporting: report a Java throwable, check singleton initialization, and build an
 * OnError handler.
 */
using com.beltelor.LORVARELLib.Android.Bindings.java.lang;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger.ErrorReporter;

namespace com.beltelor.LORVARELLib.Android.Bindings.com.google.firebase.crash {
    public interface IFirebaseCrash {
        void report(Throwable throwable);
        bool isSingletonInitialized { get; }
        OnError createOnError();
    }
}
