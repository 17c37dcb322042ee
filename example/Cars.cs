using Assets.Code.Cars;
using UnityEngine;

namespace Example {
  /// <summary>The car assets, as the editor's files would hold them.</summary>
  public static class Cars {
    /// <summary>
    /// A car asset (a CarBinding or a subclass) and its sprites prefab, a body and wheels, kept under
    /// Resources as CarSprites/id.
    /// </summary>
    public static A car<A>(string name, string title, string id) where A : CarBinding {
      var sprites = new GameObject(id).AddComponent<CarSprites>()
        .set("_iconOffset", new Vector2(0, 0.5f)).set("_iconScaleFactor", 0.5f);
      var order = 0;
      foreach (var part in new[] { "Body", "Wheels" }) {
        var go = new GameObject(part);
        go.transform.SetParent(sprites.transform, false);
        var renderer = go.AddComponent<SpriteRenderer>();
        renderer.sprite = new Sprite { name = $"{id} {part}" };
        renderer.sortingOrder = order++;
      }
      Resources.register($"CarSprites/{id}", sprites);
      var binding = ScriptableObject.CreateInstance<A>().set("_title", title).set("_uniqueIdentifier", id);
      binding.name = name;
      return binding;
    }
  }
}
