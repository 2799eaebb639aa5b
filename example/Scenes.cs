// The game's scenes laid out in code, as Unity would load them: scene 0 is the main menu, 1-12 the levels.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Builds either the main menu or a level as live objects. It wires components by writing their
/// fields through Engine.SetField and by adding event listeners, and it offers lookup and a text
/// dump of the live hierarchy for the command loop.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Shared pieces that Systems replaces at the start of each scene build. Sprite and Art read
    /// atlas, so Systems must run before the first Sprite call, as both builders do.
    /// </summary>
    static UIAtlas atlas;
    static Purchaser purchaser;
    static AdvertiesmentManager ads;
    static CoroutineExecuter executer;
    static RatioFixer ratioFixer;
    static SoundsManager sounds;

    // Hand this to Engine.sceneLoader.
    public static void Load(int index)
    {
        // Zero or a negative index builds the main menu; any positive index builds the level.
        // Level uses n only for levelNumber, so every level index gets the same layout.
        if (index <= 0) MainMenu();
        else Level(index);
    }

    #region Main menu

    /// <summary>
    /// Every reference is handed to the MainMenuBuilder in one Set call at the end, so each object
    /// named in that call has to be built before it.
    /// </summary>
    public static void MainMenu()
    {
        var root = Obj("MainMenuBuilder");
        var builder = root.AddComponent<MainMenuBuilder>();
        Systems(root);
        var ui = Panel("UI Root", root);

        var start = Panel("StartMenu", ui);
        Fade(start, 0, 1);
        Fade(start, 1, 0);
        var play = Button("Play", start, 0, 0);
        var removeAds = Button("RemoveAds", start, 0, -150);
        var moreGames = Button("MoreGames", start, -300, -300);
        var facebook = Button("Facebook", start, -100, -300);
        var rate = Button("Rate", start, 100, -300);
        var sound = Button("Sound", start, 300, -300, "sound_on");
        // Registers sound_off in the atlas, which no sprite uses at build time, so the name passed
        // as soundOffSpriteName exists there.
        Art("sound_off", 160, 80);
        var soundButton = Add<SoundButton>(sound, ("thisSprite", sound.GetComponent<UISprite>()), ("soundOnAtlas", atlas),
            ("soundOnSpriteName", "sound_on"), ("soundOffAtlas", atlas), ("soundOffSpriteName", "sound_off"),
            ("thisButton", sound.GetComponent<UIButton>()));

        // Built inactive, so Find still returns its buttons, but tap reports them as not on screen
        // until the menu is activated.
        var exit = Panel("ExitMenu", ui, 0, 0, false);
        var cancel = Button("Cancel", exit, -150, 0);
        var quit = Button("Exit", exit, 150, 0);

        // Active under the start menu but see-through (Lobby.Initialize looks for the door buttons among active objects).
        var lobbyGo = Panel("Lobby", ui);
        // The panel alpha multiplies down in Dump, so every door shows as "(seen 0)" while the
        // lobby stays at 0.
        lobbyGo.GetComponent<UIPanel>().alpha = 0;
        Fade(lobbyGo, 0, 1);
        Fade(lobbyGo, 1, 0);
        var lobby = lobbyGo.AddComponent<Lobby>();
        var back = Button("Back", lobbyGo, -850, 450);
        // The back button keeps its sprite and UIButton, but with its collider off no point query
        // can hit it until something enables it.
        back.GetComponent<Collider2D>().enabled = false;
        var doors = new List<GameObject>();
        for (int i = 1; i <= 12; i++)
        {
            // Doors sit in two rows of six, 300 apart. Door 1 is at (-750,200) and door 6 at
            // (750,200), while door 7 wraps to (-750,-200) because (7-1)%6 is 0.
            var door = Obj("Door" + i, lobbyGo, -750 + 300 * ((i - 1) % 6), (i <= 6) ? 200 : -200);
            // Binds the lobby's LoadCamera1 to LoadCamera12 by name. CreateDelegate throws if
            // Lobby has no such method matching the Callback signature.
            var load = (EventDelegate.Callback)Delegate.CreateDelegate(typeof(EventDelegate.Callback), lobby, "LoadCamera" + i);
            // The UIButton is disabled but the collider stays on, and Dump reports this as
            // button=off.
            Button("Button", door, 0, 0, "door", load).GetComponent<UIButton>().enabled = false;   // locked
            Sprite(Obj("Lock", door, 0, 60), "lock", 60, 60);
            doors.Add(door);
        }
        Set(lobby, ("backButton", back), ("doorsList", doors));

        var loader = Loader(ui);

        // The logo panel gets one alpha tween from 1 to 0 over 1.5 seconds after a 1-second delay,
        // kept as logoTweenAlpha.
        var logo = Panel("Logo", ui, 0, 0);
        Sprite(Obj("LogoImage", logo), "logo", 600, 300);
        var logoFade = Fade(logo, 1, 0, 1.5f, 1f);
        // Both 540-high halves start one screen away, at y 1080 and y -1080. Their tweens end at
        // 270 and -270, so the halves then span 0 to 540 and -540 to 0 and meet at the centre
        // line.
        var falling = Obj("FallingPart", ui, 0, 1080);
        Sprite(falling, "falling_part", 1920, 540);
        var fallingTween = Slide(falling, new Vector3(0, 1080), new Vector3(0, 270), 1f);
        var raising = Obj("RaisingPart", ui, 0, -1080);
        Sprite(raising, "raising_part", 1920, 540);
        var raisingTween = Slide(raising, new Vector3(0, -1080), new Vector3(0, -270), 1f);

        var banner = Panel("Banner", ui, 0, 0, false);
        var goToGame = Button("GoToGame", banner, 0, 100);
        var close = Button("Close", banner, 0, -100);

        // The names are plain strings given to Engine.SetField, so each has to match a field of
        // MainMenuBuilder exactly, spelling included.
        Set(builder, ("advertiesmentManager", ads), ("levelLoader", loader), ("lobby", lobby), ("purchaser", purchaser),
            ("soundsManager", sounds), ("coroutineExecuter", executer), ("ratioFixer", ratioFixer),
            ("startMenu", start), ("playButton", Btn(play)), ("removeAdsButton", Btn(removeAds)),
            ("moreGamesButton", Btn(moreGames)), ("faceBookButton", Btn(facebook)), ("exitMenu", exit),
            ("cancelButton", Btn(cancel)), ("exitButton", Btn(quit)), ("rateButton", Btn(rate)), ("soundButton", soundButton),
            ("raisingPartTween", raisingTween), ("fallingPartTween", fallingTween), ("logoWidget", logo.GetComponent<UIPanel>()),
            ("logoTweenAlpha", logoFade), ("goToGameButton", Btn(goToGame)), ("closeButton", Btn(close)), ("bannerRoot", banner));
    }

    #endregion

    #region Level

    /// <summary>
    /// Builds the single level layout with four locations, three items, a HUD, hints and a
    /// tutorial. The event wiring near the end chains the puzzles into one solution path.
    /// </summary>
    public static void Level(int n)
    {
        var root = Obj("SceneBuilder");
        var builder = root.AddComponent<SceneBuilder>();
        Systems(root);
        var ui = Panel("UI Root", root);

        // Items first: the presenter gathers them from the object named "Items".
        var items = Obj("Items", ui);
        // Items get ids 1 to 3 in instanceID. MakeItem takes the sprite name from the object name
        // minus its "Item" prefix, so ItemScrewdriver uses "screwdriver".
        var screwdriver = MakeItem("ItemScrewdriver", items, 1, 300, 80);
        var fuse = MakeItem("ItemFuse", items, 2, 100, 160);
        var key = MakeItem("ItemKey", items, 3, 200, 100);

        // Locations: Hall (start) <-left/right-> Study and Kitchen; the kitchen's hatch leads down to the Cellar (back).
        var lmGo = Obj("LocationsManager", ui);
        lmGo.tag = "LocationsManager";
        var lm = lmGo.AddComponent<LocationsManager>();
        var hall = Place("Hall", lmGo);
        var study = Place("Study", lmGo);
        var kitchen = Place("Kitchen", lmGo);
        var cellar = Place("Cellar", lmGo);
        // Links are one-way fields, so a two-way path is set on both ends. The cellar only has
        // back, and the way into it is the hatch's GoToLocation listener further down.
        hall.left = study; hall.right = kitchen;
        study.right = hall;
        kitchen.left = hall;
        cellar.back = kitchen;

        // Front moves it to z -10. Its sprite starts at alpha 0 and its two fades go in (0 to 1)
        // and out (1 to 0), both disabled.
        var presenterGo = Front(Obj("ItemPresenter", ui, 0, 50));
        Sprite(presenterGo, "presenter", 725, 365, 0);
        Fade(presenterGo, 0, 1);
        Fade(presenterGo, 1, 0);
        var presenter = presenterGo.AddComponent<ItemPresenter>();

        // Inventory: button, main slot, and four spares that rise on a tween.
        var invGo = Front(Obj("Inventory", ui));
        var inventory = invGo.AddComponent<Inventory>();
        var invButton = Tappable("InventoryButton", invGo, -850, -450, "bag", 130, 130);
        // The bag button fades between full and 0.6 alpha, one tween in each direction, both
        // disabled.
        Fade(invButton, 1, 0.6f);
        Fade(invButton, 0.6f, 1);
        inventory.inventoryButton = invButton;
        var mainSlotGo = Tappable("MainSlot", invGo, -680, -450, "main_slot", 145, 145, 2);
        mainSlotGo.GetComponent<UISprite>().atlas = null;   // empty: shows the selected item
        var mainSlot = Add<MainSlot>(mainSlotGo, ("itemViewSprite", mainSlotGo.GetComponent<UISprite>()));
        // The spares start 700 below centre, off screen. The three tweens go up to -300, back down
        // and up again, and all start disabled.
        var sparesGo = Obj("Spares", invGo, 0, -700);
        Slide(sparesGo, new Vector3(0, -700), new Vector3(0, -300), 0.5f);
        Slide(sparesGo, new Vector3(0, -300), new Vector3(0, -700), 0.5f);
        Slide(sparesGo, new Vector3(0, -700), new Vector3(0, -300), 0.5f);
        var spares = new List<InventorySlot>();
        for (int i = 1; i <= 4; i++)
        {
            // Spares land at x -350, -200, -50 and 100 (for i 1 to 4). Each has two tap gestures
            // and a collider that starts off.
            var spare = Tappable("Spare" + i, sparesGo, -500 + 150 * i, 0, "spare_slot", 122, 122, 2);
            spare.GetComponent<Collider2D>().enabled = false;
            // The item view is a child sprite with no atlas, which Dump shows as sprite=(none)
            // until a slot fills it.
            var view = Sprite(Obj("Item", spare), "spare_item", 122, 122);
            view.atlas = null;
            spares.Add(Add<InventorySlot>(spare, ("itemViewSprite", view)));
        }
        Set(inventory, ("mainSlot", mainSlot), ("spares", spares));

        // Front sets z -10 on each arrow, so point queries find these arrows before the location
        // objects behind them.
        var back = Mover<BackButton>("BackButton", ui, 0, -450);
        var left = Mover<LeftButton>("LeftButton", ui, -850, 0);
        var right = Mover<RightButton>("RightButton", ui, 850, 0);

        // Shop: the coin button opens window 0 (plus, use hint), window 1 is "not enough coins", window 2 the offers.
        var shopGo = Front(Obj("Shop", ui));
        var shop = shopGo.AddComponent<Shop>();
        var shopButton = Tappable("ShopButton", shopGo, 800, 450, "coins_button", 200, 90);
        var coins = Obj("Coins", shopButton, 20, 0).AddComponent<UILabel>();
        // A full-screen 1920×1080 collider, off at start, for the shop to switch on behind its
        // windows.
        var blocker = Obj("ShopBlocker", shopGo).AddComponent<BoxCollider2D>();
        blocker.size = new Vector2(1920, 1080);
        blocker.enabled = false;
        // Each window is built inactive with a see-through sprite. The order in shopWindows gives
        // the indices 0, 1 and 2 named above.
        var main = Window("ShopMain", shopGo);
        // A null sprite name falls back to the lowercased object name, so these use "plus" and
        // "usehint".
        Button("Plus", main.gameObject, 200, 100, null, shop.PlusClicked);
        Button("UseHint", main.gameObject, 0, -50, null, shop.UseHintPressed);
        Button("CloseMain", main.gameObject, 300, 200, "close", shop.CloseShop);
        var noCoins = Window("NoCoins", shopGo);
        Button("ToOffers", noCoins.gameObject, 0, -50, null, shop.ToOffersWindow);
        Button("CloseNoCoins", noCoins.gameObject, 300, 200, "close", shop.CloseShop);
        var offers = Window("Offers", shopGo);
        EventDelegate.Callback[] offerCalls = { shop.Offer1, shop.Offer2, shop.Offer3, shop.Offer4, shop.Offer5, shop.Offer6 };
        // Offers 1 to 3 sit in the top row at y 100 and offers 4 to 6 in the bottom row at y -100.
        // In both rows x steps -300, 0, 300 through i%3.
        for (int i = 0; i < 6; i++) Button("Offer" + (i + 1), offers.gameObject, -300 + 300 * (i % 3), i < 3 ? 100 : -100, "offer", offerCalls[i]);
        Button("CloseOffers", offers.gameObject, 400, 250, "close", shop.CloseShop);
        // currentWindow starts as ShopMain, window 0.
        Set(shop, ("blockingCollider", blocker), ("currentWindow", main), ("shopWindows", new[] { main, noCoins, offers }),
            ("shopButton", shopButton.GetComponent<TapGesture>()), ("shopCollider", shopButton.GetComponent<Collider2D>()),
            ("coinsLabel", coins));

        // Save & exit: the pause button drops the menu (EventAction on click), the menu holds the save & exit button.
        var saveGo = Front(Obj("SaveAndExit", ui));
        var save = saveGo.AddComponent<SaveAndExit>();
        var pause = Obj("PauseButton", saveGo, -850, 450);
        var pauseSprite = Sprite(pause, "pause", 100, 100);
        var pauseCollider = Box(pause, 100, 100);
        // The pause object has no UIButton or tap gesture, so its press reaches SaveAndExit only
        // through the EventAction's actions event.
        On(Add<EventAction>(pause).actions, save.OnPausePress);
        // The menu waits 800 above centre and slides to 250 and back on two disabled tweens.
        var menu = Obj("PauseMenu", saveGo, 0, 800);
        Slide(menu, new Vector3(0, 800), new Vector3(0, 250), 0.5f);
        Slide(menu, new Vector3(0, 250), new Vector3(0, 800), 0.5f);
        var menuBack = Sprite(Obj("MenuBackground", menu), "menu_background", 700, 400);
        // Sized like the background and off at start, so it blocks taps only once the menu opens.
        var menuBlocker = Box(menuBack.gameObject, 700, 400, false);
        var saveExit = Button("SaveExitButton", menu, 0, -50);
        Set(save, ("saveAndExitButton", Btn(saveExit)), ("saveAndExitWidget", saveExit.GetComponent<UIWidget>()),
            ("pauseCollider", pauseCollider), ("blockingCollider", menuBlocker), ("pause", pauseSprite), ("backgound", menuBack));

        // Reward timer with its video button.
        var rewardGo = Front(Obj("RewardTimer", ui, 550, 450));
        // The label and the component share one object, and the video button sits 130 to its left.
        var reward = Add<RewardManager>(rewardGo, ("timerView", rewardGo.AddComponent<UILabel>()));
        Button("RewardButton", rewardGo, -130, 0, "video", reward.ShowRewardedVideo);

        var loader = Loader(ui);
        // levelNumber is stored as uint. Load only calls Level with a positive index, so the cast
        // never sees a negative number.
        Set(lm, ("startLocation", hall), ("locations", new List<Location> { hall, study, kitchen, cellar }), ("levelNumber", (uint)n));

        // ---- Hall: the exit door (needs the key, ends the level), the screwdriver, the rug (an interactable area).
        var exitDoor = IO("ExitDoor", hall, 0, 150, key, withItemFirst: true);
        var pickScrewdriver = IO("Screwdriver", hall, -400, -250);
        // The rug is a plain tappable with an InteractableArea rather than an IO, so it is visible
        // and collidable from the start.
        var rug = Tappable("Rug", hall.gameObject, 400, -300, "rug", 300, 120);
        Fade(rug, 0, 1);
        Fade(rug, 1, 0);
        var area = Add<InteractableArea>(rug, ("item", screwdriver));
        On(area.actionsWithoutItem, sounds.BreakStuff);
        On(area.actionsWithItem, sounds.Screwing);

        // ---- Study: a lockbox (needs the fuse) over three buttons to press in order; solving shows the key.
        var lockbox = IO("Lockbox", study, 300, 250, fuse);
        var panel = Obj("ButtonsPanel", study.gameObject, 300, 0);
        var triggers = new List<BaseTrigger>();
        foreach (var (name, x) in new[] { ("Red", -120f), ("Green", 0f), ("Blue", 120f) })
        {
            var t = Tappable(name, panel, x, 0, name.ToLower() + "_button", 100, 100);
            // Trigger colliders start off. The lockbox's with-item listeners added in the loop
            // further down switch them on.
            t.GetComponent<Collider2D>().enabled = false;
            triggers.Add(t.AddComponent<TapTrigger>());
        }
        // The correct order is Red, Blue, Green, from trigger indices 0, 2 and 1.
        var puzzle = Add<SequencePuzzle>(panel, ("correctSequence", new List<BaseTrigger> { triggers[0], triggers[2], triggers[1] }));
        study.puzzles = new BasePuzzle[] { puzzle };
        // shown false leaves the key at alpha 0 with its collider off until the puzzle's onSolved
        // shows it.
        var pickKey = IO("Key", study, -300, -200, null, false);

        // ---- Kitchen: a cupboard (needs the screwdriver) hides the hatch down to the cellar; a lamp, a slider, a shelf.
        var cupboard = IO("Cupboard", kitchen, -300, 100, screwdriver);
        // Hidden until the cupboard opens, which fades it out of hiding and enables its colliders.
        var hatch = IO("Hatch", kitchen, 300, -250, null, false);
        var lamp = Obj("Lamp", kitchen.gameObject, 0, 300);
        Box(lamp, 100, 100);
        // Two state sprites with only the first enabled, so the lamp starts off and StatesButton
        // begins from lampStates[0].
        var lampStates = new List<UISprite> { Sprite(Obj("LampOff", lamp), "lamp_off"), Sprite(Obj("LampOn", lamp), "lamp_on") };
        lampStates[1].enabled = false;
        Add<StatesButton>(lamp, ("gesture", lamp.AddComponent<TapGesture>()), ("currentSpriteState", lampStates[0]), ("states", lampStates));
        var slider = Obj("Slider", kitchen.gameObject, -350, -350);
        Sprite(slider, "slider_knob", 60, 60);
        // Numeric values are boxed floats here because Set passes every value as object.
        Add<PositionRestriction>(slider, ("from", -250f), ("to", 0f));
        Add<SliderTransformer>(slider, ("border1X", 0f), ("border2X", -300f), ("border1Y", -350f), ("border2Y", -250f));
        var shelf = Obj("Shelf", kitchen.gameObject, 550, 250);
        // The shelf grid has no children here.
        shelf.AddComponent<UIGrid>();
        shelf.AddComponent<GridTester>();

        // ---- Cellar: three dials (state slots) and a chest holding the fuse.
        var dials = new List<PuzzleStateSlot>();
        for (int i = 1; i <= 3; i++)
        {
            // The dials land at x -300, 0 and 300 for i 1 to 3, at y 150.
            var dial = Obj("Dial" + i, cellar.gameObject, -600 + 300 * i, 150);
            Box(dial, 120, 120);
            // ToList runs the Select immediately, so the names use this pass's i. A deferred query
            // would see the loop variable after the loop ended, which is 4.
            var states = Enumerable.Range(0, 3).Select(s => Sprite(Obj("Dial" + i + "State" + s, dial), "dial_" + s, 120, 120)).ToList();
            states[1].enabled = states[2].enabled = false;
            // The correct states per dial come from { 1, 2, 1 }, indexed by i-1, so dial 2 must
            // reach its third sprite.
            dials.Add(Add<PuzzleStateSlot>(dial, ("gesture", dial.AddComponent<TapGesture>()), ("currentSpriteState", states[0]),
                ("states", states), ("correctState", new[] { 1, 2, 1 }[i - 1])));
        }
        var chest = IO("Chest", cellar, 0, -200);
        var pickFuse = IO("Fuse", cellar, 250, -300, null, false);

        // ---- Hints: one step per location where the hint has something to show, the rest get the default step.
        var hmGo = Obj("HintsManager", ui);
        hmGo.tag = "HintsManager";
        var hm = hmGo.AddComponent<HintsManager>();
        var pointerGo = Obj("InventoryPointer", hmGo);
        var pointer = Add<InventoryPointer>(pointerGo, ("pointer", Circle("PointerCircle", pointerGo, -680, -450)));
        var steps = new List<HintStep>();
        // Creates a child object, attaches a HintStep built around the effect that the factory
        // makes on that child, and appends it to steps. The steps list therefore becomes allSteps
        // in call order, with the default step first.
        HintStep Step(GameObject hint, string name, Location at, Func<GameObject, HintEffect> effect, Item item = null)
        {
            var go = Obj(name, hint);
            var step = Add<HintStep>(go, ("location", at), ("hintEffect", effect(go)), ("requaredItem", item));
            steps.Add(step);
            return step;
        }
        // The fallback step is placed in the hall with a plain HintEffect, which draws nothing.
        var defaultStep = Step(hmGo, "DefaultStep", hall, go => Obj("NoEffect", go).AddComponent<HintEffect>());
        GameObject h1 = Obj("Hint1", hmGo), h2 = Obj("Hint2", hmGo), h3 = Obj("Hint3", hmGo),
            h4 = Obj("Hint4", hmGo), h5 = Obj("Hint5", hmGo), h6 = Obj("Hint6", hmGo);
        // Each hint is finished by the action it points to: hint1 by picking up the screwdriver,
        // hint2 by the cupboard, hint3 by the chest, hint4 by the lockbox, hint5 by solving the
        // puzzle and hint6 by the exit door.
        var hint1 = Add<Hint>(h1, ("startSteps", new List<HintStep> {
            Step(h1, "ScrewdriverStep", hall, go => Ellipse("Ellipse", go, -400, -250, 160, 80)) }));
        var hint2 = Add<Hint>(h2, ("startSteps", new List<HintStep> {
            Step(h2, "ToKitchenStep", hall, go => Circle("Circle", go, 850, 0)),
            Step(h2, "CupboardStep", kitchen, go => Circle("Circle", go, -300, 100), screwdriver) }));
        var hint3 = Add<Hint>(h3, ("startSteps", new List<HintStep> {
            Step(h3, "HatchStep", kitchen, go => Multiple(go, Ellipse("Ellipse", go, 300, -250, 160, 80), Digit("Digit", go, 300, -250))),
            Step(h3, "DialsStep", cellar, go => States(go, dials)) }));
        var hint4 = Add<Hint>(h4, ("startSteps", new List<HintStep> {
            Step(h4, "ToStudyStep", hall, go => Circle("Circle", go, -850, 0)),
            Step(h4, "LockboxStep", study, go => Circle("Circle", go, 300, 250), fuse) }));
        var hint5 = Add<Hint>(h5, ("startSteps", new List<HintStep> {
            Step(h5, "SequenceStep", study, go => Sequence(go, puzzle)) }));
        var hint6 = Add<Hint>(h6, ("startSteps", new List<HintStep> {
            Step(h6, "ToHallStep", study, go => Circle("Circle", go, 850, 0)),
            Step(h6, "ExitDoorStep", hall, go => Circle("Circle", go, 0, 150), key) }));
        Set(hm, ("hints", new List<Hint> { hint1, hint2, hint3, hint4, hint5, hint6 }), ("allSteps", steps),
            ("inventoryPointer", pointer), ("defaultLocationStep", defaultStep));

        // ---- Tutorial: a hand shown after the first pick-up, hidden by a double tap on its listener.
        var tutorialGo = Front(Obj("Tutorial", ui));
        var hand = Obj("Hand", tutorialGo, -850, -300);
        Sprite(hand, "hand", 120, 120, 0);
        // Ping-pong between y -300 and -350 makes the hand bob. It is the only tween in this file
        // enabled at creation.
        var handMove = Slide(hand, new Vector3(-850, -300), new Vector3(-850, -350), 0.6f);
        handMove.style = UITweener.Style.PingPong;
        handMove.enabled = true;
        Fade(hand, 0, 1);
        Fade(hand, 1, 0);
        var handComp = hand.AddComponent<Hand>();
        // taps 2 gives the listener two TapGestures, which the double tap uses as Tappable
        // describes.
        var listenerGo = Tappable("TutorialListener", tutorialGo, -850, -250, "tutorial_zone", 200, 100, 2);
        var listener = listenerGo.AddComponent<DoubleTapListener>();
        On(listener.onDoubleTap, () => handComp.SetActiveHand(false));
        // statusWindow is the shop's main window.
        Set(tutorialGo.AddComponent<Tutorial>(), ("hands", new List<Hand> { handComp }), ("statusWindow", main),
            ("doubleTapListener", listener), ("effect", Obj("TutorialEffect", tutorialGo, -850, -450).AddComponent<HintEffect>()));

        // ---- What the objects do (the scene's UnityEvent wiring).
        On(exitDoor.actionsWithoutItem, sounds.Locked);
        // Listeners are added in the listed order: sound, spending the key, finishing hint 6,
        // completing the level, then returning to the menu.
        On(exitDoor.actionsWithItem, sounds.SafeOpening, inventory.UseAndDestroyItem, hint6.FinishHint, lm.CompleteLevel, loader.LoadMainMenu);
        // Picking up the screwdriver also shows the tutorial hand.
        On(pickScrewdriver.actionsWithoutItem, () => inventory.PickUpItem(screwdriver), pickScrewdriver.FadeIn,
            pickScrewdriver.DisableCollider, hint1.FinishHint, () => handComp.SetActiveHand(true));
        On(lockbox.actionsWithoutItem, sounds.Locked);
        On(lockbox.actionsWithItem, sounds.Opening, inventory.UseAndDestroyItem, lockbox.FadeIn, lockbox.DisableCollider, hint4.FinishHint);
        // Each foreach pass gets its own t, so every lambda enables its own trigger's collider
        // when the lockbox opens.
        foreach (var t in triggers) On(lockbox.actionsWithItem, () => t.GetComponent<Collider2D>().enabled = true);
        // Solving reveals the key by fading its hidden IO out of hiding and turning its colliders
        // on.
        On(puzzle.onSolved, sounds.CodeEnteringSuccess, pickKey.FadeOut, pickKey.EnableColliders, hint5.FinishHint);
        On(puzzle.onSequenceDroped, sounds.Slots);
        On(pickKey.actionsWithoutItem, () => inventory.PickUpItem(key), pickKey.FadeIn, pickKey.DisableCollider);
        On(cupboard.actionsWithoutItem, sounds.Locked);
        On(cupboard.actionsWithItem, sounds.WoodenStuffOpening, inventory.UseAndDestroyItem, cupboard.FadeIn, cupboard.DisableCollider,
            hatch.FadeOut, hatch.EnableColliders, hint2.FinishHint);
        On(hatch.actionsWithoutItem, () => lm.GoToLocation(cellar));
        // Opening the chest reveals the fuse in the same way.
        On(chest.actionsWithoutItem, sounds.CashboxOpening, chest.FadeIn, chest.DisableCollider, pickFuse.FadeOut,
            pickFuse.EnableColliders, hint3.FinishHint);
        On(pickFuse.actionsWithoutItem, () => inventory.PickUpItem(fuse), pickFuse.FadeIn, pickFuse.DisableCollider);

        Set(builder, ("advertiesmentManager", ads), ("locationsManager", lm), ("soundsManager", sounds), ("levelLoader", loader),
            ("shop", shop), ("purchaser", purchaser), ("saveAndExit", save), ("inventory", inventory), ("itemPresenter", presenter),
            ("backButton", back), ("leftButton", left), ("rightButton", right), ("coroutineExecuter", executer),
            ("rewardManager", reward), ("ratioFixer", ratioFixer), ("hintsManager", hm), ("puzzles", new List<BasePuzzle> { puzzle }));
    }

    #endregion

    #region Finding and showing objects

    // Every live object, roots in creation order, each followed by its children (inactive ones too).
    public static IEnumerable<GameObject> All()
    {
        // Depth-first preorder over each root in Engine.Roots order.
        return Engine.Roots().SelectMany(Tree);
    }

    static IEnumerable<GameObject> Tree(GameObject go)
    {
        yield return go;
        // Enumerating a Transform yields its direct children, active or not.
        foreach (Transform child in go.transform)
            foreach (var o in Tree(child.gameObject)) yield return o;
    }

    public static string PathOf(GameObject go)
    {
        var parent = go.transform.parent;
        // Joins names up to the root with "/". The first door's button gives "MainMenuBuilder/UI
        // Root/Lobby/Door1/Button".
        return parent == null ? go.name : PathOf(parent.gameObject) + "/" + go.name;
    }

    // The object with this name, or whose path ends with this path ("Door2/Button"); an active one if any, or null.
    public static GameObject Find(string pathOrName)
    {
        // A match needs equal names, a path ending in "/" plus the argument, or an equal full
        // path. "Button" matches all twelve door buttons, while "Door2/Button" matches just one.
        var found = All().Where(go => go.name == pathOrName || PathOf(go).EndsWith("/" + pathOrName) || PathOf(go) == pathOrName).ToList();
        // Prefers the first active match in creation order. Failing that it returns the first
        // inactive one, so the caller can say "not on screen" instead of "no object".
        return found.FirstOrDefault(go => go.activeInHierarchy) ?? found.FirstOrDefault();
    }

    // The active objects as an indented tree, with what a player sees of each.
    public static string Dump(GameObject from = null)
    {
        var sb = new StringBuilder();
        // With no start object it dumps every root; otherwise it dumps only that subtree.
        foreach (var root in from == null ? Engine.Roots() : new List<GameObject> { from }) Dump(root, 0, 1f, sb);
        return sb.ToString();
    }

    static void Dump(GameObject go, int depth, float parentAlpha, StringBuilder sb)
    {
        // An inactive object hides its whole subtree from the dump.
        if (!go.activeInHierarchy) return;
        sb.Append(new string(' ', depth * 2)).Append(go.name);
        float alpha = parentAlpha;
        foreach (var rect in go.GetComponents<UIRect>())
        {
            if (rect is UISprite s) sb.Append(" sprite=").Append(s.atlas == null ? "(none)" : s.spriteName);
            if (rect is UILabel l) sb.Append(" text=\"").Append(l.text).Append('"');
            // Alpha multiplies down the tree. Under the lobby's 0, a door sprite prints "alpha=1
            // (seen 0)", and the note appears only when the product is lower than the object's own
            // alpha.
            alpha *= rect.alpha;
            sb.Append(" alpha=").Append(rect.alpha.ToString("0.##"));
            if (alpha < rect.alpha) sb.Append(" (seen ").Append(alpha.ToString("0.##")).Append(')');
            if (!rect.enabled) sb.Append(" hidden");
        }
        // Prints the world position rounded to whole units, and only for objects with a UIRect.
        if (go.GetComponent<UIRect>() != null) sb.Append(FormattableString.Invariant($" at ({go.transform.position.x:0},{go.transform.position.y:0})"));
        var particles = go.GetComponent<ParticleSystem>();
        // Counts as on only when the system is playing with emission enabled.
        if (particles != null) sb.Append(particles.isPlaying && particles.emission.enabled ? " particles=on" : " particles=off");
        var col = go.GetComponent<Collider2D>();
        if (col != null) sb.Append(col.enabled ? " collider=on" : " collider=off");
        var button = go.GetComponent<UIButton>();
        if (button != null && !button.enabled) sb.Append(" button=off");
        sb.AppendLine();
        foreach (Transform child in go.transform) Dump(child.gameObject, depth + 1, alpha, sb);
    }

    #endregion

    #region Shapes

    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, bool active = true)
    {
        var go = new GameObject(name);
        // worldPositionStays false keeps the next line's position local to the parent.
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        if (!active) go.SetActive(false);
        return go;
    }

    // The HUD sits in front of the locations (lower z), so a point query there finds the HUD's collider first.
    static GameObject Front(GameObject go)
    {
        // Only z changes, to -10, which keeps the x and y given to Obj.
        var p = go.transform.localPosition;
        go.transform.localPosition = new Vector3(p.x, p.y, -10);
        return go;
    }

    // Adds a component and sets its serialized fields, private ones too.
    static T Add<T>(GameObject go, params (string, object)[] fields) where T : Component
    {
        return Set(go.AddComponent<T>(), fields);
    }

    static T Set<T>(T target, params (string, object)[] fields)
    {
        // Fields are written in the listed order, one Engine.SetField call per name.
        foreach (var (name, value) in fields) Engine.SetField(target, name, value);
        return target;
    }

    static void On(UnityEvent e, params UnityAction[] calls)
    {
        // Listeners are appended to whatever the event already holds, so repeated On calls
        // accumulate.
        foreach (var call in calls) e.AddListener(call);
    }

    // The shared pieces of both scenes, children of the builder so its GatherComponents finds them.
    static void Systems(GameObject root)
    {
        // A fresh atlas on an inactive object is made for each scene build and replaces the static
        // one.
        atlas = Obj("Atlas", root, 0, 0, false).AddComponent<UIAtlas>();
        var sys = Obj("Systems", root);
        purchaser = Obj("Purchaser", sys).AddComponent<Purchaser>();
        ads = Obj("AdvertiesmentManager", sys).AddComponent<AdvertiesmentManager>();
        executer = Obj("CoroutineExecuter", sys).AddComponent<CoroutineExecuter>();
        ratioFixer = Obj("RatioFixer", sys).AddComponent<RatioFixer>();
        var soundsGo = Obj("SoundsManager", sys);
        sounds = Add<SoundsManager>(soundsGo, ("soundsActive", true));
        // Every public field of type AudioSource gets its own child named after the field. The two
        // arrays after the loop are filled separately.
        foreach (var f in typeof(SoundsManager).GetFields().Where(f => f.FieldType == typeof(AudioSource)))
            f.SetValue(sounds, Obj(f.Name, soundsGo).AddComponent<AudioSource>());
        sounds.randomSounds1 = new[] { "random1", "random2" }.Select(n => Obj(n, soundsGo).AddComponent<AudioSource>()).ToArray();
        sounds.terminalSounds = new[] { Obj("terminal1", soundsGo).AddComponent<AudioSource>() };
    }

    static GameObject Panel(string name, GameObject parent, float x = 0, float y = 0, bool active = true)
    {
        var go = Obj(name, parent, x, y, active);
        go.AddComponent<UIPanel>();
        return go;
    }

    // A blank sprite of that name, added to the scene's atlas.
    static UISprite Sprite(GameObject go, string name, int width = 100, int height = 100, float alpha = 1)
    {
        // The name is registered in the atlas before the sprite points at it.
        Art(name, width, height);
        var sprite = go.AddComponent<UISprite>();
        sprite.spriteName = name;
        sprite.atlas = atlas;
        sprite.width = width;
        sprite.height = height;
        sprite.alpha = alpha;
        return sprite;
    }

    static void Art(string name, int width, int height)
    {
        // Names are registered once, so the first size wins. A later Art call with the same name
        // and another size changes nothing.
        if (atlas.GetSprite(name) == null) atlas.spriteList.Add(new UISpriteData { name = name, width = width, height = height });
    }

    static BoxCollider2D Box(GameObject go, float width, float height, bool on = true)
    {
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.enabled = on;
        return box;
    }

    // An alpha tween, off until the game plays it.
    static TweenAlpha Fade(GameObject go, float from, float to, float duration = 0.5f, float delay = 0)
    {
        var t = go.AddComponent<TweenAlpha>();
        t.from = from; t.to = to; t.duration = duration; t.delay = delay;
        // Disabled so the fade does not start on its own; the default duration is 0.5 seconds.
        t.enabled = false;
        return t;
    }

    static TweenPosition Slide(GameObject go, Vector3 from, Vector3 to, float duration)
    {
        var t = go.AddComponent<TweenPosition>();
        t.from = from; t.to = to; t.duration = duration;
        t.enabled = false;
        return t;
    }

    // A sprite with a collider and an NGUI button calling click.
    static GameObject Button(string name, GameObject parent, float x, float y, string sprite = null, EventDelegate.Callback click = null)
    {
        var go = Obj(name, parent, x, y);
        // Every button is 160×80, with its sprite named after the argument or the lowercased
        // object name.
        Sprite(go, sprite ?? name.ToLower(), 160, 80);
        Box(go, 160, 80);
        var button = go.AddComponent<UIButton>();
        if (click != null) button.onClick.Add(new EventDelegate(click));
        return go;
    }

    static UIButton Btn(GameObject go)
    {
        return go.GetComponent<UIButton>();
    }

    // A sprite with a collider and tap gestures (the second one is the double tap).
    static GameObject Tappable(string name, GameObject parent, float x, float y, string sprite, int width, int height, int taps = 1)
    {
        var go = Obj(name, parent, x, y);
        Sprite(go, sprite, width, height);
        Box(go, width, height);
        // One TapGesture per tap, so taps 2 adds two.
        for (int i = 0; i < taps; i++) go.AddComponent<TapGesture>();
        return go;
    }

    static Location Place(string name, GameObject parent)
    {
        var go = Obj(name, parent);
        // A full-screen background named "<name>_background" at alpha 0, with a fade in and a fade
        // out.
        Sprite(go, name.ToLower() + "_background", 1920, 1080, 0);
        Fade(go, 0, 1);
        Fade(go, 1, 0);
        return go.AddComponent<Location>();
    }

    // An interactable object; a hidden one is see-through with its collider off until the game shows it.
    static InteractableObject IO(string name, Location at, float x, float y, Item required = null, bool shown = true, bool withItemFirst = false)
    {
        var go = Tappable(name, at.gameObject, x, y, name.ToLower(), 200, 200);
        // Hidden objects start at alpha 0 with the collider off, and their fades and collider
        // methods bring them back.
        go.GetComponent<UISprite>().alpha = shown ? 1 : 0;
        go.GetComponent<Collider2D>().enabled = shown;
        Fade(go, 0, 1);
        Fade(go, 1, 0);
        return Add<InteractableObject>(go, ("id", at.name + "/" + name), ("requaredItem", required), ("withItemFirst", withItemFirst));
    }

    static Item MakeItem(string name, GameObject parent, uint id, int width, int height)
    {
        var go = Obj(name, parent);
        // Strips the first four characters, so a name shorter than four makes Substring throw. The
        // item sprite starts disabled.
        Sprite(go, name.Substring(4).ToLower(), width, height).enabled = false;
        return Add<Item>(go, ("instanceID", id));
    }

    static T Mover<T>(string name, GameObject parent, float x, float y) where T : MoveButton
    {
        // Arrows are brought to the front with fades and a UIButtonFix beside the move component.
        var go = Front(Tappable(name, parent, x, y, "arrow", 120, 120));
        Fade(go, 0, 1);
        Fade(go, 1, 0);
        var button = go.AddComponent<T>();
        go.AddComponent<UIButtonFix>();
        return button;
    }

    static ShopWindow Window(string name, GameObject parent)
    {
        // Shop windows start inactive and at alpha 0.
        var go = Obj(name, parent, 0, 0, false);
        Sprite(go, "shop_window", 1000, 600, 0);
        Fade(go, 0, 1);
        Fade(go, 1, 0);
        return go.AddComponent<ShopWindow>();
    }

    static LevelLoader Loader(GameObject parent)
    {
        var go = Obj("LevelLoader", parent);
        var background = Obj("LoaderBackground", go);
        Sprite(background, "black", 1920, 1080, 0);
        var bar = Obj("LoadingBar", go, 0, -300);
        Sprite(bar, "bar", 800, 40);
        // The loading bar starts empty.
        bar.AddComponent<UISlider>().value = 0;
        var end = Obj("LoaderEndFade", go);
        Sprite(end, "black", 1920, 1080, 0);
        // The loader's two black overlays start see-through; one fades in over 1 second and the
        // end fade over 0.4.
        return Add<LevelLoader>(go, ("mainBackgroundFadeOut", Fade(background, 0, 1, 1f)), ("fadeInOnEnd", Fade(end, 0, 1, 0.4f)),
            ("setActiveAfterStart", false));
    }

    #endregion

    #region Hint effects

    static ParticleSystem Particles(GameObject parent)
    {
        return Obj("Particles", parent).AddComponent<ParticleSystem>();
    }

    static List<Transform> Route(GameObject parent, params Vector3[] points)
    {
        // Route points are children named Point0, Point1 and so on, at local positions.
        return points.Select((p, i) => Obj("Point" + i, parent, p.x, p.y).transform).ToList();
    }

    static CircleEffect Circle(string name, GameObject parent, float x, float y)
    {
        var go = Obj(name, parent, x, y);
        var rotator = go.AddComponent<TweenRotation>();
        // A looping 2-second full turn around z, disabled until the effect starts it.
        rotator.to = new Vector3(0, 0, -360);
        rotator.style = UITweener.Style.Loop;
        rotator.duration = 2;
        rotator.enabled = false;
        return Add<CircleEffect>(go, ("particles", Particles(go)), ("rotator", rotator), ("radius", 80f));
    }

    static EllipseEffect Ellipse(string name, GameObject parent, float x, float y, float rx, float ry)
    {
        var go = Obj(name, parent, x, y);
        // Five points trace the ellipse's right, top, left and bottom ends, back to the right end
        // to close the loop; rx 160 and ry 80 give a 320×160 loop.
        var route = Route(go, new Vector3(rx, 0), new Vector3(0, ry), new Vector3(-rx, 0), new Vector3(0, -ry), new Vector3(rx, 0));
        return Add<EllipseEffect>(go, ("particles", Particles(go)), ("routePoints", route), ("resolution", 8f), ("xRadius", rx),
            ("yRadius", ry), ("speed", 400f), ("distanceTrashold", 1f));
    }

    // Traces a "7".
    static DigitEffect Digit(string name, GameObject parent, float x, float y)
    {
        var go = Obj(name, parent, x, y);
        // The three points run from the top-left (-40,60) to the top-right (40,60), then down-left
        // to (-20,-60).
        var route = Route(go, new Vector3(-40, 60), new Vector3(40, 60), new Vector3(-20, -60));
        return Add<DigitEffect>(go, ("particles", Particles(go)), ("routePoints", route));
    }

    static MultipleHintsEffect Multiple(GameObject parent, params HintEffect[] effects)
    {
        // The combined effect goes on the step object itself, next to the effects it lists.
        return Add<MultipleHintsEffect>(parent, ("pointers", effects.ToList()));
    }

    static StatesSequentialEffect States(GameObject parent, List<PuzzleStateSlot> slots)
    {
        // One circle per slot in list order, named after the slot, such as CircleDial1.
        var pointers = slots.Select(s => (HintEffect)Circle("Circle" + s.name, parent, s.transform.position.x, s.transform.position.y)).ToList();
        return Add<StatesSequentialEffect>(parent, ("pointers", pointers), ("slots", slots));
    }

    // One pointer per distinct trigger, in the order the puzzle first needs them.
    static SequencePuzzleEffect Sequence(GameObject parent, SequencePuzzle puzzle)
    {
        // Distinct keeps the first occurrence of each trigger, so Red, Blue, Green gives three
        // pointers, and a repeated trigger would add no second one.
        var pointers = puzzle.correctSequence.Distinct()
            .Select(t => (HintEffect)Circle("Circle" + t.name, parent, t.transform.position.x, t.transform.position.y)).ToList();
        return Add<SequencePuzzleEffect>(parent, ("pointers", pointers), ("puzzle", puzzle));
    }

    #endregion
}
