/*
 * Runs the garage screen. It pages through the cars list by index, buys and chooses cars, buys
 * colours and pays for four stat upgrades. Start fetches three sibling components from the same
 * GameObject: CoinsTest for the coin balance and pop-up windows, GameManager for the chosen car id
 * and analytics, and TrackChoose for the track list. ShowCar refreshes the whole screen: model
 * visibility, buy and colour buttons, upgrade rows, speed text and colour. Each purchase takes the
 * coins, changes the GarageCar, then calls ShowCar, UpdateText or ChooseColor so the UI matches
 * the data.
 */
using GooglePlayGames;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class Garage : MonoBehaviour {
    /// <summary>
    /// Index into both cars and the children of models. Right and Left keep it between 0 and
    /// max_cars - 1.
    /// </summary>
    public int current_car = 0;
    public Text car_name;
    public Text max_speed;
    public Text chosen_car_text;
    public Button buy_button;
    public Transform models;
    GameManager game_manager;
    CoinsTest coins_controller;
    public Camera car_camera;
    public List<GarageCar> cars = new List<GarageCar>();
    /// <summary>
    /// Upper bound used by Right. With 5, the last reachable index is 4, so cars and models need at
    /// least five entries.
    /// </summary>
    int max_cars = 5;
    public GameObject upgrade_screen;
    public GameObject garage_screen;
    public GameObject upgrade_button;
    public UpgradeItem engine_item;
    public UpgradeItem trans_item;
    public UpgradeItem tires_item;
    public UpgradeItem weight_item;
    /// <summary>
    /// Colour index last picked on screen, even if that colour is still locked. UnlockColor buys
    /// this index.
    /// </summary>
    int chosen_color = 0;
    public Button color_buy_button;
    public Button color_button;
    /// <summary>
    /// The index here matches each GarageCar's colors_unlocked and chosen_color. first is the tint
    /// applied to the model; second is the name shown when coins run short.
    /// </summary>
    public List<Pair<Color, string>> colors_db = new List<Pair<Color, string>>()
    {
        new Pair< Color,string>( Color.white,"WHITE"),
        new Pair< Color,string>(Color.red,"RED"),
        new Pair< Color,string>(Color.black,"BLACK"),
        new Pair< Color,string>(Color.blue,"BLUE"),
        new Pair< Color,string>(Color.cyan,"CYAN"),
        new Pair< Color,string>(Color.green,"GREEN"),
        new Pair< Color,string>( Color.magenta,"MAGENTA"),
        new Pair< Color,string>( Color.yellow,"YELLOW")
    };
    TrackChoose track_controller;
    /// <summary>
    /// Read by TrackChoose by index to list which cars a track allows.
    /// </summary>
    public string[] car_names = { "Bulden", "Udjet", "Volart", "Evler", "Bulet" };
    // Use this for initialization
    void Start () {
        // ShowCar fetches game_manager again if it is null, because ShowCar may be called before
        // Start has run.
        coins_controller = GetComponent<CoinsTest>();
        game_manager = GetComponent <GameManager>();
        track_controller = GetComponent <TrackChoose>();
    }

    /// <summary>
    /// Binds the four upgrade rows to cars[current_car]. Each delegate reads cars[current_car]
    /// again when clicked, but the starting level and cap passed here are taken at binding time.
    /// Each click returns the new level and cap through the out parameters, so UpgradeItem can
    /// redraw its row.
    /// </summary>
    void InitUpgrateItems()
    {
        engine_item.InitItem(delegate (out int _progress, out int _max_progress) {
            // At the cap nothing is charged, but the out values are still filled so the row can
            // show MAX.
            if (cars[current_car].engine < cars[current_car].max_engine) {
                // The next level is priced by the current level minus one: level 1 pays
                // upgrade_cost[0], level 3 pays upgrade_cost[2]. With max_engine 10, the highest
                // index read here is 8.
                if (coins_controller.coins >= cars[current_car].upgrade_cost[cars[current_car].engine - 1]) {
                    coins_controller.coins -= cars[current_car].upgrade_cost[cars[current_car].engine-1];
                    cars[current_car].engine++;
                    game_manager.analytics.LogEvent("Upgrade", cars[current_car].name,"Engine", 1);
                } else {
                    coins_controller.ShowInsufFundsWindow("ENGINE UPGRADE", cars[current_car].upgrade_cost[cars[current_car].engine - 1]);
                }
            }
            _progress = cars[current_car].engine;
            _max_progress = cars[current_car].max_engine;
            // Runs after every click, refused or not, so max_speed, both labels and the
            // achievement check follow the current levels.
            cars[current_car].CalcMaxSpeed();
            UpdateText(current_car);
            CheckAchievement();
        },
        cars[current_car].engine,
        cars[current_car].max_engine,
        cars[current_car]
        );
        // Same flow as the engine row, for transmition up to max_trans.
        trans_item.InitItem(delegate (out int _progress, out int _max_progress) {
            if (cars[current_car].transmition < cars[current_car].max_trans) {
                if (coins_controller.coins >= cars[current_car].upgrade_cost[cars[current_car].transmition - 1]) {
                    coins_controller.coins -= cars[current_car].upgrade_cost[cars[current_car].transmition - 1];
                    cars[current_car].transmition++;
                    game_manager.analytics.LogEvent("Upgrade", cars[current_car].name,"Transmition", 1);
                } else {
                    coins_controller.ShowInsufFundsWindow("TRANSMITION UPGRADE", cars[current_car].upgrade_cost[cars[current_car].transmition - 1]);
                }
            }
            _progress = cars[current_car].transmition;
            _max_progress = cars[current_car].max_trans;
            cars[current_car].CalcMaxSpeed();
            UpdateText(current_car);
            CheckAchievement();
        },
        cars[current_car].transmition,
        cars[current_car].max_trans,
        cars[current_car]
        );
        // Same flow, for tires up to max_tires.
        tires_item.InitItem(delegate (out int _progress, out int _max_progress) {
            if (cars[current_car].tires < cars[current_car].max_tires) {
                if (coins_controller.coins >= cars[current_car].upgrade_cost[cars[current_car].tires - 1]) {
                    coins_controller.coins -= cars[current_car].upgrade_cost[cars[current_car].tires-1];
                    cars[current_car].tires++;
                    game_manager.analytics.LogEvent("Upgrade", cars[current_car].name,"Tires", 1);
                } else {
                    coins_controller.ShowInsufFundsWindow("TIRES UPGRADE", cars[current_car].upgrade_cost[cars[current_car].tires - 1]);
                }
            }
            _progress = cars[current_car].tires;
            _max_progress = cars[current_car].max_tires;
            cars[current_car].CalcMaxSpeed();
            UpdateText(current_car);
            CheckAchievement();
        },
        cars[current_car].tires,
        cars[current_car].max_tires,
        cars[current_car]
        );
        // Same flow, for weight up to max_weight.
        weight_item.InitItem(delegate (out int _progress, out int _max_progress) {
            if (cars[current_car].weight < cars[current_car].max_weight) {
                if (coins_controller.coins >= cars[current_car].upgrade_cost[cars[current_car].weight - 1]) {
                    coins_controller.coins -= cars[current_car].upgrade_cost[cars[current_car].weight-1];
                    cars[current_car].weight++;
                    game_manager.analytics.LogEvent("Upgrade", cars[current_car].name,"Weight", 1);
                } else {
                    coins_controller.ShowInsufFundsWindow("WEIGHT UPGRADE", cars[current_car].upgrade_cost[cars[current_car].weight - 1]);
                }
            }
            _progress = cars[current_car].weight;
            _max_progress = cars[current_car].max_weight;
            cars[current_car].CalcMaxSpeed();
            UpdateText(current_car);
            CheckAchievement();
        },
        cars[current_car].weight,
        cars[current_car].max_weight,
        cars[current_car]
        );
    }

    void CheckAchievement()
    {
        // Reports the achievement only when all four stats equal their caps. It is reported again
        // on every later click on a maxed car, and the callback ignores the result.
        if(cars[current_car].engine == cars[current_car].max_engine &&
            cars[current_car].transmition == cars[current_car].max_trans &&
            cars[current_car].tires==cars[current_car].max_tires &&
            cars[current_car].weight == cars[current_car].max_weight)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_FULL_UPGRADE", 100.0f, (bool _success) => {
                
            });
        }
    }

    void UpdateText(int _id)
    {
        // The first label shows the car on display (_id). The second always shows the car chosen
        // in GameManager, which can be a different one.
        max_speed.text = string.Format("Speed - {0} km/h", cars[_id].max_speed);
        chosen_car_text.text = string.Format("YOUR CAR\n{0}- {1}km/h", cars[game_manager.chosen_car_id].name, cars[game_manager.chosen_car_id].max_speed);
    }

    public void ShowCar(int id)
    {
        if (game_manager == null)
        {
            game_manager = GetComponent<GameManager>();
        }
        car_name.text = cars[id].name;
        if (cars[id].unlocked)
        {
            buy_button.gameObject.SetActive(false);
        }
        else
        {
            buy_button.gameObject.SetActive(true);
            buy_button.GetComponentInChildren<Text>().text = string.Format("<color=#ef7f1a>{0}</color> <color=#fefefe>BUY</color>", cars[id].cost);
            // Buying is enabled only when the car just before it in the list is unlocked, so cars
            // are bought in list order.
            buy_button.interactable = cars[id-1].unlocked;
        }
        for (int i = 0; i < models.childCount; i++)
        {
            // Only the model child whose index equals id stays active, so the child order of
            // models must match cars.
            models.GetChild(i).gameObject.SetActive(i==id);
        }
        color_button.interactable = cars[id].unlocked;
        // Rebinds the upgrade rows, which read cars[current_car], not id, then refreshes both
        // speed labels.
        GoUpgrade();
        UpdateText(id);
        // Applies the car's saved colour. This also resets chosen_color and the state of the
        // colour buy button.
        ChooseColor(cars[id].chosen_color);
        color_buy_button.GetComponentInChildren<Text>().text = "BUY " + cars[current_car].color_cost;
    }

    public void Right()
    {
        if (current_car < max_cars-1)
        {
            current_car++;
        }
        ShowCar(current_car);
    }

    public void Left()
    {
        if (current_car > 0)
        {
            current_car--;
        }
        ShowCar(current_car);
    }

    public void Choose()
    {
        // A locked car turns this button into the purchase flow instead of a selection.
        if (cars[current_car].unlocked)
        {
            game_manager.chosen_car_id = current_car;
            ShowCar(current_car);
            game_manager.analytics.LogEvent("Garage", "CarChoose", cars[current_car].name, 1);
            chosen_car_text.text = string.Format("YOUR CAR\n{0}- {1}km/h", cars[game_manager.chosen_car_id].name, cars[game_manager.chosen_car_id].max_speed);
        }
        else
        {
            UnlockCar(current_car);
        }
    }

    void UnlockCar(int id)
    {
            // With no connection, nothing is bought and no window opens from here.
            if (Connection.CheckConnection())
        {
            // Coins are checked before the confirm window opens. The cost is taken only inside the
            // accept callback, and the balance is not checked again there.
            if (coins_controller.coins >= cars[id].cost)
            {
                coins_controller.ShowAcceptWindow(cars[id].name, cars[id].cost, delegate () {
                    coins_controller.coins -= cars[id].cost;
                    cars[id].unlocked = true;
                    ShowCar(id);
                    // Index 2 is the third car in the list.
                    if(id == 2)
                    {
                        Social.ReportProgress("ACHIEVEMENT_ID_THIRD_CAR", 100.0f, (bool _b) => {
                
                        });
                    }
                    // has_all needs every car and every track in TrackChoose to be unlocked before
                    // it reports the collect-all achievement.
                    bool has_all = true;
                    foreach (GarageCar _car in cars)
                    {
                        if (_car.unlocked == false)
                        {
                            has_all = false;
                            break;
                        }
                    }
                    foreach (TrackChoose.Track track in track_controller.tracks)
                    {
                        if(track.unlocked == false)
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
                    // The name logged comes from current_car, which equals id when the purchase
                    // started from Choose.
                    game_manager.analytics.LogEvent("Garage", "CarUnlock", cars[current_car].name, 1);
                });
            }
            else
            {
                coins_controller.ShowInsufFundsWindow(cars[id].name.ToUpper(), cars[id].cost);
            }
        }
    }

    public void GoUpgrade()
    {
        // Without a connection, the upgrade rows keep their previous binding.
        if (Connection.CheckConnection())
        {
            InitUpgrateItems();
        }
    }

    /// <summary>
    /// A locked colour is stored only in chosen_color, so it can be bought. It is not applied to
    /// the model or saved on the car. The buy button is enabled only for locked colours. Example:
    /// picking locked index 3 leaves the model's tint unchanged, sets chosen_color to 3 and enables
    /// buying.
    /// </summary>
    public void ChooseColor(int _id)
    {
        if (cars[current_car].colors_unlocked[_id] == true)
        {
            // Tints the Car renderer found under the models child for current_car.
            models.GetChild(current_car).GetComponentInChildren<Car>().renderer.material.color = colors_db[_id].first;
            cars[current_car].chosen_color = _id;
        }
        chosen_color = _id;
        color_buy_button.interactable = !cars[current_car].colors_unlocked[_id];
    }
    public void UnlockColor()
    {
        // Already-owned colours do nothing here. A purchase has no confirm step, unlike cars and
        // tracks.
        if (cars[current_car].colors_unlocked[chosen_color] == false)
        {
            if (coins_controller.coins >= cars[current_car].color_cost)
            {
                cars[current_car].colors_unlocked[chosen_color] = true;
                coins_controller.coins -= cars[current_car].color_cost;
                // Unlocked first, so this call applies the tint and saves it as the car's chosen
                // colour.
                ChooseColor(chosen_color);
                Social.ReportProgress("ACHIEVEMENT_ID_NEW_COLOR", 100.0f, (bool _b) => {
                
                });
            }
            else
            {
                coins_controller.ShowInsufFundsWindow(colors_db[chosen_color].second, cars[current_car].color_cost);
            }
        }
    }

    /// <summary>
    /// A simple two-field holder used by colors_db for a colour and its display name.
    /// </summary>
    public class Pair<T,U> {
        public Pair (T _first, U _second)
        {
            first = _first;
            second = _second;
        }
        public T first;
        public U second;
    };
    public class CarColor
    {
        public int id;
        public Color color;
        public bool unlocked;
        public CarColor(int _id, Color _color, bool _unlocked)
        {
            id = _id;
            color = _color;
            unlocked = _unlocked;
        }
    }
    /// <summary>
    /// State for one car: price and lock flag, allowed tracks, owned colours, and four stat levels
    /// that start at 1 and each have their own cap.
    /// </summary>
    public class GarageCar
    {
        public string name;
        public float max_speed;
        public float default_max_speed;
        public int model_id;
        public bool unlocked;
        public int cost;
        /// <summary>
        /// Track indexes this car may race on; TrackChoose.ChooseTrack checks this list.
        /// </summary>
        public List<int> tracks_avialable;
        /// <summary>
        /// One flag per colors_db entry, in the same order.
        /// </summary>
        public List<bool> colors_unlocked;
        public int chosen_color;

        public int engine = 1;
        public int transmition = 1;
        public int tires = 1;
        public int weight = 1;

        public int max_engine = 10;
        public int max_trans = 8;
        public int max_tires = 6;
        public int max_weight = 6;

        /// <summary>
        /// One price table shared by all four stats, indexed by the current level minus one.
        /// </summary>
        public int[] upgrade_cost;

        public int color_cost;
        public GarageCar(string _name, float _max_speed, int _model_id, bool _unlocked, int _cost, List<int> _tracks_avialable, List<bool> _colors_unlocked, int[] _upgrade_cost, int _color_cost)
        {
            name = _name;
            default_max_speed = _max_speed;
            model_id = _model_id;
            unlocked = _unlocked;
            cost = _cost;
            tracks_avialable = _tracks_avialable;
            colors_unlocked = _colors_unlocked;
            upgrade_cost = _upgrade_cost;
            color_cost = _color_cost;
            // Called here so max_speed is valid before any upgrade; at level 1 on every stat it
            // equals default_max_speed.
            CalcMaxSpeed();
        }
        public void CalcMaxSpeed()
        {
            // Engine and tires add 1 per level above 1; transmition and weight add 0.5. Example:
            // default 100 with engine 3, transmition 2, tires 1, weight 5 gives 100 + 2 + 0.5 + 0
            // + 2 = 104.5. At all default caps the bonus is 9 + 3.5 + 5 + 2.5 = 20.
            max_speed = default_max_speed + (engine - 1) * 1 + (transmition - 1) * 0.5f + (tires - 1) * 1 + (weight - 1) * 0.5f;
        }
        
    };
}
