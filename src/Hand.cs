/*
 * Drives a hint hand. At start, its sprite and the endpoints of its position tween are rescaled
 * through RatioFixer, and later again through AdvertiesmentManager on each onAdjusting.
 * SetActiveHand plays one of two alpha tweens.
 */
using UnityEngine;
using DORMETRO.Common;

public class Hand : MonoBehaviour
{
    private UIBasicSprite sprite;
    private TweenPosition tween;
    private TweenAlpha fadeOut, fadeIn;

    private void Start()
    {
        Initialize();
    }

    private void Initialize()
    {
        sprite      = GetComponent<UIBasicSprite>();
        tween       = GetComponent<TweenPosition>();

        // The first TweenAlpha on the object is taken as fadeOut and the second as fadeIn, so
        // their component order matters.
        fadeOut     = GetComponents<TweenAlpha>()[0];
        fadeIn      = GetComponents<TweenAlpha>()[1];

        AdvertiesmentManager.Instance.onAdjusting += Adjust;
        RatioFixer.Instance.Adjust( sprite );
        RatioFixer.Instance.Adjust( ref tween.@from );
        RatioFixer.Instance.Adjust( ref tween.to );
    }

    private void Adjust( Vector2 size )
    {
        AdvertiesmentManager.Instance.Adjust( sprite, size );
        AdvertiesmentManager.Instance.Adjust( ref tween.@from, size );
        AdvertiesmentManager.Instance.Adjust( ref tween.to, size );
    }

    public void SetActiveHand( bool value )
    {
        if( value )
        {
            FadeOut();
        }
        else
        {
            FadeIn();
        }
    }

    public void FadeOut()
    {
        // Resetting first restarts the tween from its start value even if it already ran.
        fadeOut.ResetToBeginning();
        fadeOut.PlayForward();
    }

    public void FadeIn()
    {
        fadeIn.ResetToBeginning();
        fadeIn.PlayForward();
    }
}
