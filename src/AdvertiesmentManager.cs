using System;
using System.Collections;
using admob;
using UnityEngine;

/// <summary>
/// Shows the banner and interstitials when ads are allowed, and then raises onAdjusting once so the
/// parts leave room for the banner.
/// </summary>
public class AdvertiesmentManager : MonoBehaviour, IAdjuster
{
    public event Action<Vector2> onAdjusting = (a) => { };

    public static AdvertiesmentManager Instance { get; private set; }

    public Admob AdmobInstance { get; private set; }

    private Func<bool> isAdsAllowed;

    private Adjuster adjuster = new Adjuster();

    /// <summary>
    /// isTesting is handed to the plug-in's setTesting.
    /// </summary>
    public void Initialize(string bannerID, string interstitialID, Func<bool> isAdsAllowed, Action<IEnumerator> executer, bool isTesting)
    {
        Instance = this;
        this.isAdsAllowed = isAdsAllowed;

        AdmobInstance = Admob.Instance();
        AdmobInstance.initAdmob(bannerID, interstitialID);
        AdmobInstance.setTesting(isTesting);

        if (isAdsAllowed())
        {
            AdmobInstance.showBannerRelative(AdSize.Banner, AdPosition.BOTTOM_CENTER, 0);
            AdmobInstance.loadInterstitial();
            executer(AdjustToBanner());
        }
    }

    /// <summary>
    /// Waits a frame, so the builder has subscribed every part, then shrinks both axes by the
    /// banner's share of the screen height.
    /// </summary>
    private IEnumerator AdjustToBanner()
    {
        yield return null;

        var factor = (Screen.height - AdSize.Banner.Height) / (float)Screen.height;
        onAdjusting(new Vector2(factor, factor));
    }

    public void OnSceneUnloaded()
    {
        AdmobInstance.removeBanner();

        if (isAdsAllowed())
        {
            AdmobInstance.showInterstitial();
        }
    }

    public void Adjust(Collider2D collider, Vector2 size)
    {
        adjuster.Adjust(collider, size);
    }

    public void Adjust(Transform transform, Vector2 size, bool withYOxis = true)
    {
        adjuster.Adjust(transform, size, withYOxis);
    }

    public void Adjust(UIWidget widget, Vector2 size)
    {
        adjuster.Adjust(widget, size);
    }

    /// <summary>
    /// Passed by ref so the caller's vector, e.g. a tween endpoint, is scaled in place.
    /// </summary>
    public void Adjust(ref Vector3 value, Vector2 size)
    {
        value = new Vector3(value.x * size.x, value.y * size.y, value.z);
    }
}
