using System;
using System.Reflection;
using UnityEngine;

namespace Example {
  /// <summary>
  /// What the editor's scene and asset files hold: objects made and their serialized fields filled.
  /// </summary>
  public static class Editor {
    public static GameObject ui(string name, Transform parent, params Type[] components) {
      var go = new GameObject(name, typeof(RectTransform));
      if (parent) go.transform.SetParent(parent, false);
      foreach (var c in components) go.AddComponent(c);
      return go;
    }

    /// <summary>Sets a serialized field, private ones and those of base classes too.</summary>
    public static A set<A>(this A target, string field, object value) {
      for (var t = target.GetType(); t != null; t = t.BaseType) {
        var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (f == null) continue;
        f.SetValue(target, value);
        return target;
      }
      throw new ArgumentException($"{target.GetType().Name} has no field {field}");
    }
  }
}
