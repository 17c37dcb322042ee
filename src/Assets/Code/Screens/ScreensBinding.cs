using Assets.Code.MiniGames;
using Assets.Code.Screens.Dialog;
using com.beltelor.LORVARELLib.Components;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Screens {
  /// <summary>The main scene's screens and what shows around them.</summary>
  public class ScreensBinding : MonoBehaviour {
    [SerializeField, NotNull] public GameObject background;
    [SerializeField, NotNull] public AboutScreen about;
    [SerializeField, NotNull] public UIClickForwarder aboutButton;
    /// <summary>The prefab that dialogs are cloned from, above the screens.</summary>
    [SerializeField, NotNull] public ModalDialog dialog;
    [SerializeField, NotNull] public WorldSelectScreen worldSelect;
    /// <summary>The prefab that each world's car select screen is cloned from.</summary>
    [SerializeField, NotNull] public Forwarded.CarSelectScreenBase carSelect;
    [SerializeField, NotNull] public LoadingCoverBinding loadingCover;
    [SerializeField, NotNull] public MemoryGameSceneRef memoryScene;
    /// <summary>The prefab of the world select's mini-games tile.</summary>
    [SerializeField, NotNull] public WorldButton miniGamesTile;
  }
}
