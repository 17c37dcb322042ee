/*
 * Builds dialogs by cloning the prefab under the parent and filling in the text, the title and the
 * button labels. Each button click destroys the dialog and then runs that button's answer.
 * createQuestion turns the answer into a Future<bool>: yes completes it with true, while no or the
 * close button completes it with false.
 */
using System;
using Assets.Code.Screens.Dialog;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Assets.Code.Screens.Factories {
  /// <summary>Shows dialogs cloned from the dialog prefab; a dialog goes away when it is answered.</summary>
  public class DialogFactory {
    readonly ModalDialog prefab;
    readonly Transform parent;

    public DialogFactory(ModalDialog prefab, Transform parent) {
      this.prefab = prefab;
      this.parent = parent;
    }

    /// <summary>True for yes; false for no, or for the close button when closable.</summary>
    public Future<bool> createQuestion(
      string text, string yes, string no, string title, bool closable, Vector2 size
    ) => Future<bool>.async(p => {
      var dialog = create(text, title, closable, size);
      showButton(dialog, 0, yes, ModalDialog.ButtonColor.GREEN, () => p.complete(true));
      showButton(dialog, 1, no, ModalDialog.ButtonColor.ORANGE, () => p.complete(false));
      dialog.close.onClick.subscribe(dialog.gameObject, _ => closeWith(dialog, () => p.complete(false)));
    });

    public void createShortInfo(string text, string button, ModalDialog.ButtonColor color, Vector2 size) {
      var dialog = create(text, null, false, size);
      // The single button only closes the dialog, since there is no answer to report.
      showButton(dialog, 0, button, color, () => {});
      // An info dialog has one button, so the second button slot is hidden.
      dialog.buttons[1].gameObject.SetActive(false);
    }

    ModalDialog create(string text, string title, bool closable, Vector2 size) {
      var dialog = Object.Instantiate(prefab, parent);
      ((RectTransform) dialog.transform).sizeDelta = size;
      dialog.text.text = text;
      // A null title is hidden rather than shown, and its text is still cleared so no prefab text
      // shows through.
      dialog.title.text = title ?? "";
      dialog.title.gameObject.SetActive(title != null);
      dialog.close.gameObject.SetActive(closable);
      return dialog;
    }

    static void showButton(ModalDialog dialog, int index, string label, ModalDialog.ButtonColor color, Action onClick) {
      var button = dialog.buttons[index];
      button.GetComponentInChildren<Text>().text = label;
      // Any color other than ORANGE gets the green tint.
      button.GetComponent<Image>().color =
        color == ModalDialog.ButtonColor.ORANGE ? new Color(1, .55f, .1f) : new Color(.35f, .75f, .2f);
      button.onClick.subscribe(dialog.gameObject, _ => closeWith(dialog, onClick));
    }

    static void closeWith(ModalDialog dialog, Action answer) {
      // Object.Destroy takes effect at the end of the frame, so the answer still runs while the
      // dialog exists.
      Object.Destroy(dialog.gameObject);
      answer();
    }
  }
}
