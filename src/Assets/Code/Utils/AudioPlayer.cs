/*
 * Wraps a pool of AudioBinding copies behind static play calls. init must set the instance before
 * any static play call, and each borrowed binding returns itself to the pool when its playback
 * finishes.
 */
using System;
using com.beltelor.TLPLib.Extensions;
using UnityEngine;
using Settings = com.beltelor.ObroVia.Settings;

namespace Assets.Code.Utils {
  public class AudioPlayer {
    static AudioPlayer instance;
    Smooth.Pools.Pool<AudioBinding> pool;

    public static void init(AudioPlayer player) { instance = player; }
    public static void play(Audio audio) { instance.playAudio(audio); }
    public static void play(AudioWithFade audio, float duration) { instance.playAudio(audio, duration); }

    public AudioPlayer(AudioBinding binding) {
      // Each new copy gets its release hook pointed at pool.Release, and the reset delegate clears
      // loop and fade settings so a reused binding does not keep earlier ones.
      pool = new Smooth.Pools.Pool<AudioBinding>(
        create: () => UnityEngine.Object.Instantiate(binding).tap(setRelease),
        reset: a => a.reset()
      );
    }

    public void playAudio(Audio audio) {
      if (!Settings.soundsEnabled.value) return;
      if (audio.clip != null) {
        pool.Borrow().play(audio);
      }
    }

    public void playAudio(AudioWithFade audio, float duration) {
      if (audio.clip != null) {
        pool.Borrow().play(audio, duration);
      }
    }

    void setRelease(AudioBinding a) => a.release = pool.Release;
  }
}
