using System;
using UnityEngine;
using UnityEngine.UI;
using GameAnalyticsSDK;

public class AdManager : MonoBehaviour {
	private GoogleMobileAds.Api.InterstitialAd interstitial;
	private GoogleMobileAds.Api.RewardBasedVideoAd rewardBasedVideo;

    public float smoothTime;
	private GameObject adManager; //load image add
	private Vector3 startPosition;	//pozycja startowa reklamy
	public Text countingToAd;
	public bool destroyInactive;	//destroy if not active

	public bool active;
	private TimeSpan timeToWait;	//when ad can show again
    private int secondsToLoseAd = 10;

    public Sprite[] tvSprites;  //TV gloting sprites

    public GameObject adSmallButton;
    public GameObject adSmallButtonText;
    public PlayerState playerData;	//is needed to check last time of watching reklam
	public GameController gameController;
    private bool isAdActive = true;    //Is ad can be displayed

    private bool showedAd;
    private Vector3 vel;
    private bool watchedAd;

    [SerializeField]
    void Start() {
        #if UNITY_IOS
        string appId = "YOUR_IOS_ADMOB_APP_ID";
        #elif UNITY_ANDROID
        string appId = "YOUR_ANDROID_ADMOB_APP_ID";
        #else
        string appId = "unexpected_platform";
        #endif

        GoogleMobileAds.Api.MobileAds.Initialize(appId);
       
        this.rewardBasedVideo = GoogleMobileAds.Api.RewardBasedVideoAd.Instance;

        this.rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
        this.rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
        this.rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
        this.rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
        this.rewardBasedVideo.OnAdOpening += this.HandleRewardBasedVideoOpened;
        this.rewardBasedVideo.OnAdStarted += this.HandleRewardBasedVideoStarted;
        this.rewardBasedVideo.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;
        

        this.RequestRewardBasedVideo();
        print("End of Start");
    }

	public void ActivateWindow()
	{
        active = true;
        if (countingToAd.gameObject.activeSelf || Application.internetReachability == NetworkReachability.NotReachable) return;
    }

    public void CloseWindow()
	{
        active = false;
	}

    public void WatchAdButtonClicked()
    {
        if (!isAdActive || Application.internetReachability == NetworkReachability.NotReachable) return;

        ShowAd();
    }

    #region Google AD
    public void RequestInterstitial()
	{
		#if UNITY_IOS
		string adUnitId = "YOUR_IOS_INTERSTITIAL_AD_UNIT_ID";
		#elif UNITY_ANDROID
		string adUnitId = "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID";
		#else
		string adUnitId = "unexpected_platform";
		#endif
        
        // Clean up the old ad before loading a new one.
        if (interstitial != null)
        {
            interstitial.Destroy();
        }

        interstitial = new GoogleMobileAds.Api.InterstitialAd(adUnitId);
        // Register for ad events.
        interstitial.OnAdClosed += HandleInterstitialClosed;
        interstitial.OnAdLoaded += HandleInterstitialLoaded;
        interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
        interstitial.OnAdOpening += HandleInterstitialOpened;
        interstitial.OnAdLeavingApplication += HandleInterstitialLeftApplication;

        // Load a new add.
        GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder()
            .Build();

        interstitial.LoadAd(request);
    }

	public void ShowInterstitial()
	{
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
        }
        else
        {
            print("Intersitial not ready");
        }
    }

    #region Events
    public void HandleInterstitialLoaded(object sender, EventArgs args)
    {
        ShowInterstitial();
        print("HandleInterstitialLoaded event received");  //display standard
    }

    public void HandleInterstitialFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
    {
        //display standard
        print("HandleInterstitialFailedToLoad event received with message: " + args.Message);
    }

    public void HandleInterstitialOpened(object sender, EventArgs args)
    {
        print("HandleInterstitialOpened event received");  //display standard
    }

    public void HandleInterstitialClosed(object sender, EventArgs args)
    {
        GameAnalytics.NewDesignEvent("ad:standard");
        print("HandleInterstitialClosed event received");  //display standard
    }

    public void HandleInterstitialLeftApplication(object sender, EventArgs args)
    {
        print("HandleInterstitialLeftApplication event received"); //display standard
    }
    #endregion
    #endregion

    #region Google video Ad

    private void RequestRewardBasedVideo()
    {
        print("----------->>>>>_-----------------RequestRewardBasedVideo()---------------");
        #if UNITY_IOS
        string adUnitId = "YOUR_IOS_REWARDED_AD_UNIT_ID";
        #elif UNITY_ANDROID
        string adUnitId = "YOUR_ANDROID_REWARDED_AD_UNIT_ID";
        #else
        string adUnitId = "unexpected_platform";
        #endif

        // Create an empty ad request.
        GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder()
            .Build();

        // Load the rewarded video ad with the request.
        rewardBasedVideo.LoadAd(request, adUnitId);
    }

    #region Events
    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
    {
        print("HandleRewardBasedVideoFailedToLoad event received with message: " + args.Message); //display video
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoOpened event received"); //display video
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoStarted event received"); //display video
    }    

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        RequestRewardBasedVideo();
        print("HandleRewardBasedVideoClosed event received"); //display video
    }

    public void HandleRewardBasedVideoRewarded(object sender, GoogleMobileAds.Api.Reward args)
    {
        print("----------->>>>>_-----------------HandleRewardBasedVideoRewarded()---------------");
        gameController.player.gold += 100;
        gameController.ShowPopups(Items.Gold, 100);
        gameController.player.watchedAd = System.DateTime.Now;
        GameAnalytics.NewDesignEvent("ad:reward");
        Firebase.Analytics.FirebaseAnalytics.LogEvent("WatchedAd");
        print("GameAnalytics send evend - watched reward Ad");
        print("Reward delivered");
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoLeftApplication event received"); //display video
    }
    #endregion

    public void ShowAd()
    {
        print("----------->>>>>_-----------------SHOW_AD---------------");
        print("Reward video"); //display video
        if (rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
        }
        else
        {
            print("Can't show ad"); //display video
            RequestRewardBasedVideo();
        }
    }
    #endregion
}
