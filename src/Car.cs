using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A racing car; CarAI is its AI copy. The local player's car taps on each press of the screen,
/// writes the race HUD and keeps the camera rig level with it.
/// </summary>
public class Car : MonoBehaviour {

	public Text name_text;
	public string player_name;
	public GameObject lights;
	public Transform[] wheels;
	public Renderer renderer;
	public bool is_driving;
	public bool is_local_player;
	public float min_speed;
	public float max_speed;
	public int fastest_tap;
	protected GameManager game_manager;
	protected Garage garage_controller;
	protected float speed;
	protected float real_speed;
	protected int tap_speed;
	protected int count;
	protected float time;

	public virtual void Start () {
		name_text.text = player_name;
		game_manager = FindObjectOfType<GameManager> ();
		garage_controller = FindObjectOfType<Garage> ();
		lights.SetActive (FindObjectOfType<TrackChoose>().choosen_track == 3 || game_manager.debug_level_id == 3);
		if (is_local_player) {
			// The garage car chosen for racing gives the top speed and the colour.
			max_speed = garage_controller.cars[game_manager.chosen_car_id].max_speed;
			ChooseColor (garage_controller.cars[game_manager.chosen_car_id].chosen_color);
		}
	}

	public virtual void Update () {
		if (is_driving) {
			if (is_local_player && Input.GetMouseButtonDown (0)) {
				Tap ();
			}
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

		if (is_local_player) {
			game_manager.speed.text = string.Format ("{0} km/h", Mathf.RoundToInt (real_speed / KMHtoUPS (1)));
			game_manager.score_text.text = Mathf.RoundToInt (transform.position.x) + " m";
			Transform rig = Camera.main.transform.parent;
			rig.position = new Vector3 (transform.position.x, rig.position.y, rig.position.z);
		}
	}

	public virtual void FixedUpdate(){
		transform.Translate (real_speed, 0, 0);
	}

	/// <summary>
	/// km/h to units (metres) per fixed step: 150 km/h moves 0.83 m a step, 250 m in 6 s.
	/// </summary>
	public float KMHtoUPS (float _kmh) {
		return _kmh / 3.6f * Time.fixedDeltaTime;
	}

	public void Tap () {
		count++;
	}

	/// <summary>
	/// Called right after Instantiate, before Start, so it finds the Garage itself.
	/// </summary>
	public void ChooseColor (int _id) {
		renderer.material.color = FindObjectOfType<Garage> ().colors_db[_id].first;
	}
}
