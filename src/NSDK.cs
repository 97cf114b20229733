/*
 * Wraps the NAZARASDK static API for the game, and the object survives scene loads. Start stores
 * the running instance and the current Android activity in static fields. Setup is a chain:
 * onAskPermission starts Api.apiInit whatever its success value, and onApiInit then initializes
 * Mediation with video and interstitial callbacks, which needs the activity from Start. The public
 * methods forward to Mediation, Util, Analytics and RewardMerchandise, and reward queries pass a
 * new observer object that receives the result. OnGUI draws three debug buttons for video,
 * interstitial and leaderboard logging.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SydaTec;

/// <summary>
/// Bridge to the Beltarix SDK. The static fields expose the Android activity and the running instance
/// to other scripts.
/// </summary>
public class NSDK : MonoBehaviour
{
    /// <summary>
    /// Null until Start runs; other scripts read the Android activity through it.
    /// </summary>
    public static AndroidJavaObject context;
    public static string TAG = "NazUnity";


    public static string levelToLoad = null;
    /// <summary>
    /// Game id passed to RewardMerchandise.init when isRewardOn is true.
    /// </summary>
    static string RM_GAME_ID = "-1";
    public static bool showAdsFlag = false;
    public static bool draw = false;

    public static NSDK instance;
    public static int callCount = 0;


    bool isRewardOn= false;

    /// <summary>
    /// Debug buttons in GUI pixels (x, y, width, height): three 100 by 100 buttons in a row at y
    /// 50, spaced 150 apart.
    /// </summary>
    private Rect tdEventButtonRect = new Rect(50, 50, 100, 100);
    private Rect showVideoButtonRect = new Rect(200, 50, 100, 100);
    private Rect showInterstitialButtonRect = new Rect(350, 50, 100, 100);

    void Awake()
    {
        Debug.Log("===== NSDK Awake");
        // Keeps this object alive across scene loads, so the SDK setup and the static fields
        // survive level changes.
        DontDestroyOnLoad(this);

    }

    void Start()
    {
        Debug.Log("===== NSDK Start");
        // Set in Start rather than Awake; a second NSDK object would overwrite it.
        instance = this;

        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        // The Unity player's currentActivity is the Android activity; this runs only on Android.
        context = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        
        AskPermissionObserver observer = new AskPermissionObserver();
    
        // When true, reward campaigns are initialized with the same activity.
        if(isRewardOn)
        NAZARASDK.RewardMerchandise.init(context, RM_GAME_ID, true, false);

    }

    public void onAskPermission(bool success)
    {

        InitApiObserver initObserver = new InitApiObserver();

        // Starts API initialization whatever the success value.
        NAZARASDK.Api.apiInit(initObserver);

    }

    private void OnDestroy()
    {

    }

    public void onApiInit(bool success, string message)
    {
        Debug.Log("===== NSDK onApiInit " + success.ToString() + " " + message);
       
        // Uses the activity stored in Start, so this must run after Start.
        NAZARASDK.Mediation.init(NSDK.context, new VideoCallback(), new InterstitialCallback());

    }
    /*
     * Calls the BELTARIX SDK's ShowInterstitial API.
     */
    public bool ShowInterstitial()
    {
        // Returns true whether or not an ad was ready; OnGUI checks isAdReady before calling
        // showAd.
        NAZARASDK.Mediation.showAd();
        return true;
    }
    /*
     * Calls the BELTARIX SDK's IsReady API for InterstitialAd.
     */
    public bool IsReady()
    {
        return NAZARASDK.Mediation.isAdReady();
    }


    /*
    * Calls the BELTARIX SDK's ShowVideo API.
    */
    public void ShowVideo()
    {
        NAZARASDK.Mediation.showVideo();
    }

    /*
    * Calls the BELTARIX SDK's IsVideoAvailable API for video ads.
    */
    public bool isVideoAvailable()
    {
        return NAZARASDK.Mediation.isVideoAvailable();
    }

    /// <summary>
    /// Empty handlers for video events; each receives the event data as a string map.
    /// </summary>
    public void onVideoDownloadCompleted(Dictionary<string, string> dic)
    {

    }

    public void onVideoFinished(Dictionary<string, string> dic)
    {
        

    }

    public void onVideoClosed(Dictionary<string, string> dic)
    {

    }

    public void onVideoErrorReceived(Dictionary<string, string> dic)
    {

    }

    public void onShowVideo(Dictionary<string, string> dic)
    {

    }


    /// <summary>
    /// Empty handlers for interstitial ad events, each taking the event data as a string map.
    /// </summary>
    public void onAdStarted(Dictionary<string, string> dic)
    {


    }

    public void onAdCompleted(Dictionary<string, string> dic)
    {

    }

    public void onAdSkipped(Dictionary<string, string> dic)
    {


    }

    public void onAdLoaded(Dictionary<string, string> dic)
    {
    }

    public void onAdClicked(Dictionary<string, string> dic)
    {
    }

    public void onAdErrorReceived(Dictionary<string, string> dic)
    {

    }

    public void onAdClosed(Dictionary<string, string> dic)
    {


    }

    public void onShowAd(Dictionary<string, string> dic)
    {
        
    }

    public void onAdRequestSend(Dictionary<string, string> dic)
    {

    }

    public void onAdOpened(Dictionary<string, string> dic)
    {
    }

    void OnApplicationPause(bool pauseStatus)
    {
    }

    //Checks if User have granted the permission 
    public bool hasPermissionGranted(string permission)
    {

        // Forwards the permission name to the SDK utility check.
        return NAZARASDK.Util.hasPermissionGranted(permission);
    }


    public void onRewardMerchandise(bool success, string startDate, string endDate, long remainingTime)
    {

        // On success submits winner details; the dates and remainingTime are not read.
        if (success)
        {

            NAZARASDK.RewardMerchandise.submitWinnerDetails(new CheckWinnerDetailsSubmitted());


        }
        else
        {

        }

    }
    public void onWinnerDeclared(bool isWinnerDeclared)
    {

        if (isWinnerDeclared)
        {

        }
        else
        {

        }

    }
    public void TDLogEvent()
    {
        // Dictionary.Add throws on a repeated key, so the five keys below must stay distinct.
        Dictionary<string, string> map = new Dictionary<string, string>();
        map.Add("game_date", NAZARASDK.Util.getCurrentDate());
        map.Add("game_time", NAZARASDK.Util.getCurrentTime());
        map.Add("game_version", NAZARASDK.Util.getAppVersion());
        map.Add("user_id", NAZARASDK.Util.getUserId());
        // Whether the user is online.
        map.Add("user_type", NAZARASDK.Util.isOnline().ToString());
        // Logs the map under a fixed event name; the values are date, time, app version, user id
        // and the online flag as text.
        NAZARASDK.Analytics.TDLogEvent("First_BeltarixSplash_Screen_Open", map);

    }

    public void checkIsUserWinner()
    {

        // Each reward call below creates a new observer, which receives the SDK's result.
        NAZARASDK.RewardMerchandise.checkIsUserWinner(new CheckIfWinnerObserver());
    }

    public void submitWinnerDetails()
    {
        NAZARASDK.RewardMerchandise.submitWinnerDetails(new CheckWinnerDetailsSubmitted());
    }


    public bool isCampaignsAvailable()
    {
        return NAZARASDK.RewardMerchandise.isCampaignsAvailable();
    }

    public string getCampaignsResponse()
    {
        return NAZARASDK.RewardMerchandise.getCampaignsResponse();
    }

    public void isUserWinner(string gameId)
    {
        NAZARASDK.RewardMerchandise.isUserWinner(gameId, new IsWinnerObserver());
    }

    public void checkIfUserIsLevelBaseWinner(string campaignID, string giftId, string level)
    {

        NAZARASDK.RewardMerchandise.checkIfUserIsLevelBaseWinner(campaignID, giftId, level, new LevelBaseWinnerObserver());
    }

    public void getLeaderboardRewards(string campaignId)
    {
        NAZARASDK.RewardMerchandise.getLeaderboardRewards(campaignId, new LeaderboardRewardsObserver());
    }

    public void getLevelBaseRewards(string campaignId)
    {
        NAZARASDK.RewardMerchandise.getLevelBaseRewards(campaignId, new LevelBaseRewardsObserver());
    }


    public void submitWinnerRewardsDetails(string campaignId, string type_game, string username, string email, string mobile)
    {
        // Passes the user's name, email and mobile number with the campaign id.
        NAZARASDK.RewardMerchandise.submitWinnerRewardsDetails(campaignId, type_game, username, email, mobile, new CheckWinnerDetailsSubmitted());
    }

    /// <summary>
    /// Called for every GUI event, so the buttons appear in every scene while this object lives.
    /// </summary>
    void OnGUI()
    {
        if (GUI.Button(showVideoButtonRect, "ShowVideo"))
        {
            

            
            // Shows a video only when one is available; otherwise the click does nothing.
            if (NAZARASDK.Mediation.isVideoAvailable())
            {
                NAZARASDK.Mediation.showVideo();
            }


        }


        if (GUI.Button(showInterstitialButtonRect, "ShowInterstitial"))
        {
            if (NAZARASDK.Mediation.isAdReady())
            {
                NAZARASDK.Mediation.showAd();
            }
        }


        if (GUI.Button(tdEventButtonRect, "TD Event"))
        {

            // Logs the leaderboard id and title for the ALL_TIME and MATCH keys.
            Debug.Log("Leaderboard " + NAZARASDK.AppConfig.getLeaderboradID("ALL_TIME") + " " + NAZARASDK.AppConfig.getLeaderboradTitle("ALL_TIME"));
            Debug.Log("Leaderboard " + NAZARASDK.AppConfig.getLeaderboradID("MATCH") + " " + NAZARASDK.AppConfig.getLeaderboradTitle("MATCH"));


        }
    }
}
