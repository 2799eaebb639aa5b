// A level (scenes 1-12) as the example lays it out, played with taps.
using System;
using System.Linq;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class LevelTests : GameTest
{
    /// <summary>
    /// A circle effect counts as shown while its rotator is enabled.
    /// </summary>
    static bool Shown(string circle) => Get<CircleEffect>(circle).rotator.enabled;
    /// <summary>
    /// Looked up on each use, since Restart leaves no objects and a kept reference would point at
    /// the old level.
    /// </summary>
    static HintsManager Hints => Get<HintsManager>("HintsManager");

    [Fact]
    public void Level_starts_every_part_in_order_and_shows_the_start_location()
    {
        Open(1);
        Engine.Run(1);
        // Each part's position in the log; -1 would mean it never reported.
        var order = new[] { "RatioFixer", "Purchaser", "AdvertiesmentManager", "LevelLoader", "Shop", "Save&Exit", "ItemPresenter",
            "Inventory", "Move buttons", "LocationsManager", "SoundsManager", "Puzzles" }.Select(p => Log.IndexOf(p + " has been initialized"));
        // Equal to its sorted copy means the parts initialized in exactly the listed order.
        Assert.Equal(order.Order(), order);
        Assert.DoesNotContain(-1, order);
        Assert.DoesNotContain("Error", Log);

        Assert.Same(Get<Location>("Hall"), LocationsManager.Instance.CurrentLocation);
        Assert.Equal(1f, Alpha("Hall"));
        Assert.False(Go("Study").activeSelf);
        Assert.True(Get<MoveButton>("LeftButton").IsActive && Get<Collider2D>("LeftButton").enabled);
        Assert.True(Get<MoveButton>("RightButton").IsActive && Get<Collider2D>("RightButton").enabled);
        Assert.False(Get<MoveButton>("BackButton").IsActive || Get<Collider2D>("BackButton").enabled);
        // PlayerPrefs start empty, so 30 is the coin count a fresh game shows.
        Assert.Equal("30", Get<UILabel>("Coins").text);
    }

    [Fact]
    public void Move_buttons_walk_to_the_neighbours_and_follow_them()
    {
        Open(1);
        Engine.Run(1);
        // Kept to compare after the trips, since the depth changes while the hall hides.
        int depth = Get<UIWidget>("Screwdriver").depth;
        // Two round trips, to show the hall and the buttons come back the same each time.
        for (int trip = 0; trip < 2; trip++)
        {
            Tap("RightButton");
            // Checked right after the tap, before the fade has run.
            Assert.False(Get<TapGesture>("Screwdriver").enabled); // the hall's taps are off while it hides
            Engine.Run(1);
            Assert.Same(Get<Location>("Kitchen"), LocationsManager.Instance.CurrentLocation);
            Assert.False(Go("Hall").activeSelf);
            Assert.Equal(1f, Alpha("Kitchen"));
            Assert.True(Get<MoveButton>("LeftButton").IsActive);
            Assert.False(Get<MoveButton>("RightButton").IsActive);

            Walk("LeftButton"); // back in the hall, both neighbours again
            Assert.True(Get<TapGesture>("Screwdriver").enabled);
            foreach (var button in new[] { "LeftButton", "RightButton" })
                Assert.Equal((true, true, 1f), (Get<MoveButton>(button).IsActive, Get<Collider2D>(button).enabled, Alpha(button)));
        }
        // Two trips with two walks each give 4 walk sounds.
        Assert.Equal(4, Count("Sound: walk"));
        Assert.Equal(depth, Get<UIWidget>("Screwdriver").depth); // lowered while the hall hid, restored when it was gone
    }

    [Fact]
    public void Objects_run_their_actions_with_and_without_the_item_and_keep_their_state()
    {
        Open(1);
        Walk("RightButton");
        // Without the screwdriver the cupboard only plays its locked sound.
        Tap("Cupboard");
        Assert.Contains("Sound: locked", Log);
        Assert.DoesNotContain("Sound: woodenStuffOpening", Log);

        var screwdriver = Give("ItemScrewdriver");
        ClearLog();
        Tap("Cupboard");
        // InRange needs the locked sound at index 0 or later and no later than the opening sound,
        // so both play and the no-item actions come first.
        Assert.InRange(Log.IndexOf("Sound: locked"), 0, Log.IndexOf("Sound: woodenStuffOpening")); // without item first
        Engine.Run(1);
        Assert.False(Inventory.Instance.Contains(screwdriver));
        // The opened cupboard is faded out with its collider off, and the hatch is shown and
        // tappable.
        Assert.Equal((0f, false), (Alpha("Cupboard"), Get<Collider2D>("Cupboard").enabled));
        Assert.Equal((1f, true), (Alpha("Hatch"), Get<Collider2D>("Hatch").enabled));
        var state = LocationsManager.Instance.GetState();
        // The state holds exactly the two changed objects, keyed as location/object.
        Assert.Equal(new[] { "Kitchen/Cupboard", "Kitchen/Hatch" }, state.Keys.Order());

        // Restart keeps PlayerPrefs but drops every object, so the state has to round-trip into a
        // freshly built level.
        Restart();
        Open(1);
        LocationsManager.Instance.SetState(state);
        Assert.Equal(state, LocationsManager.Instance.GetState());
    }

    [Fact]
    public void Picking_up_stores_the_item_and_presents_it_until_the_next_tap()
    {
        Open(1);
        Engine.Run(1);
        Tap("Screwdriver");
        // The first spare, Spare1, takes the item; the main slot is not filled.
        Assert.Same(Get<Item>("ItemScrewdriver"), Get<InventorySlot>("Spare1").CurrentItem);
        Assert.Contains("Sound: pickupItem", Log);
        Assert.Equal("screwdriver", Get<UISprite>("ItemPresenter").spriteName);
        Engine.Run(1);
        // The presenter's sprite is set at once, and its alpha reaches 1 after a second.
        Assert.Equal(1f, Alpha("ItemPresenter"));

        Tap("Hall");
        Engine.Run(1);
        Assert.Equal(0f, Alpha("ItemPresenter"));

        // ShowItem takes the atlas, sprite name and size; the 40 by 60 vector becomes the widget's
        // width and height.
        ItemPresenter.Instance.ShowItem(Get<UISprite>("ItemFuse").atlas, "fuse", new Vector2(40, 60));
        Assert.Equal(("fuse", 40, 60), (Get<UISprite>("ItemPresenter").spriteName, Get<UIWidget>("ItemPresenter").width, Get<UIWidget>("ItemPresenter").height));
    }

    [Fact]
    public void Inventory_button_raises_the_spares_taps_select_and_present_and_the_spares_lower()
    {
        Open(1);
        var inv = Inventory.Instance;
        var fuse = Get<Item>("ItemFuse");
        // Picked without the presenter, so nothing covers the spares.
        inv.PickUpItemWithOutPresenter(fuse);
        Tap("InventoryButton");
        Engine.Run(1);
        Assert.True(inv.IsSparesUp);
        // Up, the spares sit at y -300.
        Assert.Equal(-300, Go("Spares").transform.localPosition.y);

        Tap("Spare1");
        Assert.Same(fuse, inv.SelectedItem);
        Assert.Equal("fuse", Get<UISprite>("MainSlot").spriteName);
        Assert.Contains("Sound: selectItem", Log);
        // A double tap presents the selected item, and the spares stay up.
        TouchScript.Touch.DoubleTap(Go("Spare1"));
        Assert.Equal("fuse", Get<UISprite>("ItemPresenter").spriteName);
        Assert.True(inv.IsSparesUp); // taps on a spare keep them up

        // A tap on the location lowers the spares; a tap on the main slot raises them again.
        Tap("Hall");
        Engine.Run(1);
        Assert.False(inv.IsSparesUp);
        Tap("MainSlot");
        Engine.Run(5);
        Assert.True(inv.IsSparesUp);
        Engine.Run(7); // down 10 s after rising
        Assert.False(inv.IsSparesUp);

        // The selected fuse is used: the selection clears and the item leaves the inventory.
        inv.UseAndDestroyItem();
        Assert.Null(inv.SelectedItem);
        Assert.False(inv.Contains(fuse));
    }

    [Theory] // The store: unpaid purchases refused, approved only when the test says so
    [InlineData(false, 30)]
    [InlineData(true, 50)]
    public void Shop_opens_goes_to_the_offers_and_an_offer_asks_the_store(bool approve, int coins)
    {
        Open(1);
        // Set after Open, since the fixture starts every test with purchases refused.
        UnityPurchasing.approvePurchases = approve;
        Tap("ShopButton");
        Assert.True(Go("ShopMain").activeSelf && Get<Collider2D>("ShopBlocker").enabled);
        Tap("Plus");
        Engine.Run(1);
        Assert.True(Go("Offers").activeSelf);
        Assert.False(Go("ShopMain").activeSelf);

        Tap("Offer1");
        Engine.Frame();
        // Starting from 30, an approved offer adds 20 for 50; a refused one leaves 30.
        Assert.Equal(coins, Coins);
        Assert.Equal(coins.ToString(), Get<UILabel>("Coins").text);
        Assert.Equal(approve, Log.Contains("Sound: coinPurchasingSuccess"));
        Tap("CloseOffers");
        Engine.Run(1);
        Assert.False(Go("Offers").activeSelf || Get<Collider2D>("ShopBlocker").enabled);

        // Through the main menu and back: only the live scene takes the next purchase and the coin changes.
        Tap("PauseButton");
        Engine.Run(1);
        Tap("SaveExitButton");
        // Seven seconds for the main menu to load; Door1's button then takes the level back and
        // six seconds let it open.
        Engine.Run(7);
        Tap("Play");
        Engine.Run(1);
        Tap("Door1/Button");
        Engine.Run(6);
        ClearLog();
        Tap("ShopButton");
        Tap("Plus");
        Engine.Run(1);
        Tap("Offer1");
        Engine.Frame();
        // The second offer adds 20 more when approved: 70, or still 30.
        coins += approve ? 20 : 0;
        Assert.Equal((coins, coins.ToString()), (Coins, Get<UILabel>("Coins").text));
        // The log was cleared before this purchase, so one success sound means only the live
        // scene's shop played it.
        Assert.Equal(approve ? 1 : 0, Count("Sound: coinPurchasingSuccess"));
        var coinHandlers = typeof(GameGlobalSettings).GetField("coinsCountChanges", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
        Assert.Equal(2, ((Delegate)coinHandlers.GetValue(null)).GetInvocationList().Length); // its own empty one and the live shop's
    }

    [Theory] // coins and hint cost
    [InlineData(30, 20, true)]
    [InlineData(9, 9, false)]
    public void Use_hint_costs_ten_coins_or_opens_window_1(int coins, int left, bool launched)
    {
        // 30 coins pay the 10 for a hint and leave 20; 9 are too few, stay 9 and open NoCoins.
        PlayerPrefs.SetInt("Coins", coins);
        Open(1);
        Tap("ShopButton");
        Tap("UseHint");
        Engine.Run(1);
        Assert.Equal(left, Coins);
        Assert.Equal(left.ToString(), Get<UILabel>("Coins").text);
        Assert.Equal(launched, Hints.IsActive);
        Assert.Equal(!launched, Go("NoCoins").activeSelf);
    }

    [Fact]
    public void A_hint_shows_the_step_of_the_current_location_and_points_at_the_needed_item()
    {
        Open(1);
        Tap("Screwdriver"); // finishes hint 1, never used
        // Hint1 is finished by the pick-up, so Hint2 leads the list.
        Assert.Equal("Hint2", Hints.Hints[0].name);
        Tap("ShopButton");
        Tap("UseHint");
        // 30 minus 10 for the hint.
        Assert.Equal(20, Coins);
        Assert.True(Shown("ToKitchenStep/Circle"));
        Tap("ShopButton");
        Engine.Run(1);
        Tap("UseHint"); // ignored while the hint runs
        Assert.Equal(20, Coins);

        Walk("RightButton");
        Walk("LeftButton");
        Walk("RightButton");
        // Once in the kitchen, the circle pointing there is hidden.
        Assert.False(Shown("ToKitchenStep/Circle"));
        Assert.True(Hints.InventoryPointer.IsActive); // the cupboard step needs the screwdriver
        Assert.Single(((Delegate)Field(Hints.InventoryPointer, "onRightItemSelected")).GetInvocationList()); // once, however often it shows
        // The spares are down, so the pointer sits on the main slot.
        Assert.Equal(Inventory.Instance.MainslotPosition(), Go("PointerCircle").transform.localPosition);
        // Selecting the screwdriver picked up earlier hides the pointer and shows the cupboard's
        // circle.
        Inventory.Instance.SelectItem(Get<InventorySlot>("Spare1"));
        Assert.False(Hints.InventoryPointer.IsActive);
        Assert.True(Shown("CupboardStep/Circle"));

        Tap("Cupboard");
        Assert.False(Hints.IsActive);
        // Opening the cupboard ends hint 2; Hint3 now leads.
        Assert.Equal("Hint3", Hints.Hints[0].name);
        Get<Hint>("Hint5").FinishHint(); // drops every hint before it
        Assert.Equal(new[] { "Hint6" }, Hints.Hints.Select(h => h.name));

        Tap("ShopButton");
        Engine.Run(1);
        Tap("UseHint"); // hint 6
        Walk("LeftButton");
        Give("ItemKey"); // the exit door step shows
        // The hint is turned off before the key is used, so the item change must not show the
        // pointer.
        Get<Hint>("Hint6").SetActiveHint(false);
        Inventory.Instance.UseAndDestroyItem();
        Assert.False(Hints.InventoryPointer.IsActive); // a deactivated hint ignores item changes
        Tap("ShopButton");
        Engine.Run(1);
        Tap("UseHint"); // every hint used: nothing launches, nothing is charged
        // Two hints charged: 30 − 10 − 10 leaves 10, and the last UseHint neither charges nor
        // launches.
        Assert.Equal((10, false), (Coins, Hints.IsActive));
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void Hint_effects_route_their_particles_and_point_at_what_comes_next()
    {
        Open(1);
        // The steps are switched on directly, without a hint.
        Get<HintStep>("HatchStep").SetActiveStep(true); // multiple: an ellipse and a digit
        Get<HintStep>("SequenceStep").SetActiveStep(true);
        Get<HintStep>("DialsStep").SetActiveStep(true);
        Engine.Run(0.5f);
        foreach (var effect in new[] { "HatchStep/Ellipse", "HatchStep/Digit" })
        {
            var particles = Go(effect + "/Particles");
            Assert.True(particles.GetComponent<ParticleSystem>().emission.enabled);
            Assert.NotEqual(Vector3.zero, particles.transform.localPosition);
        }
        // The sequence shows only the red circle, while the dials step shows a circle on each of
        // the three dials.
        Assert.True(Shown("CircleRed"));
        Assert.False(Shown("CircleBlue") || Shown("CircleGreen"));
        Assert.True(Shown("CircleDial1") && Shown("CircleDial2") && Shown("CircleDial3"));

        var screwdriver = Get<Item>("ItemScrewdriver");
        Inventory.Instance.PickUpItemWithOutPresenter(screwdriver);
        Tap("InventoryButton");
        Engine.Run(1);
        Hints.InventoryPointer.SetActive(true, screwdriver);
        // With the spares up, the pointer for the screwdriver goes to Spare1, which holds it.
        Assert.Equal(Go("Spare1").transform.localPosition, Go("PointerCircle").transform.localPosition);
        Assert.True(Shown("PointerCircle"));
        Tap("Hall"); // the spares go down, the circle to the main slot
        Assert.Equal(Go("MainSlot").transform.localPosition, Go("PointerCircle").transform.localPosition);
    }

    [Fact]
    public void Sequence_puzzle_and_state_slots_are_solved_by_taps()
    {
        Open(1);
        LocationsManager.Instance.GoToLocation(Get<Location>("Cellar")); // as the kitchen's hatch does
        Engine.Run(1);
        // Three taps bring Dial2 back to its state 0 sprite.
        for (int i = 0; i < 3; i++) Tap("Dial2");
        Assert.True(Get<UISprite>("Dial2State0").enabled); // wrapped round
        // Hint2 is finished so the next UseHint launches hint 3.
        Get<Hint>("Hint2").FinishHint();
        Tap("ShopButton");
        Tap("UseHint"); // hint 3: a circle on every dial not yet right
        Tap("Dial1");
        // One tap moves Dial1 to state 1; its circle goes and its tap gesture is turned off.
        Assert.Equal((false, true), (Get<UISprite>("Dial1State0").enabled, Get<UISprite>("Dial1State1").enabled));
        Assert.False(Shown("CircleDial1") || Get<TapGesture>("Dial1").enabled);
        Tap("Dial2");
        // Dial2's circle stays on after its tap.
        Assert.True(Shown("CircleDial2"));

        LocationsManager.Instance.GoToLocation(Get<Location>("Study"));
        Engine.Run(1);
        // The fuse is given first so the tap on the Lockbox opens it.
        Give("ItemFuse");
        Tap("Lockbox"); // opens: the buttons can be pressed
        Tap("Red");
        Tap("Green"); // wrong: starts over
        // The wrong press plays the slots sound.
        Assert.Contains("Sound: slots", Log);
        // Red, Blue, Green is the accepted order; success plays and the Key's collider is enabled.
        Tap("Red");
        Tap("Blue");
        Tap("Green");
        Assert.Contains("Sound: codeEnteringSuccess", Log);
        Assert.True(Get<Collider2D>("Key").enabled);
    }

    [Fact]
    public void Pause_drops_the_menu_and_save_and_exit_loads_the_main_menu_without_falling()
    {
        Open(1);
        var menu = Go("PauseMenu").transform;
        Tap("PauseButton");
        Engine.Run(1);
        // Open, the pause menu rests at y 250; a second tap sends it back to 800.
        Assert.Equal(250, menu.localPosition.y);
        Assert.True(Get<Collider2D>("MenuBackground").enabled);
        Assert.Contains("Sound: buttonPressed", Log);
        Tap("PauseButton");
        Engine.Run(1);
        Assert.Equal(800, menu.localPosition.y);

        Tap("PauseButton");
        Engine.Run(1);
        Tap("SaveExitButton");
        // The mode is saved as soon as the button is tapped, before the main menu loads.
        Assert.Equal("WithoutFalling", PlayerPrefs.GetString("MainMenuLoadingMode"));
        Engine.Run(7);
        Assert.NotNull(Scenes.Find("MainMenuBuilder"));
        Assert.Contains("WithoutFalling => WithoutFalling", Log);
    }

    [Theory]
    [InlineData(0, 2)]
    [InlineData(5, 5)]
    public void Exit_door_completes_the_level_and_the_lobby_opens_with_the_next_door(int before, int after)
    {
        // With 0 before, finishing scene 2 records 2, Door3 opens and Door4 stays shut; with 5
        // before, the record stays 5.
        PlayerPrefs.SetInt("LastCompletedLevel", before);
        Open(2);
        Give("ItemKey");
        Tap("ExitDoor");
        // The item actions (safe opening) play before the no-item ones (locked).
        Assert.InRange(Log.IndexOf("Sound: safeOpening"), 0, Log.IndexOf("Sound: locked")); // with item first
        Assert.Equal(after, (int)GameGlobalSettings.LastCompletedLevel);
        Assert.Equal("TunnelAtStart", PlayerPrefs.GetString("MainMenuLoadingMode"));

        Engine.Run(7);
        Assert.Equal(1f, Alpha("Lobby"));
        Assert.True(Get<UIButton>($"Door{after + 1}/Button").enabled);
        Assert.False(Get<UIButton>($"Door{after + 2}/Button").enabled);
    }

    [Fact]
    public void Parts_are_fitted_to_a_4_3_screen_and_then_to_the_banner()
    {
        // 1440 by 1080 is 4:3; against 1920 that is 0.75, so RightButton's 120 at 16:9 becomes 90.
        Screen.width = 1440; // 4:3 against 16:9: 0.75
        Open(1);
        Assert.Equal(new Vector2(97.5f, 130), Get<BoxCollider2D>("InventoryButton").size);
        Assert.Equal(-262.5f, Go("Spare1").transform.position.x);
        Assert.Equal(90f, Get<BoxCollider2D>("RightButton").size.x);
        Assert.Equal(150f, Get<BoxCollider2D>("Cupboard").size.x);
        Assert.Equal(75, Get<UIWidget>("PauseButton").width);
        Assert.Equal(new Vector3(-637.5f, -225, 0), Get<TweenPosition>("Hand").from); // the tutorial hand's path

        Engine.Frame(); // the banner shows
        // The banner's rescale multiplies on top of the 4:3 one, e.g. RightButton 90 × 1030/1080 ≈
        // 85.83.
        float banner = 1030 / 1080f;
        Assert.Equal(90 * banner, Get<BoxCollider2D>("RightButton").size.x, 3);
        Assert.Equal(150 * banner, Get<BoxCollider2D>("Cupboard").size.x, 3);
        // Widths are ints, so 75 × 0.9537 ≈ 71.5 is cut to 71.
        Assert.Equal((int)(banner * 75), Get<UIWidget>("PauseButton").width);
    }

    [Theory] // the ads switch
    [InlineData("True", 1)]
    [InlineData("False", 0)]
    public void Banner_rescales_the_parts_only_when_ads_are_allowed(string adsAllowed, int rescales)
    {
        PlayerPrefs.SetString("AdsAllowed", adsAllowed);
        Open(1);
        int calls = 0;
        // Subscribed after Open, so only rescales during the following second are counted.
        AdvertiesmentManager.Instance.onAdjusting += size => calls++;
        Engine.Run(1);
        Assert.Equal(rescales, calls);
        // Allowed: 120 × 1030/1080 ≈ 114.44; not allowed, the size stays 120.
        Assert.Equal(rescales == 1 ? 1030 / 1080f * 120 : 120, Get<BoxCollider2D>("RightButton").size.x, 3);
    }

    [Fact]
    public void Reward_timer_counts_down_90_seconds_then_reports_the_reward_ready()
    {
        Open(1);
        var reward = Get<RewardManager>("RewardTimer");
        int ready = 0;
        reward.onRewardReady += () => ready++;
        var label = Get<UILabel>("RewardTimer");
        // The label starts at 90; after 45 s it shows 45 with no reward.
        Assert.Equal("90", label.text);
        Engine.Run(45);
        Assert.Equal(("45", 0), (label.text, ready));
        // 46 more seconds, 91 in all, pass zero: the label stops at "0" and the reward is reported
        // once.
        Engine.Run(46);
        Assert.Equal(("0", 1), (label.text, ready));

        Tap("RewardButton");
        // The reward button asks for a rewarded video, which the stub only logs.
        Assert.Contains("Admob: showRewardedVideo", Log);
    }

    [Fact]
    public void Tutorial_hand_shows_after_a_pick_up_a_double_tap_hides_it_and_both_follow_the_banner()
    {
        Open(1);
        Engine.Frame(); // the banner shows
        float banner = 1030 / 1080f;
        // Widget widths are ints: 120 × 1030/1080 ≈ 114.4 gives 114; the listener's 200-wide
        // collider is scaled the same way.
        Assert.Equal((int)(banner * 120), Get<UIWidget>("Hand").width);
        Assert.Equal(200 * banner, Get<BoxCollider2D>("TutorialListener").size.x, 3);

        Tap("Screwdriver");
        Engine.Run(1);
        // A pick-up shows the tutorial hand; a single tap on the listener leaves it, a double tap
        // hides it.
        Assert.Equal(1f, Alpha("Hand"));
        Tap("TutorialListener");
        Engine.Run(1);
        Assert.Equal(1f, Alpha("Hand"));
        TouchScript.Touch.DoubleTap(Go("TutorialListener"));
        Engine.Run(1);
        Assert.Equal(0f, Alpha("Hand"));
    }

    [Fact]
    public void Interactable_area_runs_its_actions_and_with_its_item_the_item_actions_too()
    {
        Open(1);
        // Without the screwdriver only the area's own action plays.
        Tap("Rug");
        Assert.Contains("Sound: breakStuff", Log);
        Assert.DoesNotContain("Sound: screwing", Log);

        int used = 0;
        // Counts itemUsedEvent calls so the item action is seen to use the item once.
        Inventory.Instance.itemUsedEvent += item => used++;
        Give("ItemScrewdriver");
        ClearLog();
        Tap("Rug");
        // Both sounds play, the area's own first.
        Assert.InRange(Log.IndexOf("Sound: breakStuff"), 0, Log.IndexOf("Sound: screwing"));
        Assert.Equal(1, used);

        Engine.Frame(); // the banner shows
        // Rug's 300-wide collider follows the banner scale like the other parts.
        Assert.Equal(300 * 1030 / 1080f, Get<BoxCollider2D>("Rug").size.x, 3);
        // Loading the main menu turns the rug's collider off.
        LevelLoader.Instance.LoadMainMenu();
        Assert.False(Get<Collider2D>("Rug").enabled);
    }

    [Fact]
    public void Each_sound_effect_plays_only_while_sounds_are_on()
    {
        Open(1);
        var s = SoundsManager.Instance;
        // Every sound method, each expected to log one "Sound: " line when sounds are on.
        Action[] effects = { s.BirdSound, s.ButtonPressed, s.BreakBox, s.BreakStuff, s.BreakStuff2, s.CashboxOpening,
            s.CodeEnteringSuccess, s.CoinPurchasingSuccess, s.DigHole, s.Electricity, s.Explotion, s.Fire, s.Fitille, s.Flashlight,
            s.Flushing, s.HintActivated, s.Locked, s.MetalBreaking, s.Opening, s.PickupItem, s.PouringWater, s.SafeOpening,
            s.Screwing, s.SelectItem, s.Slots, s.Steaming, s.Walk, s.WalveWithWater, s.WoodenStuffOpening, s.PlayRandom1 };
        ClearLog();
        foreach (var play in effects) play();
        Assert.Equal(effects.Length, Count("Sound: "));

        // With sounds off, none of them logs anything.
        s.SoundsActive = false;
        ClearLog();
        foreach (var play in effects) play();
        Assert.Equal(0, Count("Sound: "));
    }
}
