/*
 * Drives a computer car that taps on a random timer scaled by difficulty.
 */
using UnityEngine;

public class CarAI : Car {

	public Difficulty difficulty;
	private float tap_time;

	public enum Difficulty {
		Hard = 1, Medium = 2, Easy = 3
	}

	public override void Start () {
		tap_time = 0;
		base.Start ();
	}

    public override void Update () {
		base.Update ();

		tap_time -= Time.deltaTime;
		if (tap_time <= 0f) {
			Tap();
			// The factor d-0.5(d-1) gives Hard 0.05–0.1s, Medium 0.075–0.15s and Easy 0.1–0.2s
			// between taps.
			tap_time = Random.Range(0.05f * ((int)difficulty - 0.5f * ((int)difficulty-1)), 0.1f * ((int)difficulty - 0.5f * ((int)difficulty-1)));
		}
	}

	public override void FixedUpdate(){
				transform.Translate (real_speed, 0, 0);
	}
}
