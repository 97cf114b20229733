using AdvancedInspector;
using Assets.Code.Models;
using Assets.Code.UI;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using game_general.Utils.Behaviours;
using GeneralBehaviours;
using UnityEngine;

namespace Assets.Code.Screens.ScreenElements {
  public class LevelSelectPanelGrid : LevelSelectPanelBase, IScreenElement {
    [SerializeField] GameObject grid;
    [SerializeField] LevelButton button;
    [Group("Optional"), SerializeField] GameObject prevPage;
    [Group("Optional"), SerializeField] GameObject nextPage;
    [Group("Optional"), SerializeField] BlockBar pagination;
    [SerializeField] Carousel carousel;
    [SerializeField] int levelsPerScreen = 12;
    [SerializeField] int carouselOffset;
    [SerializeField] int carouselMinDistance;

    /// <summary>
    /// The page count is the number of carousel elements, not levels divided by levelsPerScreen.
    /// </summary>
    int totalPages => carousel.elements.Count;

    /// <summary>
    /// A button for each level of the world, levelsPerScreen of them on each page: the grid is the
    /// page and the button the level's, both cloned and then hidden. The page buttons and the
    /// pagination turn the carousel's pages.
    /// </summary>
    public new void init(WorldModel world) {
      base.init(world);
      GameObject page = null;
      for (var i = 0; i < world.binding.numberOfLevels; i++) {
        if (i % levelsPerScreen == 0) {
          page = Instantiate(grid);
          page.transform.SetParent(grid.transform.parent, false);
          carousel.elements.Add(page);
        }
        var b = Instantiate(button);
        b.transform.SetParent(page.transform, false);
        b.onClick.subscribe(_levelButtonClick.push);
        buttons.Add(b);
      }
      grid.SetActive(false);
      button.gameObject.SetActive(false);
      foreach (var go in F.opt(prevPage)) go.uiClick().subscribe(prevPageClick);
      foreach (var go in F.opt(nextPage)) go.uiClick().subscribe(nextPageClick);
      foreach (var bar in F.opt(pagination)) {
        bar.maxActions = (uint) totalPages;
        bar.click.subscribe(gotoPageClicked);
        carousel.page.subscribe(pageChanged);
      }
      refresh();
    }

    /// <summary>
    /// Keeps adjacent carousel pages at half this panel's width plus the offset apart, never closer
    /// than the minimum distance, recomputed whenever the panel is resized.
    /// </summary>
    protected override void OnRectTransformDimensionsChange() {
      RectTransform thisTransform = (RectTransform) transform;
      // Set the space between pages to at least the given minimum distance
      carousel.SpaceBetweenSelectedAndAdjacentPages = carousel.SpaceBetweenOtherPages
        = Mathf.Max(carouselMinDistance, thisTransform.rect.width / 2 + carouselOffset);
    }

    void prevPageClick(Unit _) => carousel.prevPage();
    void nextPageClick(Unit _) => carousel.nextPage();

    /// <summary>
    /// Page numbers arrive 1-based, while the carousel uses 0-based indices.
    /// </summary>
    void gotoPageClicked(int number) => carousel.setPage(number - 1);

    /// <summary>
    /// Pagination shows 1-based numbers, so index 0 lights the first block.
    /// </summary>
    void pageChanged(int index) => pagination.activeActions = index + 1;
  }
}
