using System;
using Assets.Code.Components;
using Assets.modules.code_events.Events;
using AdvancedInspector;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.MiniGames {
  /// <summary>Two cards that show the same car.</summary>
  [Serializable] public class MemoryCardPair {
    [NotNull] public MemoryCard firstPart, secondPart;
  }

  /// <summary>
  /// A card: its toggleable is closed in state A and open in B; the car shows in spawnCarInto.
  /// </summary>
  [Serializable] public class MemoryCard {
    [NotNull] public TwoStateToggleable toggleable;
    [NotNull] public Transform spawnCarInto;
    [NotNull, CreateDerived] public CodeEvent[] onMatched = CodeEvent.empty, onMismatched = CodeEvent.empty;

    public void onMatch() => onMatched.invoke();
    public void onMismatch() => onMismatched.invoke();
  }
}
