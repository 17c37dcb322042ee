/*
 * Animates coins borrowed from a pool. Each coin spawns at a staggered time under the parent and
 * scatters to a random point on a ring. It then flies to the target position, which is read when
 * its sequence is built. The returned subject pushes one unit per coin as it finishes, after the
 * optional sound plays and the coin returns to the pool.
 */
using System;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using DG.Tweening;
using Assets.Code.Utils;
using UnityEngine;

namespace Assets.Code.Screens.Coins {
  public static class CoinTransferAnimation {
    public static Observable<Unit> spawnNewCoins(
      int amount, Duration duration, Option<Audio> audioOpt,
      Transform parent, GameObjectPool<GameObject> pool, Fn<Vector3> target
    ) {
      var animationState = new Subject<Unit>();
      const float moveToTargetPart = 2.5f;

      // With a 5 s duration, coins fly for 2 s and scatter for 1 s, and spawns spread over the
      // first 2 s.
      var moveToTargetTime = duration.seconds / moveToTargetPart;
      var scatterTime = 0.5f * duration.seconds / moveToTargetPart;

      // With an amount of zero or less, no coins spawn and the subject never emits.
      for (var coinCounter = 0; coinCounter < amount; coinCounter++) {
        // we have to do it that way so there are no races between
        // enqueueing and when time returned by ASync.time was read
        ASync.WithDelay((float) coinCounter / amount * moveToTargetTime, () => {
          var newCoin = pool.borrow();
          newCoin.transform.SetParent(parent, false);
          newCoin.transform.localPosition = Vector3.zero;
          const float minRadius = 150;
          const float maxRadius = 225;
          var angle = UnityEngine.Random.value * 360;
          var radius = minRadius + UnityEngine.Random.value * (maxRadius - minRadius);
          var moveSequence = DOTween.Sequence();
          moveSequence
                   .Append(newCoin.transform.DOLocalMove(new Vector3(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius), scatterTime))
                   .Append(newCoin.transform.DOMove(target(), moveToTargetTime).SetEase(Ease.InQuad))
                   .OnComplete(() => {
                    if (audioOpt.isSome) AudioPlayer.play(audioOpt.get);
                    pool.release(newCoin);
                    animationState.push(F.unit);
                  });
        });
      }
      return animationState;
    }
  }
}
