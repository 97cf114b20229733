/*
 * Pairs each layer name as Unity stores it with its layer index, so code refers to layers through
 * typed constants instead of raw strings or numbers.
 */
using TypeSafe;

/// <summary>
/// The project's layers, generated from its settings as plain constants.
/// </summary>
public static class SRLayers {
  public static readonly Layer Default = new Layer("Default", 0);
  public static readonly Layer UI = new Layer("UI", 5);
  public static readonly Layer Body = new Layer("Body", 8);
  public static readonly Layer Wheel = new Layer("Wheel", 9);
  public static readonly Layer Terrain = new Layer("Terrain", 10);
  public static readonly Layer Enemy = new Layer("Enemy", 11);
  /// <summary>
  /// The field names put underscores where the layer names have spaces, as in "Enemy Wheel".
  /// </summary>
  public static readonly Layer Enemy_Wheel = new Layer("Enemy Wheel", 12);
  public static readonly Layer Biker_Cage = new Layer("Biker Cage", 13);
  public static readonly Layer Drasator_event = new Layer("Drasator event", 14);
  public static readonly Layer Menu = new Layer("Menu", 15);
}
