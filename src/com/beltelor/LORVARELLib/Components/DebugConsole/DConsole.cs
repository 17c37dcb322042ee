using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Components.DebugConsole {
    /// <summary>
    /// Debug console. Showing it asks the onShow listeners to register their commands afresh;
    /// a command is run by its number in the shown list.
    /// </summary>
    public sealed class DConsole {
        public static readonly DConsole instance = new DConsole();

        public event Action<DConsole> onShow;
        readonly List<Tpl<string, Fn<string>>> commands = new List<Tpl<string, Fn<string>>>();

        DConsole() {}

        public Registrar registrarFor(string prefix) => new Registrar(this, prefix);

        /// <summary>The command list, numbered from 1, a line each.</summary>
        public string show() {
            commands.Clear();
            onShow?.Invoke(this);
            return commands.Count == 0
                ? "No commands.\n"
                : string.Concat(commands.Select((c, i) => $"{i + 1}. {c._1}\n"));
        }

        /// <summary>Runs command n of the last shown list; returns its result.</summary>
        public string run(int n) {
            if (n < 1 || n > commands.Count) return $"No command {n}.";
            var (name, command) = commands[n - 1];
            try {
                return $"{name}: {command()}";
            }
            catch (Exception e) {
                Debug.LogException(e);
                return $"{name} failed: {e.Message}";
            }
        }

        public sealed class Registrar {
            readonly DConsole console;
            readonly string prefix;

            internal Registrar(DConsole console, string prefix) {
                this.console = console;
                this.prefix = prefix;
            }

            public void register(string name, Act act) => add(name, () => {
                act();
                return "done";
            });

            public void register<A>(string name, Fn<A> fn) => add(name, () => $"{fn()}");

            void add(string name, Fn<string> command) =>
                console.commands.Add(new Tpl<string, Fn<string>>($"{prefix}/{name}", command));
        }
    }
}
