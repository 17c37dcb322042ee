/*
 * Wires the data-collection toggle through the nested Init object. It shows the stored setting
 * once. A click while collection is off turns it on directly. A click while it is on asks for
 * confirmation before turning it off and telling the player to restart.
 */
using com.beltelor.LORVARELLib.Reactive;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Factories;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Extensions;
using UnityEngine;

namespace Assets.Code.Screens.Bindings {
  public class DataCollectionToggle : ToggleBinding {
    static IRxRef<bool> setting => Settings.userAllowsDataCollection;

    DataCollectionToggle() {}

    public class Init {
      readonly DataCollectionToggle backing;

      public Init(DataCollectionToggle backing, LazyVal<DialogFactory> dialogFactory) {
        this.backing = backing;
        
        // Syncs the look once at construction; later setting changes are not observed here.
        backing.setEnabled(setting.value);

        backing.uiClick.subscribe(backing.gameObject, _ => {
          if (setting.value) {
            var future = dialogFactory.get.createQuestion(
              "Are you sure you want to opt-out of data collection?" +
              "\n\nYou will get less relevant advertisments which may affect your experience.",
              "Yes", "No", null, false, new Vector2(950, 300)
            );
            // Only a Yes answer opts out; No leaves the setting on.
            future.onComplete(yes => {
              if (yes) {
                setEnabled(false);
                dialogFactory.get.createShortInfo(
                  "Opt-out successful.\n\nPlease restart the game for it to fully take effect.", "Close",
                  ModalDialog.ButtonColor.ORANGE, FloatingWindow.DEFAULT_SIZE.withY(400)
                );
              }
            });
          }
          else setEnabled(true);
        });
      }

      /// <summary>
      /// Writes the setting first, then logs when debug logging is on, and updates the toggle's
      /// look.
      /// </summary>
      void setEnabled(bool enabled) {
        setting.value = enabled;
        if (Log.d.isDebug()) Log.d.debug($"{nameof(DataCollectionToggle)} clicked, enabled = {enabled}", backing);
        backing.setEnabled(enabled);
      }
    }
  }
}
