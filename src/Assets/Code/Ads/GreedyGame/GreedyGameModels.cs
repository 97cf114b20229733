/*
 * GreedyGame ad plumbing: typed unit-id wrappers, an agent that forwards to the SDK, a fake agent
 * fed by a future of textures, an instance that binds an agent to a new listener, and the
 * serialized id settings. Texture requests pass a unit id and a callback that receives the id and
 * the texture. GreedyGameInstance calls agent.init in its constructor, so building one starts
 * whichever agent it wraps.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Assets.Code.Screens;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using GreedyGame.Runtime;
using UnityEngine;
using static com.beltelor.TLPLib.Logger.Log;

namespace Assets.Code.Ads.GreedyGame {
  /// <summary>
  /// Wraps a native unit id string so it can't be mixed up with a float unit id. The static a
  /// builds one and works as a method group in the conversions below.
  /// </summary>
  public struct GreedyGameNativeUnitId {
    public readonly string value;
    public GreedyGameNativeUnitId(string value) { this.value = value; }
    public static GreedyGameNativeUnitId a(string value) => new GreedyGameNativeUnitId(value);
    public override string ToString() => $"{nameof(GreedyGameNativeUnitId)}[{value}]";
  }

  /// <summary>
  /// The same wrapper, for float unit ids.
  /// </summary>
  public struct GreedyGameFloatUnitId {
    public readonly string value;
    public GreedyGameFloatUnitId(string value) { this.value = value; }
    public static GreedyGameFloatUnitId a(string value) => new GreedyGameFloatUnitId(value);
    public override string ToString() => $"{nameof(GreedyGameFloatUnitId)}[{value}]";
  }

  /// <summary>
  /// Passes each call straight to the wrapped SDK agent.
  /// </summary>
  public class RealGreedyGameAgent : IGreedyGameAgent {
    readonly GreedyGameAgent agent;

    public RealGreedyGameAgent(GreedyGameAgent agent) { this.agent = agent; }
    public void init(IAgentListener listener) => agent.init(listener);
    public void getFloatUnitTexture(string unit_id, GreedyGameAgent.AdunitListener listener) => 
      agent.getFloatUnitTexture(unit_id, listener);
    public void getNativeUnitTexture(string unit_id, GreedyGameAgent.AdunitListener listener) => 
      agent.getNativeUnitTexture(unit_id, listener);
    public void showEngagementWindow(string unit_id) => agent.showEngagementWindow(unit_id);
  }
  
  public class FakeGreedyGameAgent : IGreedyGameAgent {
    Future<Dictionary<string, Texture2D>> texturesF;
    readonly Promise<IAgentListener> listenerP;

    public FakeGreedyGameAgent(Future<Dictionary<string, Texture2D>> texturesF) {
      if (shouldLog) log($"constructor({texturesF})");
      this.texturesF = texturesF;

      // The zip waits for both the listener from init and the textures, so onAvailable fires only
      // after both have arrived, in either order.
      var listenerF = Future<IAgentListener>.async(out listenerP);
      texturesF.onComplete(textures => {
        if (shouldLog)
          log($"textures complete: {textures.asString()}");
      });
      var zipF = listenerF.zip(texturesF);

      zipF.onComplete(t => {
        if (shouldLog)
          log("listener & textures complete");
        // t._1 is the listener half of the zipped pair.
        t._1.onAvailable();
      });
    }

    public void init(IAgentListener listener) {
      if (shouldLog) log($"{nameof(init)}({listener})");
      listenerP.complete(listener);
    }

    /// <summary>
    /// Each request waits for the textures. A unit id that is not in the dictionary makes the
    /// indexer throw KeyNotFoundException when the callback runs.
    /// </summary>
    void getUnitTexture(string unit_id, GreedyGameAgent.AdunitListener listener) {
      texturesF.onComplete(textures => listener(unit_id, textures[unit_id]));
    }

    public void getFloatUnitTexture(string unit_id, GreedyGameAgent.AdunitListener listener) =>
      getUnitTexture(unit_id, listener);

    public void getNativeUnitTexture(string unit_id, GreedyGameAgent.AdunitListener listener) =>
      getUnitTexture(unit_id, listener);

    /// <summary>
    /// This logs without checking shouldLog.
    /// </summary>
    public void showEngagementWindow(string unit_id) =>
      log($"{nameof(showEngagementWindow)}({unit_id})");

    static bool shouldLog => Log.isDebug;
    static void log(object o) => Log.rdebug($"{nameof(FakeGreedyGameAgent)}: {o}");
  }

  public struct GreedyGameInstance {
    public readonly IGreedyGameAgent agent;
    public readonly FKRGreedyGameAgentListener listener;
    public readonly ILog log;

    public GreedyGameInstance(IGreedyGameAgent agent, ILog log = null) {
      this.agent = agent;
      // Reassigning the parameter means the listener below also gets the default logger when null
      // was passed.
      this.log = log = log ?? Log.defaultLogger;
      listener = new FKRGreedyGameAgentListener(log);
      if (log.isDebug()) log.debug($"Initializing {nameof(GreedyGameInstance)}");
      // init runs last, after the listener has been created.
      agent.init(listener);
    }
  }

  [Serializable]
  public class GreedyGameValues {
    [SerializeField] string _gameId;
    [SerializeField] string _mainLogoNativeUnitId;
    [SerializeField] string _uiTopBarNativeUnitId;

    /// <summary>
    /// Empty defaults keep these arrays non-null on new instances.
    /// </summary>
    [SerializeField] string[] _billboardNativeUnitIds = { };
    [SerializeField] string[] _coinNativeUnitIds = { };
    [SerializeField] string[] _finishFlagNativeUnitIds = { };

    public string floatUnitIdStart, floatUnitIdLevelSelect, floatUnitIdCarSelect, floatUnitIdFinish;

    /// <summary>
    /// An id that nonEmptyOpt rejects with trimming on gives an empty Option; any other id is
    /// wrapped by f.
    /// </summary>
    static Option<Id> toOption<Id>(string id, Fn<string, Id> f) =>
      id.nonEmptyOpt(trim: true).map(f);

    public string gameId => _gameId;
    /// <summary>
    /// Builds a new array on every access, in the order start, level select, car select, finish.
    /// The fields are copied as they are, without the blank check that toOption applies.
    /// </summary>
    public string[] floatUnitIDs => new[] { floatUnitIdStart, floatUnitIdLevelSelect, floatUnitIdCarSelect, floatUnitIdFinish };
    public Option<GreedyGameNativeUnitId> mainLogoUnitId => 
      toOption(_mainLogoNativeUnitId, GreedyGameNativeUnitId.a);
    public Option<GreedyGameNativeUnitId> uiTopBarNativeUnitId => 
      toOption(_uiTopBarNativeUnitId, GreedyGameNativeUnitId.a);
    /// <summary>
    /// Each access converts the whole serialized array again.
    /// </summary>
    public ImmutableArray<GreedyGameNativeUnitId> billboardNativeUnitIds => _billboardNativeUnitIds.toImmutable(GreedyGameNativeUnitId.a);
    public ImmutableArray<GreedyGameNativeUnitId> coinNativeUnitIds => _coinNativeUnitIds.toImmutable(GreedyGameNativeUnitId.a);
    public ImmutableArray<GreedyGameNativeUnitId> finishFlagNativeUnitIds => _finishFlagNativeUnitIds.toImmutable(GreedyGameNativeUnitId.a);

    public override string ToString() =>
      $"{nameof(GreedyGameValues)}[" +
      $"{nameof(_gameId)}: {_gameId}, " +
      $"{nameof(floatUnitIdStart)}: {floatUnitIdStart}, " +
      $"{nameof(floatUnitIdLevelSelect)}: {floatUnitIdLevelSelect}, " +
      $"{nameof(floatUnitIdCarSelect)}: {floatUnitIdCarSelect}, " +
      $"{nameof(floatUnitIdFinish)}: {floatUnitIdFinish}, " +
      $"{nameof(mainLogoUnitId)}: {mainLogoUnitId}, " +
      $"{nameof(finishFlagNativeUnitIds)}: {finishFlagNativeUnitIds}, " +
      $"{nameof(uiTopBarNativeUnitId)}: {uiTopBarNativeUnitId}, " +
      $"{nameof(billboardNativeUnitIds)}: {billboardNativeUnitIds.mkStringEnum()}, " +
      $"{nameof(coinNativeUnitIds)}: {coinNativeUnitIds.mkStringEnum()}" +
      $"]";
  }
}
