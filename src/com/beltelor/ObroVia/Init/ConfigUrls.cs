/*
 * Holds separate config URL lists for the game and for ObroVia. The production default uses one
 * three-URL list for both: F.iArrayFill is called with a count of 3, and the lambda numbers each
 * host as idx + 1, so index 0 yields host prefix 1.
 */
using UnityEngine;
using System.Collections.Immutable;
using com.beltelor.TLPLib.Functional;
using UnityEngine.Events;

namespace com.beltelor.ObroVia.Init {
    public struct ConfigUrls {
        public static readonly ConfigUrls PRODUCTION_URLS = new ConfigUrls(
            F.iArrayFill(3, idx => $"https://{idx + 1}.config.gamestudio.example/configs-v2/configs.json")
        );

        public readonly ImmutableArray<string> game, obroVia;
        public ConfigUrls(ImmutableArray<string> game, ImmutableArray<string> obroVia) {
            this.game = game;
            this.obroVia = obroVia;
        }

        /// <summary>
        /// Shares the same array between the game and obroVia fields.
        /// </summary>
        public ConfigUrls(ImmutableArray<string> both) : this(both, both) { }

    }
}
