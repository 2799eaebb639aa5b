// The main menu (scene 0) as the example lays it out, played with taps and keys.
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// Drives scene 0 through the GameTest harness: each test seeds PlayerPrefs, calls Open(0), then
/// taps buttons, presses keys or advances the engine clock with Engine.Run and Engine.Frame before
/// checking the Log text, object activity, widget alpha and stored prefs. Open starts the scene
/// from whatever PlayerPrefs holds, so any pref must be written before Open. Timed effects such as
/// fades, the loading bar and the store's start only become visible after the engine has been
/// advanced far enough.
/// </summary>
public class MainMenuTests : GameTest
{
    [Theory]
    [InlineData(null, false, false)]
    [InlineData("WithoutFalling", true, false)]
    [InlineData("TunnelAtStart", true, true)]
    public void Menu_starts_in_its_loading_mode_then_sets_it_back_to_WithFalling(string mode, bool musicAtOnce, bool tunnel)
    {
        // A null mode leaves the key unset, so the first case shows what the menu does with no
        // stored mode: no music at once and the start menu shown.
        if (mode != null) PlayerPrefs.SetString("MainMenuLoadingMode", mode);
        Open(0);

        // Each listed component must log its initialization, so a missing line shows the start-up
        // stopped before that component.
        foreach (var part in new[] { "RatioFixer", "Purchaser", "AdvertiesmentManager", "LevelLoader", "Lobby", "SoundsManager", "Sounds button" })
            Assert.Contains(part + " has been initialized", Log);
        Assert.DoesNotContain("Error", Log);
        // Whatever mode the menu started in, it writes WithFalling back, so the next opening uses
        // that mode.
        Assert.Equal("WithFalling", PlayerPrefs.GetString("MainMenuLoadingMode"));
        // Before any time passes, the background music has been logged only in the WithoutFalling
        // and TunnelAtStart cases.
        Assert.Equal(musicAtOnce, Log.Contains("Sound: backGound"));
        // With TunnelAtStart the start menu is inactive from the first frame.
        Assert.Equal(!tunnel, Go("StartMenu").activeSelf);

        Engine.Run(3);
        // After three seconds only the tunnel mode has the lobby at full alpha; the other modes
        // leave it at 0.
        Assert.Equal(tunnel ? 1 : 0, Alpha("Lobby"));
        Assert.Contains("Sound: backGound", Log);
        // FallingPart must sit at y 1080 when music starts at once and at 270 otherwise, compared
        // exactly, so three seconds must be enough for it to come to rest.
        Assert.Equal(musicAtOnce ? 1080 : 270, Go("FallingPart").transform.localPosition.y);
        Assert.Equal(musicAtOnce ? 1 : 0, Alpha("Logo"));
    }

    [Fact]
    public void Play_opens_the_lobby_with_doors_unlocked_up_to_the_next_level_and_Back_returns()
    {
        PlayerPrefs.SetInt("LastCompletedLevel", 2);
        Open(0);
        // With LastCompletedLevel at 2, door 3 is open and door 4 locked, so the lobby unlocks
        // doors up to one past the last completed level.
        Tap("Play");
        Engine.Run(1);
        // One second of engine time is enough for the lobby fade to reach full alpha.
        Assert.Equal(1f, Alpha("Lobby"));
        Assert.False(Go("StartMenu").activeSelf);
        Assert.True(Get<UIButton>("Door3/Button").enabled);
        Assert.False(Get<UISprite>("Door3/Lock").enabled);
        Assert.False(Get<UIButton>("Door4/Button").enabled);
        Assert.True(Get<UISprite>("Door4/Lock").enabled);

        Tap("Back");
        Engine.Run(1);
        Assert.Equal(1f, Alpha("StartMenu"));
        Assert.False(Go("Lobby").activeSelf);
    }

    [Fact]
    public void An_unlocked_door_loads_its_level_after_the_fade_and_the_bar()
    {
        Open(0);
        Tap("Play");
        Engine.Run(1);
        // With no completed level only door 1 is open, so tapping door 2 must not start the level
        // loader.
        Tap("Door2/Button"); // locked
        Engine.Run(1);
        Assert.False(Go("LevelLoader").activeSelf);

        Tap("Door1/Button");
        Engine.Run(2.5f); // 1 s fade, then the bar fills over 3 s
        // At 2.5 s the 1 s fade is over and 1.5 of the bar's 3 s have passed, so the bar sits near
        // 0.5; the range leaves room for frame timing.
        Assert.InRange(Get<UISlider>("LoadingBar").value, 0.4f, 0.6f);
        // The banner is removed only after the bar has filled, not while loading is still under
        // way.
        Assert.DoesNotContain("removeBanner", Log);
        Engine.Run(2.5f);
        Assert.Contains("Admob: removeBanner", Log);
        // After the load, the locations manager holds door 1's level number.
        Assert.Equal(1u, LocationsManager.Instance.LevelNumber);
    }

    [Fact]
    public void Sound_button_switches_sounds_music_and_its_sprite()
    {
        Open(0);
        var sprite = Get<UISprite>("Sound");
        // Turning sound off stores 0, swaps the sprite to sound_off and mutes the background
        // track, and no button sound is logged.
        Tap("Sound");
        Assert.Equal((0, "sound_off", true), (PlayerPrefs.GetInt("SoundsActive"), sprite.spriteName, SoundsManager.Instance.backGound.mute));
        Assert.DoesNotContain("Sound: buttonPressed", Log);

        // Turning it back on plays the button sound, so only this second tap logs it.
        Tap("Sound");
        Assert.Equal((1, "sound_on", false), (PlayerPrefs.GetInt("SoundsActive"), sprite.spriteName, SoundsManager.Instance.backGound.mute));
        Assert.Contains("Sound: buttonPressed", Log);
    }

    [Theory]
    [InlineData(false, "True")]
    [InlineData(true, "False")]
    public void Remove_ads_asks_the_store(bool approve, string adsAllowed)
    {
        Open(0);
        Engine.Frame(); // the store starts
        // The stub's purchase outcome is set after the store has started and before the tap that
        // makes the request.
        UnityPurchasing.approvePurchases = approve;
        Tap("RemoveAds");
        Engine.Frame();
        // A refused purchase logs a failure for the remove-ads product and AdsAllowed stays True;
        // an approved one sets it to False.
        Assert.Equal(!approve, Log.Contains("OnPurchaseFailed: FAIL. Product: 'dare_to_escape.remove_ads'"));
        Assert.Equal(adsAllowed, PlayerPrefs.GetString("AdsAllowed"));
    }

    [Fact]
    public void AdsAllowed_follows_the_remove_ads_receipt_once_the_store_starts()
    {
        PlayerPrefs.SetString("AdsAllowed", "False");
        Open(0);
        // One frame lets the store start, and its result then replaces the stored False, so the
        // pref follows the store rather than the earlier value.
        Engine.Frame();
        Assert.Equal("True", PlayerPrefs.GetString("AdsAllowed")); // the store holds no receipt
    }

    [Fact]
    public void Links_open_their_addresses()
    {
        Open(0);
        // Each tap logs an OpenURL call; the first check ends at the id parameter, so the value
        // after it is not pinned.
        Tap("MoreGames");
        Tap("Facebook");
        Tap("Rate");
        Assert.Contains("OpenURL: https://play.google.com/store/apps/dev?id=", Log);
        Assert.Contains("OpenURL: https://www.facebook.com/examplestudio/", Log);
        Assert.Contains("OpenURL: market://details?id=com.example.escape_game", Log);
    }

    [Fact]
    public void Escape_and_Backspace_toggle_the_exit_menu_Cancel_hides_it_Exit_quits()
    {
        Open(0);
        var exitMenu = Go("ExitMenu");
        // Escape shows the exit menu and Backspace hides it again, so both keys flip the same
        // state.
        Key(KeyCode.Escape);
        Assert.True(exitMenu.activeSelf);
        Key(KeyCode.Backspace);
        Assert.False(exitMenu.activeSelf);
        // Backspace shows the menu again, so that Cancel has something to hide.
        Key(KeyCode.Backspace);
        Tap("Cancel");
        Assert.False(exitMenu.activeSelf);

        Key(KeyCode.Escape);
        // Exit does not stop the test run; the harness records the request in Engine.quitRequested
        // instead.
        Tap("Exit");
        Assert.True(Engine.quitRequested);
    }
}
