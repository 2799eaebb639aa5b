/*
 * Drives a pause menu. The first Initialize rescales its widgets and pause collider to the screen
 * ratio, wires the save-and-exit button to an event and publishes this object as Instance.
 * OnPausePress switches between playing the down tween and the up tween on child objects. Both
 * buttons raise events that other components subscribe to.
 */
using UnityEngine;
using System;

public class SaveAndExit : MonoBehaviour {

    public static SaveAndExit Instance { get; private set; }

    public event Action onPausePressed = () => { };
    public event Action onSaveAndExitPressed = () => { };

    private IRatioFixer ratioFixer;
    private IAdjuster adjuster;

    private bool activated = false;

    [Space(10)]
    public UIButton saveAndExitButton;
    [Space(10)]
    public UIWidget saveAndExitWidget;
    [Space(10)]
    public Collider2D pauseCollider;
    [Space(10)]
    public Collider2D blockingCollider;
    [Space(10)]
    public UIWidget pause;
    public UIWidget backgound;

    private TweenPosition downMenu;
    private TweenPosition upMenu;

    private bool isInitialiazed = false;

    public void Initialize(IRatioFixer ratioFixer, IAdjuster adjuster)
    {
        if (isInitialiazed)
            return;

        // Relies on the order of children: the first TweenPosition found plays when the menu
        // activates and the second when it deactivates. With fewer than two, this throws.
        downMenu = GetComponentsInChildren<TweenPosition>()[0];
        upMenu = GetComponentsInChildren<TweenPosition>()[1];

        this.ratioFixer = ratioFixer;
        this.adjuster = adjuster;

        AdjustToAspectRatio();
        Subscriptions();

        Instance = this;

        isInitialiazed = true;
    }


    private void AdjustToAspectRatio()
    {
        ratioFixer.Adjust(pause);
        // Only the collider width is scaled; its height and offset stay as they are.
        ratioFixer.Adjust(pauseCollider, true, false, false, false);
        ratioFixer.Adjust(backgound);
        ratioFixer.Adjust(saveAndExitWidget);
    }

    private void Subscriptions()
    {
        saveAndExitButton.onClick.Add(new EventDelegate(() =>
        {
            onSaveAndExitPressed();
        }));
    }

    /// <summary>
    /// Disabling both colliders stops further pause and save-and-exit clicks once a level has
    /// ended.
    /// </summary>
    public void OnLevelCompletedHandler()
    {
        pauseCollider.enabled = false;
        saveAndExitButton.GetComponent<Collider2D>().enabled = false;
    }

    public void Adjust(Vector2 size)
    {
        adjuster.Adjust(saveAndExitButton.GetComponent<UIWidget>(), size);
        adjuster.Adjust(pause, size);
        adjuster.Adjust(backgound, size);
    }

    public void OnPausePress()
    {
        if (!activated)
        {
            downMenu.ResetToBeginning();
            downMenu.PlayForward();

            blockingCollider.enabled = true;

            activated = true;
        }
        else
        {
            upMenu.ResetToBeginning();
            upMenu.PlayForward();

            activated = false;
        }

        // Raised on both opening and closing, after the activated flag has flipped.
        onPausePressed();
    }
}
