/*
 * Builds the main menu at scene start: it initializes ratio fixing, purchasing, advertising, level
 * loading, lobby and sound services one after another, then wires menu buttons, lobby events and
 * purchase callbacks to them. The stored MainMenuLoadingMode preference picks the intro animation
 * and is reset afterwards, so a chosen mode lasts for one menu load. The AdsAllowed preference,
 * written from purchase results and from the store's receipt check, decides whether the remove-ads
 * button gets a purchase action. Per-frame work runs through a private event raised from Update,
 * which checks the exit-menu keys. Context-menu helpers let a developer set or clear these
 * preferences.
 */
using System;
using System.Collections;
using UnityEngine;

public class MainMenuBuilder : MonoBehaviour
{
    /// <summary>
    /// Raised from Update every frame; it starts with an empty handler so it is never null, and
    /// gains the exit-menu key check in Start.
    /// </summary>
    private event EventHandler updateEvent = (a, b) => { };

    [SerializeField]
    private AdvertiesmentManager advertiesmentManager;

    [SerializeField]
    private LevelLoader levelLoader;

    [SerializeField]
    private Lobby lobby;

    [SerializeField]
    private Purchaser purchaser;
    private IPurchaser iPurchaser;

    [SerializeField]
    private SoundsManager soundsManager;

    [SerializeField]
    private CoroutineExecuter coroutineExecuter;

    [SerializeField]
    private RatioFixer ratioFixer;


    [Space(10)]
    [SerializeField]
    private GameObject startMenu;

    [SerializeField]
    private UIButton playButton;

    [SerializeField]
    private UIButton removeAdsButton;

    [SerializeField]
    private UIButton moreGamesButton;

    [SerializeField]
    private UIButton faceBookButton;

    [Space(10)]
    [SerializeField]
    private GameObject exitMenu;

    [SerializeField]
    private UIButton cancelButton;

    [SerializeField]
    private UIButton exitButton;
    [SerializeField]
    private UIButton rateButton;

    [SerializeField]
    private SoundButton soundButton;
    
    [SerializeField]
    private TweenPosition raisingPartTween;

    [SerializeField]
    private TweenPosition fallingPartTween;

    [SerializeField]
    private UIPanel logoWidget;

    [SerializeField]
    private TweenAlpha logoTweenAlpha;

    [SerializeField]
    private UIButton goToGameButton;

    [SerializeField]
    private UIButton closeButton;

    [SerializeField]
    GameObject bannerRoot;

    /// <summary>
    /// Taken from startMenu's TweenAlpha components by index in Start: index 0 plays when the
    /// lobby's back button returns to the menu, and index 1 plays when Play opens the lobby, with
    /// startMenu hidden once it ends.
    /// </summary>
    private TweenAlpha startMenuFadeOut;
    private TweenAlpha startMenuFadeIn;

    /// <summary>
    /// Created in Start and handed to LevelLoader through its IAdjuster view.
    /// </summary>
    private Adjuster adjuster;
    private IRatioFixer iRatioFixer;
    private IAdjuster iAdjuster;

    #region Initialization

    /// <summary>
    /// Editor context-menu helper that fills the serialized service references from child objects;
    /// LevelLoader is searched among inactive children too, the others only among active ones.
    /// </summary>
    [ContextMenu("GatherComponents")]
    public void GatherComponents()
    {
        advertiesmentManager = GetComponentInChildren<AdvertiesmentManager>();
        soundsManager = GetComponentInChildren<SoundsManager>();
        levelLoader = GetComponentInChildren<LevelLoader>(true);
        coroutineExecuter = GetComponentInChildren<CoroutineExecuter>();
        ratioFixer = GetComponentInChildren<RatioFixer>();
        purchaser = GetComponentInChildren<Purchaser>();
        lobby = GetComponentInChildren<Lobby>();
    }

    /// <summary>
    /// Services are initialized before any subscription below uses them, and each initializer has
    /// its own try, so one failure is logged and the remaining services still start.
    /// </summary>
    private void Start()
    {
        Debug.Log("Bundle Version Code: " + Application.version);
        adjuster = new Adjuster();
        iAdjuster = adjuster;

        // Coroutine runner given to both the advertising manager and the level loader.
        Action<IEnumerator> executer = coroutineExecuter.Execute;

        #region Initializing
        try
        {
            ratioFixer.Initialize(GameGlobalSettings.OriginalRatio);
            iRatioFixer = ratioFixer;
            Debug.Log("RatioFixer has been initialized");
        }
        catch(Exception e)
        {
            Debug.LogError("Error in RatioFixer: " + e.Message);
        }

        try
        {
            // Must run before the productPurchasedSuccess subscription further down, because
            // Purchaser.Initialize sets that static event to null and would drop any earlier
            // handler.
            purchaser.Initialize(GameGlobalSettings.Products);
            iPurchaser = purchaser;
            Debug.Log("Purchaser has been initialized");
        }
        catch(Exception e)
        {
            Debug.LogError("Error in Purchaser: " + e.Message);
        }

        try
        {
            // IsAdsAllowed is passed as a method, so the manager receives a way to read the
            // preference rather than a fixed value.
            advertiesmentManager.Initialize(GameGlobalSettings.BannerID, GameGlobalSettings.InterstitialID, IsAdsAllowed, executer, false);
            Debug.Log("AdvertiesmentManager has been initialized");
        }
        catch(Exception e)
        {
            Debug.Log("Error in AdvertiesmentManager: " + e.Message);
        }
        
        try
        {
            levelLoader.Initialize(executer, iAdjuster);
            Debug.Log("LevelLoader has been initialized");
        }
        catch(Exception e)
        {
            Debug.LogError("Error in LevelLoader: " + e.Message);
        }

        try
        {
            lobby.Initialize(GameGlobalSettings.LastCompletedLevel);
            Debug.Log("Lobby has been initialized");
        }
        catch(Exception e)
        {
            Debug.LogError("Error in Lobby: " + e.Message);
        }

        try
        {
            soundsManager.Initialize();
            Debug.Log("SoundsManager has been initialized");
        }
        catch(Exception e)
        {
            Debug.LogError("Error in sounds manager: " + e.Message);
        }

        try
        {
            // Reads SoundsActive after soundsManager.Initialize, so this has to follow that call.
            soundButton.Initialization(soundsManager.SoundsActive);
            Debug.Log("Sounds button has been initialized");
        }
        catch(Exception e)
        {
            Debug.LogError("Error in sound button: " + e.Message);
        }
        #endregion


        // Everything up to the matching catch shares one try: an exception stops the remaining
        // subscriptions and the intro, but the click-sound hookups after the catch still run.
        try
        {
            startMenuFadeOut = startMenu.GetComponents<TweenAlpha>()[0];
            startMenuFadeIn = startMenu.GetComponents<TweenAlpha>()[1];

            levelLoader.onNewSceneLoading += advertiesmentManager.OnSceneUnloaded;

            #region subscriptions

            // Each lobby camera number is loaded as a scene index, with 0f as LoadLevel's second
            // argument.
            lobby.cameraNumberPressed += (sceneIndex) =>
            {
                levelLoader.LoadLevel(sceneIndex, 0f);
            };

            // Back from the lobby: show startMenu again, restart its index-0 tween from the
            // beginning, then hide the lobby.
            lobby.backButtonPressed += () =>
            {
                startMenu.SetActive(true);
                startMenuFadeOut.ResetToBeginning();
                startMenuFadeOut.PlayForward();
                lobby.SetActive(false);
            };

            // startMenu is deactivated only after the index-1 tween finishes, so that tween is
            // seen before the menu disappears.
            startMenuFadeIn.onFinished.Add(new EventDelegate(() =>
            {
                startMenu.SetActive(false);
            }));

            // Opens a fixed external developer page.
            moreGamesButton.onClick.Add(new EventDelegate(() =>
            {
                Application.OpenURL("https://play.google.com/store/apps/dev?id=0000000000000000000&hl=en");
            }));

            // Opens a fixed external social page.
            faceBookButton.onClick.Add(new EventDelegate(() =>
            {
                Application.OpenURL("https://www.facebook.com/examplestudio/");
            }));

            // Play activates the lobby first and then runs the index-1 tween; the menu itself is
            // hidden by that tween's finish handler above.
            playButton.onClick.Add(new EventDelegate(() =>
            {
                lobby.SetActive(true);
                startMenuFadeIn.ResetToBeginning();
                startMenuFadeIn.PlayForward();
            }));

            // Subscribed before the click sound added after the try, and multicast delegates run
            // in subscription order, so a press flips the sound state first and plays the click
            // second.
            soundButton.buttonPressed += OnSoundButtonPressedHandler;

            // Checked once in Start: when ads are already disabled the button gets no purchase
            // action, though it still gets the click sound added later.
            if (IsAdsAllowed())
            {
                removeAdsButton.onClick.Add(new EventDelegate(() =>
                {
                    try
                    {
                        // An exception here is only logged; the purchase outcome arrives later
                        // through Purchaser's callbacks.
                        purchaser.BuyProduct(GameGlobalSettings.RemoveAdsID);
                    }
                    catch(Exception)
                    {
                        Debug.Log("Error in buying removeads attempt");
                    }
                }));
            }

            // Static event, so the handler is attached to the Purchaser class rather than to this
            // instance.
            Purchaser.productPurchasedSuccess += OnPurchasingSuccessHandler;
            // Runs only from OnInitialized, after the store controller is stored, so
            // IsProductBought has one to query; AdsAllowed becomes "False" when a remove-ads
            // receipt exists and "True" otherwise.
            purchaser.onInitializingPassed += () =>
            {
                PlayerPrefs.SetString("AdsAllowed", Convert.ToString(!purchaser.IsProductBought(GameGlobalSettings.RemoveAdsID)));
            };


            #endregion

            #region Main Menu Loading mode
            // An absent key yields an empty string, which falls through to the default full intro.
            string loadingMode = PlayerPrefs.GetString("MainMenuLoadingMode");
            switch(loadingMode)
            {
                case "WithoutFalling":
                    soundsManager.BackGoundLaunch();
                    Debug.Log("WithoutFalling => " + loadingMode);
                    break;
                // Skips the start menu and opens the lobby directly.
                case "TunnelAtStart":
                    startMenu.SetActive(false);
                    lobby.SetActive(true);
                    soundsManager.BackGoundLaunch();
                    Debug.Log("TunnelAtStart => " + loadingMode);
                    break;
                // Full intro: both part tweens restart from the beginning, the logo is made opaque
                // and its alpha tween plays, and background sound starts only when that tween
                // ends.
                case "WithFalling":
                default:
                    fallingPartTween.ResetToBeginning();
                    fallingPartTween.PlayForward();
                    raisingPartTween.ResetToBeginning();
                    raisingPartTween.PlayForward();
                    logoWidget.alpha = 1;
                    logoTweenAlpha.PlayForward();
                    logoTweenAlpha.onFinished.Add(new EventDelegate(() =>
                    {
                        soundsManager.BackGoundLaunch();
                    }));
                    Debug.Log("WithFalling of default => " + loadingMode);
                    break;
            }
            // Every load resets the mode to the full intro, so WithoutFalling or TunnelAtStart
            // affect only the next menu load after they are set.
            PlayerPrefs.SetString("MainMenuLoadingMode", "WithFalling");

            #endregion
            
            rateButton.onClick.Add(new EventDelegate(() =>
            {
                // Opens the game's listing through the platform store's URL scheme.
                Application.OpenURL("market://details?id=com.example.escape_game");
            }));

            cancelButton.onClick.Add(new EventDelegate(() =>
            {
                exitMenu.SetActive(false);
            }));

            exitButton.onClick.Add(new EventDelegate(() =>
            {
                Application.Quit();
            }));

            // From here on, Update checks the exit-menu keys each frame.
            updateEvent += ExitMenuAcivateHandler;
        }
        catch(Exception e)
        {
            Debug.LogError("Error in signing, reason: " + e.Message);
        }

        // Added outside the try, so buttons still play the click sound even when the subscriptions
        // above failed part-way.
        soundButton.buttonPressed += soundsManager.ButtonPressed;
        playButton.onClick.Add(new EventDelegate(() =>
        {
            soundsManager.ButtonPressed();
        }));
        removeAdsButton.onClick.Add(new EventDelegate(() =>
        {
            soundsManager.ButtonPressed();
        }));
        lobby.backButtonPressed += () =>
        {
            soundsManager.ButtonPressed();
        };
        cancelButton.onClick.Add(new EventDelegate(() =>
        {
            soundsManager.ButtonPressed();
        }));
        exitButton.onClick.Add(new EventDelegate(() =>
        {
            soundsManager.ButtonPressed();
        }));
        faceBookButton.onClick.Add(new EventDelegate(() =>
        {
            soundsManager.ButtonPressed();
        }));
        moreGamesButton.onClick.Add(new EventDelegate(() =>
        {
            soundsManager.ButtonPressed();
        }));
        rateButton.onClick.Add(new EventDelegate(() =>
        {
            soundsManager.ButtonPressed();
        }));
    }

    /// <summary>
    /// Handles the static purchase event: the remove-ads product stores AdsAllowed as "False"; any
    /// other id is logged and throws ArgumentException back to whoever raised the event.
    /// </summary>
    private void OnPurchasingSuccessHandler(string productId, UnityEngine.Purchasing.ProductType type)
    {
        if (productId == GameGlobalSettings.RemoveAdsID)
        {
            PlayerPrefs.SetString("AdsAllowed", Convert.ToString(false));
            Debug.Log("Remove ads has just been bought");
        }
        else
        {
            Debug.Log("Error: unexpected buying attemp in main scene");
            throw new System.ArgumentException();
        }
    }

    /// <summary>
    /// Treats a missing or empty AdsAllowed value as allowed and writes "True" so later reads
    /// agree; otherwise parses the stored "True" or "False" text, and any other text makes
    /// Convert.ToBoolean throw FormatException.
    /// </summary>
    public bool IsAdsAllowed()
    {
        if (string.IsNullOrEmpty(PlayerPrefs.GetString("AdsAllowed")))
        {
            PlayerPrefs.SetString("AdsAllowed", Convert.ToString(true));
            return true;
        }
        else
        {
            return Convert.ToBoolean(PlayerPrefs.GetString("AdsAllowed"));
        }
    }

    /// <summary>
    /// GetKeyDown is true only in the frame a key goes down, so holding Backspace or Escape toggles
    /// the exit dialog once.
    /// </summary>
    private void ExitMenuAcivateHandler(object sender, EventArgs e)
    {
        if (Input.GetKeyDown(KeyCode.Backspace) || Input.GetKeyDown(KeyCode.Escape))
        {
            exitMenu.SetActive(!exitMenu.activeSelf);
        }
    }

    /// <summary>
    /// Flips the sound setting and mirrors the new value on the button so the two stay in step.
    /// </summary>
    private void OnSoundButtonPressedHandler()
    {
        soundsManager.SoundsActive = !soundsManager.SoundsActive;
        soundButton.SoundButtonState = soundsManager.SoundsActive;
    }

    private void Update()
    {
        updateEvent(this, null);
    }

    #endregion

    #region Utility
    /// <summary>
    /// Editor helper that deletes the FirstLaunch preference key.
    /// </summary>
    [ContextMenu("ResetFirstLaunch")]
    public void ResetFirstLaunch()
    {
        PlayerPrefs.DeleteKey("FirstLaunch");
    }


    /// <summary>
    /// Deleting the key makes the next menu load take the default full intro.
    /// </summary>
    [ContextMenu("ResetMainMenuLoadingMode")]
    public void ResetMainMenuLoadingMode()
    {
        PlayerPrefs.DeleteKey("MainMenuLoadingMode");
    }

    /// <summary>
    /// Editor helpers that preselect the intro for the next main-menu load only, since Start resets
    /// the key afterwards.
    /// </summary>
    [ContextMenu("SetWithoutFalling")]
    public void SetWithoutFalling()
    {
        PlayerPrefs.SetString("MainMenuLoadingMode", "WithoutFalling");
    }


    [ContextMenu("SetWithFalling")]
    public void SetWithFalling()
    {
        PlayerPrefs.SetString("MainMenuLoadingMode", "WithFalling");
    }

    [ContextMenu("SetTunnelAtStart")]
    public void SetTunnelAtStart()
    {
        PlayerPrefs.SetString("MainMenuLoadingMode", "TunnelAtStart");
    }
    #endregion
}
