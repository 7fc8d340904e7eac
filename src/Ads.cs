using UnityEngine;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using UnityEngine.UI;

public class Ads : MonoBehaviour, IRewardedVideoAdListener, INonSkippableVideoAdListener, ISkippableVideoAdListener {

	/// <summary>
	/// Appodeal ad type flags; they are combined with | when initializing.
	/// </summary>
	private const int AD_INTERSTITIAL = 1;
	private const int AD_SKIPPABLE_VIDEO = 2;
	private const int AD_BANNER = 4;
	private const int AD_BANNER_BOTTOM = 8;
	private const int AD_REWARDED_VIDEO = 128;

	public bool banner_loaded;
	public bool reward_video_loaded;
	public bool interstitial_loaded;
	public GameObject[] reward_video_buttons;
	public delegate void Reward();
	private Reward reward;
	public int interstitial_counter;

	private enum VideoAds {
		REWARD, UNSKIPABLE, SKIPABLE
	}
	private VideoAds video_ads_type;
	public bool showing_ads;

	/// <summary>
	/// Reward buttons stay hidden until a load callback reports an available video.
	/// </summary>
	public void InitAds ()
	{
		foreach (GameObject item in reward_video_buttons) {
			item.SetActive (false);
		}
		string appKey = "YOUR_APPODEAL_APP_KEY";
		Appodeal.disableLocationPermissionCheck ();
		Appodeal.confirm (AD_SKIPPABLE_VIDEO);
		// Callbacks are registered after initialize; the banner is shown last.
		Appodeal.initialize(appKey, AD_BANNER | AD_INTERSTITIAL | AD_SKIPPABLE_VIDEO | AD_REWARDED_VIDEO);
		Appodeal.setRewardedVideoCallbacks(this);
		Appodeal.setSkippableVideoCallbacks(this);
		Appodeal.setNonSkippableVideoCallbacks(this);
		Appodeal.isLoaded(AD_REWARDED_VIDEO);
		ShowBanner();
	}

	/// <summary>
	/// Shows an interstitial on every third call: the counter counts down from 3, and the ad plays
	/// when it reaches 1.
	/// </summary>
	public void ShowInterstitial () {
		if (interstitial_counter > 1) {
			interstitial_counter--;
		} else {
			Appodeal.show(AD_INTERSTITIAL);
			interstitial_counter = 3;
		}
	}

	/// <summary>
	/// Does nothing unless a video is loaded. The reward delegate is stored here and runs only from
	/// a "Finished" callback, so a closed or skipped ad grants nothing.
	/// </summary>
	public void ShowRewardVideo (Reward _reward) {
		if (reward_video_loaded) {
			showing_ads = true;
			reward = _reward;
			// The type is whichever video kind reported loading most recently.
			switch (video_ads_type) {
			case VideoAds.REWARD:
				Appodeal.show (AD_REWARDED_VIDEO);
				break;
			case VideoAds.UNSKIPABLE:
				Appodeal.show (AD_REWARDED_VIDEO);
				break;
			case VideoAds.SKIPABLE:
				Appodeal.show (AD_SKIPPABLE_VIDEO);
				break;
			}
		}
	}

	public void onRewardedVideoLoaded() {
		// Called when rewarded video is loaded
		video_ads_type = VideoAds.REWARD;
		reward_video_loaded = true;
		CustomDebug.PushDebug ("Reward video loaded");
		foreach (GameObject item in reward_video_buttons) {
			item.SetActive (true);
		}
	}

	/// <summary>
	/// Asks Appodeal again after a failure and hides the reward buttons until a later load
	/// succeeds.
	/// </summary>
	public void onRewardedVideoFailedToLoad() {
		// Called when rewarded video is failed to load
		reward_video_loaded = false;
		Appodeal.isLoaded(AD_REWARDED_VIDEO);
		CustomDebug.PushDebug ("Reward video fail");
		foreach (GameObject item in reward_video_buttons) {
			item.SetActive (false);
		}
	}
	public void onRewardedVideoShown() {
		// Called when rewarded video is shown
	}
	/// <summary>
	/// amount and name come from Appodeal and are only logged; the game's own delegate decides the
	/// reward.
	/// </summary>
	public void onRewardedVideoFinished(int amount, string name) {
		// Called when rewarded video is viewed until the end
		CustomDebug.PushDebug (amount + " " + name);
		reward ();
		showing_ads = false;
	}
	public void onRewardedVideoClosed() {
		// Called when rewarded video is closed
	}

	public void ShowBanner () {
		Appodeal.show (AD_BANNER_BOTTOM);
	}

	public void HideBanner () {
		Appodeal.hide(AD_BANNER_BOTTOM);
	}

	/// <summary>
	/// Persists the countdown so interstitial pacing survives restarts.
	/// </summary>
	void OnApplicationQuit () {
		PlayerPrefs.SetInt ("Interstitial" + SaveLoadManager.save_version, interstitial_counter);
		PlayerPrefs.Save ();
	}
	/// <summary>
	/// Non-skippable and skippable loads share the same flag and buttons as rewarded video.
	/// </summary>
	public void onNonSkippableVideoLoaded() {
		// Called when non-skippable video is loaded
		video_ads_type = VideoAds.UNSKIPABLE;
		reward_video_loaded = true;
		CustomDebug.PushDebug ("Nonskipable video loaded");
		foreach (GameObject item in reward_video_buttons) {
			item.SetActive (true);
		}
	}

	public void onNonSkippableVideoFailedToLoad() {
		// Called when non-skippable video is failed to load
		CustomDebug.PushDebug ("Nonskip video fail");
		reward_video_loaded = false;
		Appodeal.isLoaded(AD_REWARDED_VIDEO);
		foreach (GameObject item in reward_video_buttons) {
			item.SetActive (false);
		}
	}
	public void onNonSkippableVideoShown() {
		// Called when non-skippable video is shown
	}
	public void onNonSkippableVideoFinished() {
		// Called when non-skippable video is viewed until the end
		reward ();
		showing_ads = false;
	}
	public void onNonSkippableVideoClosed() {
		// Called when non-skippable video is closed
	}
	public void onSkippableVideoLoaded() {
		// Called when skippable video is loaded
		video_ads_type = VideoAds.SKIPABLE;
		reward_video_loaded = true;
		CustomDebug.PushDebug ("Skipable video loaded");
		foreach (GameObject item in reward_video_buttons) {
			item.SetActive (true);
		}
	}

	public void onSkippableVideoFailedToLoad() {
		// Called when skippable video failed to load
		CustomDebug.PushDebug ("Skip video fail");
		reward_video_loaded = false;
		foreach (GameObject item in reward_video_buttons) {
			item.SetActive (false);
		}
	}
	public void onSkippableVideoShown () {
		// Called when skippable video is shown
	}
	public void onSkippableVideoFinished() {
		// Called when skippable video is viewed until the end
		reward ();
		showing_ads = false;
	}
	public void onSkippableVideoClosed() {
		// Called when skippable video is closed
	}
}
