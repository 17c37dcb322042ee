/*
 * Wires the about screen's serialized controls when an Init is constructed. The two legal buttons
 * open their URLs through Application.OpenURL, and the close button pushes a back-click event onto
 * the supplied screen event stream. The data-collection toggle is shown, and given its own
 * binding, only when data collection is allowed. Each subscription is registered against the
 * backing game object.
 */
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Screens {
  public class AboutScreen : ScreenBehaviour {
    [SerializeField, NotNull] UIClickForwarder close;
    [SerializeField, NotNull] UIClickForwarder termsOfService;
    [SerializeField, NotNull] UIClickForwarder privacyPolicy;
    [SerializeField, NotNull] Bindings.DataCollectionToggle dataCollection;

    AboutScreen() {}

    /// <summary>
    /// Screen wrapper that does all of its wiring in the constructor and exposes the backing
    /// behaviour's game object as its own.
    /// </summary>
    public class Init : DefaultScreen, IUsableScreen {
      readonly AboutScreen backing;

      public Init(
        AboutScreen backing, 
        IObserver<Events.ScreenEvent> eventStream,
        DataCollectionAllowed enableDataCollection,
        LazyVal<Factories.DialogFactory> dialogFactory
      ) : base(enums.ScreensEnum.About) {
        this.backing = backing;
        backing.privacyPolicy.onClick.subscribe(
            backing.gameObject, _ => Application.OpenURL(Assets.modules.legal_gates.ConsentGate.PRIVACY_POLICY_LINK)
        );
        backing.termsOfService.onClick.subscribe(
          backing.gameObject, _ => Application.OpenURL(Assets.modules.legal_gates.ConsentGate.TERMS_OF_USE_LINK)
        );
        backing.close.onClick.subscribe(
          backing.gameObject, _ => eventStream.push(Events.ScreenEventBackClicked.default_)
        );

        // The toggle is hidden when collection is not allowed, so its binding is created only for
        // the visible case; forSideEffects discards the Init because only its construction
        // matters.
        backing.dataCollection.gameObject.SetActive(enableDataCollection.value);
        if (enableDataCollection.value) {
          new Bindings.DataCollectionToggle.Init(backing.dataCollection, dialogFactory).forSideEffects();
        }
      }

      public override GameObject gameObject => backing.gameObject;
    }
  }
}
