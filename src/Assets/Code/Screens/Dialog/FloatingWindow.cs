/*
 * Dialog window that borrows a binding from a pool, sizes and centres it, and gives the binding
 * back on Dispose.
 */
using System;
using Assets.Code.Utils;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace Assets.Code.Screens.Dialog 
{
  public class FloatingWindow : IDisposable {
    public static readonly Vector2 DEFAULT_SIZE = new Vector2(600, 350);

    readonly GameObjectPool<DialogBinding> pool;
    public GameObject gameObject => binding.gameObject;
    protected readonly DialogBinding binding;

    protected FloatingWindow(GameObjectPool<DialogBinding> pool, Vector2 size) {
      // A zero size (the default argument) means 600 by 350.
      if (size == default(Vector2)) size = DEFAULT_SIZE;
      this.pool = pool;
      binding = pool.borrow();
      setSize(size);
    }

    public void setSize(Vector2 size) {
      var rt = gameObject.GetComponent<RectTransform>();
      rt.sizeDelta = size;
      rt.anchoredPosition = Vector3.zero;
    }

    public static FloatingWindow create(string text, GameObjectPool<DialogBinding> pool, Vector2 size = default(Vector2)) {
      var window = new FloatingWindow(pool, size);
      window.binding.setupForFloatingWindow(text);
      return window;
    }

    /// <summary>
    /// The window must not be used after this, as the pool may hand the binding out again.
    /// </summary>
    public void Dispose() {
      pool.release(binding);
    }
  }
}
