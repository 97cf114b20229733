/*
 * Immutable layout values for a paged car-selection carousel: items per page, the spacing and item
 * scale for the selected page, the pages next to it and all other pages, and whether the carousel
 * wraps around. It only carries and prints values; nothing here computes layout.
 */
using Config = com.beltelor.TLPLib.Configuration.Config;

namespace Assets.Code.Configuration {
  public struct CarSelectCfg {
    /// <summary>
    /// Unsigned, so a negative page size cannot be stored.
    /// </summary>
    public readonly uint itemsPerPage;
    public readonly int spaceBetweenSelectedAndAdjacentPages;
    public readonly int spaceBetweenOtherPages;
    public readonly float selectedPageItemsScale;
    public readonly float adjacentToSelectedPageItemsScale;
    public readonly float otherPagesItemsScale;
    public readonly bool wrapCarouselAround;

    /// <summary>
    /// Parameters come in a different order from the fields, and several share a type (three
    /// floats, two ints). Call with named arguments so that a scale or a spacing is not silently
    /// swapped with another.
    /// </summary>
    public CarSelectCfg(
      bool wrapCarouselAround, float selectedPageItemsScale,
      float adjacentToSelectedPageItemsScale, float otherPagesItemsScale,
      int spaceBetweenSelectedAndAdjacentPages, int spaceBetweenOtherPages,
      uint itemsPerPage
    ) {
      this.wrapCarouselAround = wrapCarouselAround;
      this.adjacentToSelectedPageItemsScale = adjacentToSelectedPageItemsScale;
      this.selectedPageItemsScale = selectedPageItemsScale;
      this.spaceBetweenSelectedAndAdjacentPages = spaceBetweenSelectedAndAdjacentPages;
      this.itemsPerPage = itemsPerPage;
      this.spaceBetweenOtherPages = spaceBetweenOtherPages;
      this.otherPagesItemsScale = otherPagesItemsScale;
    }

    public override string ToString() {
      return "CarSelectCfg" + "[" + ("itemsPerPage" + ": " + itemsPerPage + ", ") + ("spaceBetweenSelectedAndAdjacentPages" + ": " + spaceBetweenSelectedAndAdjacentPages + ", ") + ("spaceBetweenOtherPages" + ": " + spaceBetweenOtherPages + ", ") + ("selectedPageItemsScale" + ": " + selectedPageItemsScale + ", ") + ("adjacentToSelectedPageItemsScale" + ": " + adjacentToSelectedPageItemsScale + ", ") + ("otherPagesItemsScale" + ": " + otherPagesItemsScale + ", ") + ("wrapCarouselAround" + ": " + wrapCarouselAround + ", ") + "]";
    }
  }
}
