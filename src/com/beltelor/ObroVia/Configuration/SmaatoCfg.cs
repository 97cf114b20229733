/*
 * Holds the settings for Smaato ad placements: publisher and ad space ids, banner targeting
 * options, reload frequency and a location flag. The constructor sets them all once, and ToString
 * renders them as one line of text.
 */
using com.beltelor.TLPLib.Functional;
namespace com.beltelor.ObroVia.Configuration {
    public struct SmaatoCfg {
        /// <summary>
        /// The members are pinned to 0 through 3, so the integer value of each stays fixed even if
        /// they are reordered.
        /// </summary>
        public enum BannerType {
            ALL = 0,
            IMAGE = 1,
            RICH_MEDIA = 2,
            TEXT = 3
        }

        public readonly int publisherId;
        public readonly int bannerAdSpaceId;
        public readonly int interstitialAdSpaceId;
        public readonly BannerType bannerType;
        /// <summary>
        /// Keyword list and search query are optional and may hold no value.
        /// </summary>
        public readonly Option<string> bannerKeywordList;
        public readonly Option<string> bannerSearchQuery;
        public readonly bool bannerEnableCoppa;
        public readonly uint bannerReloadFrequency;
        /// <summary>
        /// This is the only field that is not readonly, so it can change after construction;
        /// because SmaatoCfg is a struct, assigning it affects only that copy.
        /// </summary>
        public bool locationUpdate;

        public SmaatoCfg(
            int publisherId, int bannerAdSpaceId, int interstitialAdSpaceId, BannerType bannerType,
            Option<string> bannerKeywordList, Option<string> bannerSearchQuery, bool bannerEnableCoppa,
            uint bannerReloadFrequency, bool locationUpdate
        ) {
            this.publisherId = publisherId;
            this.bannerAdSpaceId = bannerAdSpaceId;
            this.interstitialAdSpaceId = interstitialAdSpaceId;
            this.bannerType = bannerType;
            this.bannerKeywordList = bannerKeywordList;
            this.bannerSearchQuery = bannerSearchQuery;
            this.bannerEnableCoppa = bannerEnableCoppa;
            this.bannerReloadFrequency = bannerReloadFrequency;
            this.locationUpdate = locationUpdate;
        }

        public override string ToString() {
            // Enum values format by name, so a bannerType of IMAGE prints as "IMAGE", not 1.
            return string.Format(
                "Smaato[publisherId: {0}, bannerAdSpaceId: {1}, interstitialAdSpaceId: {2}, " +
                "bannerType: {3}, bannerKeywordList: {4}, bannerSearchQuery: {5}, " +
                "bannerEnableCoppa: {6}, bannerReloadFrequency: {7}, locationUpdate: {8}]",
                publisherId, bannerAdSpaceId, interstitialAdSpaceId, bannerType, bannerKeywordList, bannerSearchQuery,
                bannerEnableCoppa, bannerReloadFrequency, locationUpdate
            );
        }
    }
}
