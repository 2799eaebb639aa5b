/*
 * Raises onDoubleTap when the second TapGesture on this object reports a tap, and rescales this
 * object's collider and transform whenever AdvertiesmentManager raises onAdjusting.
 */
using DORMETRO.Common;
using UnityEngine;
using UnityEngine.UI;

public class DoubleTapListener : MonoBehaviour
{
    protected TouchScript.Gestures.TapGesture once;
    protected TouchScript.Gestures.TapGesture twice;
    protected Collider2D this2DCollider;

    public Button.ButtonClickedEvent onDoubleTap;


    private void Start()
    {
        Initialize();
    }

    private void Initialize()
    {
        // Gestures are picked by component order, so at least two TapGesture components must
        // exist, and the second one drives onDoubleTap.
        once = GetComponents<TouchScript.Gestures.TapGesture>()[0];
        twice = GetComponents<TouchScript.Gestures.TapGesture>()[1];
        this2DCollider = GetComponent<Collider2D>();
        Subscriptions();
    }

    private void Subscriptions()
    {
        twice.Tapped += ( object sender, System.EventArgs args ) => 
        { 
            onDoubleTap.Invoke(); 
        };
        AdvertiesmentManager.Instance.onAdjusting += Adjust;
    }

    private void Adjust( Vector2 size )
    {
        AdvertiesmentManager.Instance.Adjust( this2DCollider, size );
        AdvertiesmentManager.Instance.Adjust( transform, size );
    }
}
