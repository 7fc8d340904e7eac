/*
 * Each test drives the game through the same command lines Program.Run takes, as a player would,
 * then checks the scene: component fields through Get, label texts through Text, visibility
 * through Shown and console text through Output, all helpers of GameTest. Coins sets the balance
 * before a purchase, so every price check below is a difference from a known start. Several tests
 * change shared static state, such as environment variables, the current culture or
 * Settings.music, and set it themselves before relying on it.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test for each job the game offers, run from the start as a user runs it.
/// </summary>
public class JobTests : GameTest
{
    [Fact]
    public void SignInConnectsAndLogOutSignsInAgain()
    {
        Assert.True(Get<GameManager>().connected);
        Assert.False(Shown("stand_by_screen"));
        Assert.Equal("tester", Text("menu_GUI/name_text"));

        // The sign-in name is taken from PLAY_GAMES_USER, as the next check shows; LogOut signs in
        // again under the new name.
        Environment.SetEnvironmentVariable("PLAY_GAMES_USER", "other");
        Run("Registration.LogOut");
        Assert.Equal("other", Get<GameManager>().player_name);
        Assert.True(Get<GameManager>().connected);
        Assert.False(Shown("stand_by_screen"));
    }

    [Fact]
    public void FailedSignInShowsErrorScreen()
    {
        // An empty user name makes the restarted sign-in fail, leaving both the error and stand-by
        // screens up.
        Environment.SetEnvironmentVariable("PLAY_GAMES_USER", "");
        Run("Registration.Restart");
        Assert.True(Shown("connection_error_screen"));
        Assert.True(Shown("stand_by_screen"));
        Assert.False(Get<GameManager>().connected);
    }

    [Fact]
    public void ProgressIsSavedOnQuitAndLoadedOnStart()
    {
        Coins = 10000;
        DateTime clock = DateTime.Now.AddMinutes(-1);
        // Dropping the sub-second ticks lets the equality check after loading hold even if only
        // whole seconds are stored.
        clock = clock.AddTicks(-(clock.Ticks % TimeSpan.TicksPerSecond));
        Get<Fuel>().fuel = 2;
        Get<Fuel>().last_synced_time = clock;
        Run("Garage.Right");
        BuyCar();
        // Chooses car 1, buys one engine level and colour 1, buys fuel capacity, buys track 1,
        // then turns music off, so each of these must come back from the save.
        Run("Garage.Choose", "click engine_item/button", "Garage.ChooseColor 1", "click color_buy_button",
            "Fuel.BuyCap", "GameManager.TrackChooseScreen", "click track_1", "click race_button", "click accept_button",
            "GameManager.OpenMenu", "click music");
        // The device's region changes between the session that saves and the one that loads.
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            // Saving under en-GB and loading under en-US catches a value written in one culture's
            // format and read in another's; finally puts the culture back for the other tests.
            CultureInfo.CurrentCulture = new CultureInfo("en-GB");
            Run("quit");
            // Music is switched back on before loading, so reading false afterwards proves the
            // saved value was loaded.
            Settings.music = true;
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            Launch();
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }

        Garage garage = Get<Garage>();
        // 10000 less 2500 for the car, 1500 for the track, 500 for capacity, and 200 and 300 for
        // the engine level and the colour, leaves 5000.
        Assert.Equal(10000 - 2500 - 200 - 300 - 500 - 1500, Coins);
        Assert.Equal(1, Get<GameManager>().chosen_car_id);
        Assert.Equal("Udjet", Text("garage_screen/car_name"));
        Assert.True(garage.cars[1].unlocked);
        Assert.Equal(2, garage.cars[1].engine);
        // Car 1's 175 plus one engine level, as car 0 goes from 150 to 151 in the upgrade test.
        Assert.Equal(176, garage.cars[1].max_speed);
        Assert.Equal(1, garage.cars[1].chosen_color);
        Assert.Equal(new[] { true, true, false, false, false, false }, Get<TrackChoose>().tracks.Select(t => t.unlocked));
        // One capacity purchase, from 3 to 4.
        Assert.Equal(4, Get<Fuel>().max_fuel);
        Assert.Equal(2, Get<Fuel>().fuel);
        Assert.Equal(clock, Get<Fuel>().last_synced_time);
        Assert.False(Settings.music);
        Assert.Equal("<color=#fefefe>ON</color> <color=#ef7f1a>OFF</color>", Text("music/Text"));
    }

    [Fact]
    public void GarageBrowsesChoosesAndBuysCars()
    {
        Coins = 3000;
        Run("Garage.Right");
        Assert.Equal("Udjet", Text("garage_screen/car_name"));
        // Car 1 costs 2500; with 3000 held the balance after buying is 500.
        Assert.Equal("<color=#ef7f1a>2500</color> <color=#fefefe>BUY</color>", Text("buy_button/Text"));

        Run("click buy_button");
        Assert.Equal("BUY UDJET", Text("accept_target"));
        Assert.Equal("BALANCE: 500", Text("balance"));
        Run("click accept_button");
        Assert.False(Shown("accept_window"));
        // Once the car is owned its buy button is hidden.
        Assert.False(Shown("buy_button"));
        Assert.Equal(500, Coins);

        Run("Garage.Choose", "Garage.Left");
        Assert.Equal("Bulden", Text("garage_screen/car_name"));
        // Browsing back to car 0 leaves the chosen car, Udjet at 175 km/h, in the label.
        Assert.Equal("YOUR CAR\nUdjet- 175km/h", Text("chosen_car_text"));

        Run("Garage.Right", "Garage.Right", "click buy_button");
        Assert.True(Shown("insuficient_funds_window"));
        // Car 2 costs 5000, so with 500 held the shortfall is 4500 and nothing is charged.
        Assert.Equal("YOU NEED: 4500", Text("delta_cost"));
        Assert.Equal(500, Coins);
    }

    [Fact]
    public void UpgradeRaisesLevelSpeedAndPrice()
    {
        Coins = 100;
        Run("click engine_item/button");
        // The first engine level of car 0 costs 70, taking 100 to 30; the next price is 120 and
        // speed rises from 150 to 151.
        Assert.Equal(30, Coins);
        Assert.Equal("2/10", Text("engine_item/progress_text"));
        Assert.Equal("<color=#ef7f1a>120</color> <color=#fefefe>BUY</color>", Text("engine_item/button/Text"));
        Assert.Equal("Speed - 151 km/h", Text("garage_screen/max_speed"));
    }

    [Fact]
    public void ColourIsPreviewedThenBought()
    {
        Renderer model = Program.Find("models/model_0").GetComponent<Renderer>();
        Coins = 100;
        Run("Garage.ChooseColor 1");
        // Choosing a colour only previews it: the model stays white and the buy button is enabled.
        Assert.Equal(Color.white, model.material.color);
        Assert.True(Get<Garage>().color_buy_button.interactable);

        Run("click color_buy_button");
        // Buying colour 1 for 100 paints the model red and disables the button, as the colour is
        // now owned.
        Assert.Equal(Color.red, model.material.color);
        Assert.Equal(0, Coins);
        Assert.False(Get<Garage>().color_buy_button.interactable);
    }

    [Fact]
    public void TrackChoiceShowsTracksAndBuysOne()
    {
        Run("GameManager.TrackChooseScreen");
        Assert.Equal("City", Text("track_name"));
        Assert.Equal("Race time: 6 sec", Text("track_time"));
        // Track 0 is unlocked from the start and track 1 locked.
        Assert.False(Shown("track_0/LockIcon"));
        Assert.True(Shown("track_1/LockIcon"));

        Coins = 1500;
        Run("click track_1");
        Assert.Equal("Highway", Text("track_name"));
        Assert.Equal("<color=#ef7f1a>1500</color> <color=#fefefe>BUY</color>", Text("race_button/Text"));
        Run("click race_button", "click accept_button");
        // After buying, the button reads Race and the lock icon goes.
        Assert.Equal("Race", Text("race_button/Text"));
        Assert.False(Shown("track_1/LockIcon"));
        Assert.Equal(0, Coins);
    }

    [Fact]
    public void RaceIsDrivenByTapsAndPaysByPlace()
    {
        Run("GameManager.TrackChooseScreen", "click race_button");
        Assert.True(Shown("lobby_screen"));
        // Whatever the lobby's 2 to 5 seconds, the race is on 9.5 seconds in.
        Run("tap 30 9.5");
        // 285 presses over 570 frames bring the speed, the first word of its text, above 200.
        Assert.True(int.Parse(Text("gameplay/speed").Split(' ')[0]) > 200);
        Assert.Equal(Get<GameManager>().local_car.transform.position.x, Camera.main.transform.parent.position.x, 2);
        // 8.5 more seconds of taps end the race with the local car first of the four.
        Run("tap 30 8.5");
        Assert.True(Shown("win_screen"));
        Assert.Equal("1st", Text("place_text"));
        Assert.Equal(4, Get<GameManager>().cars.Count);
        Assert.All(Enumerable.Range(0, 4), i => Assert.NotEqual("0 m", Text("place_" + i + "/score")));
        Assert.Equal(Text("place_0/score"), Text("score_text"));
        // The race used one unit of fuel, from the starting 3 to 2.
        Assert.Equal(2, Get<Fuel>().fuel);

        Run("GameManager.FinishRace");
        // First place pays 500 when the race is finished; the cars are removed and the camera rig
        // returns to x 0.
        Assert.Equal(500, Coins);
        Assert.Empty(Get<GameManager>().cars);
        Assert.True(Shown("main_menu"));
        Assert.False(Shown("gameplay"));
        Assert.Equal(0, Camera.main.transform.parent.position.x);
    }

    [Fact]
    public void AdsGiveCoinsFuelOrBoth()
    {
        Get<Fuel>().fuel = 1;
        // Each rewarded ad gives 500 coins, one unit of fuel or both: coins 0 to 500 to 1000, fuel
        // 1 to 2 to 3.
        Run("click get_coins");
        Assert.Equal(500, Coins);
        Assert.Equal("+500 COINS", Text("reward_text"));
        Run("click get_fuel");
        Assert.Equal(2, Get<Fuel>().fuel);
        Assert.True(Shown("fuel_reward_screen"));
        Run("click get_coins_and_fuel");
        Assert.Equal(1000, Coins);
        Assert.Equal(3, Get<Fuel>().fuel);

        // A later load that fails takes the loaded video away, for either kind of video.
        Ads ads = Get<Ads>();
        ads.onRewardedVideoFailedToLoad();
        Run("CoinsTest.GetCoins");
        ads.onNonSkippableVideoLoaded();
        ads.onNonSkippableVideoFailedToLoad();
        Run("CoinsTest.GetCoins");
        // Coins stay at 1000, so neither GetCoins call found a video to show.
        Assert.Equal(1000, Coins);
    }

    [Fact]
    public void FuelComesBackWithTimeAndCapacityIsBought()
    {
        Fuel fuel = Get<Fuel>();
        fuel.fuel = 0;
        Run("GameManager.TrackChooseScreen");
        // With no fuel, asking for the track screen opens the fuel regen screen instead.
        Assert.True(Shown("fuel_regen_screen"));
        Assert.False(Shown("track_choose_screen"));

        // 4.1 minutes since the last sync bring back two units within one second of frames.
        fuel.last_synced_time = DateTime.Now.AddMinutes(-4.1);
        Run("wait 1");
        Assert.Equal(2, fuel.fuel);
        Assert.Equal("2/3", Text("fuel_label"));

        Coins = 500;
        // Capacity 3 to 4 costs 500; the next step is priced at 1000.
        Run("Fuel.BuyCap");
        Assert.Equal(4, fuel.max_fuel);
        Assert.Equal(0, Coins);
        Assert.Equal("<color=#ef7f1a>1000</color> <color=#fefefe>BUY</color>", Text("buy_button_text"));
        Run("click fuel_cap/button");
        Assert.Equal(5, fuel.max_fuel);
        // The label uses the {0}/{1} format set in BuildScene, with 7 as the second number.
        Assert.Equal("4/7", Text("fuel_cap/text"));
    }

    [Fact]
    public void SettingsSwitchLabelsIndicatorsAndMusic()
    {
        Run("click music");
        Assert.False(Settings.music);
        Assert.Equal("<color=#fefefe>ON</color> <color=#ef7f1a>OFF</color>", Text("music/Text"));
        // Only the music indicator hides and the AudioSource is disabled; the sounds indicator
        // stays.
        Assert.False(Shown("music/obj"));
        Assert.False(Get<AudioSource>().enabled);
        Assert.True(Shown("sounds/obj"));
    }

    [Fact]
    public void TestRideRunsAndEnds()
    {
        // Scenery on a road other than the first.
        Get<LevelGenerator>().bg_objects_1 = Get<LevelGenerator>().bg_objects_0;
        // The two numbers are converted to StartTestRide's parameters by Program.Call.
        Run("TestRide.StartTestRide 2 1");
        Assert.True(Shown("gameplay"));
        Assert.False(Shown("main_menu"));
        Assert.Equal(4, Get<GameManager>().cars.Count);
        Run("tap 30 9");
        // Nine seconds of taps are enough for the test ride to end with the player first.
        Assert.Equal("1st", Text("place_text"));

        Run("TestRide.EndTestRide");
        Assert.Empty(Get<GameManager>().cars);
        Assert.False(Get<TestRide>().testing);
        Assert.True(Shown("main_menu"));
    }

    [Fact]
    public void PauseInRaceAbandonsItAndResumeReconnects()
    {
        Run("GameManager.TrackChooseScreen", "click race_button", "wait 9");
        // Pausing during a race prints output holding the leaderboard id, ends the race,
        // disconnects, and saves fuel at 2, one unit spent.
        Assert.Contains("YOUR_LEADERBOARD_ID_1", Output("pause"));
        Assert.Empty(Get<GameManager>().cars);
        Assert.False(Shown("gameplay"));
        Assert.True(Shown("main_menu"));
        Assert.False(Get<SocketIO.SocketIOComponent>().IsConnected);
        Assert.Equal(2, PlayerPrefs.GetInt("Fuel" + SaveLoadManager.save_version));

        Run("resume");
        // Resume reconnects and reloads five cars and six tracks.
        Assert.True(Get<SocketIO.SocketIOComponent>().IsConnected);
        Assert.True(Get<GameManager>().connected);
        Assert.Equal(5, Get<Garage>().cars.Count);
        Assert.Equal(6, Get<TrackChoose>().tracks.Count);

        // The abandoned race's countdown and results do not come back.
        Assert.Equal("screens: line_0 line_1 line_2 line_3 main_menu garage_screen menu_GUI spawn_start day_light",
            Output("wait 10", "show").Split('\n')[0].Trim());
        Run("GameManager.TrackChooseScreen", "click track_1");
        // Track 1 is still locked after reconnecting.
        Assert.Equal("<color=#ef7f1a>1500</color> <color=#fefefe>BUY</color>", Text("race_button/Text"));

        // The next race runs its full time.
        Run("click track_0", "click race_button", "wait 8.5", "tap 12 2");
        // A fresh race from track 0, with 8.5 s of waiting and then 24 presses over 2 s, scores
        // more than 0 m.
        Assert.NotEqual("0 m", Text("gameplay/score_text"));
    }

    [Fact]
    public void PauseInLobbyAbandonsItAndNoRaceStartsAfterResume()
    {
        Run("GameManager.TrackChooseScreen", "click race_button");
        string output = Output("pause");
        // Pausing in the lobby prints Pausing and no exception, and returns to the menu
        // disconnected.
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("Pausing", output);
        Assert.False(Shown("lobby_screen"));
        Assert.True(Shown("main_menu"));
        Assert.False(Get<SocketIO.SocketIOComponent>().IsConnected);

        // No race starts in the 8 seconds after resume and fuel stays at 3, so an abandoned lobby
        // costs none.
        Assert.DoesNotContain("start race", Output("resume", "wait 8"));
        Assert.False(Shown("gameplay"));
        Assert.Equal(3, Get<Fuel>().fuel);
    }

    [Fact]
    public void PauseInTestRideEndsItAndNoResultsComeBackAfterResume()
    {
        Run("TestRide.StartTestRide 5 0", "wait 4");
        // Pause and resume four seconds into a test ride end it without an exception and without
        // results.
        Assert.DoesNotContain("Exception", Output("pause", "resume", "wait 8"));
        Assert.False(Get<TestRide>().testing);
        Assert.False(Shown("win_screen"));
        Assert.False(Shown("finish_race_stand_by"));
        Assert.True(Shown("main_menu"));
    }

    [Fact]
    public void MenuOpensPlayGamesScreensAndMarketAndEscapeQuits()
    {
        string output = Output("GameManager.AchievementsGUI", "GameManager.LeaderboardsGUI", "GameManager.OpenMarket");
        // These calls only print text naming the screen or the market link.
        Assert.Contains("achievements screen", output);
        Assert.Contains("leaderboards screen", output);
        Assert.Contains("market://details?id=com.example.tapgame/", output);

        Run("GameManager.TrackChooseScreen", "key Escape");
        // Escape on the track choose screen does not quit; from the menu it sets Host.quit.
        Assert.False(Host.quit);
        Run("GameManager.OpenMenu", "key Escape");
        Assert.True(Host.quit);
    }
}
