using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Screens {
  /// <summary>The main scene's screens and what shows around them.</summary>
  public class ScreensBinding : MonoBehaviour {
    [SerializeField, NotNull] public GameObject background;
  }
}
