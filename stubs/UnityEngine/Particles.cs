// Stand-in for the Unity engine (UnityEngine): ParticleSystem, inert. No particle is made; the system
// holds what is set. Play and Stop set isPlaying. As in Unity, the emission module is a struct that
// stands for its system: setting enabled or rate on a copy changes the system.
namespace UnityEngine {
  public sealed class ParticleSystem : Component {
    bool emissionEnabled = true;
    MinMaxCurve emissionRate = new MinMaxCurve(10f);

    public bool isPlaying { get; private set; }
    public float startSpeed { get; set; } = 5f;
    public EmissionModule emission => new EmissionModule(this);

    public void Play() => isPlaying = true;
    public void Stop() => isPlaying = false;

    public struct EmissionModule {
      readonly ParticleSystem system;

      internal EmissionModule(ParticleSystem system) { this.system = system; }

      public bool enabled {
        get => system.emissionEnabled;
        set => system.emissionEnabled = value;
      }

      public MinMaxCurve rate {
        get => system.emissionRate;
        set => system.emissionRate = value;
      }
    }

    public struct MinMaxCurve {
      public MinMaxCurve(float constant) { this.constant = constant; }

      public float constant { get; set; }
    }
  }
}
