using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Code.Components {
  /// <summary>
  /// A clickable object showing one of two faces, A or B, that flips between them: it narrows to
  /// nothing, the faces swap and it widens back.
  /// </summary>
  public class TwoStateToggleable : MonoBehaviour, IPointerClickHandler {
    /// <summary>A and B rest on a face; AToB and BToA are the flips between them.</summary>
    public enum State { A, AToB, B, BToA }

    [SerializeField, NotNull] GameObject aFace, bFace;
    [SerializeField] float flipSeconds = 0.4f;
    readonly Subject<Unit> clicks = new Subject<Unit>();

    public State state { get; private set; }
    public IObservable<Unit> click => clicks;
    /// <summary>The last flip started; complete once it has ended.</summary>
    public Tween current { get; private set; }

    public void OnPointerClick(PointerEventData eventData) => clicks.push(F.unit);
    public void playForward() => flip(State.AToB, State.B, bFace, aFace);
    public void rollBack() => flip(State.BToA, State.A, aFace, bFace);

    void flip(State during, State end, GameObject show, GameObject hide) {
      state = during;
      var scale = transform.localScale;
      current = DOTween.Sequence()
        .Append(transform.DOScale(new Vector3(0, scale.y, scale.z), flipSeconds / 2).OnComplete(() => {
          hide.SetActive(false);
          show.SetActive(true);
        }))
        .Append(transform.DOScale(scale, flipSeconds / 2))
        .OnComplete(() => state = end);
    }
  }
}
