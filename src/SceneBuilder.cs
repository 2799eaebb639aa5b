/*
 * Sets up a level scene. Start initializes each subsystem in a fixed order, passing shared
 * services (the ratio fixer, an adjuster, the logger and a coroutine runner) into each one. It
 * then wires their events to sounds, level-unload handlers, layout adjustment and purchasing. Each
 * setup step and each group of subscriptions has its own try block, so a failure is logged and
 * later steps still run, but a service whose setup threw may be passed on as null. The class also
 * handles coin purchases and hint use for the shop, and reads the ads-allowed flag from
 * PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class SceneBuilder : MonoBehaviour
{
    [SerializeField] private AdvertiesmentManager advertiesmentManager;
    [SerializeField] private LocationsManager locationsManager;
    private ILocationsManager iLocationsManager;
    [SerializeField] private SoundsManager soundsManager;
    [SerializeField] private UnityEngine.Logger logger;
    private UnityEngine.ILogger iLogger;
    [SerializeField] private LevelLoader levelLoader;
    [SerializeField] private Shop shop; 
    [SerializeField] private Purchaser purchaser;
    private IPurchaser iPurchaser;
    [SerializeField] private SaveAndExit saveAndExit;
    [SerializeField] private Inventory inventory;
    [SerializeField] private ItemPresenter itemPresenter;
    [SerializeField] private BackButton backButton;
    [SerializeField] private LeftButton leftButton;
    [SerializeField] private RightButton rightButton;
    [SerializeField] private CoroutineExecuter coroutineExecuter;
    [SerializeField] private RewardManager rewardManager;
    [SerializeField] private RatioFixer ratioFixer;
    [SerializeField] private HintsManager hintsManager;
    [SerializeField] private List<BasePuzzle> puzzles;
    private Adjuster adjuster;
    private IRatioFixer iRatioFixer;
    private IAdjuster iAdjuster;

    /// <summary>
    /// Editor helper that refills the serialized references from children. rewardManager and
    /// hintsManager are not gathered here and must be assigned by hand; the logger is no component,
    /// so it is the engine's own.
    /// </summary>
    [ContextMenu("GatherComponents")]
    public void GatherComponents()
    {
        advertiesmentManager = GetComponentInChildren<AdvertiesmentManager>();
        locationsManager = GetComponentInChildren<LocationsManager>();
        soundsManager = GetComponentInChildren<SoundsManager>();
        logger = Debug.unityLogger as UnityEngine.Logger;
        levelLoader = GetComponentInChildren<LevelLoader>(true);
        shop = GetComponentInChildren<Shop>();
        saveAndExit = GetComponentInChildren<SaveAndExit>();
        inventory = GetComponentInChildren<Inventory>();
        backButton = GetComponentInChildren<BackButton>();
        leftButton = GetComponentInChildren<LeftButton>();
        rightButton = GetComponentInChildren<RightButton>();
        coroutineExecuter = GetComponentInChildren<CoroutineExecuter>();
        ratioFixer = GetComponentInChildren<RatioFixer>();
        purchaser = GetComponentInChildren<Purchaser>();
        itemPresenter = GetComponentInChildren<ItemPresenter>();
        puzzles = new List<BasePuzzle>(GetComponentsInChildren<BasePuzzle>());
    }

    private void Start()
    {
        Debug.Log("My initial point");
        Debug.Log("Bundle Version Code: " + Application.version);

        iLogger = logger;
        adjuster = new Adjuster();
        iAdjuster = adjuster;
        // Built outside any try block, so if coroutineExecuter is unassigned, Start stops before
        // any subsystem is set up.
        Action<IEnumerator> execute = coroutineExecuter.Execute;

        try
        {
            // Runs first because most later components receive iRatioFixer; if this throws,
            // iRatioFixer stays null and is handed on as null.
            ratioFixer.Initialize(GameGlobalSettings.OriginalRatio);
            iRatioFixer = ratioFixer;
            Debug.Log("RatioFixer has been initialized");
        }
        catch (Exception e)
        {
            Debug.LogError("Error in RatioFixer: " + e.Message);
        }

        try
        {
            // Must come before the shop, which is given iPurchaser.
            purchaser.Initialize(GameGlobalSettings.Products);
            iPurchaser = purchaser;
            Debug.Log("Purchaser has been initialized");
        }
        catch (Exception e)
        {
            Debug.LogError("Error in Purchaser: " + e.Message);
        }

        try
        {
            advertiesmentManager.Initialize(
                GameGlobalSettings.BannerID,
                GameGlobalSettings.InterstitialID,
                IsAdsAllowed,
                execute,
                false);
            Debug.Log("AdvertiesmentManager has been initialized");
        }
        catch (Exception e)
        {
            Debug.LogError("Error in AdvertiesmentManager: " + e.Message);
        }
        try
        {
            // Needs AdmobInstance from the ad manager, so it has to follow that manager's setup.
            rewardManager.Initialize(GameGlobalSettings.TimeToNextReward, advertiesmentManager.AdmobInstance);
        }
        catch (Exception e)
        {
            Debug.LogError("Error in RewardManager: " + e.Message);
        }
        try
        {
            levelLoader.Initialize(execute, iAdjuster);
            Debug.Log("LevelLoader has been initialized");
        }
        catch (Exception e)
        {
            Debug.LogError("Error in LevelLoader: " + e.Message);
        }
        try
        {
            // The ads flag is passed as a lambda, so the shop reads purchaser.isRemoveAdsBought
            // each time it needs it rather than the value it has now.
            shop.Initialize(() => purchaser.isRemoveAdsBought, iRatioFixer, iAdjuster, iPurchaser, iLogger,
                GameGlobalSettings.CoinsCurrentValue, GameGlobalSettings.CoinsPacks);
            GameGlobalSettings.coinsCountChanges += shop.CoinsCountHandler;

            Debug.Log("Shop has been initialized");
        }
        catch (Exception e)
        {
            Debug.LogError("Error in Shop: " + e.Message);
        }
        try
        {
            saveAndExit.Initialize(iRatioFixer, iAdjuster);
            Debug.Log("Save&Exit has been initialized");
        }
        catch (Exception e)
        {
            Debug.LogError("Error in Save&Exit: " + e.Message);
        }

        try
        {
            itemPresenter.Initialize();
            Debug.Log("ItemPresenter has been initialized");
        }
        catch (Exception e)
        {
            Debug.LogError("Error in ItemPresenter: " + e.Message);
        }

        try
        {
            inventory.Initialize(iRatioFixer, iAdjuster, iLogger);
            // itemPresenter was initialized just above, so items the inventory presents reach a
            // presenter that is already set up.
            inventory.presentItem += itemPresenter.ShowItem;
            Debug.Log("Inventory has been initialized");
        }
        catch (Exception e)
        {
            Debug.LogError("Error in Inventory: " + e.Message);
        }

        // Declared outside the try block so the unload and adjust subscriptions below can reuse
        // the same buttons, even if initialization failed partway.
        var moveButtons = new List<MoveButton>();
        try
        {
            moveButtons.Add(backButton);
            moveButtons.Add(leftButton);
            moveButtons.Add(rightButton);

            foreach (var moveButton in moveButtons)
            {
                // The buttons receive locationsManager.GoToLocation as a delegate; the manager
                // itself is only initialized after this.
                moveButton.Initialize(locationsManager.GoToLocation, iRatioFixer, iAdjuster);
            }

            Debug.Log("Move buttons has been initialized");
        }
        catch (Exception e)
        {
            Debug.LogError("Error in Move buttons: " + e.Message);
        }
        try
        {
            // The selected item is read through a lambda each time it is used, so the manager
            // always sees the inventory's current selection.
            locationsManager.Initialize(() => inventory.SelectedItem, iRatioFixer, iAdjuster, iLogger);

            iLocationsManager = locationsManager;
            // Keeps only the highest completed level: completing level 3 after level 5 leaves
            // LastCompletedLevel at 5.
            iLocationsManager.levelCompleted += (uint value) =>
            {
                if (value > GameGlobalSettings.LastCompletedLevel)
                {
                    GameGlobalSettings.LastCompletedLevel = value;
                }
            };

            Debug.Log("LocationsManager has been initialized");
        }
        catch (Exception e)
        {
            Debug.LogError("Error in LocationsManager: " + e.Message);
        }
        try
        {
            // Receives the concrete ratioFixer rather than iRatioFixer, so it gets the object even
            // if its setup above threw.
            hintsManager.Initialize(iAdjuster, ratioFixer, inventory, locationsManager, locationsManager.AllLocations);
        }
        catch (Exception e)
        {
            Debug.LogError("Error in HintsManager: " + e.Message);
        }
        try
        {
            soundsManager.Initialize();
            Debug.Log("SoundsManager has been initialized");
        }
        catch (Exception e)
        {
            Debug.LogError("Error in sounds manager: " + e.Message);
        }
        try
        {
            foreach (var puzzle in puzzles)
            {
                // Only puzzles in the serialized list are initialized here, while the onAdjusting
                // wiring below subscribes every BasePuzzle child, including inactive ones.
                puzzle.Initialize(ratioFixer, adjuster);
            }

            Debug.Log("Puzzles has been initialized");
        }
        catch (Exception e)
        {
            Debug.LogError("Error in Puzzles: " + e.Message);
        }
        try
        {
            // All sound hookups share one try block, so an exception partway leaves the remaining
            // events unbound.
            hintsManager.hintLaunched += soundsManager.HintActivated;
            inventory.itemPickingUp += soundsManager.PickupItem;
            inventory.itemSelecting += soundsManager.SelectItem;
            saveAndExit.onPausePressed += soundsManager.ButtonPressed;
            saveAndExit.onSaveAndExitPressed += soundsManager.ButtonPressed;
            shop.closeShop += soundsManager.ButtonPressed;
            shop.hintUsed += soundsManager.ButtonPressed;
            shop.offerClicked += soundsManager.ButtonPressed;
            shop.openShop += soundsManager.ButtonPressed;
            shop.plusClicked += soundsManager.ButtonPressed;
            shop.useHintClicked += soundsManager.ButtonPressed;
            shop.goToShopClicked += soundsManager.ButtonPressed;
            // A static event; the product id and type are ignored when the sound plays.
            Purchaser.productPurchasedSuccess += (string id, ProductType type) => soundsManager.CoinPurchasingSuccess();
            locationsManager.onLocationSwitching += soundsManager.Walk;
        }
        catch (Exception e)
        {
            Debug.LogError("Error in SoundsBinding: " + e.Message);
        }
        try
        {
            // onLevelUnloadEvent fans out to each component's OnLevelCompletedHandler, including
            // every interactable object and every move button.
            levelLoader.onNewSceneLoading += advertiesmentManager.OnSceneUnloaded;
            levelLoader.onLevelUnloadEvent += shop.OnLevelCompletedHandler;
            levelLoader.onLevelUnloadEvent += saveAndExit.OnLevelCompletedHandler;
            levelLoader.onLevelUnloadEvent += inventory.OnLevelCompletedHandler;

            foreach (var item in locationsManager.InteractableObjects)
            {
                levelLoader.onLevelUnloadEvent += item.OnLevelCompletedHandler;
            }

            foreach (var item in moveButtons)
            {
                levelLoader.onLevelUnloadEvent += item.OnLevelCompletedHandler;
            }

            Debug.Log("OnLevel finishing subscriptions succeeded");

            // Completing a level and pressing save-and-exit store different MainMenuLoadingMode
            // values in PlayerPrefs.
            locationsManager.levelCompleted += (uint arg) =>
            {
                PlayerPrefs.SetString("MainMenuLoadingMode", "TunnelAtStart");
            };
            // This handler is added before LoadMainMenu is subscribed further down, and multicast
            // delegates run in subscription order, so the mode is written before the menu load
            // starts.
            saveAndExit.onSaveAndExitPressed += () =>
            {
                PlayerPrefs.SetString("MainMenuLoadingMode", "WithoutFalling");
            };
        }
        catch (Exception e)
        {
            Debug.LogError("Error in OnLevel finishing subscriptions: " + e.Message);
        }
        try
        {
            // onAdjusting broadcasts one Vector2 to every handler subscribed here: the fixed
            // components, each inventory slot, each interactable object, each move button and each
            // hint step.
            advertiesmentManager.onAdjusting += levelLoader.Adjust;
            advertiesmentManager.onAdjusting += shop.Adjust;
            advertiesmentManager.onAdjusting += saveAndExit.Adjust;
            advertiesmentManager.onAdjusting += inventory.Adjust;

            // These collections are enumerated once, here, so entries added to them later are not
            // subscribed.
            foreach (var item in inventory.Slots)
            {
                advertiesmentManager.onAdjusting += item.Adjust;
            }

            foreach (var item in locationsManager.InteractableObjects)
            {
                advertiesmentManager.onAdjusting += item.Adjust;
            }

            foreach (var item in moveButtons)
            {
                advertiesmentManager.onAdjusting += item.Adjust;
            }

            foreach (var step in hintsManager.AllSteps)
            {
                advertiesmentManager.onAdjusting += step.Adjust;
            }

            // The true argument includes inactive children, so a disabled checkers field is still
            // subscribed.
            if (GetComponentInChildren<CheckersField>(true) != null)
            {
                advertiesmentManager.onAdjusting += GetComponentInChildren<CheckersField>(true).Adjust;
            }

            // Looked up again with inactive children included, instead of using the puzzles list.
            foreach (var puzzle in GetComponentsInChildren<BasePuzzle>(true))
            {
                advertiesmentManager.onAdjusting += puzzle.Adjust;
            }

            saveAndExit.onSaveAndExitPressed += levelLoader.LoadMainMenu;

            Debug.Log("OnAdjusting subscriptions succeeded");
        }
        catch (Exception e)
        {
            Debug.LogError("Error in OnAdjusting subscriptions: " + e.Message);
        }
        try
        {
            // Purchases pass through this class: the shop asks for coins, the purchaser reports
            // success through a static event, and hint use is checked against the coin balance.
            shop.coinsPurchasingAttempt += OnCoinsPurchasingHandler;
            shop.useHintClicked += OnUseHintClickedHandler;
            Purchaser.productPurchasedSuccess += OnCoinsPurchasingSuccess;
        }
        catch (Exception e)
        {
            Debug.LogError("Error in PurchasingSubscriptions: " + e.Message);
        }
    }

    /// <summary>
    /// The coin event is static and outlives the scene, so the shop's handler leaves with it.
    /// </summary>
    private void OnDestroy()
    {
        GameGlobalSettings.coinsCountChanges -= shop.CoinsCountHandler;
    }

    /// <summary>
    /// The product id is the template followed by the coin amount, so a request for 500 coins asks
    /// for the template plus "500".
    /// </summary>
    public void OnCoinsPurchasingHandler(int value)
    {
        iPurchaser.BuyProduct(GameGlobalSettings.CoinsProductIdTemplate + value);
        Debug.Log("In OnCoinsPurchasingHandler, value = " + value);
    }

    /// <summary>
    /// Adds coins to the balance directly, with no purchase involved.
    /// </summary>
    private void TempBuyCoinsHandler(int value)
    {
        GameGlobalSettings.CoinsCurrentValue += value;
    }

    private void OnUseHintClickedHandler()
    {
        // Ignored while a hint is already active, so repeated clicks cannot launch or charge
        // twice.
        if (!hintsManager.IsActive)
        {
            if (GameGlobalSettings.CoinsCurrentValue >= GameGlobalSettings.SingleHintCost)
            {
                shop.CloseShop();
                hintsManager.LaunchHint();
                // Coins are taken once a hint has launched; with every hint used none launches.
                if (hintsManager.IsActive)
                {
                    GameGlobalSettings.CoinsCurrentValue -= GameGlobalSettings.SingleHintCost;
                }
            }
            else
            {
                // With too few coins, the shop switches to its second window instead.
                shop.GoToWindow(shop.ShopWindows[1]);
            }
        }
    }

    private void OnCoinsPurchasingSuccess(string productId, ProductType type)
    {
        try
        {
            Debug.Log("In OnCoinsPurchasingSuccess");

            // The remove-ads product also arrives through this event and must not be counted as a
            // coin pack.
            if (productId == GameGlobalSettings.RemoveAdsID)
            {
                Debug.LogError("Error: unexpected remoads buying attempt");
                return;
            }


            // Reverses the id scheme used in OnCoinsPurchasingHandler: removing the template from
            // the template plus "500" leaves "500", so 500 coins are added. Any other remainder
            // that is not a number makes Convert.ToInt32 throw.
            int coinsValue =
                Convert.ToInt32(productId.Replace(GameGlobalSettings.CoinsProductIdTemplate, string.Empty));
            Debug.Log("Current value: " + GameGlobalSettings.CoinsCurrentValue);
            GameGlobalSettings.CoinsCurrentValue += coinsValue;
            // Copies the new balance into the shop.
            shop.Coins = GameGlobalSettings.CoinsCurrentValue;

            Debug.Log("Becomes: " + GameGlobalSettings.CoinsCurrentValue);
        }
        catch (Exception)
        {
            Debug.LogError("In OnCoinsPurchasingSuccess error");
            // Rethrows after logging, so the exception still reaches the code that raised the
            // event.
            throw;
        }
    }

    public bool IsAdsAllowed()
    {
        // On first run the value is empty, so "True" (from Convert.ToString(true)) is stored and
        // ads are allowed.
        if (String.IsNullOrEmpty(PlayerPrefs.GetString("AdsAllowed")))
        {
            PlayerPrefs.SetString("AdsAllowed", Convert.ToString(true));
            return true;
        }
        else
        {
            // Any stored text that is not a boolean string makes Convert.ToBoolean throw a
            // FormatException.
            return Convert.ToBoolean(PlayerPrefs.GetString("AdsAllowed"));
        }
    }


    private void OnCoinsPurchasingSuccessSound(string productId)
    {
        // Checks that a sounds manager is assigned before the purchase sound plays.
        if (soundsManager != null)
        {
            soundsManager.CoinPurchasingSuccess();
        }
    }
}
