/*
 * Per-screen offerwall rules: which ad networks are banned, and whether the screen gets only a
 * banner, prefers the offerwall, or shows both. shouldShowOfferwall returns None in three cases:
 * the mode is OnlyBanner, no offerwall value is given, or the offerwall's network has a ban whose
 * mode matches how the offerwall's functions are handled. Otherwise it returns Some, with
 * allowBanner true only for the Both mode. Equality compares the ban entries and the mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.TLPLib.Configuration;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Configuration {
  public struct ShowOfferwallScreenOpts : IEquatable<ShowOfferwallScreenOpts> {
    public readonly Dictionary<AdNetwork, BanMode> bannedAdNetworks;
    public readonly OfferwallVsBanner offerwallVsBanner;

    public ShowOfferwallScreenOpts(
      Dictionary<AdNetwork, BanMode> bannedAdNetworks, OfferwallVsBanner offerwallVsBanner
    ) {
      this.bannedAdNetworks = bannedAdNetworks;
      this.offerwallVsBanner = offerwallVsBanner;
    }

    public bool Equals(ShowOfferwallScreenOpts other) {
      return bannedAdNetworks.SequenceEqual(other.bannedAdNetworks) && offerwallVsBanner == other.offerwallVsBanner;
    }

    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      return obj is ShowOfferwallScreenOpts && Equals((ShowOfferwallScreenOpts) obj);
    }

    public override int GetHashCode() {
      unchecked {
        // Hashes the entry count, which equal contents share.
        return ((bannedAdNetworks != null ? bannedAdNetworks.Count : 0) * 397) ^ (int) offerwallVsBanner;
      }
    }

    public static bool operator ==(ShowOfferwallScreenOpts left, ShowOfferwallScreenOpts right) {
      return left.Equals(right);
    }

    public static bool operator !=(ShowOfferwallScreenOpts left, ShowOfferwallScreenOpts right) {
      return !left.Equals(right);
    }

    public override string ToString() {
      return
        $"{nameof(ShowOfferwallScreenOpts)}[{nameof(bannedAdNetworks)}: {bannedAdNetworks.mkStringEnum()}, {nameof(offerwallVsBanner)}: {offerwallVsBanner}]";
    }

    public Option<ShouldShowOfferwall> shouldShowOfferwall(
      bool isBannerScreen, Option<LorvarelOfferwall> offerwallFValue
    ) {
      if (offerwallVsBanner == OfferwallVsBanner.OnlyBanner)
        return Option<ShouldShowOfferwall>.None;
      // A lambda inside a struct cannot capture this, so the struct is copied into a local that
      // the lambda can use.
      var self = this;
      return offerwallFValue.flatMap(
        ow => {
          // A network with no entry is never banned. A network with an entry is banned only if its
          // BanMode matches the Either side; for example, an SDKHandled ban blocks an offerwall
          // whose fns are Right but lets a Left one through.
          var isBanned = self.bannedAdNetworks.get(ow.network)
            .filter(bm => bm.matches(ow.fns)).isDefined;
          if (isBanned) return Option<ShouldShowOfferwall>.None;
          return F.some(new ShouldShowOfferwall(
            allowBanner: self.offerwallVsBanner == OfferwallVsBanner.Both
          ));
        }
      );
    }

    public struct ShouldShowOfferwall {
      public readonly bool allowBanner;

      public ShouldShowOfferwall(bool allowBanner) {
        this.allowBanner = allowBanner;
      }
    }

    public enum BanMode {
      GameHandled,
      SDKHandled,
      Both
    }

    public enum OfferwallVsBanner {
      PreferOfferwall,
      OnlyBanner,
      Both
    }
  }

  public static class BanModeExts {
    /// <summary>
    /// Both matches either side of the Either; GameHandled matches only a Left value and SDKHandled
    /// only a Right.
    /// </summary>
    public static bool matches(this ShowOfferwallScreenOpts.BanMode mode, Either<GameHandledOfferwallFns, SdkHandledOfferwallFns> e) =>
      mode == ShowOfferwallScreenOpts.BanMode.Both
      || (mode == ShowOfferwallScreenOpts.BanMode.GameHandled && e.isLeft)
      || (mode == ShowOfferwallScreenOpts.BanMode.SDKHandled && e.isRight);
  }
}
