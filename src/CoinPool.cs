/*
 * Holds one coin object pool that is created on first use from the serialized prefab; calling init
 * builds it ahead of time.
 */
using Assets.Code.Utils;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

public class CoinPool : MonoBehaviour {
  [SerializeField] private GameObject coinPrefab;
  
  private readonly LazyVal<GameObjectPool<GameObject>> _pool;
  public GameObjectPool<GameObject> pool { get { return _pool.get; } }

  CoinPool() {
    // The prefab is only read when the lazy value is first forced, after Unity has filled the
    // serialized field.
    _pool = F.lazy(() => new GameObjectPool<GameObject>($"{nameof(CoinPool)} Coins", coinPrefab));
  }

  public void init() {
    _pool.getM();
  }
}
