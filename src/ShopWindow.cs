/*
 * Shows and hides one shop window with two alpha tweens. OpenWindow activates the object and plays
 * fadeOut, whose finish re-enables child colliders. CloseWindow disables those colliders and plays
 * fadeIn, whose finish raises the finish events and deactivates the object. Initialize must run
 * before either, since it fetches the tweens and attaches these handlers.
 */
using System;
using UnityEngine;

public class ShopWindow : MonoBehaviour
{
    [ HideInInspector ]
    public TweenAlpha fadeOut;
    [ HideInInspector ]
    public TweenAlpha fadeIn;

    public event EventHandler onFadeInFinishEvent       = delegate { };
    public event EventHandler onFadeInFinishOnceEvent   = delegate { };
    
    private IRatioFixer iRatioFixer;


    public void Initialize( IRatioFixer iRatioFixer )
    {
        // The first TweenAlpha component becomes fadeOut and the second becomes fadeIn.
        fadeOut = GetComponents<TweenAlpha>()[0];
        fadeIn  = GetComponents<TweenAlpha>()[1];
        this.iRatioFixer = iRatioFixer;
        // Each call adds another set of handlers and another onAdjusting subscription, so this
        // should run once per window.
        Subscriptions();
        AdvertiesmentManager.Instance.onAdjusting += Adjust;
    }

    private void Subscriptions()
    {
        fadeOut.onFinished.Add( new EventDelegate( () => 
            { 
                SetActiveColliders( true ); 
            }
        ));
        fadeIn.AddOnFinished( () => 
        {
            onFadeInFinishEvent.Invoke( this, null );
            onFadeInFinishOnceEvent.Invoke( this, null );
            // Resetting after the invoke makes handlers added to the once event run for a single
            // close only.
            onFadeInFinishOnceEvent = delegate { };
            gameObject.SetActive( false );
        }
        );
        AdjustToRatio();
    }

    public void AdjustToRatio()
    {
        foreach( var item in GetComponentsInChildren<UIWidget>() )
        {
            iRatioFixer.Adjust( item, false );
            iRatioFixer.Adjust( item.transform, false );
        }
    }

    private void Adjust( Vector2 size )
    {
        foreach( var item in GetComponentsInChildren<UIWidget>() )
        {
            AdvertiesmentManager.Instance.Adjust( item, size );
        }
    }

    public void FadeOut()
    {
        fadeOut.ResetToBeginning();
        fadeOut.PlayForward();
    }

    public void FadeIn()
    {
        fadeIn.ResetToBeginning();
        fadeIn.PlayForward();
    }

    private void SetActiveColliders( bool value )
    {
        foreach( var item in GetComponentsInChildren<Collider2D>() )
        {
            item.enabled = value;
        }
    }

    public void OpenWindow()
    {
        gameObject.SetActive( true );
        FadeOut();
    }

    public void CloseWindow()
    {
        SetActiveColliders( false );
        FadeIn();
    }
}
