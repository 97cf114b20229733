using Assets.Code.Utils;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using DG.Tweening;
using UnityEngine;

namespace Assets.Code.Currency {
  /// <summary>Coins that fly from a place on the screen to the coin counter.</summary>
  public static class CoinTransferAnimation {
    const float FLIGHT_SECONDS = .5f;

    /// <summary>
    /// Sends count coins from the pool, one after another over the duration, from the place to
    /// where the target is when each one starts; tells once the last coin has landed.
    /// </summary>
    public static IObservable<Unit> spawnNewCoins(
      int count, Duration duration, Transform from, GameObjectPool<GameObject> pool, Fn<Vector3> target
    ) {
      var landed = new Subject<Unit>();
      var left = count;
      for (var i = 0; i < count; i++) {
        ASync.WithDelay(duration.seconds * i / count, () => {
          var coin = pool.borrow();
          coin.transform.SetParent(from, false);
          coin.transform.position = from.position;
          coin.transform.DOMove(target(), FLIGHT_SECONDS).OnComplete(() => {
            pool.release(coin);
            if (--left == 0) landed.push(F.unit);
          });
        });
      }
      return landed;
    }
  }
}
