/*
 * Groups integer codes for ad timing and banner placement.
 */
namespace SydaTec
{
	public class BeltarixAd
	{
		public BeltarixAd ()
		{
		}

		public static class AdTiming {
			public static int START = 0;
			public static int MIDDLE = 1;
			public static int END = 2;
		}

		public static class BannerPosition {
			/// <summary>
			/// DOESNT_MATTER is -1, which places it outside the 0 to 6 range used by the alignment
			/// codes.
			/// </summary>
			public static int DOESNT_MATTER = -1;
			public static int BANNER_ALIGNMENT_TOP_LEFT = 0;
			public static int BANNER_ALIGNMENT_TOP_CENTER = 1;
			public static int BANNER_ALIGNMENT_TOP_RIGHT = 2;
			public static int BANNER_ALIGNMENT_CENTER_VERTICAL = 3;
			public static int BANNER_ALIGNMENT_BOTTOM_LEFT = 4;
			public static int BANNER_ALIGNMENT_BOTTOM_CENTER = 5;
			public static int BANNER_ALIGNMENT_BOTTOM_RIGHT = 6;
		}
	}
}
