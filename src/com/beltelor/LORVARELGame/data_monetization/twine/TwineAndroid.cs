/*
 * Starts and stops the Twine Java binding on Android and is a no-op on other platforms. Each call
 * is queued onto the UI thread through withClass, so the methods return before the Java side runs.
 * init sends the main settings, then optional demographics, then an optional identity message, in
 * that order.
 */
using com.beltelor.LORVARELLib.Android;
using com.beltelor.LORVARELLib.Android.Bindings.java.lang;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Data.typeclasses;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using UnityEngine;

namespace com.beltelor.LORVARELGame.data_monetization.twine {
    class TwineAndroid : ITwine {
        /// <summary>
        /// The Java class handle is created and disposed inside the UI-thread task, so the action
        /// must not keep it.
        /// </summary>
        static void withClass(System.Act<AndroidJavaClass> action) {
            AndroidActivity.runOnUI(() => {
                using (var klass = new AndroidJavaClass("com.beltelor.twine.Binding")) {
                    action(klass);
                }
            });
        }

        public void init(
            bool enableTestMode, string tag, string token, Option<int> birthYear, Option<Gender> gender,
            Option<string> emailOpt, Option<bool> wifiOnly, Option<int> signalQueueSize
        ) {
            if (Application.platform != RuntimePlatform.Android) return;

            if (Log.isDebug)
                Log.rdebug($"Activating {nameof(ITwine)} ({nameof(enableTestMode)}: {enableTestMode}, " +
                           $"{nameof(tag)}: {tag}, " +
                           $"{nameof(birthYear)}: {birthYear}, " +
                           $"{nameof(gender)}: {gender}, " +
                           $"{nameof(emailOpt)}: {emailOpt}, " +
                           $"{nameof(wifiOnly)}: {wifiOnly}, " +
                           $"{nameof(signalQueueSize)}: {signalQueueSize})");

            withClass(klass => {
                var activity = AndroidActivity.appContext.java;
                // Absent options become Java null, and present ones are boxed as Java Boolean or
                // Integer objects.
                klass.CallStatic("init", activity, enableTestMode, tag, token,
                    wifiOnly.map(b => new Boolean(b).java).orNull(),
                    signalQueueSize.map(i => new Integer(i).java).orNull()
                );
                // Demographics are sent when either value is present, with the missing one passed
                // as null. Any gender other than M is sent as "F".
                if (birthYear.isSome || gender.isSome) {
                    klass.CallStatic("demographicsMessage", activity,
                        birthYear.fold<string>(null, Str.s),
                        gender.fold<string>(null, g => g == Gender.M ? "M" : "F")
                    );
                }
                // The loop runs once when an email is present and not at all otherwise.
                foreach (var email in emailOpt) {
                    klass.CallStatic("identityMessage", activity, email);
                }
            });
        }

        public void deactivate() {
            if (Application.platform != RuntimePlatform.Android) return;

            // Deactivation is done by asking the Java side to stop scanning.
            withClass(klass => klass.CallStatic("stopScan", AndroidActivity.appContext.java));
        }
    }
}
