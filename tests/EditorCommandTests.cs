// The editor's ContextMenu commands, run on the example's scenes.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EditorCommandTests : GameTest
{
    // A 720x360 rectangle with its lower left corner at (x, y): 2x1 with centre (x/360 + 1, y/360 + 0.5) once scaled.
    static PolygonCollider2D Polygon(GameObject go, float x, float y)
    {
        var poly = go.AddComponent<PolygonCollider2D>();
        poly.SetPath(0, new[] { new Vector2(x, y), new Vector2(x + 720, y), new Vector2(x + 720, y + 360), new Vector2(x, y + 360) });
        return poly;
    }

    // Resolution 8: the whole turn, so the points' mean is the centre.
    static void AssertOnEllipse(EllipseEffect effect, float cx, float cy)
    {
        // Checks that each of the 8 route points lies on an ellipse with semi-axes 1.1 and 0.55,
        // that is 1.1 times the rectangle's half-sides 1 and 0.5.
        Assert.Equal(8, effect.routePoints.Count);
        foreach (var p in effect.routePoints.Select(t => t.position))
            Assert.Equal(1f, (p.x - cx) * (p.x - cx) / 1.21f + (p.y - cy) * (p.y - cy) / 0.3025f, 3);
        AssertCentre(effect, cx, cy);
    }

    static void AssertCentre(EllipseEffect effect, float cx, float cy)
    {
        Assert.Equal(cx, effect.routePoints.Average(t => t.position.x), 3);
        Assert.Equal(cy, effect.routePoints.Average(t => t.position.y), 3);
    }

    // An L of 2 by 1, arm 0.2 thick, turned 30 degrees about its corner at (1, 1), scaled up by 360.
    static PolygonCollider2D TurnedL(GameObject go)
    {
        var poly = go.AddComponent<PolygonCollider2D>();
        // The L is given in its own units; each point is turned by 30 degrees about the origin,
        // moved by (1, 1), then multiplied by 360.
        float c = Mathf.Cos(Mathf.PI / 6), s = Mathf.Sin(Mathf.PI / 6);
        poly.SetPath(0, new[] { (0f, 0f), (2f, 0f), (2f, 0.2f), (0.2f, 0.2f), (0.2f, 1f), (0f, 1f) }
            .Select(p => new Vector2(1 + p.Item1 * c - p.Item2 * s, 1 + p.Item1 * s + p.Item2 * c) * 360).ToArray());
        return poly;
    }

    // Clears one of a builder's references; its GatherComponents must find the part again.
    static void AssertGathers<T>(T builder, System.Action<T> gather, string field, object part)
    {
        // The private field is cleared by name, so the gather call has to fill it itself.
        Engine.SetField(builder, field, null);
        gather(builder);
        Assert.Same(part, Field(builder, field));
    }

    [Fact]
    public void HintsGenerator_builds_steps_and_fits_ellipses()
    {
        Open(1);
        // Every InteractableObject in scene 1 gets the rectangle from (-360, -180), which once
        // scaled spans -1..1 by -0.5..0.5 and is centred on (0, 0).
        foreach (var io in Scenes.All().Select(g => g.GetComponent<InteractableObject>()).Where(io => io != null))
            Polygon(io.gameObject, -360, -180);
        var gen = new GameObject("HintsGenerator").AddComponent<HintsGenerator>();
        gen.resolution = 8;
        // Each generated step is expected to be built from this prefab, a HintStep with an
        // EllipseEffect child.
        gen.stepPrefab = new GameObject("StepPrefab");
        gen.stepPrefab.AddComponent<HintStep>();
        new GameObject("Ellipse").AddComponent<EllipseEffect>().transform.SetParent(gen.stepPrefab.transform, false);
        gen.backButton = new GameObject("Back").AddComponent<HintStep>();
        gen.leftButton = new GameObject("Left").AddComponent<HintStep>();
        gen.rightButton = new GameObject("Right").AddComponent<HintStep>();
        // Extra starts at (360, 0), so once scaled it spans 1..3 by 0..1 with centre (2, 0.5);
        // Bent is the turned L.
        gen.additionalColliders = new List<Collider2D> { Polygon(new GameObject("Extra"), 360, 0), TurnedL(new GameObject("Bent")) };

        gen.GenerateSteps();
        var hall = gen.transform.Find("Hall");
        // The Hall group holds 5 steps; the generator has 4 children, as many as the 4 locations
        // LocationsManager gathers in this level.
        Assert.Equal(5, hall.childCount);
        Assert.Equal(4, gen.transform.childCount);
        Assert.Same(Get<Location>("Hall"), hall.GetChild(0).GetComponent<HintStep>().Location);
        var door = hall.Find("ExitDoor").GetComponent<HintStep>();
        // The ExitDoor step records the key as its needed item in the field spelled requaredItem.
        Assert.Same(Get<Item>("ItemKey"), door.requaredItem);
        // The door's rectangle is the one centred on the origin, so its ellipse is too.
        AssertOnEllipse(door.GetComponentInChildren<EllipseEffect>(), 0, 0);

        gen.GenerateAdditionalEllipses();
        // Last takes the newest root named Extra.
        AssertOnEllipse(Engine.Roots().Last(r => r.name == "Extra").GetComponentInChildren<EllipseEffect>(), 2, 0.5f);
        // fitted turned back: centred on the middle of the L's own box, (1, 0.5) turned 30 degrees
        AssertCentre(Engine.Roots().Last(r => r.name == "Bent").GetComponentInChildren<EllipseEffect>(), 1 + 0.8660f - 0.25f, 1 + 0.5f + 0.4330f);

        var point = Get<EllipseEffect>("ScrewdriverStep/Ellipse").routePoints[1];
        // One route point is dragged far off the ellipse; FitEllipses is expected to put it at
        // (630, -350).
        point.localPosition = new Vector3(1000, -500, 0);
        gen.FitEllipses();
        Assert.Equal(new Vector3(630, -350, 0), point.localPosition);
    }

    [Fact]
    public void Gathering_commands_collect_the_level_parts()
    {
        Open(1);
        // The scene builder has to find the Inventory singleton again.
        AssertGathers(Get<SceneBuilder>("SceneBuilder"), b => b.GatherComponents(), "inventory", Inventory.Instance);

        var hm = Get<HintsManager>("HintsManager");
        // A collider is added to DefaultStep so Remove2Dcolliders has something to delete; the
        // check passes true so inactive children count too.
        Go("DefaultStep").AddComponent<BoxCollider2D>();
        hm.GatherAll();
        hm.ReverseHintList();
        hm.Remove2Dcolliders();
        // After reversing, Hint6 is first; 11 steps are gathered with DefaultStep last.
        Assert.Equal("Hint6", hm.Hints[0].name);
        Assert.Equal(11, hm.AllSteps.Count);
        Assert.Equal("DefaultStep", hm.AllSteps.Last().name);
        Assert.Empty(hm.GetComponentsInChildren<Collider2D>(true));

        var lm = LocationsManager.Instance;
        lm.GatherLocationsInChildrens();
        lm.GatherInteractableObjects();
        Assert.Equal(4, lm.Locations.Count);
        Assert.Equal(8, lm.InteractableObjects.Count);
        // Giving the Chest the ExitDoor's id makes two objects share one id; FindSame is expected
        // to name the Chest in the log.
        Engine.SetField(Get<InteractableObject>("Chest"), "id", "Hall/ExitDoor");
        ClearLog();
        lm.FindSame();
        Assert.Contains("Chest", Log);

        var tutorial = Get<Tutorial>("Tutorial");
        // With hands cleared, SetHands must gather the one Hand in the scene.
        tutorial.hands = null;
        tutorial.SetHands();
        Assert.Equal(new[] { Get<Hand>("Hand") }, tutorial.hands);

        var sounds = SoundsManager.Instance;
        // One clip named Thunder is put into the private list, so the generator makes one child of
        // that name with an AudioSource holding it.
        Engine.SetField(sounds, "clipsToCreate", new[] { new AudioClip { name = "Thunder" } });
        sounds.GenerateAudioGameobjects();
        Assert.Equal("Thunder", sounds.transform.Find("Thunder").GetComponent<AudioSource>().clip.name);
        // OnOffSound flips the stored 0 to 1.
        PlayerPrefs.SetInt("SoundsActive", 0);
        sounds.OnOffSound();
        Assert.Equal(1, PlayerPrefs.GetInt("SoundsActive"));
    }

    [Fact]
    public void Housekeeping_commands_anchor_reset_and_start_effects()
    {
        Open(1);
        var uiRoot = Go("UI Root").transform;
        Get<Location>("Study").AnchorWidget();
        // Anchoring the Study also sets the Chest's widget anchor to the UI root.
        Assert.Same(uiRoot, Get<UIWidget>("Study").anchorTarget);
        Assert.Same(uiRoot, Get<UIWidget>("Chest").anchorTarget);
        var chest = Get<InteractableObject>("Chest");
        chest.ResetID();
        // The reset ID differs from the "Cellar/Chest" form.
        Assert.NotEqual("Cellar/Chest", chest.ID);

        Get<Shop>("Shop").ZeroCoins();
        // ZeroCoins shows "0" on the coin label.
        Assert.Equal("0", Get<UILabel>("Coins").text);

        var circle = Get<CircleEffect>("ToKitchenStep/Circle");
        circle.SetActiveTrue();
        // SetActiveTrue enables the rotator and starts the particles.
        Assert.True(circle.rotator.enabled && circle.particles.isPlaying);
        var hatch = Get<MultipleHintsEffect>("HatchStep");
        hatch.EnableEffects();
        // Half a second lets the digit's particles leave the origin before the check.
        Engine.Run(0.5f);
        var digit = Get<ParticleSystem>("HatchStep/Digit/Particles");
        Assert.True(digit.emission.enabled && digit.transform.localPosition != Vector3.zero);
        hatch.DisableEffects();
        Assert.False(Get<ParticleSystem>("HatchStep/Ellipse/Particles").emission.enabled);
    }

    [Fact]
    public void Menu_commands_gather_and_reset_modes_purchases_and_levels()
    {
        Open(0);
        var builder = Get<MainMenuBuilder>("MainMenuBuilder");
        // Same check for the main menu builder's purchaser reference.
        AssertGathers(builder, b => b.GatherComponents(), "purchaser", Get<Purchaser>("Purchaser"));

        // Each setter writes MainMenuLoadingMode, so each value is checked before the next call
        // overwrites it.
        builder.SetTunnelAtStart();
        Assert.Equal("TunnelAtStart", PlayerPrefs.GetString("MainMenuLoadingMode"));
        builder.SetWithoutFalling();
        Assert.Equal("WithoutFalling", PlayerPrefs.GetString("MainMenuLoadingMode"));
        builder.SetWithFalling();
        Assert.Equal("WithFalling", PlayerPrefs.GetString("MainMenuLoadingMode"));
        builder.ResetMainMenuLoadingMode();
        // FirstLaunch is set first so ResetFirstLaunch has a key to delete; afterwards neither key
        // exists.
        PlayerPrefs.SetString("FirstLaunch", "no");
        builder.ResetFirstLaunch();
        Assert.False(PlayerPrefs.HasKey("MainMenuLoadingMode") || PlayerPrefs.HasKey("FirstLaunch"));

        // ClearPurchases puts AdsAllowed back to "True" and logs that the transaction log was
        // cleared.
        PlayerPrefs.SetString("AdsAllowed", "False");
        Get<Purchaser>("Purchaser").ClearPurchases();
        Assert.Equal("True", PlayerPrefs.GetString("AdsAllowed"));
        Assert.Contains("transaction log cleared", Log);
        PlayerPrefs.SetInt("LastCompletedLevel", 4);
        // The recorder is added at run time and initialized by hand before its reset command is
        // run.
        var recorder = Go("Systems").AddComponent<LevelRecorder>();
        recorder.Initialize();
        recorder.SetLastCompletedLevelToZero();
        Assert.Equal(0, PlayerPrefs.GetInt("LastCompletedLevel"));
    }
}
