/*
 * Tests engine sounds, one-off sounds and looping sounds by building the needed game objects by
 * hand and stepping frames. Results are read from the AudioSource each engine component uses, and
 * from whether the sound objects still exist.
 */
using AdvancedInspector;
using Assets.Code;
using Assets.Code.Sounds;
using UnityEngine;
using Xunit;

namespace Game.Tests {
  public class AudioTests : EngineTest {
    /// <summary>A car at rest whose wheels touch nothing, as the race makes it.</summary>
    static BaseCar car() {
      var car = new GameObject("car").AddComponent<BaseCar>();
      car.body = car.gameObject.AddComponent<Rigidbody2D>();
      car.leftWheel = new GameObject("leftWheel").AddComponent<Rigidbody2D>();
      car.rightWheel = new GameObject("rightWheel").AddComponent<Rigidbody2D>();
      return car;
    }

    /// <summary>
    /// Puts an engine of the given kind on its own object and binds it to the car, with null as the
    /// second init argument.
    /// </summary>
    static T engine<T>(BaseCar car) where T : CarAudio {
      var engine = new GameObject("customAudio").AddComponent<T>();
      engine.init(car, null);
      return engine;
    }

    [Fact]
    public void anEngineHeardOnlyOnTouchFadesOutWhileTheWheelsAreInTheAir() {
      var engine = engine<CarAudio>(car());
      engine.onlyOnTouch = true;
      var audio = engine.GetComponent<AudioSource>();
      // 120 frames give the fade time to take the volume below half.
      Frames.run(120);
      Assert.True(audio.volume < 0.5f, $"volume {audio.volume}");
    }

    [Fact]
    public void aSickCarPlaysTheSickClipAtItsOwnPitchAndVolume() {
      var sick = car();
      // The body moves at 20 units along x before the engine is bound to the car.
      sick.body.velocity = new Vector2(20, 0);
      var engine = engine<CarAudioWithSick>(sick);
      engine.sickVolume = 0.5f;
      sick.setMaterial(new Material(Shader.Find("sick")));
      // One fixed step with its flag true works out the sound and one frame applies it; the sick
      // clip plays at pitch 1 and at the sickVolume of 0.5 set above.
      engine.fixedUpdate(true);
      Frames.run();
      var audio = engine.GetComponent<AudioSource>();
      Assert.Equal((1f, 0.5f), (audio.pitch, audio.volume));
    }

    [Fact]
    public void aSlowedSoundLivesUntilItsPlaybackEnds() {
      var honk = ScriptableObject.CreateInstance<SoundInfo>();
      // Two seconds of mono audio at 44100 samples a second; a pitch range of exactly 0.5 plays it
      // at half speed, so playback lasts four seconds.
      honk.clips = new[] { AudioClip.Create("honk", 2 * 44100, 1, 44100, false) };
      honk.pitchRange = new RangeFloat(0.5f, 0.5f);
      var sound = honk.play();
      // At 60 frames a second, as the test counts, the sound still exists after three seconds and
      // is gone after five, which the object's bool conversion reports as false.
      Frames.run(3 * 60);
      Assert.True(sound);
      Frames.run(2 * 60);
      Assert.False(sound);
    }

    [Fact]
    public void aFadedOutLoopIsDestroyedThoughItsTargetStaysActive() {
      var rocket = new GameObject("rocketSound").AddComponent<ContinuousSoundPlayer>();
      rocket.init(ScriptableObject.CreateInstance<ContinuousSoundInfo>());
      rocket.play();
      rocket.fadeOut();
      // A second of frames is enough for the fade to end, after which no ContinuousSoundHelper
      // remains, though the player's object stays active.
      Frames.run(60);
      Assert.Empty(Object.FindObjectsOfType<ContinuousSoundHelper>());
    }
  }
}
