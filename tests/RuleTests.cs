/*
 * Tests the game's rules through the shared GameTest helpers: they set coins or fields directly,
 * run commands such as "click name", "Type.Method args" or "wait seconds", then read UI text and
 * visibility back. Each test starts from the helper's fresh scene, so values like three fuel or an
 * ON setting are starting state. The cases cover rewards, ads, upgrades, unlock order, fuel,
 * settings, saving and the spawned car.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules, branches and error paths that the jobs rest on.
/// </summary>
public class RuleTests : GameTest
{
    [Fact]
    public void PlacesAndRewardsFollowDistanceAndMultiplyByThree()
    {
        // Finishing last should show 4th place with a 150 reward, and scores should read in
        // descending order.
        Race(0);
        Assert.Equal("4th", Text("place_text"));
        Assert.Equal("150", Text("place_3/reward"));
        int[] scores = Enumerable.Range(0, 4).Select(i => int.Parse(Text("place_" + i + "/score").Split(' ')[0])).ToArray();
        Assert.Equal(scores.OrderByDescending(s => s), scores);

        // Multiplying triples the reward, so 150 becomes 450 coins.
        Run("click multiply", "GameManager.FinishRace");
        Assert.Equal(450, Coins);
        Assert.Equal("+450 COINS", Text("reward_text"));
    }

    [Fact]
    public void InterstitialShowsOnEveryThirdFinish()
    {
        // The ride script is repeated: after two rides the interstitial has not shown and the
        // counter is 1. After the third ride it shows and the counter is 3.
        string[] ride = { "TestRide.StartTestRide 1 0", "wait 8", "GameManager.FinishRace", "TestRide.EndTestRide" };
        Assert.DoesNotContain("show type 1\n", Output(ride.Concat(ride).ToArray()).Replace("\r", ""));
        Assert.Equal(1, Get<Ads>().interstitial_counter);
        Assert.Contains("show type 1\n", Output(ride).Replace("\r", ""));
        Assert.Equal(3, Get<Ads>().interstitial_counter);
    }

    [Fact]
    public void UpgradeStopsAtMaxAndRefusesWithoutCoins()
    {
        // With no coins, the tires upgrade opens the funds window naming the purchase and stays at
        // 1/6.
        Run("click tires_item/button");
        Assert.True(Shown("insuficient_funds_window"));
        Assert.Equal("BUY TIRES UPGRADE", Text("buy_target"));
        Assert.Equal("1/6", Text("tires_item/progress_text"));

        Coins = 1000;
        // Setting transmission to 7 leaves one step, so one click costs 670 and reaches 8/8. The
        // next click changes nothing.
        Get<Garage>().cars[0].transmition = 7;
        Run("Garage.ShowCar 0", "click trans_item/button");
        Assert.Equal("MAX", Text("trans_item/button/Text"));
        Assert.Equal("8/8", Text("trans_item/progress_text"));
        Assert.Equal(1000 - 670, Coins);
        Assert.Equal("Speed - 153.5 km/h", Text("garage_screen/max_speed"));
        Run("click trans_item/button");
        Assert.Equal(1000 - 670, Coins);
    }

    [Fact]
    public void CarsAndTracksUnlockInOrder()
    {
        Coins = 20000;
        // Car 2 cannot be bought before car 1, even with enough coins. Buying car 1 and then car 2
        // works.
        Run("Garage.Right", "Garage.Right", "click buy_button");
        Assert.False(Shown("accept_window"));
        Assert.False(Get<Garage>().cars[2].unlocked);
        Run("Garage.Left");
        BuyCar();
        Run("Garage.Right");
        BuyCar();
        Assert.True(Get<Garage>().cars[2].unlocked);

        // Track 2 stays locked until a race on track 1 is accepted.
        Run("GameManager.TrackChooseScreen", "click track_2", "click race_button");
        Assert.False(Shown("accept_window"));
        Run("click track_1", "click race_button", "click accept_button", "click track_2", "click race_button");
        Assert.True(Shown("accept_window"));
    }

    [Fact]
    public void WrongCarForTrackShowsWhichCarsMay()
    {
        Coins = 2500;
        // A car bought with 2500 coins is rejected on the first track, and the window lists the
        // cars allowed there.
        Run("Garage.Right");
        BuyCar();
        Run("GameManager.TrackChooseScreen", "click race_button");
        Assert.True(Shown("wrong_track_window"));
        Assert.Equal("CARS AVIALABLE: BULDEN ", Text("wrong_track_text"));
        Assert.False(Shown("lobby_screen"));
    }

    [Fact]
    public void RaceNeedsFuel()
    {
        // With zero fuel, choosing a track must not open the lobby.
        Get<Fuel>().fuel = 0;
        Run("TrackChoose.ChooseTrack");
        Assert.False(Shown("lobby_screen"));
    }

    [Fact]
    public void FuelTimerCountsDownAndStopsAtMax()
    {
        Fuel fuel = Get<Fuel>();
        Assert.Equal("MAX", Text("timer_text"));
        fuel.fuel = 1;
        // With one fuel, 52.5 s elapsed shows 01:07 and 115.5 s shows 00:04. Both fit a two-minute
        // refill with seconds truncated (67.5 → 67, 4.5 → 4).
        fuel.last_synced_time = DateTime.Now.AddSeconds(-52.5);
        Run("Fuel.UpdateFuel");
        Assert.Equal("01:07", Text("timer_text"));
        fuel.last_synced_time = DateTime.Now.AddSeconds(-115.5);
        Run("Fuel.UpdateFuel");
        Assert.Equal("00:04", Text("timer_text"));

        // Thirty minutes of elapsed time refills only up to the cap of three.
        fuel.last_synced_time = DateTime.Now.AddMinutes(-30);
        Run("Fuel.UpdateFuel");
        Assert.Equal(3, fuel.fuel);
    }

    [Fact]
    public void FuelCapacityStopsAtCapAndNeedsCoins()
    {
        Run("Fuel.BuyCap");
        Assert.True(Shown("insuficient_funds_window"));
        Assert.Equal(3, Get<Fuel>().max_fuel);

        // Exactly 8500 coins buy the capacity up from 3 to 7, leaving 0 coins and a MAX label.
        Coins = 8500;
        Run("Fuel.BuyCap", "Fuel.BuyCap", "Fuel.BuyCap", "Fuel.BuyCap", "Fuel.BuyCap");
        Assert.Equal(7, Get<Fuel>().max_fuel);
        Assert.Equal(0, Coins);
        Assert.Equal("MAX", Text("buy_button_text"));
        Assert.Equal("5/5", Text("fuel_cap_label"));
    }

    [Fact]
    public void EverySettingSwitchesItsOwnLabel()
    {
        foreach (Settings.Setting setting in Enum.GetValues(typeof(Settings.Setting)))
        {
            // Each setting's lowercase name is the button name. Its click switches it from ON to
            // OFF and hides its object.
            string name = setting.ToString().ToLower();
            Run("click " + name);
            Assert.Equal("<color=#fefefe>ON</color> <color=#ef7f1a>OFF</color>", Text(name + "/Text"));
            Assert.False(Shown(name + "/obj"));
        }
        Assert.False(Settings.sounds || Settings.music || Settings.effects || Settings.vibration);
        Run("click effects");
        Assert.Equal("<color=#ef7f1a>ON</color> <color=#fefefe>OFF</color>", Text("effects/Text"));
        Assert.True(Settings.effects);
    }

    [Fact]
    public void CoinsAreKeptWithoutASave()
    {
        Coins = 1234;
        // A restart keeps coins that were set without any explicit save.
        Run("Registration.Restart");
        Assert.Equal(1234, Coins);
    }

    [Fact]
    public void PlayersCarTakesChosenCarsSpeedAndColour()
    {
        Coins = 170;
        // With 170 coins, the engine upgrade and colour 1 give the ride car a max speed of 151 and
        // a red material.
        Run("click engine_item/button", "Garage.ChooseColor 1", "click color_buy_button", "TestRide.StartTestRide 1 0", "wait 0.1");
        Car car = Get<GameManager>().local_car;
        Assert.Equal(151, car.max_speed);
        Assert.Equal(Color.red, car.renderer.material.color);
    }
}
