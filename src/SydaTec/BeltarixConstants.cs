/*
 * Holds the key strings, numeric codes and product IDs shared across the SydaTec wrappers. Most
 * nested groups are plain static fields. Auth, AppConfig, LeaderBoard and LeaderBoardType instead
 * read their strings from static fields of matching Java classes through JNI, and each builds its
 * AndroidJavaClass handle once in a static field initializer. Their getters call GetStatic on
 * every read, so the values come from the Java side each time they are accessed and are not cached
 * in C#.
 */
using UnityEngine;

namespace SydaTec
{
    public static class BeltarixConstants
    {
        /// <summary>
        /// These are compile-time constants, so any assembly that uses them embeds the strings and
        /// must be rebuilt when they change.
        /// </summary>
        public const string IN_APP_CURRENCY_10 = "com.beltarix.throneofbali.inapp_currency_10";
        public const string IN_APP_CURRENCY_20 = "com.beltarix.throneofbali.inapp_currency_20";
        public const string IN_APP_CURRENCY_30 = "com.beltarix.throneofbali.inapp_currency_30";

        /// <summary>
        /// This is a global bool and is separate from LogLevel.DEBUG, which is an int level.
        /// </summary>
        public static bool DEBUG = false;

        /// <summary>
        /// Levels run from ERROR at 0 up to VERBOSE at 4, and NONE takes 5, above all of them.
        /// </summary>
        public static class LogLevel
        {
            public static int ERROR = 0;
            public static int WARN = 1;
            public static int INFO = 2;
            public static int DEBUG = 3;
            public static int VERBOSE = 4;
            public static int NONE = 5;

        }

        /// <summary>
        /// Unlike most groups here this class is not static, so it can be instantiated, though it
        /// holds only static keys.
        /// </summary>
        public class Social
        {
            public static string ACCESS_TOKEN = "social_access_token";
            public static string REFRESH_TOKEN = "social_refresh_token";
            public static string USER_ID = "social_user_id";
        }

        public static class Auth
        {
            /// <summary>
            /// The handle is created when Auth is first touched. Every property below reads the
            /// Java static field of the same name through it and returns null only when this handle
            /// is null.
            /// </summary>
            private static AndroidJavaClass cobj = new AndroidJavaClass("in/co/cc/nsdk/constants/BeltarixConstants$Auth");

            public static string BELTARIX_SECRET { get { if (cobj != null) return cobj.GetStatic<string>("BELTARIX_SECRET"); else return null; } }
            public static string AUTHORIZATION { get { if (cobj != null) return cobj.GetStatic<string>("AUTHORIZATION"); else return null; } }
            public static string ACCESS_TOKEN { get { if (cobj != null) return cobj.GetStatic<string>("ACCESS_TOKEN"); else return null; } }
            public static string REFRESH_TOKEN { get { if (cobj != null) return cobj.GetStatic<string>("REFRESH_TOKEN"); else return null; } }
            public static string BELTARIX_ID { get { if (cobj != null) return cobj.GetStatic<string>("BELTARIX_ID"); else return null; } }


        }

        public static class AppConfig
        {
            /// <summary>
            /// Follows the same pattern as Auth, for a single INITIAL_CONFIG string.
            /// </summary>
            private static AndroidJavaClass cobj = new AndroidJavaClass("in/co/cc/nsdk/constants/BeltarixConstants$AppConfig");
            public static string INITIAL_CONFIG { get { if (cobj != null) return cobj.GetStatic<string>("INITIAL_CONFIG"); else return null; } }

        }

        /// <summary>
        /// Keys in this group are snake case. SESSION_ID here is "session_id", while
        /// Challenge.SESSION_ID is "sessionId", so the two groups are not interchangeable.
        /// </summary>
        public static class Score
        {
            public static string LEVEL = "level";
            public static string XP = "xp";
            public static string HP = "hp";
            public static string RP = "rp";
            public static string SCORE = "score";
            public static string SESSION_ID = "session_id";
            public static string TURN_BASED = "turn_based";
            public static string HAS_ROUNDS = "has_rounds";
            public static string AUTO_SWITCH_TURN = "auto_switch_turn";
            public static string ENABLE_FB_LOGIN = "fb_client_id";
            public static string ACTION = "action";
            public static string RESULT = "result";
            public static string SEND_NOTIFICATION = "send_notifcation";
            public static string SWITCH_TURN = "switch_turn";
            public static string ACTION_DATA = "data";
        }

        public static class Opponent
        {
            public static string COMPARE = "compare";
            public static string DELTA = "delta";
            public static string EPSILON = "epsilon";
            public static string START = "start";
            public static string LIMIT = "limit";
            public static string EXCLUDE_FRIENDS = "exclude_friends";
        }

        /// <summary>
        /// Keys in this group are camel case. SCORE has the same value, "score", as Score.SCORE,
        /// but SESSION_ID differs from it.
        /// </summary>
        public class Challenge
        {
            public static string OPPONENT_ID = "opponentId";
            public static string OPPONENT_MODE = "opponentMode";
            public static string SCORE = "score";
            public static string NOTIFY = "notify";
            public static string FINISHED = "finished";
            public static string ROLL_OVER = "rollover";
            public static string OPEN_STATES = "openStates";
            public static string SESSION_ID = "sessionId";
        }

        public static class Notification
        {
            public static string GOOGLE_APP_ID = "GOOGLE_APP_ID";
        }

        public static class LeaderBoard
        {
            /// <summary>
            /// This handle is for the outer Java LeaderBoard class. The nested LeaderBoardType
            /// keeps its own handle, named with the $-separated inner class path.
            /// </summary>
            private static AndroidJavaClass cobj = new AndroidJavaClass("in/co/cc/nsdk/constants/BeltarixConstants$LeaderBoard");
            public static string TYPE { get { if (cobj != null) return cobj.GetStatic<string>("TYPE"); else return null; } }
            public static string START { get { if (cobj != null) return cobj.GetStatic<string>("START"); else return null; } }
            public static string LIMIT { get { if (cobj != null) return cobj.GetStatic<string>("LIMIT"); else return null; } }
            public static string TIMESPAN { get { if (cobj != null) return cobj.GetStatic<string>("TIMESPAN"); else return null; } }

            public static class LeaderBoardType
            {
                private static AndroidJavaClass cobj = new AndroidJavaClass("in/co/cc/nsdk/constants/BeltarixConstants$LeaderBoard$LeaderBoardType");
                public static string WINS { get { if (cobj != null) return cobj.GetStatic<string>("WINS"); else return null; } }
                public static string PLAYED { get { if (cobj != null) return cobj.GetStatic<string>("PLAYED"); else return null; } }
                public static string LEVEL { get { if (cobj != null) return cobj.GetStatic<string>("LEVEL"); else return null; } }


            }

        }

        /// <summary>
        /// Values fall from LOW at 3 to IMMEDIATE at 0. DEFAULT copies NORMAL's value, 2, when the
        /// type initializes, so if NORMAL is reassigned later, DEFAULT stays 2.
        /// </summary>
        public static class Priority
        {
            public static int LOW = 3;
            public static int NORMAL = 2;
            public static int HIGHT = 1;
            public static int IMMEDIATE = 0;
            public static int DEFAULT = NORMAL;

        }

        public static class Billing
        {
            /// <summary>
            /// This holds the same value, 2017, as ActivityRequestCode.GOOGLEIAB_RESULTCODE, but
            /// the two are separate fields, so changing one leaves the other unchanged.
            /// </summary>
            public static int GOOGLEIAB_RESULTCODE = 2017;
        }

        /// <summary>
        /// The codes run 2015 to 2020 and are consecutive and distinct, so each activity result can
        /// be told apart by its code.
        /// </summary>
        public static class ActivityRequestCode
        {
            public static int FACEBOOK_REQUEST = 2015;
            public static int GOOGLE_REQUEST = 2016;
            public static int GOOGLEIAB_RESULTCODE = 2017;
            public static int REWARD_HTML_REQUEST_CODE = 2018;
            public static int GOOGLE_NATIVE_LOGIN_REQUEST = 2019;
            public static int SHARE_REQUESTCODE = 2020;
        }

        public static class DeepLink
        {
            /// <summary>
            /// These const values are inlined into callers at compile time, like the other const
            /// groups below.
            /// </summary>
            public static class CONTENT_INDEX_MODE
            {
                public const int PUBLIC = 0;
                public const int PRIVATE = 1;
            }

            public static class ShareWith
            {
                public const int FACEBOOK = 0;
                public const int TWITTER = 1;
                public const int MESSAGE = 2;
                public const int EMAIL = 3;
                public const int FLICKR = 4;
                public const int GOOGLE_DOC = 5;
                public const int WHATS_APP = 6;
            }

        }
        public static class TryAndBuy
        {
            /// <summary>
            /// States are numbered 0 to 10 without gaps, and BACK_PRESSED at 10 is the highest.
            /// </summary>
            public static class TryAndBuyState
            {
                public const int NOT_ENABLED = 0;
                public const int NOT_INITIALIZED = 1;
                public const int PLAY_WITHOUT_AD = 2;
                public const int PLAY_WITH_AD = 3;
                public const int POPUP_SHOWN = 4;
                public const int POPUP_CLOSED = 5;
                public const int UNKNOWN = 6;
                public const int START_BILLING_PROCESS = 7;
                public const int PURCHASE_SUCCESSFUL = 8;
                public const int PURCHASE_FAILED = 9;
                public const int BACK_PRESSED = 10;
            }
        }
    }
}
