// Stand-in for the GeneralBehaviours carousel UI component: it holds its pages (elements) and which
// one is selected, and the spacing set on it; nothing is laid out or animated.
using System.Collections.Generic;
using UnityEngine;

namespace GeneralBehaviours {
  public class Carousel : MonoBehaviour {
    public List<RectTransform> elements = new List<RectTransform>();
    public float SpaceBetweenSelectedAndAdjacentPages, SpaceBetweenOtherPages;
    public bool wrapAround;

    public int page { get; private set; }

    /// <summary>Selects the page, within the pages there are (wrapping around if set).</summary>
    public void setPage(int index) {
      if (elements.Count == 0) return;
      page = wrapAround
        ? (index % elements.Count + elements.Count) % elements.Count
        : Mathf.Clamp(index, 0, elements.Count - 1);
    }

    public void nextPage() => setPage(page + 1);
    public void prevPage() => setPage(page - 1);
  }
}
