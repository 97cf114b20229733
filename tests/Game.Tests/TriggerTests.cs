/*
 * Checks that UnityEventOnTriggerLayer fires its event only for colliders on a layer in its mask,
 * and only once. Entering the trigger is simulated by invoking its OnTriggerEnter2D method
 * directly with a collider set up on a given layer.
 */
using System.Reflection;
using Assets.Code.Utils;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace Game.Tests {
  public class TriggerTests : EngineTest {
    /// <summary>What the engine does when a collider enters the trigger.</summary>
    static void enter(Component trigger, Collider2D other) =>
      trigger.GetType().GetMethod("OnTriggerEnter2D", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
        .Invoke(trigger, new object[] { other });

    static Collider2D colliderOnLayer(int layer) {
      var go = new GameObject("car");
      go.layer = layer;
      return go.AddComponent<Collider2D>();
    }

    [Fact]
    public void aColliderOfTheLayerRunsTheActionOnceAndAnotherDoesNot() {
      var trigger = new GameObject("finish").AddComponent<UnityEventOnTriggerLayer>();
      trigger.layerMask = SRLayers.Body.mask;
      var runs = 0;
      trigger.onTrigger.AddListener(() => runs++);

      // A Terrain collider is outside the Body mask and must not fire the event.
      enter(trigger, colliderOnLayer(SRLayers.Terrain));
      Assert.Equal(0, runs);
      enter(trigger, colliderOnLayer(SRLayers.Body));
      // A second Body entry leaves the count at 1, so the action runs only on the first entry.
      enter(trigger, colliderOnLayer(SRLayers.Body));
      Assert.Equal(1, runs);
    }
  }
}
