using System.Collections.Generic;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace Assets.Code {
  /// <summary>
  /// Makes a part of the car float: while it is in a <see cref="WaterSplash"/> body of water, its
  /// body is pushed up by a fixed force and slowed down by drag. Each time it falls into one, the
  /// water splashes and <see cref="splash"/> tells which water it was, e.g. to tell mud by its tag.
  /// </summary>
  public class WaterFloatSimple : MonoBehaviour, IMB_FixedUpdate, IMB_OnTriggerEnter2D, IMB_OnTriggerExit2D {
    /// <summary>The floating body; the one on this object when empty.</summary>
    public Rigidbody2D body;
    /// <summary>Upward force while in water, against gravity's pull of about 10.</summary>
    public float buoyancy = 15;
    /// <summary>Share of the velocity lost per second in water.</summary>
    public float drag = 2;

    readonly Subject<Collider2D> _splash = new Subject<Collider2D>();
    public com.beltelor.TLPLib.Reactive.IObservable<Collider2D> splash => _splash;

    /// <summary>The waters the part is in; a part can touch two at their border.</summary>
    readonly List<Collider2D> waters = new List<Collider2D>();

    public void OnTriggerEnter2D(Collider2D collider) {
      var water = collider.GetComponent<WaterSplash>();
      if (!water) return;
      // Already in another one of the waters: it floats on, without a new splash.
      var wasInWater = inWater;
      if (!waters.Contains(collider)) waters.Add(collider);
      if (wasInWater) return;
      water.splash(transform.position);
      _splash.push(collider);
    }

    public void OnTriggerExit2D(Collider2D collider) => waters.Remove(collider);

    public void FixedUpdate() {
      // Waters destroyed or disabled while the part was in them send no exit.
      waters.RemoveAll(w => !w || !w.enabled);
      if (!inWater) return;
      var floating = body ? body : GetComponent<Rigidbody2D>();
      if (!floating) return;
      floating.AddForce(new Vector2(0, buoyancy));
      floating.velocity *= Mathf.Max(1 - drag * Time.fixedDeltaTime, 0);
      floating.angularVelocity *= Mathf.Max(1 - drag * Time.fixedDeltaTime, 0);
    }

    bool inWater => waters.Count > 0;
  }
}
