/*
 * Shows and hides one scene location and points the shared navigation buttons at its neighbours.
 * Initialize caches two fades, anchors the widget to its parent panel and hooks the fade-end
 * callbacks. Showing plays the first fade, sets the back, right and left buttons from the linked
 * locations and re-enables tap gestures once the fade ends. Hiding plays the second fade, disables
 * taps and lowers child widget depths; when that fade ends it deactivates the object and restores
 * the depths. Puzzles are switched on or off along with the location.
 */
using System;
using TouchScript.Gestures;
using UnityEngine;

/// <summary>
/// Main object, Background always with the same size, also can contain puzzles
/// </summary>
public class Location : MonoBehaviour
{
    public event Action<Location , Location> goToLocationEvent = delegate { };

    public bool disableAfterStart = true;

    public Location right;
    public Location left;
    public Location back;

    public BasePuzzle[] puzzles;

    /// <summary>
    /// The amount child widget depths are lowered while hiding, e.g. depth 60 becomes 10, then
    /// returns to 60 after deactivation.
    /// </summary>
    private int fadeInDepthGap = 50;

    private TweenAlpha fadeOut;
    private TweenAlpha fadeIn;

    public void Initialize()
    {
        fadeOut = GetComponents<TweenAlpha>()[0];
        fadeIn = GetComponents<TweenAlpha>()[1];

        AnchorWidget();
        Subscriptions();
    }

    private void GapDepths(int gapValue)
    {
        // Includes inactive children, so every widget shifts and returns by the same amount.
        foreach (var widget in GetComponentsInChildren<UIWidget>(true))
        {
            widget.depth = widget.depth + gapValue;
        }
    }

    public void Subscriptions()
    {
        fadeOut.onFinished.Add(new EventDelegate(() =>
        {
            // Taps return only after the show fade ends, so nothing is tappable mid-fade.
            foreach (var tapGesture in GetComponentsInChildren<TapGesture>())
            {
                tapGesture.enabled = true;
            }
        }));

        // After the hide fade, the object is deactivated and child depths are restored by adding
        // the gap back.
        fadeIn.onFinished.Add(new EventDelegate(() =>
        {
            gameObject.SetActive(false);
            GapDepths(fadeInDepthGap);
        }));
    }

    public void SetActiveLocation(bool value)
    {
        if (value)
        {
            fadeOut.ResetToBeginning();
            fadeOut.PlayForward();

            // A missing neighbour deactivates its button; otherwise the singleton button is
            // redirected to that neighbour.
            if (back != null)
            {
                BackButton.Instance.ActivateButton();
                BackButton.Instance.destination = back;
            }
            else
            {
                BackButton.Instance.DeactivateButton();
            }
            if (right != null)
            {
                RightButton.Instance.ActivateButton();
                RightButton.Instance.destination = right;
            }
            else
            {
                RightButton.Instance.DeactivateButton();
            }
            if (left != null)
            {
                LeftButton.Instance.ActivateButton();
                LeftButton.Instance.destination = left;
            }
            else
            {
                LeftButton.Instance.DeactivateButton();
            }
        }
        else
        {
            fadeIn.ResetToBeginning();
            fadeIn.PlayForward();
            // Taps are cut off at once when hiding starts, unlike showing.
            foreach (var tapGesture in GetComponentsInChildren<TapGesture>())
            {
                tapGesture.enabled = false;
            }
            GapDepths(-fadeInDepthGap);
        }

        foreach (var puzzle in puzzles)
        {
            puzzle.SetActivePuzzle(value);
        }
    }

    [ContextMenu("Anchor")]
    public void AnchorWidget()
    {
        var widget = GetComponent<UIWidget>();
        var panel = GetComponentInParent<UIPanel>();
        // Zero offsets on all sides stretch the widget to the panel.
        widget.SetAnchor(panel.gameObject, 0, 0, 0, 0);
    }
}
