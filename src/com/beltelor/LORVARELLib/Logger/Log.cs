/*
 * Logs through UnityEngine.Debug. Log.d is the root logger with an empty prefix, and withScope
 * builds a new logger whose prefix grows by "[scope] ", so Log.d.withScope("a").withScope("b")
 * writes "[a] [b] msg". Debug output hangs on one static flag, while errors are always written.
 * LogEntry joins a message, its tag and extra pairs and an optional backtrace into one text.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Logger {
    public interface ILog {
        bool isDebug();
        void debug(string message, UnityEngine.Object context = null);
        void error(string message, UnityEngine.Object context = null);
        void error(LogEntry entry);
        /// <summary>A log that prefixes each message with the scope.</summary>
        ILog withScope(string scope);
    }

    /// <summary>Writes through UnityEngine.Debug; debug messages only while debugEnabled.</summary>
    public sealed class Log : ILog {
        public static readonly ILog d = new Log("");
        /// <summary>
        /// Static, so turning it on enables debug output for every scope at once.
        /// </summary>
        public static bool debugEnabled;

        readonly string prefix;

        Log(string prefix) { this.prefix = prefix; }

        public bool isDebug() => debugEnabled;

        public void debug(string message, UnityEngine.Object context = null) {
            if (debugEnabled) Debug.Log(prefix + message, context);
        }

        public void error(string message, UnityEngine.Object context = null) => Debug.LogError(prefix + message, context);
        /// <summary>
        /// A missing context gives null through __unsafeGetValue, the same as logging without a
        /// context.
        /// </summary>
        public void error(LogEntry entry) => Debug.LogError(prefix + entry, entry.context.__unsafeGetValue);
        public ILog withScope(string scope) => new Log($"{prefix}[{scope}] ");
    }

    public sealed class LogEntry {
        public readonly string message;
        public readonly ImmutableArray<Tpl<string, string>> tags, extras;
        public readonly Option<Backtrace> backtrace;
        public readonly Option<UnityEngine.Object> context;

        public LogEntry(
            string message, ImmutableArray<Tpl<string, string>> tags, ImmutableArray<Tpl<string, string>> extras,
            Option<Backtrace> backtrace, Option<UnityEngine.Object> context
        ) {
            this.message = message;
            this.tags = tags;
            this.extras = extras;
            this.backtrace = backtrace;
            this.context = context;
        }

        /// <summary>
        /// With message "x", tags [(k, v)] and no extras or backtrace this gives "x | tags: k=v"; a
        /// None backtrace maps to None, whose unchecked value is a null string that concatenation
        /// treats as empty.
        /// </summary>
        public override string ToString() =>
            message + pairs("tags", tags) + pairs("extras", extras) + backtrace.map(b => "\n" + b).__unsafeGetValue;

        /// <summary>
        /// IsDefaultOrEmpty also covers a default ImmutableArray, which would throw if enumerated.
        /// </summary>
        static string pairs(string name, ImmutableArray<Tpl<string, string>> kvs) =>
            kvs.IsDefaultOrEmpty ? "" : $" | {name}: {string.Join(", ", kvs.Select(kv => $"{kv._1}={kv._2}"))}";
    }

    /// <summary>A captured stack trace.</summary>
    public sealed class Backtrace {
        readonly string trace;
        public Backtrace(string trace) { this.trace = trace; }
        public override string ToString() => trace;
    }
}
