/*
 * Kinds of vehicle a world can use, from car to pony.
 */
namespace Assets.Code.Models {
  public enum WorldCarType {
    Car,
    Motorcycle,
    WinterMotorcycle,
    Boat,
    MonsterTruck,
    Sled,
    Pony,
  }
}
