// The start: does the Unity player's part for the game's scripts and no more. It builds the
// main scene as the Unity scene would hold it, with the game's real components, runs its
// frames on the engine stand-in, and feeds it input from commands typed one a line (README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using SocketIO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Program keeps no state of its own beyond the three read-only name tables; all run-time state it
/// reads or changes lives in Host, the scene's objects and their components.
/// </summary>
public static class Program
{
    /// <summary>
    /// Screen (path under the GameManager object) that holds the object of each field name;
    /// other fields get an object right under the component's own.
    /// </summary>
    static readonly Dictionary<string, string> layout = (
        "gameplay: countdown_text speed score_text race_progress;" +
        "win_screen: place_text;" +
        "garage_screen: car_name max_speed chosen_car_text buy_button car_camera upgrade_button color_buy_button color_button upgrade_screen;" +
        "garage_screen/upgrade_screen: engine_item trans_item tires_item weight_item;" +
        "menu_GUI: coins_text fuel_text timer_text fuel_label fuel_cap_label buy_button_text name_text fuel_cap;" +
        "accept_window: accept_button accept_target accept_target_cost balance;" +
        "insuficient_funds_window: buy_target buy_target_cost delta_cost;" +
        "reward_screen: reward_text;" +
        "track_choose_screen: track_name track_time race_button;" +
        "wrong_track_window: wrong_track_text")
        .Split(';').Select(s => s.Split(':'))
        .SelectMany(s => s[1].Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(name => new KeyValuePair<string, string>(name, s[0])))
        .ToDictionary(p => p.Key, p => p.Value);

    /// <summary>
    /// Screens switched off as the last step of BuildScene; a name that no field or layout entry
    /// has made by then is created there as an empty child of the GameManager, so every one exists
    /// even if no script refers to it.
    /// </summary>
    static readonly string[] hidden = { "gameplay", "win_screen", "lobby_screen", "track_choose_screen", "reward_screen",
        "insuficient_funds_window", "accept_window", "fuel_reward_screen", "fuel_regen_screen", "wrong_track_window",
        "connection_error_screen", "finish_race_stand_by", "night_light" };

    /// <summary>
    /// Pop-up windows that each get a close button which only deactivates the window; every name
    /// here is also in hidden, so they all start closed.
    /// </summary>
    static readonly string[] windows = { "reward_screen", "insuficient_funds_window", "accept_window", "fuel_reward_screen",
        "fuel_regen_screen", "wrong_track_window" };

    public static void Main()
    {
        Start();
        string line;
        // Host.quit is tested before reading, so once a command such as quit, or Escape in the
        // menu, closes the app, no further line is consumed.
        while (!Host.quit && (line = Console.ReadLine()) != null)
        {
            Run(line);
        }
        // The end of input closes the app.
        if (!Host.quit)
        {
            // Reached only when input ran out first; skipping it after a quit command keeps
            // Application.Quit from running twice.
            Application.Quit();
        }
    }

    /// <summary>
    /// Registers the scene, loads it and runs its first frame.
    /// </summary>
    public static void Start()
    {
        // BuildScene is passed to Register, whose result is the scene LoadScene loads; the Frame
        // after it means the scene has run once before Main reads the first command.
        SceneManager.LoadScene(Host.Register(BuildScene));
        Host.Frame();
    }

    /// <summary>
    /// Order matters here: fields are set by hand first and Fill runs after, because Fill skips any
    /// field that is already non-null; buttons are wired only once Fill has made them, and screens
    /// are hidden last.
    /// </summary>
    static void BuildScene()
    {
        GameObject rig = new GameObject("camera_rig");
        rig.transform.position = new Vector3(0, 5, -10);
        // Tests read Camera.main.transform.parent, so the camera has to be a child of this rig
        // rather than a root.
        Node(rig.transform, "main_camera", typeof(Camera));
        new GameObject("analytics", typeof(GoogleAnalyticsV4));
        GameObject disabler = new GameObject("disabler", typeof(Disabler));
        disabler.transform.position = new Vector3(200, 0, 0);
        Node(disabler.transform, "projector", typeof(Projector));
        // Prefabs sit under an inactive holder, so they never run; their clones come out active.
        Transform prefabs = new GameObject("prefabs").transform;
        prefabs.gameObject.SetActive(false);

        // Every game script sits on this one object, so each can reach the others with
        // GetComponent on the GameManager; the types are added in the order listed.
        Transform m = new GameObject("GameManager", typeof(SocketIOComponent), typeof(AudioSource), typeof(MusicController),
            typeof(Fuel), typeof(Ads), typeof(CoinsTest), typeof(Garage), typeof(TrackChoose), typeof(LevelGenerator),
            typeof(TestRide), typeof(GameManager), typeof(Registration), typeof(ShopController)).transform;
        GameManager game_manager = m.GetComponent<GameManager>();
        Garage garage = m.GetComponent<Garage>();
        TrackChoose track_choose = m.GetComponent<TrackChoose>();
        LevelGenerator generator = m.GetComponent<LevelGenerator>();
        CoinsTest coins = m.GetComponent<CoinsTest>();
        Fuel fuel = m.GetComponent<Fuel>();

        // Five player cars with max_speed 150 + 25 * i, that is 150, 175, 200, 225 and 250; the AI
        // set below gets the same speeds.
        game_manager.car_prefabs = Range(5, i => MakeCar(prefabs, "car_" + i, typeof(Car), 150 + 25 * i).gameObject);
        game_manager.car_ai_prefabs = Range(5, i => MakeCar(prefabs, "car_ai_" + i, typeof(CarAI), 150 + 25 * i).gameObject);
        // Four lines at local z 0, 4, 8 and 12 under the GameManager.
        game_manager.lines = Range(4, i => At(Node(m, "line_" + i), 0, 0, 4 * i));
        // place_0 to place_3 under win_screen; Part fills each PlaceInfo's own fields under
        // itself, which is where a path such as place_0/score comes from.
        game_manager.place_infos = Range(4, i => Part<PlaceInfo>(Path(m, "win_screen"), "place_" + i));
        game_manager.setting_switchers = Range(4, i =>
        {
            Settings.Setting setting = (Settings.Setting)i;
            // The object is named after the lower-cased enum name of the setting, which is how a
            // command such as click music finds it; a Text child is added next for its label.
            SettingSwitcher switcher = Part<SettingSwitcher>(Path(m, "main_menu/settings"), setting.ToString().ToLower(), typeof(Button));
            Node(switcher.transform, "Text", typeof(Text));
            // Node finds the switcher's own object by that name, so the SettingComponent lands on
            // the same object and carries the same setting.
            Part<SettingComponent>(switcher.transform.parent, switcher.gameObject.name).setting = setting;
            switcher.setting = setting;
            switcher.GetComponent<Button>().onClick.AddListener(switcher.Switch);
            return switcher;
        });

        Transform models = Path(m, "garage_screen/models");
        garage.models = models;
        // Five garage models, made so that they exist under models; their max_speed stays 0 here
        // and the returned array is dropped.
        Range(5, i => MakeCar(models, "model_" + i, typeof(Car), 0));

        // Six road blocks 100 long and three scenery pieces 40 long; the length sets where each
        // one's NextBlock sits.
        generator.road_blocks = Range(6, i => Prefab(prefabs, "road_" + i, 100));
        generator.bg_objects_0 = Range(3, i => Prefab(prefabs, "scenery_" + i, 40));

        Scrolling scrolling = Part<Scrolling>(Path(m, "track_choose_screen"), "scrolling");
        scrolling.margin = 300;
        scrolling.items = Range(6, i =>
        {
            // Each track item has a RectTransform, which the GameObject constructor makes its
            // transform; the LockIcon child is what tests check for a locked track.
            ScrollItem item = Part<ScrollItem>(scrolling.transform, "track_" + i, typeof(RectTransform), typeof(Button));
            Node(item.transform, "LockIcon");
            item.item_id = i;
            return item;
        });
        track_choose.scroll_controller = scrolling;
        // The same six objects serve as the TrackChoose buttons, so track_i is both the scroll
        // item and the button clicked.
        track_choose.buttons = scrolling.items.Select(item => item.gameObject).ToArray();

        Transform menu = Path(m, "menu_GUI");
        // Wire returns the button's GameObject, which is the type these fields hold.
        coins.button = Wire(Path(m, "win_screen"), "multiply", coins.MultReward);
        m.GetComponent<Ads>().reward_video_buttons = new[] { Wire(menu, "get_coins", coins.GetCoins),
            Wire(menu, "get_fuel", fuel.GetFuel), Wire(menu, "get_coins_and_fuel", game_manager.GetCoinsAndFuel) };
        // Tests expect this 7 as the second number of the fuel_cap/text label.
        fuel.max_fuel_cap = 7;

        foreach (MonoBehaviour c in m.gameObject.GetComponents<MonoBehaviour>())
        {
            // Field names listed in layout get their object under that screen path, any other name
            // right under the GameManager; fields already set above keep their values.
            Fill(c, name => layout.ContainsKey(name) ? Path(m, layout[name]) : m);
        }
        m.GetComponent<ShopController>().fuel_cap.format = "{0}/{1}";
        foreach (UpgradeItem item in new[] { garage.engine_item, garage.trans_item, garage.tires_item, garage.weight_item })
        {
            // Fill has already given each upgrade item its name_text; engine_item, for example,
            // gets the label ENGINE.
            item.name_text.text = item.gameObject.name.Replace("_item", "").ToUpper();
        }
        // What the inspector wires: the buttons whose interactable state the code sets.
        garage.buy_button.onClick.AddListener(garage.Choose);
        garage.color_buy_button.onClick.AddListener(garage.UnlockColor);
        track_choose.race_button.onClick.AddListener(track_choose.ChooseTrack);
        // Each iteration has its own window variable, so every close lambda deactivates the window
        // it was made for.
        foreach (string name in windows)
        {
            GameObject window = Path(m, name).gameObject;
            Wire(window.transform, "close", () => window.SetActive(false));
        }
        foreach (string name in hidden)
        {
            // Path still reaches these by name while inactive, since Node looks at children
            // whatever their active flag; Program.Find, by contrast, returns active objects only.
            Path(m, name).gameObject.SetActive(false);
        }
    }

    static Transform MakeCar(Transform parent, string name, Type type, float max_speed)
    {
        // The cast needs the given type to be Car or derive from it; Renderer is added alongside
        // so the renderer field can be set from the same object.
        Car car = (Car)Node(parent, name, type, typeof(Renderer)).gameObject.GetComponent(type);
        car.renderer = car.GetComponent<Renderer>();
        car.wheels = Range(4, i => Node(car.transform, "wheel_" + i));
        car.min_speed = 30;
        car.max_speed = max_speed;
        // Fill runs after the hand-set fields, so only the remaining empty ones get objects, all
        // under the car itself.
        Fill(car, _ => car.transform);
        return car.transform;
    }

    /// <summary>
    /// A road block or scenery piece whose "NextBlock" child marks where the next one goes.
    /// </summary>
    static GameObject Prefab(Transform parent, string name, float length)
    {
        Transform block = Node(parent, name);
        // NextBlock sits at local x equal to the length, so a road block of 100 puts the next one
        // 100 along x.
        At(Node(block, "NextBlock"), length, 0, 0);
        return block.gameObject;
    }

    static T Part<T>(Transform parent, string name, params Type[] more) where T : Component
    {
        // T is added after the extra types; an object of that name that already exists is reused
        // with only missing components added, and GetComponent returns its first T.
        T part = (T)Node(parent, name, more.Concat(new[] { typeof(T) }).ToArray()).gameObject.GetComponent(typeof(T));
        // The part's own fields are all made under the part, not under a screen.
        Fill(part, _ => part.transform);
        return part;
    }

    static GameObject Wire(Transform parent, string name, UnityAction action)
    {
        Transform node = Node(parent, name, typeof(Button));
        node.GetComponent<Button>().onClick.AddListener(action);
        return node.gameObject;
    }

    /// <summary>
    /// Gives each unset public field an object named after it: screens, texts, buttons with a
    /// Text child, sliders, transforms, clips, and the upgrade and shop items with their own
    /// fields filled. Arrays left unset become empty.
    /// </summary>
    static void Fill(Component c, Func<string, Transform> parent_of)
    {
        // Only public instance fields are visited, inherited ones included; the recursion below
        // fills UpgradeItem and ShopItem the same way.
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type t = f.FieldType;
            // Value-type fields box to a non-null value and are always skipped, so only unset
            // reference fields are filled; names starting with last_ are left as they are too.
            if (f.GetValue(c) != null || f.Name.StartsWith("last_"))
            {
                continue;
            }
            if (t.IsArray)
            {
                // Unset arrays become length 0 rather than null.
                f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
            }
            else if (t == typeof(AudioClip))
            {
                f.SetValue(c, new AudioClip());
            }
            else if (t == typeof(GameObject) || t == typeof(Transform))
            {
                // Node reuses a child of that name, so two fields of the same name under one
                // parent share one object.
                Transform node = Node(parent_of(f.Name), f.Name);
                f.SetValue(c, t == typeof(Transform) ? (object)node : node.gameObject);
            }
            else if (typeof(Component).IsAssignableFrom(t) && (!typeof(MonoBehaviour).IsAssignableFrom(t) || t == typeof(UpgradeItem) || t == typeof(ShopItem)))
            {
                // Non-script components such as Text, Button or Slider are made for any field;
                // among scripts only UpgradeItem and ShopItem are, so other script fields stay
                // null.
                Component part = Node(parent_of(f.Name), f.Name, t).gameObject.GetComponent(t);
                if (t == typeof(Button))
                {
                    // The Text child is where the button's label is read, as in buy_button/Text.
                    Node(part.transform, "Text", typeof(Text));
                }
                else if (part is MonoBehaviour)
                {
                    // Recursing with the part as parent puts, for example, engine_item's own
                    // fields at engine_item/name_text.
                    Fill(part, _ => part.transform);
                }
                f.SetValue(c, part);
            }
        }
    }

    /// <summary>
    /// The child of that name, made if missing, with the given components added if missing.
    /// </summary>
    static Transform Node(Transform parent, string name, params Type[] types)
    {
        // Only direct children are searched, by exact name; the first match wins.
        Transform node = parent.FindChild(name);
        if (node == null)
        {
            node = new GameObject(name, types).transform;
            node.parent = parent;
            // Setting parent keeps the world position, which for a new object at the origin would
            // leave it offset from the parent; zeroing localPosition puts it at the parent's own
            // position.
            node.localPosition = new Vector3();
        }
        // For an object made just above the constructor already added every type, so this adds
        // only what an existing child lacked.
        foreach (Type t in types.Where(t => node.gameObject.GetComponent(t) == null))
        {
            node.gameObject.AddComponent(t);
        }
        return node;
    }

    static Transform Path(Transform root, string path)
    {
        // Each segment is made if missing, so garage_screen/upgrade_screen yields
        // GameManager/garage_screen/upgrade_screen.
        return path.Split('/').Aggregate(root, (parent, name) => Node(parent, name));
    }

    static Transform At(Transform t, float x, float y, float z)
    {
        t.localPosition = new Vector3(x, y, z);
        return t;
    }

    static T[] Range<T>(int count, Func<int, T> make)
    {
        // make is called with 0 to count - 1, in order.
        return Enumerable.Range(0, count).Select(make).ToArray();
    }

    /// <summary>
    /// Runs one typed command (README); every command but wait, tap, pause, quit and show is
    /// followed by one frame.
    /// </summary>
    public static void Run(string line)
    {
        // Repeated spaces are dropped, so an empty or blank line does nothing.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        try
        {
            switch (words[0])
            {
                // wait and tap run their own frames, and pause, quit and show advance none, so
                // these return before the shared frame below.
                case "wait": Host.Run(Number(words[1])); return;
                case "tap": Tap(Number(words[1]), Number(words[2])); return;
                case "pause": Host.Pause(true); return;
                case "quit": Application.Quit(); return;
                case "show": Show(); return;
                case "resume": Host.Pause(false); break;
                // The key is parsed by enum name, such as Escape; an unknown name throws and is
                // reported below.
                case "key": Host.Press((KeyCode)Enum.Parse(typeof(KeyCode), words[1])); break;
                case "click": Click(words[1]); break;
                default: Call(words); break;
            }
            // One frame after resume, key, click or a method call lets the scene react before the
            // next line.
            Host.Frame();
        }
        catch (Exception e)
        {
            // A method called through reflection throws a TargetInvocationException; the inner one
            // is printed so the message is the game's own, and Main keeps reading.
            Exception cause = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
            Console.WriteLine(cause.GetType().Name + ": " + cause.Message);
        }
    }

    static float Number(string word)
    {
        // The invariant culture keeps 9.5 readable whatever the current culture, which the tests
        // change.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Presses the screen `rate` times a second for `seconds` seconds of frames.
    /// </summary>
    static void Tap(float rate, float seconds)
    {
        // Frames are counted at 60 a second, and a press falls on each frame where rate * frames /
        // 60 passes a whole number; tap 30 9.5 gives 570 frames with presses on frames 1, 3, 5 and
        // so on, 285 in all.
        for (int frame = 0; frame < Mathf.RoundToInt(seconds * 60); frame++)
        {
            if (Math.Floor((frame + 1) * rate / 60) > Math.Floor(frame * rate / 60))
            {
                Host.Press();
            }
            Host.Frame();
        }
    }

    /// <summary>
    /// What an inspector-wired button does: calls the public method on the scene's component of
    /// that type, with the arguments converted to its parameters.
    /// </summary>
    static void Call(string[] words)
    {
        string[] name = words[0].Split('.');
        // Assembly.GetType takes a full name, so only game types outside any namespace are found;
        // anything not of the form Type.Method gives the unknown command error.
        Type type = name.Length == 2 ? typeof(GameManager).Assembly.GetType(name[0]) : null;
        // The first public method with that name and as many parameters as arguments is used.
        MethodInfo method = type == null ? null : type.GetMethods().FirstOrDefault(mi => mi.Name == name[1] && mi.GetParameters().Length == words.Length - 1);
        if (method == null)
        {
            throw new ArgumentException("unknown command " + words[0]);
        }
        // First throws if no object has that component.
        Component target = Host.Tree(null, false).Select(go => go.GetComponent(type)).First(c => c != null);
        // Each word is converted to its parameter's type with the invariant culture, so
        // TestRide.StartTestRide 2 1 passes two converted numbers.
        method.Invoke(target, method.GetParameters().Select((p, i) => Convert.ChangeType(words[i + 1], p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
    }

    /// <summary>
    /// The active object at a path: a name found anywhere, then child names joined by "/".
    /// </summary>
    public static GameObject Find(string path)
    {
        string[] names = path.Split('/');
        // The first name may be anywhere in the tree; each later one must be a direct child, so
        // engine_item/button finds engine_item and then its child button.
        GameObject go = Host.Tree(null, true).FirstOrDefault(o => o.name == names[0]);
        foreach (string name in names.Skip(1))
        {
            Transform child = go == null ? null : go.transform.FindChild(name);
            go = child == null ? null : child.gameObject;
        }
        // An object that exists but sits under an inactive parent also gives null.
        return go != null && go.activeInHierarchy ? go : null;
    }

    /// <summary>
    /// Presses the Button at the path; one that is not interactable does nothing.
    /// </summary>
    static void Click(string path)
    {
        GameObject go = Find(path);
        Button button = go == null ? null : go.GetComponent<Button>();
        if (button == null)
        {
            // A missing, inactive or buttonless object is an error; a button that is not
            // interactable only prints a notice.
            throw new ArgumentException("no active button at " + path);
        }
        if (button.interactable)
        {
            button.onClick.Invoke();
        }
        else
        {
            // Run still runs its frame after this.
            Console.WriteLine(path + " is not interactable");
        }
    }

    static void Show()
    {
        // Throws if the GameManager is not active, as Find then gives null.
        Transform manager = Find("GameManager").transform;
        // Direct children are listed by their own active flag, in child order, as the first output
        // line.
        Console.WriteLine("screens: " + string.Join(" ", Enumerable.Range(0, manager.childCount).Select(manager.GetChild)
            .Where(t => t.gameObject.activeSelf).Select(t => t.gameObject.name)));
        foreach (GameObject go in Host.Tree(null, true))
        {
            Text text = go.GetComponent<Text>();
            if (text != null)
            {
                // Newlines are escaped so every text stays on one line of output.
                Console.WriteLine(PathOf(go.transform) + ": " + text.text.Replace("\n", "\\n"));
            }
        }
    }

    static string PathOf(Transform t)
    {
        // Builds the path from the root down by recursion.
        return t.parent == null ? t.gameObject.name : PathOf(t.parent) + "/" + t.gameObject.name;
    }
}
