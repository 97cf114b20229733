/*
 * Plays a chain asset's clips back to back by alternating two non-looping audio sources scheduled
 * on the audio clock. init must run before Update; it starts one source now and schedules the
 * other at the end of the first clip.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using UnityEngine;

namespace Assets.Code.Sounds {
  public class ChainBackgroundPlayer : MonoBehaviour, IMB_Update {
    ChainBackgroundAudio chainSO;

    int chainIndex;

    AudioSource currentSource;
    AudioSource nextSource;

    public void init(ChainBackgroundAudio chainSO) {
      this.chainSO = chainSO;
      currentSource = createAudioSource();
      nextSource = createAudioSource();
      playNext(currentSource, delay: 0);
      playNext(nextSource, delay: currentSource.clip.length);
    }

    AudioSource createAudioSource() {
      AudioSource audio = gameObject.AddComponent<AudioSource>();
      audio.loop = false;
      return audio;
    }

    void playNext(AudioSource audio, float delay) {
      audio.clip = chainSO.chain[chainIndex];
      audio.PlayScheduled(AudioSettings.dspTime + delay);
      chainIndex++;
      // Wraps around so the chain repeats: with 3 clips the order is 0, 1, 2, 0, 1.
      if (chainIndex >= chainSO.chain.Length) chainIndex = 0;
    }

    public void Update() {
      if (!currentSource.isPlaying) {
        // Queues the stopped source to start when the other one's clip ends, which is its length
        // minus the time already played.
        playNext(currentSource, nextSource.clip.length - nextSource.time);
        swap();
      }
    }

    void swap() {
      AudioSource swap = currentSource;
      currentSource = nextSource;
      nextSource = swap;
    }
  }
}
