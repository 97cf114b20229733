/*
 * Defines game configurations that all share a common section and are built by composing parsers.
 * Each concrete config's static parser joins GameConfigCommon.parser with the parsers for its
 * extra sections, then maps the combined result into the config object. The base class keeps the
 * common section and exposes several of its parts directly.
 */
using com.beltelor.TLPLib.Configuration;
using JetBrains.Annotations;

namespace Assets.Code.Configuration {
    public abstract class GameConfigBase {
        public readonly GameConfigCommon common;
        
        /// <summary>
        /// These forward to the shared common section on every access rather than holding their own
        /// copies.
        /// </summary>
        public RateUsData rateUs => common.rateUs;
        public PlayButtonPosNew playButtonPosNew => common.playButtonPosNew;
        public GeneralGameSettings general => common.general;
        public InitGameSettings init => common.init;

        protected GameConfigBase(GameConfigCommon common) {
            this.common = common;
        }
    }

    public class AdvancedGameConfig : GameConfigBase {
        public const uint version = 2;

        public readonly AdvancedSettings advancedSettings;

        public AdvancedGameConfig(GameConfigCommon common, AdvancedSettings advancedSettings) : base(common) {
            this.advancedSettings = advancedSettings;
        }
        
        public override string ToString() =>
            $"{nameof(AdvancedGameConfig)}" +
            $"[{nameof(common)}: {common}, " +
            $"{nameof(advancedSettings)}: {advancedSettings}]";

        /// <summary>
        /// The joined parser yields a tuple in join order, so _1 is the common section and _2 the
        /// advanced settings.
        /// </summary>
        public static readonly Config.Parser<AdvancedGameConfig> parser = 
            GameConfigCommon.parser.and(AdvancedSettings.parser)
            .map((path, t) => new AdvancedGameConfig(t._1, t._2));
    }

    public class PonyGameConfig : GameConfigBase, IConfigWithTilt {
        public const uint version = 2;

        public TiltControlSettings tiltControlSettings { get; }

        public PonyGameConfig(GameConfigCommon common, TiltControlSettings tiltControlSettings) : base(common) {
            this.tiltControlSettings = tiltControlSettings;
        }

        /// <summary>
        /// Same composition as the other configs, but the pair is handed to the constructor as
        /// named common and tilt values instead of through _1 and _2.
        /// </summary>
        public static readonly Config.Parser<PonyGameConfig> parser = 
            GameConfigCommon.parser.and(TiltControlSettings.parser)
            .map((path, t) => t.ua((common, tilt) => new PonyGameConfig(common, tilt)));
    }

    public class FKRsGameConfig : GameConfigBase, IConfigWithTilt {
        /// <summary>
        /// Each of these reads through to data and may be null, as the annotation marks.
        /// </summary>
        [CanBeNull] public CarSelectCfg carSelectCfg => data.carSelectCfg;
        [CanBeNull] public GeneralGameSettingsKids generalKids => data.generalKids;
        [CanBeNull] public CoinsSettings coins => data.coins;
        [CanBeNull] public LevelFinishRewards levelFinishSettings => data.levelFinishSettings;

        public readonly FKRsGameCfgData data;
        public TiltControlSettings tiltControlSettings { get; }

        /// <summary>
        /// Neither the constructor nor the parser sets this field, so it stays at its default until
        /// assigned from outside.
        /// </summary>
        public DailyRewardSettings dayDailyRewardSettings;

        public const uint version = 3;

        public FKRsGameConfig(GameConfigCommon common, FKRsGameCfgData data, TiltControlSettings tiltControlSettings) 
        : base(common) {
            this.data = data;
            this.tiltControlSettings = tiltControlSettings;
        }
        
        public override string ToString() => 
            $"{nameof(FKRsGameConfig)}" +
            $"[{nameof(common)}: {common}, " +
            $"{nameof(data)}: {data}, " +
            $"{nameof(tiltControlSettings)}: {tiltControlSettings}]";

        /// <summary>
        /// Three parsers are joined here, so the tuple elements _1 to _3 match the constructor's
        /// argument order.
        /// </summary>
        public static readonly Config.Parser<FKRsGameConfig> parser =
            GameConfigCommon.parser.and(FKRsGameCfgData.parser, TiltControlSettings.parser)
                .map((path, t) => new FKRsGameConfig(t._1, t._2, t._3));
    }
}
