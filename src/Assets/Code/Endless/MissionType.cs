/*
 * Names mission kinds, valued 0 to 5 in order, with None set apart at 999.
 */
namespace Assets.Code.Endless {
  public enum MissionType {
    CompleteHighestLevel,
    CollectCoins,
    FindObject,
    DontUsePowerup,
    GoXMetersInEndless,
    CompleteLevelInXSeconds,

    None = 999
  }
}
