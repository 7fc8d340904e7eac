using UnityEngine;

public class CarAI : Car {

	public Difficulty difficulty;
	private float tap_time;

	public enum Difficulty {
		Hard = 1, Medium = 2, Easy = 3
	}

	public override void Start () {
		tap_time = 0;
		name_text.text = player_name;
		game_manager = FindObjectOfType<GameManager> ();
		garage_controller = FindObjectOfType<Garage> ();
		lights.SetActive (FindObjectOfType<TrackChoose>().choosen_track == 3 || game_manager.debug_level_id == 3);
	}

    public override void Update () {
		if (is_driving) {
			// Twelve taps per second reaches max_speed; fewer taps scale linearly between
			// min_speed and max_speed, and more taps pass the top of the range.
			speed = Mathf.Lerp (KMHtoUPS(min_speed), KMHtoUPS(max_speed), (float)tap_speed / 12);
			real_speed = Mathf.Lerp (real_speed, speed, Time.deltaTime);
		} else {
			speed = 0;
			real_speed = Mathf.Lerp(real_speed, speed, 5 * Time.deltaTime);
		}

		foreach (Transform wheel in wheels){
			wheel.Rotate(real_speed * 50 , 0f, 0f);
		}
		// Every half second the tap count is doubled into taps per second, so tap_speed always
		// reflects the last 0.5 s window.
		time -= Time.deltaTime;
		if (time <= 0f) {
			tap_speed = count * 2;
			if(count*2 > fastest_tap){
				fastest_tap = count*2;
			}
			count = 0;
			time = .5f;
		}

		tap_time -= Time.deltaTime;
		if (tap_time <= 0f) {
			Tap();
			// The factor is 0.5*d+0.5, so the interval is 0.05–0.1 s on Hard, 0.075–0.15 s on
			// Medium and 0.1–0.2 s on Easy.
			tap_time = Random.Range(0.05f * ((int)difficulty - 0.5f * ((int)difficulty-1)), 0.1f * ((int)difficulty - 0.5f * ((int)difficulty-1)));
		}
	}

	public override void FixedUpdate(){
				transform.Translate (real_speed, 0, 0);
	}
}
