/*
 * Builds the settings panel, the About screen and the modal dialog prefab, and stores each one on
 * the ScreensBinding. Each toggle is an Image holding On and Off children. Each button is an Image
 * with a click forwarder and a Label text child. The dialog has a null parent, so it is a root
 * outside the main scene.
 */
using System;
using Assets.Code.Screens;
using Assets.Code.Screens.Bindings;
using Assets.Code.Screens.Dialog;
using Assets.modules.module_sounds;
using com.beltelor.LORVARELLib.Components;
using UnityEngine;
using UnityEngine.UI;
using static Example.Editor;

namespace Example {
  /// <summary>
  /// The main scene's settings panel, its About button and screen, and the dialog prefab.
  /// </summary>
  public static class SettingsUI {
    public static void build(Transform ui, ScreensBinding screens) {
      var panel = Editor.ui("Settings", ui).transform;
      toggle("Music", panel, typeof(MusicToggle));
      toggle("Sound", panel, typeof(SoundToggle)).set("clickSound", sound("click"));
      // Internal to the game: the editor adds it by its type name.
      toggle("Notifications", panel, typeof(MusicToggle).Assembly.GetType("Assets.Code.Screens.Bindings.LocalNotificationsToggle"));
      // The two accelerometer toggles differ only in that this one has enablesAccelerometer set to
      // true.
      toggle("AccelerometerOn", panel, typeof(AccelerometerToggle)).set("enablesAccelerometer", true);
      toggle("AccelerometerOff", panel, typeof(AccelerometerToggle));
      screens.aboutButton = button("About", "About", panel);

      var about = Editor.ui("AboutScreen", ui);
      screens.about = about.AddComponent<AboutScreen>()
        .set("dataCollection", toggle("DataCollection", about.transform, typeof(DataCollectionToggle)))
        .set("privacyPolicy", button("PrivacyPolicy", "Privacy policy", about.transform))
        .set("termsOfService", button("Terms", "Terms of use", about.transform))
        .set("close", button("AboutClose", "Close", about.transform));
      screens.dialog = dialogPrefab();
    }

    /// <summary>
    /// The type passed in must derive from ToggleBinding, or the cast fails.
    /// </summary>
    static ToggleBinding toggle(string name, Transform parent, Type type) {
      var go = ui(name, parent, typeof(Image));
      return ((ToggleBinding) go.AddComponent(type))
        .set("onView", ui("On", go.transform, typeof(Image)))
        .set("offView", ui("Off", go.transform, typeof(Image)));
    }

    /// <summary>
    /// These helpers are internal so that WorldsUI can use them through its using static import.
    /// </summary>
    internal static UIClickForwarder button(string name, string label, Transform parent) {
      var go = ui(name, parent, typeof(Image), typeof(UIClickForwarder));
      text("Label", label, go.transform);
      return go.GetComponent<UIClickForwarder>();
    }

    internal static Text text(string name, string value, Transform parent) {
      var text = ui(name, parent, typeof(Text)).GetComponent<Text>();
      text.text = value;
      return text;
    }

    /// <summary>
    /// The SoundInfo and its clip share one name, so "click" gives an asset and a clip both named
    /// click.
    /// </summary>
    static SoundInfo sound(string name) {
      var sound = ScriptableObject.CreateInstance<SoundInfo>();
      sound.name = name;
      return sound.set("clip", new AudioClip { name = name });
    }

    /// <summary>
    /// The title, the text and the OK and Cancel labels all start empty.
    /// </summary>
    static ModalDialog dialogPrefab() {
      var go = ui("Dialog", null);
      EngineLoop.markAsset(go);
      var dialog = go.AddComponent<ModalDialog>();
      dialog.title = text("DialogTitle", "", go.transform);
      dialog.text = text("DialogText", "", go.transform);
      dialog.close = button("DialogClose", "X", go.transform);
      dialog.buttons = new[] { button("DialogOk", "", go.transform), button("DialogCancel", "", go.transform) };
      return dialog;
    }
  }
}
