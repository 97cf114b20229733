/*
 * Lets a config object expose the tilt control settings it carries.
 */
namespace Assets.Code.Configuration {
  public interface IConfigWithTilt {
    TiltControlSettings tiltControlSettings { get; }
  }
}
