/*
 * Plugs a pony customisation screen into the shared screen flow. A start click opens it, its play
 * button opens world select, and world select goes straight to level select. No car binding is
 * ever selected.
 */
using Assets.Code.Cars;
using Assets.Code.GameType;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Forwarded;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using PonyCustomizeScreen = Assets.Code.Screens.PonyCustomizeScreen;

namespace Assets.Code.Init {
  public class ScreensInitPartPony : ScreensInitPart {
    public readonly PonyCustomizeScreen.Init ponyScreen;

    public ScreensInitPartPony(ScreensInitPartArgs baseArgs, PonyCustomizeScreen.Init ponyScreen) : base(baseArgs, 
      F.lazyLift((IScreen) ponyScreen)
    ) {
      this.ponyScreen = ponyScreen;
      // The play subscription is tied to the pony screen's game object.
      ponyScreen.play.onClick.subscribe(ponyScreen.gameObject, _ => sc.goToNextScreen(screens.worldSelect.get));
    }
    
    protected override IUsableScreen onStartClickChangeScreen => ponyScreen;

    protected override IUsableScreen onWorldSelectClickChangeScreen =>
      screens.levelSelect.get.value;

    protected override Option<CarBinding> selectedCarBinding => F.none<CarBinding>();
  }
}
