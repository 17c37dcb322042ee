/*
 * Runs a memory card mini-game. The serialized card pairs are shuffled into new positions, each
 * pair gets one car's sprites spawned on both its cards, and clicks flip cards to compare them
 * with the single card held open. Init does all the wiring in its constructor and keeps the
 * unmatched pairs and the held card as shared state. It raises the serialized CodeEvents when a
 * card opens, when two cards match or mismatch, and when no unmatched pairs remain. Replay reloads
 * the scene and swaps in a fresh Init.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using AdvancedInspector;
using Assets.Code.Cars;
using Assets.Code.Components;
using Assets.Code.Screens;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.modules.code_events.Events;
using Assets.modules.code_events.Unity;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.SceneManagement;
using com.beltelor.LORVARELLib.Collection;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.validations;

namespace Assets.Code.MiniGames {
  using com.beltelor.LORVARELLib.Reactive;
  public sealed class MemoryScreenBinding : ScreenBehaviour {
    #pragma warning disable 649
    [SerializeField, NotNull, NonEmpty] MemoryCardPair[] _parts;
    [SerializeField, NotNull] UIClickForwarder replayButton, quitButton;
    [SerializeField, NotNull, CreateDerived]
    CodeEvent[] onAnyCardOpened = CodeEvent.empty, onAnyCardMatched = CodeEvent.empty,
                onAnyCardMismatched = CodeEvent.empty;
    [SerializeField, NotNull, CreateDerived, Help(HelpType.Info, "Emitted when all the memory cards are filled correctly.")]
    CodeEvent[] allMatchedCorrectly = CodeEvent.empty;
    #pragma warning restore 649

    /// <summary>
    /// Screen state for one play session, built only through create because the constructor is
    /// private.
    /// </summary>
    public class Init : DefaultScreen {
      readonly MemoryScreenBinding backing;
      /// <summary>
      /// Pairs not yet matched. onFlipSuccess removes entries from it, and an empty list means the
      /// game is won.
      /// </summary>
      readonly List<MemoryCardPairWithCar> unflippedCardPairs;

      public override Option<IScreenAssociatedScene> associatedScene { get; }
      public override bool useBackground => false;

      Init(
        NonEmpty<ImmutableList<CarBinding>> cars,
        MemoryScreenBinding backing, IObserver<ScreenEvent> eventStream,
        RuntimeSceneRefWithComponent<MemoryScreenBinding> sceneRef, LoadingCoverBinding.Init loading
      ) : base(ScreensEnum.MiniGameMemory) {
        this.backing = backing;
        associatedScene = F.some<IScreenAssociatedScene>(new ScreenAssociatedScene(sceneRef));
        backing.quitButton.onClick.subscribe(
          backing.gameObject, _ => eventStream.push(ScreenEventBackClicked.default_)
        );
        // Replay shows the loading cover and leaves this screen. It then reloads the scene in
        // Single mode and pushes a new Init built on the freshly loaded binding before hiding the
        // cover.
        backing.replayButton.onClick.subscribe(backing.gameObject, _ => {
          loading.startedLoading();
          eventStream.push(ScreenEventBackClicked.default_);
          sceneRef.load(LoadSceneMode.Single).onComplete(binding => {
            eventStream.push(new ScreenEventChangeToScreen(new Init(
              cars, binding, eventStream, sceneRef, loading
            )));
            loading.finishedLoading();
          });
        });
        gameObject = backing.gameObject;
        // One generator drives both the position shuffle and the car ordering. shuffleCards hands
        // its advanced state back through ref, so the car ordering uses later draws.
        var rng = Rng.now;
        var pairs = backing._parts.ToImmutableList().toNonEmpty().get;
        shuffleCards(pairs, ref rng);
        // Cars are put in random order and zipped with the pairs, so which car lands on which pair
        // is random too.
        unflippedCardPairs =
          cars.a.OrderBySafe(_ => rng.nextInt(ref rng))
          .zip(pairs.a)
          .Select(tpl => new MemoryCardPairWithCar(tpl._2, tpl._1.loadCarSprites()))
          .ToList();
        foreach (var pair in unflippedCardPairs) pair.instantiate();
        // Both halves subscribe with the same pair value, so a match found from either click order
        // removes that pair.
        foreach (var pair in unflippedCardPairs) {
          subscribeClick(pair.memoryCardPair.firstPart, pair);
          subscribeClick(pair.memoryCardPair.secondPart, pair);
        }
      }

      static void shuffleCards(
        NonEmpty<ImmutableList<MemoryCardPair>> pairs, ref Rng rng
      ) {
        // A ref parameter can't be captured by the lambda below, so a local copy is advanced and
        // written back at the end.
        var r = rng;
        var positions =
          pairs.a.SelectMany(pair => new[] {
            pair.firstPart.toggleable.transform.position,
            pair.secondPart.toggleable.transform.position
          }).OrderBySafe(_ => r.nextInt(ref r)).ToArray();
        // Positions are handed out two at a time. With 3 pairs, pair 0 gets shuffled positions [0]
        // and [1], pair 1 gets [2] and [3], and pair 2 gets [4] and [5]. Cards only trade places
        // among themselves.
        for (var idx = 0; idx < pairs.a.Count; idx++) {
          var pair = pairs.a[idx];
          pair.firstPart.toggleable.transform.position = positions[idx * 2];
          pair.secondPart.toggleable.transform.position = positions[idx * 2 + 1];
        }
        rng = r;
      }

      /// <summary>
      /// Runs the mini-game validation on the cars and the card-pair count first. A returned error
      /// becomes Left; otherwise the Init is built as Right.
      /// </summary>
      public static Either<ErrorMsg, Init> create(
        NonEmpty<ImmutableList<CarBinding>> cars,
        MemoryScreenBinding backing, IObserver<ScreenEvent> eventStream,
        RuntimeSceneRefWithComponent<MemoryScreenBinding> sceneRef, LoadingCoverBinding.Init loading
      ) =>
        MiniGamesScreen.validate(
          MiniGamesScreen.MiniGameType.Memory, cars, backing._parts.Length
        ).toLeft(() => new Init(cars, backing, eventStream, sceneRef, loading));

      /// <summary>
      /// The one card opened and waiting for its partner, or none when no card is waiting.
      /// </summary>
      Option<ClickedMemoryCard> cardInMemory = F.none_;
      void subscribeClick(
        MemoryCard card, MemoryCardPairWithCar clickedCardPair
      ) {
        var toggleable = card.toggleable;
        toggleable.click.subscribe(backing.gameObject, _ => {
          // Only cards in state A react to clicks; any card in another state ignores them.
          if (toggleable.state != TwoStateToggleable.State.A) return;
          toggleable.playForward();
          backing.onAnyCardOpened.invoke();
          var newCard = new ClickedMemoryCard(card, clickedCardPair.car);
          if (cardInMemory.isSome) {
            var memoryCard = cardInMemory.__unsafeGetValue;
            // Both outcomes clear the held card, so the next click starts a new comparison.
            if (newCard.matches(memoryCard)) onFlipSuccess(clickedCardPair);
            else onFlipFailure(card, memoryCard);
          }
          else {
            cardInMemory = newCard.some();
          }
        });
      }

      void onFlipSuccess(MemoryCardPairWithCar flippedCardPair) {
        // Remove finds the entry by struct equality with the value captured in the click handler.
        unflippedCardPairs.Remove(flippedCardPair);
        backing.onAnyCardMatched.invoke();
        flippedCardPair.memoryCardPair.firstPart.onMatch();
        flippedCardPair.memoryCardPair.secondPart.onMatch();
        // The all-matched event fires after the last pair's own onMatch calls.
        if (unflippedCardPairs.isEmpty()) backing.allMatchedCorrectly.invoke();
        cardInMemory = F.none_;
      }

      void onFlipFailure(
        MemoryCard flippedCard, ClickedMemoryCard cardInMemory
      ) {
        backing.onAnyCardMismatched.invoke();
        flippedCard.onMismatch();
        cardInMemory.card.onMismatch();
        // Rollback waits until the newly flipped card and then the held card reach state B, so
        // neither card reverses mid-animation.
        var future = onToggleableEndState(flippedCard.toggleable);
        future = future.flatMap(_ => onToggleableEndState(cardInMemory.card.toggleable));
        future.onComplete(_ => {
          flippedCard.toggleable.rollBack();
          cardInMemory.card.toggleable.rollBack();
        });
        // The parameter shadows the field, hence this. The field is cleared right away, before the
        // rollback runs.
        this.cardInMemory = this.cardInMemory.none;
      }

      public override GameObject gameObject { get; }

      struct ClickedMemoryCard {
        public readonly MemoryCard card;
        readonly CarSprites car;

        public ClickedMemoryCard(MemoryCard card, CarSprites car) {
          this.card = card;
          this.car = car;
        }

        /// <summary>
        /// Identical car sprites mark two cards as partners, and the toggleable check stops a card
        /// from matching itself.
        /// </summary>
        public bool matches(ClickedMemoryCard other) =>
          car == other.car && (card.toggleable != other.card.toggleable);
      }

      struct MemoryCardPairWithCar {
        public readonly MemoryCardPair memoryCardPair;
        public readonly CarSprites car;

        public MemoryCardPairWithCar(MemoryCardPair memoryCardPair, CarSprites car) {
          this.memoryCardPair = memoryCardPair;
          this.car = car;
        }

        public void instantiate() {
          instantiateAt(memoryCardPair.firstPart.spawnCarInto);
          instantiateAt(memoryCardPair.secondPart.spawnCarInto);
        }

        /// <summary>
        /// Spawns the car under the card's spawn transform without keeping its world position, then
        /// applies the icon offset and scale.
        /// </summary>
        void instantiateAt(Transform t) {
          var obj = UnityEngine.Object.Instantiate(car, t, false);
          obj.applyIconOffsetAndScale();
        }
      }

      /// <summary>
      /// Completes at once if the toggleable is already in state B; otherwise it waits on the
      /// toggleable's current transition.
      /// </summary>
      static Future<Unit> onToggleableEndState(TwoStateToggleable toggleable) =>
        toggleable.state == TwoStateToggleable.State.B
        ? Future.successful(F.unit)
        : toggleable.current.toFuture();
    }
  }

  /// <summary>
  /// Concrete serializable scene reference whose loaded scene provides the MemoryScreenBinding that
  /// the replay reload expects.
  /// </summary>
  [Serializable] public class MemoryGameSceneRef: RuntimeSceneRefWithComponent<MemoryScreenBinding> {}
}
