// Replacement of the maker's utility library (com.beltelor.TLPLib): interfaces naming the engine's
// messages, so a component's message methods are declared through them.
using UnityEngine;

namespace com.beltelor.TLPLib.Components.Interfaces {
  public interface IMB_Awake { void Awake(); }
  public interface IMB_Start { void Start(); }
  public interface IMB_OnEnable { void OnEnable(); }
  public interface IMB_OnDisable { void OnDisable(); }
  public interface IMB_Update { void Update(); }
  public interface IMB_FixedUpdate { void FixedUpdate(); }
  public interface IMB_LateUpdate { void LateUpdate(); }
  public interface IMB_OnValidate { void OnValidate(); }
  public interface IMB_OnTriggerEnter2D { void OnTriggerEnter2D(Collider2D collider); }
  public interface IMB_OnTriggerExit2D { void OnTriggerExit2D(Collider2D collider); }
  public interface IMB_OnCollisionEnter2D { void OnCollisionEnter2D(Collision2D collision); }
}
