// Stand-in for the GeneralBehaviours carousel UI component: it holds its pages (elements) and which
// one is selected, and the spacing set on it; nothing is laid out or animated.
using System.Collections.Generic;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace GeneralBehaviours {
  public class Carousel : MonoBehaviour {
    public List<GameObject> elements = new List<GameObject>();
    public float SpaceBetweenSelectedAndAdjacentPages, SpaceBetweenOtherPages;

    public readonly IRxRef<int> page = RxRef.a(0);

    /// <summary>Selects the page, within the pages there are.</summary>
    public void setPage(int index) {
      if (elements.Count == 0) return;
      page.value = Mathf.Clamp(index, 0, elements.Count - 1);
    }

    public void nextPage() => setPage(page.value + 1);
    public void prevPage() => setPage(page.value - 1);
  }
}
