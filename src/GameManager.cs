/*
 * Runs a tap-racing game's session flow, from menus and lobby through a timed four-car race to the
 * results and back to the menu. Start wires in sibling components, restores saved progress and
 * subscribes to socket events. Connect opens the socket, and the "open" event sets connected,
 * which TrackChooseScreen and Join both require along with fuel above zero. Join starts
 * RandomTime, which spawns cars and calls StartRace; CountDown then times the race and hands off
 * to ShowWinnerPause and ShowResultWindow. FinishRace, or OnApplicationPause during a race, tears
 * the race down.
 */
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames;
using SocketIO;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
	public Text             countdown_text;
	public Text             speed;
	public Text             score_text;
	public Slider           race_progress;
	public Car              local_car;
	public Transform[]      lines;
	public GameObject       main_menu;
	public GameObject       gameplay;
	public GameObject       win_screen;
	public GameObject       lobby_screen;
	public GameObject       garage_screen;
	public GameObject       track_choose_screen;
	public GameObject       menu_GUI;
	public GameObject       reward_screen;
	public GameObject       stand_by_screen;
	public GameObject[]     car_prefabs;
	public GameObject[]     car_ai_prefabs;
	public string           player_name;
	/// <summary>
	/// Rebuilt by SpawnCars or SpawnBots and emptied by FinishRace and by OnApplicationPause, which
	/// destroy the car objects first. ShowResultWindow reorders it by finishing position.
	/// </summary>
	public List<Car>        cars = new List<Car>();
	public bool             started;
	public List<string>     nick_db = new List<string>();
	private Fuel            fuel_component;
	private SocketIOComponent socket;
	public string           socket_id;
	public bool             connected;
	/// <summary>
	/// Seconds left in the race. Join sets it, CountDown uses it as the progress bar maximum and
	/// the loop length, and Update counts it down each frame while started.
	/// </summary>
	private float           race_time;
	public int              chosen_car_id;
	private MusicController music_controller;
	private Ads             ads_controller;
	private CoinsTest       coins_controller;
	private Garage          garage_controller;
	private TrackChoose     track_choose;
	private LevelGenerator  generator;
	public GoogleAnalyticsV4     analytics;
	private TestRide        test_ride;
	private bool            paused;
	public RectTransform[] stand_by_logo;
	public PlaceInfo[]      place_infos;
	public Text             place_text;
	public SettingSwitcher[] setting_switchers;
	public int              debug_level_id;
	public GameObject       finish_race_stand_by;

	private void Start()
	{
		Application.runInBackground = true;
		socket = GetComponent<SocketIOComponent>();
		music_controller = GetComponent<MusicController>();
		fuel_component = GetComponent<Fuel>();
		ads_controller = GetComponent<Ads>();
		coins_controller = GetComponent<CoinsTest>();
		analytics = FindObjectOfType<GoogleAnalyticsV4>();
		test_ride = GetComponent<TestRide>();
		garage_controller = GetComponent<Garage>();
		track_choose = GetComponent<TrackChoose>();
		generator = GetComponent<LevelGenerator>();
		// Saved state is loaded before the nickname list and socket handlers are set up.
		SaveLoadManager.Load(this, ads_controller, coins_controller, fuel_component, garage_controller, track_choose);
		TextAsset res = Resources.Load("NickDB") as TextAsset;

		if (res != null)
		{
			// One nickname per line of the text asset; SpawnCars picks AI names from this list by
			// index.
			nick_db = res.text.Split('\n').ToList();
		}

		socket.On("open", OnSocketOpen);
		socket.On("error", OnError);
		socket.On("add_player", OnPlayerJoined);
		socket.On("start_game", OnStartGame);
		socket.On("update_score", OnUpdateScore);
		socket.On("show_winner", OnShowWinner);
	}

	private void OnSocketOpen(SocketIOEvent e)
	{
		if (Connection.CheckConnection())
		{
			socket_id = socket.sid;
			connected = true;
			CustomDebug.PushDebug("connected");
		}
	}

	private void OnJoin(JSONObject e)
	{
		if (Connection.CheckConnection())
		{
			Debug.Log(e.str);
			CustomDebug.PushDebug("joined");
		}
	}

	private void OnPlayerJoined(SocketIOEvent e)
	{
		if (Connection.CheckConnection())
		{
			CustomDebug.PushDebug("player joined");
			SpawnCars(e.data);
		}
	}

	private void OnStartGame(SocketIOEvent e)
	{
		if (Connection.CheckConnection())
		{
			ads_controller.HideBanner();
			CustomDebug.PushDebug("start race");
			StartRace();
		}
	}

	private void OnError(SocketIOEvent e)
	{
		connected = false;
		CustomDebug.PushDebug(e.name);
	}

	private void OnUpdateScore(SocketIOEvent e)
	{
	}

	public void OnShowWinner(SocketIOEvent _e)
	{
		StartCoroutine(ShowWinnerPause());
	}

	void ShowResultWindow()
	{
		// Sorts by x position, largest first, so index 0 is the car furthest down the road and i +
		// 1 is its place.
		cars.Sort((_car1, _car2) => _car2.transform.position.x.CompareTo(_car1.transform.position.x));

		if (Connection.CheckConnection())
		{
			int coin_reward = 0;

			for (int i = 0; i < cars.Count; i++)
			{
				// place_infos and the track's rewards array are indexed by place, so each needs an
				// entry for every car in the race.
				place_infos[i].ShowInfo(i + 1, cars[i].player_name,
						Mathf.RoundToInt(cars[i].transform.position.x), track_choose.tracks[track_choose.choosen_track].rewards[i],
						cars[i] == local_car);

				// For example, if the local car is second, the reward is rewards[1] and the text
				// shows "2nd"; any place past third shows "4th".
				if (cars[i] == local_car)
				{
					coin_reward = track_choose.tracks[track_choose.choosen_track].rewards[i];

					if (i == 0)
					{
						place_text.text = "1st";
					}
					else if (i == 1)
					{
						place_text.text = "2nd";
					}
					else if (i == 2)
					{
						place_text.text = "3rd";
					}
					else
					{
						place_text.text = "4th";
					}
				}
			}

			// The reward is only recorded here; FinishRace calls ApplyReward to pay it out.
			coins_controller.SetReward(coin_reward);
			win_screen.SetActive(true);
			ads_controller.ShowBanner();
			analytics.LogScreen("Reward");
		}
	}

	System.Collections.IEnumerator ShowWinnerPause()
	{
		finish_race_stand_by.SetActive(true);
		// The finish stand-by screen stays up for three seconds before the results are computed.
		yield return new WaitForSeconds(3);
		ShowResultWindow();
	}

	public void Connect()
	{
		if (Connection.CheckConnection())
		{
			socket.Connect();
			CustomDebug.PushDebug("connecting...");
		}
	}

	System.Collections.IEnumerator RandomTime()
	{
		// Random.Range with ints excludes its maximum, so the lobby wait is 2, 3, 4 or 5 whole
		// seconds.
		yield return new WaitForSeconds(Random.Range(2, 6));
		SpawnCars(null);
		// Calling the socket handler directly hides the banner and runs StartRace as if the server
		// had sent "start_game".
		OnStartGame(null);
	}

	public void Join(int map_id)
	{
		if (connected && fuel_component.fuel > 0 && Connection.CheckConnection())
		{
			Dictionary<string, string> data = new Dictionary<string, string>();
			data["name"] = player_name;
			data["map"] = track_choose.tracks[map_id].time.ToString();
			data["socket"] = socket_id;
			// For a time of 60 this gives race_time 60, which also sets the progress bar maximum.
			race_time = track_choose.tracks[map_id].time;
			lobby_screen.SetActive(true);
			track_choose_screen.SetActive(false);
			CustomDebug.PushDebug("joining...");
			CustomDebug.PushDebug("maybe joined");
			StartCoroutine(RandomTime());
			analytics.LogScreen("Lobby");
		}
	}

	void HitScore()
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data["socket"] = socket_id;
		data["x1"] = local_car.transform.position.x.ToString();
		socket.Emit("hit_score", new JSONObject(data));
	}

	void DetectWinner()
	{
		if (Connection.CheckConnection())
		{
			Dictionary<string, string> data = new Dictionary<string, string>();
			data["score"] = local_car.transform.position.x.ToString();
			socket.Emit("detect_winner", new JSONObject(data));
		}
	}

	/// <summary>
	/// Shows 3, 2, 1 at one-second steps, then "GO!", and only then sets every car driving. It
	/// counts race_time down in whole seconds; for a race_time of 60.5 the cast gives 60 one-second
	/// waits. At the end it stops the cars and shows the winner.
	/// </summary>
	public System.Collections.IEnumerator CountDown()
	{
		race_progress.value = 0;
		// Update fills the bar as race_time drops; with a maximum of 60 and race_time at 45, the
		// value is 15.
		race_progress.maxValue = race_time;
		int seconds = 3;
		countdown_text.text = seconds.ToString();

		while (seconds > 0)
		{
			yield return new WaitForSeconds(1f);
			seconds--;
			countdown_text.text = seconds.ToString();
		}

		countdown_text.text = "GO!";
		started = true;

		foreach (Car car in cars)
		{
			car.is_driving = true;
		}

		seconds = (int)race_time;

		while (seconds > 0)
		{
			yield return new WaitForSeconds(1f);
			// The "GO!" text is hidden after the first second of driving; FinishRace and
			// OnApplicationPause show it again.
			countdown_text.gameObject.SetActive(false);
			seconds--;
		}

		started = false;

		foreach (Car car in cars)
		{
			car.is_driving = false;
		}

		OnShowWinner(null);
	}

	void SpawnCars(JSONObject data)
	{
		List<int> local_names = new List<int>();
		// The local car gets a random lane from 0 to 3, and the other three lanes get AI cars.
		int local_car_line = Random.Range(0, 4);

		for (int i = 0; i < 4; i++)
		{
			if (i == local_car_line)
			{
				GameObject obj = Instantiate(car_prefabs[chosen_car_id]);
				Car _car = obj.GetComponent<Car>();
				_car.player_name = player_name;
				_car.is_local_player = true;
				local_car = _car;
				cars.Add(_car);
				obj.transform.position = lines[i].position;
			}
			else
			{
				// The AI model is picked from the chosen track's cars_avialable list, so tracks
				// limit which AI prefabs appear.
				var ai_car_id = Random.Range(0, track_choose.tracks[track_choose.choosen_track].cars_avialable.Length);
				GameObject obj = Instantiate(car_ai_prefabs[track_choose.tracks[track_choose.choosen_track].cars_avialable[ai_car_id]]);
				CarAI _car = obj.GetComponent<CarAI>();
				_car.ChooseColor(Random.Range(0, garage_controller.colors_db.Count));
				// The int range excludes its maximum, so difficulty is cast from 1, 2 or 3.
				_car.difficulty = (CarAI.Difficulty)Random.Range(1, 4);
				int local_name = Random.Range(0, nick_db.Count);

				if (local_names.Count > 0)
				{
					// Re-rolls until the index is unused, so the three AI names differ; nick_db
					// therefore needs at least three entries or this loop never ends.
					while (local_names.Contains(local_name))
					{
						local_name = Random.Range(0, nick_db.Count);
					}
				}

				local_names.Add(local_name);
				_car.player_name = nick_db[local_name];
				cars.Add(_car);
				obj.transform.position = lines[i].position;
			}
		}
	}

	/// <summary>
	/// Adds three AI cars to lanes 1 to 3, leaving lane 0 free, and names each "AI_" plus its
	/// difficulty enum name.
	/// </summary>
	public void SpawnBots(int _track_id)
	{
		for (int i = 0; i < 3; i++)
		{
			int id = Random.Range(0, track_choose.tracks[_track_id].cars_avialable.Length);
			GameObject obj = Instantiate(car_ai_prefabs[track_choose.tracks[_track_id].cars_avialable[id]]);
			CarAI _car = obj.GetComponent<CarAI>();
			_car.ChooseColor(Random.Range(0, garage_controller.colors_db.Count));
			_car.difficulty = (CarAI.Difficulty)Random.Range(1, 4);
			_car.player_name = "AI_" + _car.difficulty;
			cars.Add(_car);
			obj.transform.position = lines[i + 1].position;
		}
	}

	public void GetCoinsAndFuel()
	{
		// The callback adds one fuel and 500 coins. The analytics event below is logged once
		// ShowRewardVideo returns, whether or not the callback runs.
		ads_controller.ShowRewardVideo(new Ads.Reward(() =>
		{
			fuel_component.fuel++;
			coins_controller.coins += 500;
			reward_screen.SetActive(true);
		}));
		analytics.LogEvent("Ads", "Reward", "Fuel&Coins", 1);
	}

	void StartRace()
	{
		generator.SpawnRoad(track_choose.choosen_track);
		// Each race costs one fuel, and the regen timestamp is reset to the moment of starting.
		fuel_component.fuel--;
		fuel_component.last_synced_time = System.DateTime.Now;
		lobby_screen.SetActive(false);
		gameplay.SetActive(true);
		menu_GUI.SetActive(false);
		StartCoroutine(CountDown());
		music_controller.ChangeTrack(music_controller.race_music);
		analytics.LogEvent("Race", "Start", race_time + " seconds", 1);
	}

	private void Update()
	{
		if (connected)
		{
			stand_by_screen.SetActive(false);
		}

		foreach (RectTransform logo in stand_by_logo)
		{
			// Spins each stand-by logo clockwise at 90 degrees per second, independent of frame
			// rate.
			logo.Rotate(0, 0, -90 * Time.deltaTime);
		}


		if (started)
		{
			// Sends the local car's x position to the server on every frame of the race.
			HitScore();
			race_progress.value = race_progress.maxValue - race_time;
			race_time -= Time.deltaTime;
		}

		if (started || test_ride.testing)
		{
			// More road is generated once the local car is within 50 units of the generated edge;
			// with border_x at 300, that happens past x = 250.
			if (local_car.transform.position.x > generator.border_x - 50)
			{
				generator.SpawnRoad(track_choose.choosen_track);
			}
		}

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape quits only from the main menu and does nothing on other screens.
			if (main_menu.activeSelf)
			{
				Exit();
			}
		}
	}

	public void Exit()
	{
		Application.Quit();
	}

	void OnApplicationPause(bool _pause)
	{
		if (_pause)
		{
			// Leaving the app during the lobby or a race abandons it, unless the pause comes from
			// an ad being shown.
			if (lobby_screen.activeSelf || gameplay.activeSelf)
			{
				if (!ads_controller.showing_ads)
				{
					if (gameplay.activeSelf)
					{
						// Only a race in progress reports the local car's score to the server
						// before teardown.
						DetectWinner();
					}

					music_controller.ChangeTrack(music_controller.menu_music);
					countdown_text.gameObject.SetActive(true);

					foreach (Car car in cars)
					{
						Destroy(car.gameObject);
					}

					cars.Clear();
					fuel_component.UpdateFuel();
					lobby_screen.SetActive(false);
					win_screen.SetActive(false);
					garage_screen.SetActive(true);
					main_menu.SetActive(true);
					menu_GUI.SetActive(true);
					StopCoroutine(fuel_component.fuel_regen_thread);
					// The lobby wait, countdown and results of the abandoned race or test ride end here.
					StopAllCoroutines();
					test_ride.StopAllCoroutines();
					test_ride.testing = false;
					started = false;
					track_choose_screen.SetActive(false);
					// gameplay is left active for FinishRace, which reads local_car's position for
					// achievements only after a race; Unity destroys the cars at the end of the
					// frame, so it is still readable. FinishRace hides gameplay.
					FinishRace();
					socket.Close();
				}
			}

			CustomDebug.PushDebug("Pausing");
			// Progress is saved on every pause, whether or not a race was abandoned.
			SaveLoadManager.Save(this, ads_controller, coins_controller, fuel_component, garage_controller, track_choose);
			paused = true;
		}
		else
		{
			if (paused)
			{
				// On resume after a pause, the save is reloaded and the socket reconnects only if
				// the connection dropped.
				if (!socket.IsConnected)
				{
					SaveLoadManager.Load(this, ads_controller, coins_controller, fuel_component, garage_controller, track_choose);
					Connect();
				}

				paused = false;
			}
		}
	}

	private void OnApplicationQuit()
	{
		// The fuel regen coroutine is stopped before the socket closes and progress is saved.
		StopCoroutine(fuel_component.fuel_regen_thread);
		socket.Close();
		SaveLoadManager.Save(this, ads_controller, coins_controller, fuel_component, garage_controller, track_choose);
	}

	public void FinishRace()
	{
		if (gameplay.activeSelf)
		{
			// Achievements and leaderboards use the local car's distance; with x = 1234.6 the
			// first achievement and the first score get 1235, and the next two achievements get
			// 123.
			PlayGamesPlatform.Instance.IncrementAchievement("YOUR_ACHIEVEMENT_ID_1", Mathf.RoundToInt(local_car.transform.position.x), (_success) => { });
			PlayGamesPlatform.Instance.IncrementAchievement("YOUR_ACHIEVEMENT_ID_2",
					(int)(Mathf.Round(local_car.transform.position.x) / 10),
					(_success) => { });
			PlayGamesPlatform.Instance.IncrementAchievement("YOUR_ACHIEVEMENT_ID_3",
					(int)(Mathf.Round(local_car.transform.position.x) / 10), (_success) => { });
			Social.ReportScore(Mathf.RoundToInt(local_car.transform.position.x), "YOUR_LEADERBOARD_ID_1", (_success) => { });
			Social.ReportScore(local_car.fastest_tap, "YOUR_LEADERBOARD_ID_2", (_b) => { });
		}
		music_controller.ChangeTrack(music_controller.menu_music);
		coins_controller.ApplyReward();
		generator.Clear();
		countdown_text.gameObject.SetActive(true);

		foreach (Car car in cars)
		{
			Destroy(car.gameObject);
		}

		cars.Clear();
		// Moves the camera rig back to x = 0, keeping the camera's current y and z, so the next
		// race starts at the track origin.
		Camera.main.transform.parent.position = new Vector3(0, Camera.main.transform.position.y, Camera.main.transform.position.z);
		fuel_component.UpdateFuel();
		lobby_screen.SetActive(false);
		track_choose_screen.SetActive(false);
		win_screen.SetActive(false);
		gameplay.SetActive(false);
		garage_screen.SetActive(true);
		main_menu.SetActive(true);
		menu_GUI.SetActive(true);
		finish_race_stand_by.SetActive(false);
		analytics.LogScreen("Menu");
		ads_controller.ShowInterstitial();
	}

	public void OpenMenu()
	{
		if (Connection.CheckConnection())
		{
			garage_screen.SetActive(true);
			track_choose_screen.SetActive(false);
			main_menu.SetActive(true);
			menu_GUI.SetActive(true);
			ads_controller.ShowBanner();
			analytics.LogScreen("Menu");
		}
	}

	public void TrackChooseScreen()
	{
		if (Connection.CheckConnection())
		{
			// Both a socket connection and at least one fuel are needed; with no fuel, the fuel
			// regen screen is shown instead.
			if (connected && fuel_component.fuel > 0)
			{
				garage_controller.Choose();
				main_menu.SetActive(false);
				garage_screen.SetActive(false);
				track_choose_screen.SetActive(true);
				analytics.LogScreen("RaceChoose");
			}
			else
			{
				if (fuel_component.fuel <= 0)
				{
					fuel_component.fuel_regen_screen.SetActive(true);
				}
			}
		}
	}

	public void InitSettingSwitchers()
	{
		foreach (SettingSwitcher setting in setting_switchers)
		{
			setting.Init();
		}
	}

	public void AchievementsGUI()
	{
		Social.ShowAchievementsUI();
	}

	public void LeaderboardsGUI()
	{
		Social.ShowLeaderboardUI();
	}

	public void OpenMarket()
	{
		Application.OpenURL("market://details?id=com.example.tapgame/");
	}

	public void Share()
	{
	}
}
