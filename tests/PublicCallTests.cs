// The game's public calls, made the way the game or a scene makes them.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// Calls the game's public types directly rather than through scene input: GameState serialization,
/// the PlayerPrefs-backed GameGlobalSettings, LevelRecorder, Item sizing and Inventory state. Tests
/// that need scene objects call Open(1) first and fetch them with Get, while the others build their
/// own GameObjects. GameState is checked in two ways: as a round trip, where the bytes from
/// StateData are parsed back by the byte-array constructor, and against a fixed byte sequence. A
/// change to either the writer or the reader therefore fails one of the two.
/// </summary>
public class PublicCallTests : GameTest
{
    [Fact]
    public void GameState_round_trips_name_default_object_states_and_items()
    {
        var states = new Dictionary<string, byte[]> { ["Hall/Door"] = new byte[] { 1, 0, 0, 0, 128, 63 }, ["Box"] = new byte[] { 0 } };
        // The inner state has a null name and scene id 4 and is rebuilt from its StateData, so the
        // copy must keep every field, with the null name read back as the default.
        var copy = new GameState(new GameState(null, states, new uint[] { 3, 70000 }, 4).StateData);

        Assert.Equal(4u, copy.SceneId);
        Assert.Equal("NoNameState", copy.StateName);
        Assert.Equal(states, copy.IoStates);
        Assert.Equal(new uint[] { 3, 70000 }, copy.Items);
        // A state without items must survive a second round trip byte for byte and parse back to
        // an empty item array.
        var noItems = new GameState("x", states, new uint[0]).StateData;
        Assert.Equal(noItems, new GameState(noItems).StateData);
        Assert.Empty(new GameState(noItems).Items);
        Assert.Throws<NullReferenceException>(() => new GameState("x", new Dictionary<string, byte[]>(), new uint[0]));
        states["Box"] = new byte[256]; // one byte holds its length no more
        Assert.Throws<ArgumentException>(() => new GameState("x", states, new uint[0]));
    }

    [Fact]
    public void GameState_writes_its_exact_byte_layout()
    {
        var state = new GameState("ab", new Dictionary<string, byte[]> { ["k"] = new byte[] { 9, 8 } }, new uint[] { 5, 258 }, 2);

        // Pins the serialized bytes for name "ab", one state under "k" and items 5 and 258 in
        // scene 2, so any change to field order, field widths or string encoding breaks this
        // array.
        Assert.Equal(new byte[] { 2, 0, 0, 0, 4, 0, 0, 0, 97, 0, 98, 0, 1, 2, 107, 0, 2, 9, 8, 2, 5, 0, 0, 0, 2, 1, 0, 0 },
            state.StateData);
    }

    [Fact]
    public void GameGlobalSettings_seeds_coins_raises_changes_and_lists_the_store()
    {
        // Starts at -1 so that a handler that never runs cannot pass the check.
        int told = -1;
        GameGlobalSettings.coinsCountChanges += v => told = v;

        // A fresh profile is seeded with 30 coins, and the same value is stored under the Coins
        // pref.
        Assert.Equal(30, Coins);
        Assert.Equal(30, PlayerPrefs.GetInt("Coins"));
        // Setting the value raises coinsCountChanges with the new amount.
        GameGlobalSettings.CoinsCurrentValue = 12;
        Assert.Equal(12, told);
        Assert.Equal(new[] { 20, 60, 150, 400, 900, 2000 }, GameGlobalSettings.CoinsPacks);
        Assert.Equal("dare_to_escape.coins2000", GameGlobalSettings.CoinsPacksIDs[5]);
        var products = GameGlobalSettings.Products;
        // Seven products are listed; the remove-ads product is non-consumable and the 20-coin pack
        // is consumable.
        Assert.Equal(7, products.Count);
        Assert.Equal(ProductType.NonConsumable, products["dare_to_escape.remove_ads"]);
        Assert.Equal(ProductType.Consumable, products["dare_to_escape.coins20"]);
        // On a fresh profile LastCompletedLevel reads 0, and the key is present in PlayerPrefs
        // afterwards.
        Assert.Equal(0u, GameGlobalSettings.LastCompletedLevel);
        Assert.True(PlayerPrefs.HasKey("LastCompletedLevel"));
        Assert.True(GameGlobalSettings.IsLoggerEnabled);
        GameGlobalSettings.IsLoggerEnabled = false;
        Assert.False(GameGlobalSettings.IsLoggerEnabled);
        // The third pack's amount and id can be set and read back as written.
        GameGlobalSettings.CoinsPack3 = 150;
        GameGlobalSettings.CoinsPack3ID = "dare_to_escape.coins150";
        Assert.Equal(150u, GameGlobalSettings.CoinsPack3);
        Assert.Equal("dare_to_escape.coins150", GameGlobalSettings.CoinsPack3ID);
    }

    [Fact]
    public void LevelRecorder_keeps_the_highest_completed_level()
    {
        PlayerPrefs.SetInt("LastCompletedLevel", 2);
        var recorder = new GameObject("LevelRecorder").AddComponent<LevelRecorder>();
        recorder.Initialize();

        // A level below the stored 2 is ignored, while a higher one replaces it in both the
        // property and PlayerPrefs.
        recorder.SetNewComletedLevel(1);
        Assert.Equal(2, recorder.LastCompletedLevel);
        recorder.SetNewComletedLevel(5);
        Assert.Equal(5, PlayerPrefs.GetInt("LastCompletedLevel"));
        // Initialize registers the component as the shared instance.
        Assert.Same(recorder, LevelRecorder.Instance);
    }

    [Fact]
    public void Item_fits_its_image_into_the_frames_and_runs_its_size_commands()
    {
        Open(1);
        var screwdriver = Get<Item>("ItemScrewdriver"); // 300x80: wider than the frames
        var fuse = Get<Item>("ItemFuse");               // 100x160: taller
        // Images are fitted keeping their aspect ratio and then truncated: the wide screwdriver is
        // bounded by frame width, 145 * 80 / 300 = 38.67 giving 38, and the tall fuse by frame
        // height, 145 * 100 / 160 = 90.6 giving 90.
        Assert.Equal(new Vector2(145, 38), screwdriver.mainSlotSize);
        Assert.Equal(new Vector2(122, 32), screwdriver.spareSlotSize);
        Assert.Equal(new Vector2(725, 193), screwdriver.presenterSize);
        Assert.Equal(new Vector2(90, 145), fuse.mainSlotSize);

        var key = Get<Item>("ItemKey"); // 200x100
        // Refitting the 200x100 key gives a 666x333 presenter; SetSizeToInoutLabels copies that
        // size onto the sprite, sets depth 22, enables it and clears autoResize.
        key.SetSizeIntoNewFrame();
        key.SetSizeToInoutLabels();
        Assert.Equal(new Vector2(666, 333), key.presenterSize);
        Assert.Equal((666, 333, 22, true), (key.sprite.width, key.sprite.height, key.sprite.depth, key.sprite.enabled));
        Assert.False(key.autoResize);
        // SetWidgestValuesToItem reads the size back from the sprite, restoring the zeroed
        // presenterSize, and disables the sprite.
        key.presenterSize = Vector2.zero;
        key.SetWidgestValuesToItem();
        Assert.Equal(new Vector2(666, 333), key.presenterSize);
        Assert.False(key.sprite.enabled);
    }

    [Fact]
    public void Inventory_loads_sets_reports_and_resets_its_events()
    {
        Open(1);
        var inv = Inventory.Instance;
        Item screwdriver = Get<Item>("ItemScrewdriver"), fuse = Get<Item>("ItemFuse"), key = Get<Item>("ItemKey");

        // LoadState places the items in slot order, and GetItemsInside reports their ids, here 1
        // and 2.
        inv.LoadState(new[] { screwdriver, fuse });
        Assert.Equal(new uint[] { 1, 2 }, inv.GetItemsInside());
        Assert.True(inv.Contains(fuse));
        Assert.False(inv.Contains(key));
        // The fuse, second in the loaded list, reports the Spare2 position.
        Assert.Equal(Go("Spare2").transform.localPosition, inv.ItemSlotPosition(fuse));
        // SetItems writes from the first slot, so the key replaces the screwdriver and the fuse
        // stays.
        inv.SetItems(new[] { key });
        Assert.Equal(new uint[] { 3, 2 }, inv.GetItemsInside());

        int changes = 0;
        inv.itemChangesEvent += i => changes++;
        // ResetEvents removes the handler added above, so selecting the key's slot raises no
        // change event while still selecting the key.
        inv.ResetEvents();
        inv.SelectItem(inv.Slots[1]);
        Assert.Equal(0, changes);
        Assert.Same(key, inv.SelectedItem);
    }

    [Fact]
    public void Tests_component_logs_its_results()
    {
        // The component is driven directly, and its methods only log, so the checks read the log
        // text.
        var scratch = new GameObject("Tests").AddComponent<Tests>();
        scratch.Test1();
        scratch.Test2();
        scratch.Test3();

        Assert.Contains("011000022125126127128129", Log);
        Assert.Contains("Test2: 235", Log);
        Assert.Contains("Test2: 5", Log);
        Assert.Contains("Not equals!", Log);
        // StringToBytes writes two bytes per character, low byte first: "ab" gives 97, 0, 98, 0.
        Assert.Equal(new byte[] { 97, 0, 98, 0 }, scratch.StringToBytes("ab"));
    }
}
