/*
 * Keeps one persistent object across scenes that shows Supersonic rewarded videos, AdMob
 * interstitials and a top AdMob banner, and runs the Google Analytics session. Start builds one
 * shared AdRequest, loads an interstitial and a hidden banner, subscribes the rewarded-video
 * events and then initializes rewarded video. When a video finishes, the reward handler grants one
 * gold key through GameManager, saves, and starts GameManager's post-ad countdown. The flag stored
 * by ShowRewardVideo picks which scene's UI gets animated. Banner shows are gated by
 * GameManager.removeADS, which IapManager sets after a remove-ads purchase.
 */
using DG.Tweening;
using GoogleMobileAds.Api;
using UnityEngine;


public class ADSManager : MonoBehaviour
{
	public const string SuperSonicIOS = "YOUR_SUPERSONIC_IOS_APP_KEY";
	public const string SuperSonicAndroid = "YOUR_SUPERSONIC_ANDROID_APP_KEY";

	public const string admobBannerAndroid = "YOUR_ADMOB_BANNER_ANDROID_UNIT_ID";
	public const string admobBannerIOS = "YOUR_ADMOB_BANNER_IOS_UNIT_ID";

	public const string admobIOS = "YOUR_ADMOB_INTERSTITIAL_IOS_UNIT_ID";
	public const string admobAndroid = "YOUR_ADMOB_INTERSTITIAL_ANDROID_UNIT_ID";
	public static ADSManager Instance;
	
	public GoogleAnalyticsV3 analytics;

	/// <summary>
	/// Static, so it survives scene loads: the first instance sets it, and any later ADSManager
	/// destroys itself in Awake, so only the first one persists and becomes Instance.
	/// </summary>
	static bool created = false;

	InterstitialAd interstitial;
	BannerView bannerView;
	bool ismainScene;
	private float savedTimeScale;
	/// <summary>
	/// Built once in Start and passed to LoadAd by both RequestInterstitialAdmob and
	/// RequestBannerAdmob, so those methods rely on Start having run first.
	/// </summary>
	AdRequest request;

	private string uniqueUserId = "LANVARIA";
	
	#region UNITY MONOBEHAVIOUR METHODS
	private void Awake()
	{
		if (!created)
		{
			DontDestroyOnLoad(this.gameObject);
			created = true;
		}
		else
		{
			Destroy(this.gameObject);
			// Returning here keeps the duplicate from overwriting Instance before it is destroyed.
			return;
		}

		Instance = this.GetComponent<ADSManager>();
	}

	void Start()
	{
		analytics.StartSession();
		
		Supersonic.Agent.start();
		// Built before the two Request calls because both pass it to LoadAd.
		request = new AdRequest.Builder().Build();
		RequestInterstitialAdmob();
		RequestBannerAdmob();


		//Register for RewardedVideo Events
		SupersonicEvents.onRewardedVideoInitSuccessEvent += RewardedVideoInitSuccessEvent;
		SupersonicEvents.onRewardedVideoInitFailEvent += RewardedVideoInitFailEvent;
		SupersonicEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
		SupersonicEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
		SupersonicEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
		SupersonicEvents.onVideoAvailabilityChangedEvent += VideoAvailabilityChangedEvent;
		SupersonicEvents.onVideoStartEvent += VideoStartEvent;
		SupersonicEvents.onVideoEndEvent += VideoEndEvent;
		
		// Called after all handlers are subscribed, so the init success or fail events reach them.
		Supersonic.Agent.initRewardedVideo(SuperSonicAndroid, uniqueUserId);
	}
#endregion
	
	/// <summary>
	/// Forwards app pause and resume to the Supersonic agent.
	/// </summary>
	void OnApplicationPause(bool isPaused) {
		if (isPaused)
			Supersonic.Agent.onPause();
		else
			Supersonic.Agent.onResume();
	}

	public void ShowRewardVideo(bool isMainScene)
	{
		// Stored because the reward callback arrives later with no scene information, and it reads
		// this flag to choose MainSceneUIManager or UIManager.
		ismainScene = isMainScene;
		if (Supersonic.Agent.isRewardedVideoAvailable()) { 
			Supersonic.Agent.showRewardedVideo();
		} else {
			Supersonic.Agent.initRewardedVideo(SuperSonicAndroid, uniqueUserId);          
			Supersonic.Agent.showRewardedVideo();
		}
	}
	

	#region OnWatchedVideoAndReward
	//RewardedVideo Delegates
	void RewardedVideoAdRewardedEvent (SupersonicPlacement placement)
	{
		if (ismainScene)
		{
			// SetUpdate(true) runs the tween on unscaled time, so the key text still pulses when
			// Time.timeScale is 0.
			MainSceneUIManager.Instance.keyText.GetComponent<Transform>().DOPunchScale(new Vector3(2.5f, 2.5f, 2.5f), 1f, 10, 1).SetUpdate(true);
			MainSceneUIManager.Instance.SetInappPanel(false);
		}
		else
		{
			UIManager.Instance.CallBackText.GetComponent<Transform>().DOPunchScale(new Vector3(2.5f, 2.5f, 2.5f), 1f, 10, 1).SetUpdate(true);
		}
		
		
		SoundManager.Instance.UI_CoinCallBack();
		// One key per rewarded video. AfterWatchADSCallback restarts GameManager.RemainTime at 120
		// seconds, and SaveData writes the new key count to ObscuredPrefs.
		GameManager.GoldKey ++ ;
		GameManager.Instance.AfterWatchADSCallback();
		GameManager.Instance.SaveData();
	}
	
	void RewardedVideoAdClosedEvent ()
	{
	}
	
	void RewardedVideoInitSuccessEvent ()
	{
		Debug.Log("RewardedVideoInitSuccessEvent");
	}
	
	void RewardedVideoInitFailEvent (SupersonicError error)
	{
		Debug.Log("InterstitialLoadFailedEvent, code: " + error.getCode() + ", description : " + error.getDescription());
	}
	
	void RewardedVideoAdOpenedEvent ()
	{
		Debug.Log("RewardedVideoAdOpenedEvent");
	}
	
	void VideoAvailabilityChangedEvent (bool available)
	{
	}
	
	void VideoStartEvent() {
		Debug.Log("VideoStartEvent");

		// Touches the music source only when the player has not muted BGM, so VideoEndEvent's
		// unmute never overrides the player's own setting.
		if (!SoundManager.Instance.MuteBGM)
		{
			SoundManager.Instance.BGMaudioSource.mute = true;
		}
	}

	void VideoEndEvent() {
		Debug.Log("VideoEndEvent");
		if (!SoundManager.Instance.MuteBGM)
		{
			SoundManager.Instance.BGMaudioSource.mute = false;
		}
	}
	#endregion
	

	#region InterstitialAndBannerAdmob

	public void RequestInterstitialAdmob ()
	{
		// The Android unit ID is used on every platform.
		string adUnitId = admobAndroid;
		// Each call replaces the interstitial with a new object. ShowInterstitial calls this after
		// showing, so a new ad starts loading for the next show.
		interstitial = new InterstitialAd (adUnitId);
		interstitial.LoadAd (request);
		
		Debug.Log("I LOVE MELMEDOR\t" + interstitial.IsLoaded());
	}

	public void RequestBannerAdmob()
	{
		
		string adUnitId = admobBannerAndroid;
		
		bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Top);
		bannerView.LoadAd(request);
		// Loaded but hidden. ShowBannerMain and SetBannerToTop reveal it, and its top position is
		// fixed here at creation.
		bannerView.Hide();
	}
	
	

    public void ShowInterstitial()
	{
		if (interstitial.IsLoaded())
		{
			interstitial.Show();
			Debug.Log("show admob interstitial success");
			RequestInterstitialAdmob();
		}
		else
		{
			RequestInterstitialAdmob();
			interstitial.Show();
			Debug.Log("show admob interstitial success!!!!");
		}
	}
	#endregion
	
	#region UNITY METHOD

	private void OnApplicationQuit()
	{
		analytics.StopSession();
	}

	#endregion

	public void ShowBannerMain()
	{
		// removeADS comes from GameManager, so after a remove-ads purchase the banner is never
		// shown again.
		if (!GameManager.removeADS)
		{
			bannerView.Show();
		}
	}

	public void SetBannerToTop()
	{
		if (!GameManager.removeADS)
		{
			bannerView.Show();
		}
	}


	public void HideBanner()
	{
		// Not gated by removeADS, so IapManager can hide the banner right after the remove-ads
		// purchase.
		bannerView.Hide();
	}
}
