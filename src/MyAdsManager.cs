using UnityEngine;
using System.Collections.Generic;
using ChartboostSDK;
using System;
using VelnoLia.TunnelRush;

public static class MyAdsManager
{
    // for Unity Ads
        public static class Locations
        {
            public const string unity_Interstitial = "video";
            public const string unity_Rewarded = "rewardedVideo";
        }

    // Cooldowns
    /// <summary>
    /// in seconds
    /// </summary>
    public static float lastAdWatchedTime = -90;

    public static float timeBetweenIntersticialAds = 190f;

    static float PreviousNoAdEventSent;
    public static int rewardedAdsSuccessCount = 0;
	const bool UnityAdsEnabled = true;
	const bool ChartboostAdsEnabled = true;

	public static void MyStart()
	{
        if(Toolbox.isAndroidTV ())
            timeBetweenIntersticialAds = 300f;
	#if UNITY_ANDROID
		{
 			  UnityEngine.Advertisements.Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
		}
#endif
		CacheAds();
    }
    public static void CacheAds(){
        Chartboost.cacheInterstitial(CBLocation.Default);

        Chartboost.cacheRewardedVideo(CBLocation.Default);//Menu Continue button
        Chartboost.cacheRewardedVideo(CBLocation.Crosspromo1);
        Chartboost.cacheRewardedVideo(CBLocation.Crosspromo2);
        Chartboost.cacheRewardedVideo(CBLocation.Crosspromo3);

	}
	public static void ShowAd(){
		if(PlayerPrefs.GetInt("NoAds")!=1)
		{
		    //Menu Continue
		    if(Time.unscaledTime-lastAdWatchedTime<timeBetweenIntersticialAds)
			{
				Debug.LogWarning(string.Format("Interstitial ad blocked - {0} < {1}",Time.unscaledTime-lastAdWatchedTime,timeBetweenIntersticialAds));
				return;
			}
			if ( UnityEngine.Advertisements.Advertisement.IsReady("video"))
				ShowUnityInterstitialAd("video");
			else
				ShowChartboostIntersticialAd(CBLocation.Default);
		}
	}
    private static int UnityAdsShown, CBAdsShown;
	private static void ShowUnityInterstitialAd(string locationID)
	{
		Debug.Log("ShowUnityInterstitialAd for locationID: " + locationID);
        UnityAdsShown++;
        UnityEngine.Advertisements.Advertisement.Show(locationID);
        lastAdWatchedTime = Time.unscaledTime;
    }
	private static void ShowChartboostIntersticialAd(CBLocation _location)
	{
        Debug.Log("ShowChartboostIntersticialAd for locationID: " + _location);
        CBAdsShown++;
        Chartboost.showInterstitial(_location);//start game default
        lastAdWatchedTime = Time.unscaledTime;
    }

    public static bool hasRewardedAd()
    {
        bool ret= rewardedAdsSuccessCount >= 0 && Chartboost.hasRewardedVideo(CBLocation.Crosspromo1)
            ||(rewardedAdsSuccessCount >= 1 && Chartboost.hasRewardedVideo(CBLocation.Crosspromo2))
            ||(rewardedAdsSuccessCount >= 2 && Chartboost.hasRewardedVideo(CBLocation.Crosspromo3))
            || UnityEngine.Advertisements.Advertisement.IsReady("rewardedVideo")//Default
            || true && 
            Chartboost.hasRewardedVideo(CBLocation.Default);//menu continue
        if (!ret)
        {
            CacheAds();
         
            if(Time.time>PreviousNoAdEventSent+1f)
            {
                PreviousNoAdEventSent = Time.time;
                Debug.Log("Sending NoAd event");
                UnityEngine.Analytics.Analytics.CustomEvent("NoAd", new Dictionary<string, object>() {
                            {"UnityAdsShown", UnityAdsShown},
                            {"CBAdsShown", CBAdsShown},
                            {"TimePlaying", Time.time}
                        });
            }
        }
        return ret;
    }

    public delegate void RewardedAdCompleted(bool success);

    public static void ShowRewardedAd(RewardedAdCompleted callback)
    {

		Debug.Log(UnityAdsEnabled + " - " + UnityEngine.Advertisements.Advertisement.IsReady("rewardedVideo") + " - " + UnityEngine.Advertisements.Advertisement.IsReady() + " - " + UnityEngine.Advertisements.Advertisement.isInitialized + " - " + UnityEngine.Advertisements.Advertisement.isSupported);
        if(Application.internetReachability == NetworkReachability.NotReachable)
        GameManager.ShowInfo("No internet");
        if (rewardedAdsSuccessCount >= 0 && Chartboost.hasRewardedVideo(CBLocation.Crosspromo1))
        {
            ShowChartboostRewardedAd(CBLocation.Crosspromo1, callback);
        }
        else if(rewardedAdsSuccessCount >= 1 && Chartboost.hasRewardedVideo(CBLocation.Crosspromo2))
        {
            ShowChartboostRewardedAd(CBLocation.Crosspromo2, callback);
        }
        else if (rewardedAdsSuccessCount >= 2 && Chartboost.hasRewardedVideo(CBLocation.Crosspromo3))
        {
            ShowChartboostRewardedAd(CBLocation.Crosspromo3, callback);
        }
		else if ( UnityEngine.Advertisements.Advertisement.IsReady("rewardedVideo"))
			ShowUnityRewardedAd("rewardedVideo", callback);
		else
			ShowChartboostRewardedAd(CBLocation.Default, callback);
    }
	private static void ShowUnityRewardedAd(string locationID, RewardedAdCompleted callback)
	{
		Debug.Log("ShowUnityRewardedAd for locationID: " + locationID);

		// FINISHED = The user watched the rewarded video ad to completion and should be rewarded;
		// SKIPPED = The user skipped the ad; they should not be rewarded.
		// FAILED = The ad failed to show; they should not be rewarded.
		Action<UnityEngine.Advertisements.ShowResult> showResult = (result) =>
        {
			switch (result)
			{
				case UnityEngine.Advertisements.ShowResult.Finished:
                    rewardedAdsSuccessCount++;
				    lastAdWatchedTime = Time.unscaledTime;
                    if (callback != null)
                    {
                        callback(true);
                    }
					break;
				case UnityEngine.Advertisements.ShowResult.Skipped:
				case UnityEngine.Advertisements.ShowResult.Failed:
					if (callback != null)
					{
						callback(false);
					}
					break;
			}
        };

        UnityEngine.Advertisements.ShowOptions options = new UnityEngine.Advertisements.ShowOptions();
		options.resultCallback= showResult;
		
        UnityAdsShown++;
        UnityEngine.Advertisements.Advertisement.Show(locationID, options);
	}
	private static void ShowChartboostRewardedAd(CBLocation _location, RewardedAdCompleted callback)
	{
		Debug.Log("ShowChartboostRewardedAd for locationID: " + _location);

        Action<CBLocation, int> didCompleteRewardedVideo = (location, reward) =>
        {
            rewardedAdsSuccessCount++;
            lastAdWatchedTime = Time.unscaledTime;
            if (callback != null)
                {
                    callback(true);
                }
        };
        Chartboost.removeAllCompleteRewardedVideoEvents();
        Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;

        CBAdsShown++;
        Chartboost.showRewardedVideo(_location);
	}
}
