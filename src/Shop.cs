/*
 * Runs the in-game coin shop. Initialize must be called with its dependencies before use; after
 * that, the shop button opens the first window, navigation methods swap windows, and offer methods
 * raise coinsPurchasingAttempt with an amount for outside code to handle. The coin count lives in
 * Coins, whose setter also refreshes the label. A blocking collider is enabled while the shop is
 * open and is disabled only after the closing window finishes its fade.
 */
using UnityEngine;
using System;

public class Shop : MonoBehaviour
{
    public Collider2D blockingCollider;

    [ Space( 10 ) ]
    [SerializeField]
    private ShopWindow currentWindow;

    [SerializeField]
    private ShopWindow[] shopWindows;

    [ Space( 10 ) ]
    public TouchScript.Gestures.TapGesture shopButton;
    public Collider2D shopCollider;

    [Space(10) ]
    public UILabel coinsLabel;

    [Space(10)]
    public IPurchaser purchaser;
    [Space(10)]
    private int[] offers = new int [] { 20, 60, 150, 400, 900, 2000 };


    /// <summary>
    /// Every event starts with an empty handler, so Invoke works even when no one has subscribed.
    /// </summary>
    public event Action plusClicked          = delegate { };
    public event Action useHintClicked       = delegate { };
    public event Action hintUsed             = delegate { };
    public event Action closeShop            = delegate { };
    public event Action openShop             = delegate { };
    public event Action offerClicked         = delegate { };
    public event Action goToShopClicked      = delegate { };
    public event Action<int> coinsPurchasingAttempt = delegate { };

    /// <summary>
    /// Until Initialize replaces it, calling check throws.
    /// </summary>
    public Func<bool> check = () => { throw new Exception(); };
    private int defaultCoinsValue;
    private int coins;
    private bool isInitialiazed = false;

    public ShopWindow [] ShopWindows { get { return shopWindows; } }

    public IRatioFixer RatioFixer { get; private set; }
    public IAdjuster Adjuster { get; private set; }
    public static Shop Instance { get; private set; }


    public int Coins
    {
        get { return coins; }
        set
        {
            coins = value;
            coinsLabel.text = value.ToString();
        }
    }

    public void Initialize( Func<bool> check, IRatioFixer ratioFixer, IAdjuster adjuster, IPurchaser purchaser, ILogger logger, int startCoinsCount, int []offers = null )
    {
        // Repeat calls return early, so windows are not initialized and handlers are not
        // subscribed twice.
        if(isInitialiazed)
            return;

        this.purchaser = purchaser;
        Adjuster = adjuster;
        this.check = check;
        RatioFixer = ratioFixer;
        if( offers != null )
            this.offers = offers;

        foreach( var win in shopWindows )
        {
            win.Initialize( ratioFixer );
        }
        AdjustToRatio();
        Subscriptions();
        // Instance is published only after setup, and Coins is assigned last so the label shows
        // the starting count.
        Instance = this;
        Coins = startCoinsCount;
        isInitialiazed = true;
    }

    public void CoinsCountHandler( int coinsValue ) { Coins = coinsValue; }

    private void Subscriptions()
    {
        shopButton.Tapped += (object sender, EventArgs args) => 
        {
            OpenShop();
        };
    }

    public void PlusClicked()
    {
        // Index 2 is the offers window here and in ToOffersWindow, and OpenShop uses index 0, so
        // shopWindows needs at least three entries.
        GoToWindow( shopWindows[2] ); 
        plusClicked.Invoke();
    }

    public void OfferPressed( int purchasedCoinsValue )
    {
        // Unlike Offer1 to Offer6, this passes the caller's amount and does not raise
        // offerClicked.
        coinsPurchasingAttempt.Invoke( purchasedCoinsValue );
    }

    private void AdjustToRatio()
    {
        RatioFixer.Adjust( shopCollider.transform );
        RatioFixer.Adjust( shopCollider, true, false, true, false );

        foreach( var item in shopCollider.GetComponentsInChildren<Transform>() )
        {
            RatioFixer.Adjust( item.transform );
        }
    }

    public void Adjust( Vector2 size )
    {
        var transforms = shopButton.GetComponentsInChildren<Transform>();
        for( int i = 0; i < transforms.Length; i++ )
        {
            Adjuster.Adjust( transforms[i], size );
        }
        Adjuster.Adjust( shopCollider, size );
    }

    public void OnLevelCompletedHandler()
    {
        shopCollider.enabled = false;
    }

    public void OpenShop()
    {
        shopWindows[0].OpenWindow();
        currentWindow = shopWindows[0];
        blockingCollider.enabled = true;
        openShop.Invoke();
    }

    public void CloseShop()
    {
        currentWindow.CloseWindow();
        // The window clears this once event after it fires, so the collider is disabled when the
        // fade ends and the handler does not pile up over later closes.
        currentWindow.onFadeInFinishOnceEvent += DisableBlockingCollider;
        closeShop.Invoke();
    }

    private void DisableBlockingCollider( object sender, EventArgs e )
    {
        blockingCollider.enabled = false;
    }

    public void GoToWindow( ShopWindow destination )
    {
        // The old window starts fading and loses its colliders while the destination is activated,
        // and both transitions run at the same time.
        currentWindow.CloseWindow();
        destination.OpenWindow();
        currentWindow     = destination;
    }

    public void ToOffersWindow()
    {
        GoToWindow( shopWindows[2] );
        goToShopClicked.Invoke();
    }

    public void TempOffer()
    {
        // Adds coins straight through the setter without raising coinsPurchasingAttempt, so 100
        // coins become 150.
        Coins += 50;
    }

    public void Offer1()
    {
        coinsPurchasingAttempt.Invoke( offers[0] );
        offerClicked.Invoke();
    }

    public void Offer2()
    {
        coinsPurchasingAttempt.Invoke( offers[1] );
        offerClicked.Invoke();
    }

    public void Offer3()
    {
        coinsPurchasingAttempt.Invoke( offers[2] );
        offerClicked.Invoke();
    }

    public void Offer4()
    {
        coinsPurchasingAttempt.Invoke( offers[3] );
        offerClicked.Invoke();
    }

    public void Offer5()
    {
        coinsPurchasingAttempt.Invoke( offers[4] );
        offerClicked.Invoke();
    }

    public void Offer6()
    {
        coinsPurchasingAttempt.Invoke( offers[5] );
        offerClicked.Invoke();
    }

    public void UseHintPressed()
    {
        useHintClicked.Invoke();
    }

    [ ContextMenu("Reset coins value") ]
    public void ZeroCoins()
    {
        Coins = 0;
    }
}
