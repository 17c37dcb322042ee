/*
 * Wraps the Java Mediabrix SDK singleton through Android bindings so game code can load and show
 * ads by zone or target. The static initialize sets the SDK debug flag and fetches the instance.
 * It forwards app pause, resume and quit to the SDK on the UI thread. It returns a future that
 * completes with the wrapper on the main thread once the listener raises apiInitialized. Instance
 * methods always pass the current activity, and the Java calls they make run on whatever thread
 * invokes them.
 */
using com.beltelor.LORVARELLib.Android;
using com.beltelor.LORVARELLib.Android.Bindings;
using com.beltelor.LORVARELLib.Android.Bindings.android.app;
using com.beltelor.LORVARELLib.Android.Bindings.android.content;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using UnityEngine;

namespace com.beltelor.LORVARELGame.AdNetworks {
    public interface MediabrixAdEventListener {
        event Act<string> adRewardConfirmation, adClosed, adReady, adUnavailable, adShown, adClicked;
    }

    public interface IMediabrixAPI {
        void load(string zone);
        void show(string target);
    }

    public class MediabrixAPI : Binding, IMediabrixAPI {
        /// <summary>
        /// testMode picks one of these two manifest roots as the base URL handed to the SDK.
        /// </summary>
        private const string 
            TEST_BASE_URL = "https://test-mobile.mediabrix.com/v2/manifest/",
            PROD_BASE_URL = "https://mobile.mediabrix.com/v2/manifest/";
        private MediabrixAPI(AndroidJavaObject java) : base(java) { }
        /// <summary>
        /// The third Java argument is always passed as null.
        /// </summary>
        public void load(string zone) => java.Call("load", AndroidActivity.current.java, zone, null);
        public void show(string target) => java.Call("show", AndroidActivity.current.java, target);
        void onPause(Context ctx) => java.Call("onPause", ctx.java);
        void onResume(Context ctx) => java.Call("onResume", ctx.java);
        void onDestroy(Context ctx) => java.Call("onDestroy", ctx.java);
        void initialize(Context ctx, string baseUrl, string appId, MediabrixEventListener listener) =>
            java.Call("initialize", ctx.java, baseUrl, appId, listener);

        public static Future<MediabrixAPI> initialize(
            bool testMode, string appId, bool loggingEnabled, MediabrixEventListener listener
        ) {
            // The using block releases only the class handle, while the wrapper keeps the instance
            // object it fetched.
            using (var apiClass = new AndroidJavaClass("com.mediabrix.android.api.MediabrixAPI")) {
                apiClass.CallStatic("setDebug", loggingEnabled);
                var api = new MediabrixAPI(apiClass.csjo("getInstance"));
                var activity = AndroidActivity.current;
                // A true pause flag maps to onPause and a false one to onResume, both marshalled
                // to the UI thread.
                ASync.onAppPause.subscribe(paused => AndroidActivity.runOnUI(
                    () => {
                        if (paused) api.onPause(activity);
                        else api.onResume(activity);
                    }
                ));
                ASync.onAppQuit.subscribe(_ => AndroidActivity.runOnUI(() => api.onDestroy(activity)));
                return Future<MediabrixAPI>.async(promise => {
                    // The handler is declared first as null so its own body can refer to it and
                    // unsubscribe itself. This means only the first apiInitialized event completes
                    // the promise.
                    Act<string> action = null;
                    action = msg => {
                        if (Log.isDebug)
                            Log.rdebug($"{nameof(MediabrixAPI)} initialized: {msg}");
                        listener.apiInitialized -= action;
                        // Completion is moved to the main thread because the listener event may
                        // arrive on another thread.
                        ASync.OnMainThread(() => promise.complete(api));
                    };
                    // The handler is attached before the SDK initialize call is queued, so an
                    // early callback is not missed.
                    listener.apiInitialized += action;
                    AndroidActivity.runOnUI(() => {
                        // onResume is sent before initialize within the same UI-thread task.
                        api.onResume(activity);
                        api.initialize(activity, testMode ? TEST_BASE_URL : PROD_BASE_URL, appId, listener);
                    });
                });
            }
        }
    }
}
