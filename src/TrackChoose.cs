/*
 * Runs the track selection screen. UpdateView takes the track id from the scroll control, shows
 * that track's name, race time and lock icons, and labels the race button either to race or with a
 * price. ChooseTrack joins a race when the track is unlocked and the chosen car allows it.
 * Otherwise it lists the allowed cars or starts buying a locked track. A purchase uses the shared
 * CoinsTest confirm window and, on accept, unlocks the track and checks the collect-all
 * achievement across all cars and tracks.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using UnityEngine.Events;
using System.Collections.Generic;

public class TrackChoose : MonoBehaviour {
    GameManager game_manager;
    CoinsTest coins_controller;
    /// <summary>
    /// The index is the track id passed to GameManager.Join and stored in each car's
    /// tracks_avialable.
    /// </summary>
    public List<Track> tracks = new List<Track>();
    /// <summary>
    /// One button per track in the same order, each with a LockIcon child. It needs at least
    /// tracks.Count entries.
    /// </summary>
    public GameObject[] buttons;
    public Text track_name;
    public Text track_time;
    public Scrolling scroll_controller;
    public int choosen_track = 0;
    public Button race_button;
    public GameObject wrong_track_window;
    public Text wrong_track_text;
    Garage garage_controller;
	// Use this for initialization
	void Start () {
        coins_controller = GetComponent<CoinsTest>();
        game_manager = GetComponent<GameManager>();
        garage_controller = GetComponent<Garage>();
	}

    public void UpdateView()
    {
        // choosen_track comes only from the scroll control, so this must run before ChooseTrack
        // uses it.
        choosen_track = scroll_controller.choosen_item.item_id;
        track_name.text = tracks[choosen_track].name;
        track_time.text = string.Format("Race time: {0} sec", tracks[choosen_track].time);
        for(int i=0;i<tracks.Count;i++)
        {
            buttons[i].transform.FindChild("LockIcon").gameObject.SetActive(!tracks[i].unlocked);
        }
        race_button.GetComponentInChildren<Text>().text = tracks[choosen_track].unlocked ?
            "Race" :
            string.Format("<color=#ef7f1a>{0}</color> <color=#fefefe>BUY</color>", tracks[choosen_track].cost);
        // For index 2 and above, the button works only if the previous track is unlocked; indexes
        // 0 and 1 are always enabled. Example: track 3 with track 2 locked gives a disabled
        // button.
        if(choosen_track>1)
        {
            race_button.interactable = tracks[choosen_track - 1].unlocked;
        }
        else
        {
            race_button.interactable = true;
        }
    }

    public void ChooseTrack()
    {
        if (Connection.CheckConnection())
        {
            if (tracks[choosen_track].unlocked)
            {
                // Checks the car chosen in GameManager, not the car currently on display in the
                // garage.
                if (gameObject.GetComponent<Garage>().cars[game_manager.chosen_car_id].tracks_avialable.Contains(choosen_track))
                {
                    game_manager.Join(choosen_track);
                }
                else
                {
                    WrongTrackWindow();
                }
            }
            else
            {
                UnlockTrack(choosen_track);
            }
        }
    }


    /// <summary>
    /// cars_avialable values index Garage.car_names. Example: {0, 2} shows "CARS AVIALABLE: BULDEN
    /// VOLART ".
    /// </summary>
    void WrongTrackWindow()
    {
        wrong_track_window.SetActive(true);
        wrong_track_text.text = "CARS AVIALABLE: ";
        for (int i = 0; i < tracks[choosen_track].cars_avialable.Length; i++)
        {
            wrong_track_text.text += string.Format("{0} ", garage_controller.car_names[tracks[choosen_track].cars_avialable[i]].ToUpper());
        }
    }
    void UnlockTrack(int id)
    {
        if (Connection.CheckConnection())
        {
            // A track can be bought only when the one before it is unlocked.
            if (tracks[id - 1].unlocked == true && id > 0)
            {
                // Coins are checked here, but the cost is taken only when the player accepts the
                // window.
                if (coins_controller.coins >= tracks[id].cost)
                {
                    coins_controller.ShowAcceptWindow(tracks[id].name, tracks[id].cost, delegate () {
                        tracks[id].unlocked = true;
                        coins_controller.coins -= tracks[id].cost;
                        UpdateView();
                        game_manager.analytics.LogEvent("Shop", "Buy", tracks[id].name + "sec", 1);
                        // The same collect-all check as in Garage: every car and every track must
                        // be unlocked.
                        bool has_all = true;
                        foreach (Garage.GarageCar _car in garage_controller.cars)
                        {
                            if (_car.unlocked == false)
                            {
                                has_all = false;
                                break;
                            }
                        }
                        foreach (Track track in tracks)
                        {
                            if (track.unlocked == false)
                            {
                                has_all = false;
                                break;
                            }
                        }
                        if (has_all)
                        {
                            Social.ReportProgress("ACHIEVEMENT_ID_COLLECT_ALL", 100.0f, (bool _success) => {

                            });
                        }
                    });
                }
                else
                {
                    coins_controller.ShowInsufFundsWindow(tracks[id].name.ToUpper(), tracks[id].cost);
                }
            }
        }
    }

    /// <summary>
    /// One race track: display name, race time in seconds, lock state, price, allowed car indexes
    /// and rewards.
    /// </summary>
    public class Track
    {
        public string name;
        public int time;
        public bool unlocked;
        public int cost;
        public int[] cars_avialable;
        public int[] rewards;
        public Track(string _name, int _time, bool _unlocked, int _cost, int[] _car_avialable, int[] _rewards)
        {
            name = _name;
            time = _time;
            unlocked = _unlocked;
            cost = _cost;
            cars_avialable = _car_avialable;
            rewards = _rewards;
        }
    }
}
