using System;
using System.Linq;
using Assets.Code.Screens;
using com.beltelor.LORVARELLib.Concurrent;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Code.Components {
  /// <summary>A scene of the build settings, by name.</summary>
  [Serializable] public class RuntimeSceneRef {
    [SerializeField, NotNull] public string sceneName;

    public void unload() => SceneManager.UnloadSceneAsync(SceneManager.GetSceneByName(sceneName));
  }

  /// <summary>A scene whose root objects hold an A.</summary>
  [Serializable] public class RuntimeSceneRefWithComponent<A> : RuntimeSceneRef where A : Component {
    /// <summary>Completes with the A on the scene's root objects once the scene is loaded.</summary>
    public Future<A> load(LoadSceneMode mode) => Future<A>.async(p =>
      SceneManager.LoadSceneAsync(sceneName, mode).completed += _ => p.complete(
        SceneManager.GetSceneByName(sceneName).GetRootGameObjects().Select(go => go.GetComponent<A>()).First(a => a)
      )
    );
  }

  /// <summary>A screen's scene, unloaded when the screen is left.</summary>
  public class ScreenAssociatedScene : IScreenAssociatedScene {
    readonly RuntimeSceneRef scene;

    public ScreenAssociatedScene(RuntimeSceneRef scene) { this.scene = scene; }

    public void unload() => scene.unload();
  }
}
