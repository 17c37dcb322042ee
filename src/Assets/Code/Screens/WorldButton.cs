using Assets.Code.Models;
using com.beltelor.LORVARELLib.Data.typeclasses;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens {
  /// <summary>A world's button: its number, and an inner element that a bounce can move.</summary>
  public class WorldButton : MonoBehaviour {
    [SerializeField, NotNull] Text number;
    [SerializeField, NotNull] RectTransform _innerElement;

    public RectTransform innerElement => _innerElement;

    public class Init {
      public readonly IObservable<Unit> onClick;

      /// <summary>The button takes its number as its name too, to tell the clones apart.</summary>
      public Init(WorldButton backing, WorldModel world, int number) {
        backing.name = $"World{number.s()}";
        backing.number.text = number.s();
        onClick = backing.gameObject.uiClick();
      }

      /// <summary>Grows and shrinks the element for ever, to draw the eye.</summary>
      public static Tweener createWorldBounceAnimation(Transform element) =>
        element.DOScale(Vector3.one * 1.1f, 0.5f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
    }
  }
}
