/*
 * Keeps the coin balance, shown on screen and saved to PlayerPrefs on each change, and drives the
 * reward and purchase windows. Ad rewards are callbacks handed to Ads.ShowRewardVideo, which runs
 * them when a video finishes. A pending reward from SetReward can be tripled by a video before
 * ApplyReward adds it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CoinsTest : MonoBehaviour {

	private int _coins;
	public Text coins_text;
	public GameObject button;
	private Ads ads_controller;
	private int last_reward;
	private GoogleAnalyticsV4 analytics;
	public GameObject insuficient_funds_window;
	public GameObject accept_window;
	public GameObject reward_screen;
	public Button accept_button;
	public Text buy_target;
	public Text buy_target_cost;
	public Text delta_cost;
	public Text accept_target;
	public Text accept_target_cost;
	public Text balance;
	public Text reward_text;
	private bool multiplied;

	public int coins {
		get {
			return _coins;
		}

		// Every change, including += and -=, updates the text and the versioned save key together.
		set {
			_coins = value;
			coins_text.text = _coins.ToString ();
			PlayerPrefs.SetInt ("Coins" + SaveLoadManager.save_version, coins);
		}
	}

	// Use this for initialization
	void Start () {
		analytics = FindObjectOfType<GoogleAnalyticsV4> ();
		ads_controller = GetComponent<Ads> ();
	}

	public void MultReward () {
		button.SetActive (false);
		// The tripling runs only when a video finishes; multiplied then keeps the button hidden
		// through Update until ApplyReward.
		ads_controller.ShowRewardVideo(delegate { 
			CustomDebug.PushDebug("Multiplied");
			last_reward *= 3;
			multiplied = true;
		});
		analytics.LogEvent ("Ads", "Reward", "CoinsMult", 1);
	}

	public void SetReward (int _reward) {
		last_reward = _reward;
	}

	void Update () {
		if (multiplied) {
			button.SetActive (false);
		}
	}

	public void GetCoins () {
		ads_controller.ShowRewardVideo(delegate { 
			coins += 500; 
			ShowRewardWindow(500);
		});
		analytics.LogEvent ("Ads", "Reward", "Coins", 1);
	}

	public void ShowRewardWindow (int _reward) {
		reward_screen.SetActive (true);
		reward_text.text = string.Format ("+{0} COINS", _reward);
	}

	public void ApplyReward () {
		multiplied = false;
		// The button reappears only if a video is ready; the pending reward is added and then
		// zeroed, so it applies once.
		button.SetActive (ads_controller.reward_video_loaded);
		coins += last_reward;
		if (last_reward > 0) {
			ShowRewardWindow (last_reward);
		}
		last_reward = 0;
	}

	public void ShowAcceptWindow (string _target_name, int _target_cost, UnityAction _action) {
		accept_window.SetActive (true);
		accept_target.text = "BUY " + _target_name.ToUpper ();
		accept_target_cost.text = "COST: " + _target_cost;
		// Shows what would remain after paying, e.g. 800 coins and a cost of 500 shows 300.
		balance.text = "BALANCE: " + (coins - _target_cost);
		// Clearing first stops an earlier window's action from also firing; the added listener
		// closes the window after the action.
		accept_button.onClick.RemoveAllListeners ();
		accept_button.onClick.AddListener (_action);
		accept_button.onClick.AddListener (delegate {
			accept_window.SetActive (false);
		});
	}

	public void ShowInsufFundsWindow (string _target_name, int _target_cost) {
		insuficient_funds_window.SetActive (true);
		buy_target_cost.text = "COST: " + _target_cost;
		delta_cost.text = "YOU NEED: " + (_target_cost - coins);
		buy_target.text = "BUY " + _target_name.ToUpper ();
	}
}
