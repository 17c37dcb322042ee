using System;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Concurrent {
    /// <summary>Runs actions later, from the Update of an object kept across scene loads.</summary>
    public static class ASync {
        static ASyncRunner _runner;

        static ASyncRunner runner { get {
            if (!_runner) {
                var go = new GameObject(nameof(ASync));
                UnityEngine.Object.DontDestroyOnLoad(go);
                _runner = go.AddComponent<ASyncRunner>();
            }
            return _runner;
        } }

        /// <summary>Runs act on the first frame at least delay (game time) from now; disposing cancels it.</summary>
        public static ISubscription WithDelay(Duration delay, Act act) => runner.add(Time.time + delay.seconds, act);
    }

    sealed class ASyncRunner : MonoBehaviour {
        sealed class Timer {
            public readonly float at;
            public readonly Act act;
            public Timer(float at, Act act) { this.at = at; this.act = act; }
        }

        readonly List<Timer> timers = new List<Timer>();

        internal ISubscription add(float at, Act act) {
            var timer = new Timer(at, act);
            timers.Add(timer);
            return new Subscription(() => timers.Remove(timer));
        }

        void Update() {
            var now = Time.time;
            foreach (var timer in timers.ToArray())
                if (timer.at <= now && timers.Remove(timer)) timer.act();
        }
    }
}
