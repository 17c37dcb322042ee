using System;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.code_events.Events {
  /// <summary>An action set up in the inspector, of any derived kind, that the code raises.</summary>
  [Serializable] public abstract class CodeEvent {
    public static readonly CodeEvent[] empty = new CodeEvent[0];

    public abstract void invoke();
  }

  public static class CodeEventExts {
    public static void invoke(this CodeEvent[] events) {
      foreach (var e in events) e.invoke();
    }
  }
}

namespace Assets.modules.code_events.Unity {
  /// <summary>Shows or hides an object.</summary>
  [Serializable] public class SetActiveEvent : Events.CodeEvent {
    [SerializeField, NotNull] public GameObject target;
    [SerializeField] public bool active = true;

    public override void invoke() => target.SetActive(active);
  }
}
