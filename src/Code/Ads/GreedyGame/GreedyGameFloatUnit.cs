/*
 * Shows a sponsored image in the UI once a float unit arrives and forwards clicks on it to that
 * unit. Each concrete subclass owns one static future, created with its promise in a static
 * constructor, so all instances of a subclass share the same unit. Other code completes the public
 * fetched promise; each instance stays hidden from Awake until then and is shown with the unit's
 * texture afterwards.
 */
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;
using UnityEngine;
using Assets.Code.Ads.GreedyGame;

namespace Code.Ads.GreedyGame
{

    public abstract class GreedyGameFloatUnit : MonoBehaviour, IMB_Awake
    {
        [SerializeField]
        private UnityEngine.UI.Image image;
        [SerializeField]
        private UIClickForwarder click;

        /// <summary>
        /// Subclasses return their shared static future here.
        /// </summary>
        public abstract Future<GreedyGameLORVARELManager.FloatUnit> floatUnit { get; }

        public void Awake()
        {
            // Hidden first, so nothing shows before a unit arrives or if none ever does.
            gameObject.SetActive(false);
            floatUnit.onComplete(unit =>
            {
                if (!gameObject) return; // represents Unity-side alive check
                gameObject.SetActive(true);
                // The unit's texture replaces the sprite texture on the serialized image.
                image.replaceSpriteTexture(unit.texture);
                // Clicks from the forwarder are passed to the unit's clicked method.
                click.onClick.subscribe(_ => unit.clicked());
            });
        }
    }

    public class GreedyGameFloatUnitCarSelect : GreedyGameFloatUnit
    {
        /// <summary>
        /// Completing this promise shows every car-select unit.
        /// </summary>
        public static readonly Promise<GreedyGameLORVARELManager.FloatUnit> fetched;
        private static readonly Future<GreedyGameLORVARELManager.FloatUnit> _floatUnit;
        public override Future<GreedyGameLORVARELManager.FloatUnit> floatUnit => _floatUnit;

        static GreedyGameFloatUnitCarSelect()
        {
            _floatUnit = Future<GreedyGameLORVARELManager.FloatUnit>.async(out fetched);
        }
    }


    /// <summary>
    /// Same pattern for the level-finish screen, with its own promise and future.
    /// </summary>
    public class GreedyGameFloatUnitLevelFinish : GreedyGameFloatUnit
    {
        public static readonly Promise<GreedyGameLORVARELManager.FloatUnit> fetched;
        private static readonly Future<GreedyGameLORVARELManager.FloatUnit> _floatUnit;
        public override Future<GreedyGameLORVARELManager.FloatUnit> floatUnit => _floatUnit;

        static GreedyGameFloatUnitLevelFinish()
        {
            _floatUnit = Future<GreedyGameLORVARELManager.FloatUnit>.async(out fetched);
        }
    }

    /// <summary>
    /// Level-select placement, with its own promise and future.
    /// </summary>
    public class GreedyGameFloatUnitLevelSelect : GreedyGameFloatUnit
    {
        public static readonly Promise<GreedyGameLORVARELManager.FloatUnit> fetched;
        private static readonly Future<GreedyGameLORVARELManager.FloatUnit> _floatUnit;
        public override Future<GreedyGameLORVARELManager.FloatUnit> floatUnit => _floatUnit;

        static GreedyGameFloatUnitLevelSelect()
        {
            _floatUnit = Future<GreedyGameLORVARELManager.FloatUnit>.async(out fetched);
        }
    }

    /// <summary>
    /// Start placement, with its own promise and future.
    /// </summary>
    public class GreedyGameFloatUnitStart : GreedyGameFloatUnit
    {
        public static readonly Promise<GreedyGameLORVARELManager.FloatUnit> fetched;
        private static readonly Future<GreedyGameLORVARELManager.FloatUnit> _floatUnit;
        public override Future<GreedyGameLORVARELManager.FloatUnit> floatUnit => _floatUnit;

        static GreedyGameFloatUnitStart()
        {
            _floatUnit = Future<GreedyGameLORVARELManager.FloatUnit>.async(out fetched);
        }
    }
}
