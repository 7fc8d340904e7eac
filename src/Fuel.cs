/*
 * Regenerates one fuel per two minutes counted from a synced timestamp, under a maximum that can
 * be bought up. StartTimer runs a coroutine that calls UpdateFuel each second, which refreshes the
 * countdown and grants whole elapsed intervals. The setters clamp values and refresh the labels,
 * and BuyCap spends coins through CoinsTest.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

public class Fuel : MonoBehaviour {

	public DateTime last_synced_time;
	private int _fuel;
	public int _max_fuel;
	public int max_fuel_cap;
	public Text fuel_text;
	public Text buy_button_text;
	public Text timer_text;
	private Ads ads_controller;
	private CoinsTest coins_test;
	public GameObject fuel_reward_screen;
	public GameObject fuel_regen_screen;
	private GoogleAnalyticsV4 analytics;
	public Coroutine fuel_regen_thread;
	public Text fuel_label;
	public Text fuel_cap_label;

	/// <summary>
	/// Indexed by max_fuel - 3 while max_fuel is below the cap, so maximums 3 to 6 cost 500 to
	/// 5000.
	/// </summary>
	int[] fuel_cap_cost = { 500, 1000, 2000, 5000 };
	TimeSpan regen_time_span = new TimeSpan (0, 2, 0);

	public int fuel {
		get {
			return _fuel;
		}
		set {
			_fuel = value;
			// Clamped to 0..max_fuel, so rewarded or regenerated fuel above the maximum is lost.
			_fuel = Mathf.Clamp (_fuel, 0, max_fuel);
			fuel_text.text = fuel.ToString ();
			fuel_label.text = string.Format ("{0}/{1}", fuel, max_fuel);
		}
	}

	public int max_fuel {
		get {
			return _max_fuel;
		}

		set {
			_max_fuel = value;
			_max_fuel = Mathf.Clamp (_max_fuel, 0, max_fuel_cap);
			fuel_label.text = string.Format ("{0}/{1}", fuel, max_fuel);
			// Subtracts 2 from both values, so a maximum of 3 shows as 1 on the capacity label.
			fuel_cap_label.text = string.Format ("{0}/{1}", max_fuel - 2, max_fuel_cap - 2);
			buy_button_text.text = max_fuel == max_fuel_cap ? "MAX" : string.Format("<color=#ef7f1a>{0}</color> <color=#fefefe>BUY</color>",fuel_cap_cost[max_fuel - 3]);
		}
	}

	// Use this for initialization
	void Start () {
		analytics = FindObjectOfType<GoogleAnalyticsV4> ();
		coins_test = GetComponent<CoinsTest> ();
		ads_controller = GetComponent<Ads> ();
	}

	public void StartTimer () {
		fuel_regen_thread = StartCoroutine (FuelRegenThread ());
	}

	IEnumerator FuelRegenThread () {
		while (true) {
			UpdateFuel ();
			yield return new WaitForSeconds (1);
		}
	}

	public void UpdateFuel () {
		TimeSpan delta_time = DateTime.Now.Subtract(last_synced_time);
		TimeSpan time_left = regen_time_span.Subtract (delta_time);
		// Minutes always get a leading zero and seconds only below 10, so 1 min 5 s shows 01:05.
		timer_text.text = string.Format (time_left.Seconds >= 10 ? "0{0}:{1}" : "0{0}:0{1}", time_left.Minutes, time_left.Seconds);

		if (fuel == max_fuel) {
			timer_text.text = "MAX";
		}

		// For example, 5.5 elapsed minutes gives 2 intervals, which adds 2 fuel and moves the sync
		// time on by 4 minutes.
		if (Mathf.FloorToInt ((float)delta_time.TotalMinutes) >= 2) {
			int intervals = Mathf.FloorToInt ((float)delta_time.TotalMinutes / 2);
			fuel += intervals;
			// The sync time moves on by the whole intervals granted, so the leftover counts toward
			// the next fuel, and is persisted under a key that includes the save version.
			last_synced_time = last_synced_time.AddMinutes (intervals * 2);

			PlayerPrefs.SetString ("Time"+SaveLoadManager.save_version, last_synced_time.ToString ("o"));
			PlayerPrefs.Save ();
		}
	}
	

	public void GetFuel () {
		ads_controller.ShowRewardVideo(delegate { 
			fuel++;
			fuel_reward_screen.SetActive(true);
		});
		analytics.LogEvent ("Ads", "Reward", "Fuel", 1);
	}

	public void BuyCap () {
		if (max_fuel < max_fuel_cap) {
			// The price comes from the current maximum; when coins fall short, the window shows
			// the amount still needed.
			if (fuel_cap_cost [max_fuel - 3] <= coins_test.coins) {
				coins_test.coins -= fuel_cap_cost [max_fuel - 3];
				max_fuel++;
				analytics.LogEvent ("Shop", "Buy", "FuelCap", 1);
			} else {
				coins_test.ShowInsufFundsWindow ("FUEL CAPACITY", fuel_cap_cost[max_fuel-3]);
			}
		}
	}
}
