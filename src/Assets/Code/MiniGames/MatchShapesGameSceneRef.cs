/*
 * Scene reference for the match-shapes mini-game, whose loaded scene carries a
 * MatchShapesScreenBinding component. The empty subclass gives Unity a concrete serializable type
 * in place of the generic base.
 */
using System;
using System.Collections.Immutable;
using Assets.Code.Cars;
using Assets.Code.Components;
using Assets.Code.Cursor;
using Assets.Code.Screens.CarTakesOff;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.SceneManagement;
using com.beltelor.LORVARELLib.Collection;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.MiniGames {
  [Serializable] public class MatchShapesGameSceneRef: RuntimeSceneRefWithComponent<MatchShapesScreenBinding> {}
}
