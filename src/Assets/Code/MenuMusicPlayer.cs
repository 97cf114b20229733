/*
 * Drives menu music as a sequence of tracks: play() starts the first one and then polls every
 * frame, starting the next track whenever the current one has ended or is gone. Each track is
 * either the default loop (preceded by the preloop after a promo or a restart) or the promo
 * jingle, chosen from a running count of tracks. Both sounds are kept across scene loads, and
 * stop() halts them and the polling.
 */
using Assets.Code.Sounds;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using AudioType = Assets.Code.Sounds.AudioType;
using Coroutine = com.beltelor.TLPLib.Concurrent.Coroutine;

namespace Assets.Code {
  /// <summary>
  /// Plays the default loop over and over, starting with the preloop, and every
  /// jaltavanPromoEveryNth track plays the promo jingle instead, if canPlayJaltavanJingle allows it.
  /// </summary>
  public class MenuMusicPlayer {
    private readonly SoundInfo defaultPreloop;
    private readonly SoundInfo defaultLoop;
    private readonly SoundInfo jaltavanPromo;
    readonly Subject<Unit> _jaltavanPromoPlayed = new Subject<Unit>();
    public IObservable<Unit> jaltavanPromoPlayed { get { return _jaltavanPromoPlayed; } }
    private readonly int jaltavanPromoEveryNth;
    private bool isJaltavanJinglePlaying;
    public bool canPlayJaltavanJingle;
    private int playedDefaultCount;

    private AudioSource preloopSound;
    private AudioSource currentSound;

    private Coroutine coroutine;

    bool isPlaying;

    /// <summary>
    /// Don't play preloop between non-first defaults.
    /// </summary>
    bool previousWasDefault = false;

    public MenuMusicPlayer(
      SoundInfo defaultPreloop,
      SoundInfo defaultLoop,
      SoundInfo jaltavanPromo,
      int jaltavanPromoEveryNth
    ) {
      this.defaultPreloop = defaultPreloop;
      this.defaultLoop = defaultLoop;
      this.jaltavanPromo = jaltavanPromo;
      this.jaltavanPromoEveryNth = jaltavanPromoEveryNth;
    }

    public void play() {
      if (isPlaying) return;
      isPlaying = true;
      playNext();
      // The callback always returns true, so the polling keeps running until stop() stops the
      // coroutine.
      coroutine = ASync.EveryFrame(() => {
        if (!currentSound || !currentSound.isPlaying) playNext();
        return true;
      });
    }

    void playNext() {
      // With jaltavanPromoEveryNth = 3 and the jingle allowed, the count goes 1 and 2 for
      // defaults, then 3 plays the promo and resets to 0. While the jingle is disallowed the count
      // keeps growing, so the promo plays on the first track after it is allowed again.
      playedDefaultCount++;

      isJaltavanJinglePlaying = false;
      if (canPlayJaltavanJingle && !(playedDefaultCount < jaltavanPromoEveryNth)) {
        previousWasDefault = false;
        playedDefaultCount = 0;
        currentSound = jaltavanPromo.play(1, AudioType.Music);
        _jaltavanPromoPlayed.push(F.unit);
        isJaltavanJinglePlaying = true;
      }
      else {
        // The loop is delayed by the preloop's clip length so that it starts right after the
        // preloop ends.
        float preloopWait = previousWasDefault ? 0 : playPreloop();
        currentSound = defaultLoop.play(1, AudioType.Music, preloopWait);
        previousWasDefault = true;
      }

      currentSound.dontDestroyOnLoad();
    }

    float playPreloop() {
      preloopSound = defaultPreloop.play(1, AudioType.Music);
      preloopSound.dontDestroyOnLoad();
      return preloopSound.clip.length;
    }

    public void stop() {
      if (!isPlaying) return;
      isPlaying = false;

      if (currentSound) currentSound.Stop();
      if (preloopSound) preloopSound.Stop();
      coroutine.stop();
      // The count is not reset, but the next play() starts with the preloop again.
      previousWasDefault = false;
    }
  }
}
