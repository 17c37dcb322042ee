using System.Collections.Generic;
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Debugging;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Filesystem;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.ResourceReference;
using com.beltelor.LORVARELLib.Utilities;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Cars {
    /// <summary>
    /// Binds a car's title and unique identifier to its sprites, which are resolved by path under a
    /// shared "CarSprites" subdirectory.
    /// </summary>
    public class CarBinding : ScriptableObject, OnObjectValidate {
    #region Editor
    #endregion

    #region Validations
      /// <summary>
      /// Yields an error for each of _title and _uniqueIdentifier that is null or empty, or else
      /// needs trimming. An empty sequence means both are valid. containingComponent is not read.
      /// </summary>
      public IEnumerable<ErrorMsg> onObjectValidate(Object containingComponent) {
        if (_title.isNullOrEmpty(false))
          yield return new ErrorMsg("{0} is null or empty".F(nameof(_title)), this);
        else if (_title.isTrimmable())
          yield return new ErrorMsg("{0} ({1}) needs trimming!".F(nameof(_title), _title), this);

        if (_uniqueIdentifier.isNullOrEmpty(false))
          yield return new ErrorMsg("{0} is null or empty".F(nameof(_uniqueIdentifier)), this);
        else if (_uniqueIdentifier.isTrimmable())
          yield return new ErrorMsg(
            "{0} ({1}) needs trimming!".F(nameof(_uniqueIdentifier), _uniqueIdentifier), this
          );
      }
    #endregion

    #region Instance Properties/Methods/Fields

      [SerializeField, NotNull] string _title;
      public bool supportsMiniGames => _supportsMiniGames;
      [SerializeField] bool _supportsMiniGames = true;
      [SerializeField, NotNull] string _uniqueIdentifier;

      public string title => _title;
      public string uniqueIdentifier => _uniqueIdentifier;

      /// <summary>
      /// For an identifier "car01" this gives "car01.prefab".
      /// </summary>
      string prefabName => "{0}.prefab".F(uniqueIdentifier);

      /// <summary>
      /// This subdirectory name must match resourcesSubDir, so the editor path and the runtime
      /// lookup point at the same asset.
      /// </summary>
      public static readonly PathStr generatedCarSubDir =
        BuildPaths.GENERATED_RESOURCES_DIR / "CarSprites";

      /// <summary>
      /// This is the editor-side path, which carries the .prefab extension. The runtime path leaves
      /// the extension off.
      /// </summary>
      public PathStr carSpritesEditorResourcePath => generatedCarSubDir / prefabName;
      const string resourcesSubDir = "CarSprites";
      PathStr carSpritesRuntimeResourcePath =>
        PathStr.a(resourcesSubDir) / uniqueIdentifier;

      /// <summary>
      /// Loads synchronously. rightOrThrow throws when the load returns a left (failure).
      /// </summary>
      public CarSprites loadCarSprites() {
        return ResourceReference.load<CarSprites>(carSpritesRuntimeResourcePath).rightOrThrow;
      }

      /// <summary>
      /// Returns the raw request together with a future. On failure the error is logged and the
      /// future stays unfulfilled, so awaiting callers never complete rather than seeing an error.
      /// </summary>
      public System.Tpl<ResourceRequest, Future<CarSprites>> loadCarSpritesAsync() {
        var t = ResourceReference.loadAsync<CarSprites>(carSpritesRuntimeResourcePath);
        return F.t(t._1, t._2.flatMap(either => {
          if (either.isRight) return Future<CarSprites>.successful(either.rightOrThrow);
          Log.d.error(either.leftOrThrow);
          return Future<CarSprites>.unfulfilled;
        }));
      }
    #endregion
    }
}
