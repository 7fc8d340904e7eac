/*
 * Runs a timed race without the lobby flow. StartTestRide builds the road, places the player's car
 * on the first lane along with bots, swaps the menus for the gameplay view and starts CountDown.
 * CountDown counts down 3 seconds, lets all cars drive for the race time, stops them and hands
 * over to GameManager.OnShowWinner. EndTestRide destroys the race cars and brings the menus back.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

//Testing ride without shops, lobbies, races etc.
public class TestRide : MonoBehaviour {
    private GameManager game_manager;
    public bool testing;
    private MusicController music_controller;
    private LevelGenerator generator;
    public Slider race_progress;
    /// <summary>
    /// Remaining race seconds: set by StartTestRide and counted down by Update while the race runs.
    /// </summary>
    private float race_time = 10;

    void Start() {
        game_manager = GetComponent<GameManager>();
        music_controller = GetComponent<MusicController>();
        generator = GetComponent<LevelGenerator>();
    }

    public void StartTestRide(float _time, int _track_id) {
        race_time = _time;
        music_controller.ChangeTrack(music_controller.race_music);
        generator.SpawnRoad(_track_id);
        testing = true;
        // chosen_car_id indexes car_prefabs, so it must lie within that array.
        GameObject new_car = GameObject.Instantiate(game_manager.car_prefabs[game_manager.chosen_car_id]);
        Car c = new_car.GetComponent<Car>();
        c.is_local_player = true;
        c.player_name = game_manager.player_name;
        c.transform.position = game_manager.lines[0].position;
        game_manager.local_car = c;
        game_manager.cars.Add(c);

        // Bots are added after the local car, which stays first in cars until a sort.
        game_manager.SpawnBots(_track_id);

        game_manager.lobby_screen.SetActive(false);
        game_manager.main_menu.SetActive(false);
        game_manager.garage_screen.SetActive(false);
        game_manager.menu_GUI.SetActive(false);
        game_manager.gameplay.SetActive(true);

        StartCoroutine(CountDown());
    }

    public void EndTestRide() {
        music_controller.ChangeTrack(music_controller.menu_music);
        testing = false;
        // Bots and the player's car alike are destroyed. The list is cleared afterwards, so the
        // next ride starts with no destroyed cars in it.
        foreach (Car c in game_manager.cars) {
            Destroy(c.gameObject);
        }
        game_manager.cars.Clear();
        game_manager.win_screen.SetActive(false);
        game_manager.gameplay.SetActive(false);
        game_manager.garage_screen.SetActive(true);
        game_manager.main_menu.SetActive(true);
        game_manager.menu_GUI.SetActive(true);
    }

    public IEnumerator CountDown() {
        game_manager.race_progress.value = 0;
        // race_time is still the full length here, because Update only subtracts from it once
        // started is true.
        game_manager.race_progress.maxValue = race_time;
        int seconds = 3;
        game_manager.countdown_text.text = seconds.ToString();
        while (seconds > 0) {
            yield return new WaitForSeconds(1f);
            seconds -= 1;
            game_manager.countdown_text.text = seconds.ToString();
        }
        // The loop shows 3, 2 and 1 a second apart; its final 0 is replaced by GO! in the same
        // frame.
        game_manager.countdown_text.text = "GO!";
        game_manager.started = true;
        foreach (Car c in game_manager.cars) {
            c.is_driving = true;
        }

        // Only whole seconds count: a race_time of 10.7 gives 10 seconds of driving.
        seconds = (int)race_time;
        while(seconds > 0) {
            yield return new WaitForSeconds(1f);
            // Hides the countdown text after the first second, so GO! stays up for one second.
            game_manager.countdown_text.gameObject.SetActive(false);
            seconds -= 1;
        }

        foreach (Car c in game_manager.cars) {
            c.is_driving = false;
        }
        game_manager.started = false;
        game_manager.OnShowWinner(null);
    }

    void Update() {
        if (testing && game_manager.started) {
            // The bar shows elapsed time: with a max of 10 and 7.5 left, the value is 2.5. It is
            // set before the subtraction, so it trails by one frame.
            race_progress.value = race_progress.maxValue - race_time;
            race_time -= Time.deltaTime;
        }
    }

    void ShowWinner() {
        // Sorts cars by x, farthest first, so each index is the finishing place minus one.
        game_manager.cars.Sort((_car1, _car2) => _car2.transform.position.x.CompareTo(_car1.transform.position.x));

        if (Connection.CheckConnection()) {
            for (int i = 0; i < game_manager.cars.Count; i++) {
                // place_infos is indexed by place, so it needs one entry per car.
                game_manager.place_infos[i].ShowInfo(i + 1, game_manager.cars[i].player_name, Mathf.RoundToInt(game_manager.cars[i].transform.position.x), 0, game_manager.cars[i] == game_manager.local_car);
                if (game_manager.cars[i] == game_manager.local_car) {
                    // Only the local car's row sets place_text, and any place after third reads
                    // 4th.
                    if (i == 0) { //winner
                        game_manager.place_text.text = "1st";
                    } else if (i == 1) { //2d place
                        game_manager.place_text.text = "2nd";
                    }  else if (i == 2) { //3rd place
                        game_manager.place_text.text = "3rd";
                    }else { //lost
                        game_manager.place_text.text = "4th";
                    }
                }
            }
            GetComponent<CoinsTest>().SetReward(0);
            game_manager.win_screen.SetActive(true);
            GetComponent<Ads>().ShowBanner();
        }
    }
}
