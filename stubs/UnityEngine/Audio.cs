// Stand-in for the Unity engine (UnityEngine, UnityEngine.Audio): audio, inert. Nothing is heard. An
// AudioSource holds what is set (clip, volume, pitch, loop, time, mixer group); it is playing from
// Play or PlayScheduled until Stop, and a clip that does not loop and has a length ends by itself once
// that length (less the start time) has passed on AudioSettings.dspTime. AudioClip.Create makes a
// clip of a given length (samples / frequency); no sound data is kept.
namespace UnityEngine.Audio {
  public class AudioMixerGroup : Object { }
}

namespace UnityEngine {
  public sealed class AudioClip : Object {
    AudioClip() { }

    public float length { get; private set; }

    public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
      new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
  }

  public sealed class AudioSource : Behaviour {
    bool playing;
    double startDsp;
    float startTime;

    public AudioClip clip { get; set; }
    public float volume { get; set; } = 1f;
    public float pitch { get; set; } = 1f;
    public bool loop { get; set; }
    public float time { get; set; }
    public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

    public bool isPlaying {
      get {
        if (!playing) return false;
        if (loop || clip == null || clip.length <= 0) return true;
        return AudioSettings.dspTime < startDsp + (clip.length - startTime);
      }
    }

    public void Play() => PlayScheduled(AudioSettings.dspTime);

    public void PlayScheduled(double time) {
      playing = true;
      startDsp = time;
      startTime = this.time;
    }

    public void Stop() => playing = false;
  }
}
