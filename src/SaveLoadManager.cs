/*
 * Reads and writes the player's progress and settings through PlayerPrefs, with every key suffixed
 * by save_version. Load fills the passed-in ads, coins, fuel, garage, track and settings objects
 * from stored values, writes first-run defaults for some missing keys, calls each object's setup
 * step once its fields are set, and flushes to disk. Save does the reverse, but only after Load
 * has run once, so the fields of objects not yet loaded never overwrite stored progress. Cars and
 * tracks are each stored as one JSON array string, and the other values as ints or a string.
 */
using System.Collections.Generic;
using UnityEngine;

//Static methods for saving and loading player info(progress, cars etc.) and different settings
public class SaveLoadManager : MonoBehaviour {
    /// <summary>
    /// Appended to every key, so with 33 the coin count lives under "Coins33". A different number
    /// makes Load find no keys and fall back to defaults, and the old keys stay in storage unread.
    /// </summary>
    public static int save_version = 33; //Incrementing that version will reset all player progress(each version has unique keys).

    /// <summary>
    /// Set only at the end of Load and never cleared, so once Load has run it lets Save write for
    /// the rest of the process.
    /// </summary>
    static bool loaded = false;
    //LOAD
    public static void Load(GameManager _game_manager, Ads _ads, CoinsTest _coins, Fuel _fuel, Garage _garage, TrackChoose _tracks) {
        #region Ads
        //Interstitial counter
        _ads.interstitial_counter = 3;
        if (PlayerPrefs.HasKey("Interstitial" + save_version)) {
            _ads.interstitial_counter = PlayerPrefs.GetInt("Interstitial" + save_version);
        } else {
            PlayerPrefs.SetInt("Interstitial" + save_version, _ads.interstitial_counter);
        }
        // Called after the counter is read, so ad setup sees the stored value.
        _ads.InitAds();
        #endregion

        #region SaveCoins
        //Coins
        if (PlayerPrefs.HasKey("Coins" + save_version)) {
            _coins.coins = PlayerPrefs.GetInt("Coins" + save_version);
        } else {
            // A missing coin key is created as 0, and the field is set to match.
            PlayerPrefs.SetInt("Coins" + save_version, 0);
            _coins.coins = 0;
        }
        #endregion

        #region SaveFuel
        //Time
        if (PlayerPrefs.HasKey("Time" + save_version)) {
            // Reads the string that Save writes in the round-trip form "o", the same in every
            // culture; a time saved before in the device's own format is read as before. With no
            // key, fuel timing starts from now.
            string time = PlayerPrefs.GetString("Time" + save_version);
            System.DateTime synced;
            _fuel.last_synced_time = System.DateTime.TryParseExact(time, "o", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.RoundtripKind, out synced) ? synced : System.DateTime.Parse(time);
        } else {
            _fuel.last_synced_time = System.DateTime.Now;
        }
        //Max fuel
        if (PlayerPrefs.HasKey("MaxFuel" + save_version)) {
            _fuel.max_fuel = PlayerPrefs.GetInt("MaxFuel" + save_version);
        } else {
            // Missing max fuel and fuel both default to 3 but, unlike coins, are not written here;
            // the next Save stores them.
            _fuel.max_fuel = 3;
        }
        //Fuel
        if (PlayerPrefs.HasKey("Fuel" + save_version)) {
            _fuel.fuel = PlayerPrefs.GetInt("Fuel" + save_version);
        } else {
            _fuel.fuel = 3;
        }
        // Started only after the time, max fuel and fuel fields are all filled in.
        _fuel.StartTimer();
        #endregion

        #region Save cars
        //Load or create garage info
        if (PlayerPrefs.HasKey("CarsInfo" + save_version)) {
            string cars_info_string = PlayerPrefs.GetString("CarsInfo" + save_version);
            // The stored string is the JSON array written by Save. Each element is turned back
            // into text and given to JsonUtility, which fills a GarageCar from the matching public
            // fields.
            JSONObject j = new JSONObject(cars_info_string);
            _garage.cars.Clear();
            for (int i = 0; i < j.list.Count; i++) {
                string obj = j[i].ToString();
                Garage.GarageCar car_info = JsonUtility.FromJson<Garage.GarageCar>(obj);
                // The list is emptied first, so a reload on resume holds each saved car once.
                _garage.cars.Add(car_info);
            }
        } else {
            // With no saved garage, the five starting cars are built here. Every later Save stores
            // the list, so these defaults are used only on a first run for this save_version.
            Garage.GarageCar Mclaren = new Garage.GarageCar("Bulden", 150f, 0, true, 0, new List<int>() { 0, 1 },
                new List<bool>() { true, false, false, false, false, false, false, false }, new int[] { 70, 120, 190, 280, 390, 520, 670, 840, 1030, 1240 }, 100);
            Garage.GarageCar Huracan = new Garage.GarageCar("Udjet", 175f, 1, false, 2500, new List<int>() { 1, 2 },
                new List<bool>() { true, false, false, false, false, false, false, false }, new int[] { 200, 300, 440, 620, 840, 1000, 1300, 1640, 2200, 2620 }, 300);
            Garage.GarageCar Ferrari = new Garage.GarageCar("Volart", 200f, 2, false, 5000, new List<int>() { 2, 3 },
                new List<bool>() { true, false, false, false, false, false, false, false }, new int[] { 400, 600, 880, 1270, 1710, 2230, 2830, 3510, 4270, 5110 }, 600);
            Garage.GarageCar Lincoln = new Garage.GarageCar("Evler", 225f, 3, false, 7500, new List<int>() { 3, 4 },
                new List<bool>() { true, false, false, false, false, false, false, false }, new int[] { 800, 1200, 1760, 2540, 3420, 4460, 5660, 7020, 8540, 10220 }, 900);
            Garage.GarageCar Edison = new Garage.GarageCar("Bulet", 250f, 4, false, 10000, new List<int>() { 4, 5 },
                new List<bool>() { true, false, false, false, false, false, false, false }, new int[] { 1600, 2400, 3440, 5000, 6760, 8840, 11240, 13960, 17000, 20360 }, 1200);
            _garage.cars = new List<Garage.GarageCar>() { Mclaren, Huracan, Ferrari, Lincoln, Edison };
        }
        //Load current car
        _game_manager.chosen_car_id = 0;
        _garage.current_car = 0;
        // GameManager and Garage get the same stored index. A missing key is stored as 0, matching
        // the defaults set just above.
        if (PlayerPrefs.HasKey("CurrentCar" + save_version)) {
            _game_manager.chosen_car_id = PlayerPrefs.GetInt("CurrentCar" + save_version);
            _garage.current_car = _game_manager.chosen_car_id;
        } else {
            PlayerPrefs.SetInt("CurrentCar" + save_version, 0);
        }
        // Runs only after the car list is in place, whether it was loaded or freshly built.
        _garage.ShowCar(_garage.current_car);
        #endregion

        #region TrackSave
        //Load Tracks info
        if (PlayerPrefs.HasKey("Tracks" + save_version)) {
            string tracks_info_string = PlayerPrefs.GetString("Tracks" + save_version);
            JSONObject j = new JSONObject(tracks_info_string);
            _tracks.tracks.Clear();
            // Reads as many entries as there are track buttons, taking the saved array in order.
            for (int i = 0; i < _tracks.buttons.Length; i++) {
                string obj = j[i].ToString();
                TrackChoose.Track track_info = JsonUtility.FromJson<TrackChoose.Track>(obj);
                _tracks.tracks.Add(track_info);
            }
        } else {
            // A first run gets six default tracks, built the same way as the default cars.
            TrackChoose.Track city = new TrackChoose.Track("City", 6, true, 0, new int[] { 0 }, new int[] { 500, 350, 250, 150 });
            TrackChoose.Track highway = new TrackChoose.Track("Highway", 8, false, 1500, new int[] { 0, 1 }, new int[] { 750, 525, 375, 225 });
            TrackChoose.Track forest = new TrackChoose.Track("Forest", 10, false, 3000, new int[] { 1, 2 }, new int[] { 1100, 770, 550, 330 });
            TrackChoose.Track night = new TrackChoose.Track("Night", 12, false, 4500, new int[] { 2, 3 }, new int[] { 2250, 1575, 1125, 675 });
            TrackChoose.Track desert = new TrackChoose.Track("Desert", 14, false, 6000, new int[] { 3, 4 }, new int[] { 3300, 2310, 1650, 990 });
            TrackChoose.Track mountains = new TrackChoose.Track("Mountains", 16, false, 8000, new int[] { 4 }, new int[] { 4450, 3115, 2225, 1335 });
            _tracks.tracks = new List<TrackChoose.Track>() { city, highway, forest, night, desert, mountains };

        }
        #endregion

        #region Settings
        // Each flag is stored as 1 or 0 and is changed only when its key exists, so on a first run
        // Settings keeps its own static values. Any stored value other than 1 reads as off.
        if (PlayerPrefs.HasKey("Sounds" + save_version)) {
            Settings.sounds = PlayerPrefs.GetInt("Sounds" + save_version) == 1;
        }
        if (PlayerPrefs.HasKey("Music" + save_version)) {
            Settings.music = PlayerPrefs.GetInt("Music" + save_version) == 1;
        }
        if (PlayerPrefs.HasKey("Effects" + save_version)) {
            Settings.effects = PlayerPrefs.GetInt("Effects" + save_version) == 1;
        }
        if (PlayerPrefs.HasKey("Vibr" + save_version)) {
            Settings.vibration = PlayerPrefs.GetInt("Vibr" + save_version) == 1;
        }
        // Runs after all four flags are read, so anything it builds from Settings sees the loaded
        // values.
        _game_manager.InitSettingSwitchers();
        #endregion

        // Writes the keys set above (interstitial, coins, current car) to disk.
        PlayerPrefs.Save();
        loaded = true;
    }
    //SAVE
    public static void Save(GameManager _game_manager, Ads _ads, CoinsTest _coins, Fuel _fuel, Garage _garage, TrackChoose _tracks) {
        // Skipped until Load has finished once, so an early Save cannot store unloaded fields over
        // real progress.
        if (loaded) {
            //Save ads
            PlayerPrefs.SetInt("Interstitial" + save_version, _ads.interstitial_counter);

            //Save coins
            PlayerPrefs.SetInt("Coins" + save_version, _coins.coins);

            //Save fuel
            PlayerPrefs.SetString("Time" + save_version, _fuel.last_synced_time.ToString("o"));
            PlayerPrefs.SetInt("Fuel" + save_version, _fuel.fuel);
            PlayerPrefs.SetInt("MaxFuel" + save_version, _fuel.max_fuel);

            //Save garage
            JSONObject j = new JSONObject(JSONObject.Type.ARRAY);
            // Each car goes to JSON through JsonUtility and back into a JSONObject, so all cars
            // can be joined into one array string, the form that Load splits again.
            foreach (Garage.GarageCar car in _garage.cars) {
                string obj = JsonUtility.ToJson(car);
                JSONObject t = new JSONObject(obj);
                j.Add(t);
            }
            PlayerPrefs.SetString("CarsInfo" + save_version, j.ToString());
            // The stored current car comes from GameManager's chosen_car_id, which Load puts into
            // both GameManager and Garage.
            PlayerPrefs.SetInt("CurrentCar" + save_version, _game_manager.chosen_car_id);

            //Save tracks
            JSONObject j2 = new JSONObject(JSONObject.Type.ARRAY);
            // Tracks are packed into one JSON array the same way as the cars.
            foreach (TrackChoose.Track track in _tracks.tracks) {
                string obj = JsonUtility.ToJson(track);
                JSONObject t = new JSONObject(obj);
                j2.Add(t);
            }
            PlayerPrefs.SetString("Tracks" + save_version, j2.ToString());

            //Save settings
            PlayerPrefs.SetInt("Sounds" + save_version, Settings.sounds ? 1 : 0);
            // Flags are stored as 1 for on and 0 for off, the form Load compares with 1.
            PlayerPrefs.SetInt("Music" + save_version, Settings.music ? 1 : 0);
            PlayerPrefs.SetInt("Effects" + save_version, Settings.effects ? 1 : 0);
            PlayerPrefs.SetInt("Vibr" + save_version, Settings.vibration ? 1 : 0);

            // Flushes all the values above to disk in one step.
            PlayerPrefs.Save();
        }
    }
}
