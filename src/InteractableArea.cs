/*
 * Makes a tappable scene area run inspector-set actions, plus a second set that runs only when the
 * inventory's selected item equals the assigned item. Start passes the scene singletons into
 * Initialize, which caches the collider, tap gesture, sprite and two alpha tweens, hooks level
 * unload and size adjustment, then wires the tap to ExecuteHandler and each tween's finish to its
 * event. Level unload switches the collider off, and FadeOut and FadeIn restart their tweens from
 * the beginning.
 */
using System;
using System.Collections.Generic;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.UI;

public class InteractableArea : MonoBehaviour
{
    /// <summary>
    /// fadeOut and fadeIn come from the first and second TweenAlpha on this object, so it needs at
    /// least two, in that order.
    /// </summary>
    private TweenAlpha fadeOut;
    private TweenAlpha fadeIn;
    private Collider2D this2Dcollider;
    private TapGesture gesture;

    private EventHandler updateEvent = (a, b) => { };

    public Item item;

    [Space(10)]
    public Button.ButtonClickedEvent actionsWithoutItem;
    public Button.ButtonClickedEvent actionsWithItem;

    [Space(10)]
    public List<EventDelegate> hintsPasser;

    [Space(10)]
    public bool withItemFirst;

    [Space(10)]
    public Button.ButtonClickedEvent onFadeOutOnFinish;
    public Button.ButtonClickedEvent onFadeInOnFinish;

    UIBasicSprite thisImage;

    bool isInitialiazed;

    IRatioFixer ratioFixer;
    IAdjuster adjuster;

    private void Start()
    {
        Initialize(RatioFixer.Instance, handler => LevelLoader.Instance.onLevelUnloadEvent += handler,
            handler => AdvertiesmentManager.Instance.onAdjusting += handler, AdvertiesmentManager.Instance);
    }

    private void Initialize(IRatioFixer ratioFixer, Action<Action> onLevelUnload, Action<Action<Vector2>> onAdjust, IAdjuster adjuster)
    {
        // The guard keeps a repeated call from subscribing the tap and tween handlers again, which
        // would run every action twice per tap.
        if (isInitialiazed)
            return;

        this.ratioFixer = ratioFixer;
        this.adjuster = adjuster;

        gesture = GetComponent<TapGesture>();
        this2Dcollider = GetComponent<Collider2D>();
        fadeOut = GetComponents<TweenAlpha>()[0];
        fadeIn = GetComponents<TweenAlpha>()[1];
        thisImage = GetComponent<UIBasicSprite>();

        ratioFixer.Adjust(this2Dcollider, true, false, false, false);

        // The caller's subscribers attach the handlers to its level-unload and adjusting events.
        onLevelUnload(OnLevelUnload);
        onAdjust(Adjust);

        Subscriptions();

        isInitialiazed = true;
    }

    private void Subscriptions()
    {
        if (gesture != null)
        {
            gesture.Tapped += ExecuteHandler;
        }

        fadeIn.AddOnFinished(() => onFadeInOnFinish.Invoke());
        fadeOut.AddOnFinished(() => onFadeOutOnFinish.Invoke());
    }

    private void Adjust(Vector2 size)
    {
        adjuster.Adjust(this2Dcollider, size);
    }

    void OnLevelUnload()
    {
        SetActiveCollider(false);
    }

    void Update()
    {
        updateEvent(gameObject, null);
    }

    public void SetActiveCollider(bool value)
    {
        try
        {
            // Failures are logged with the object's name rather than passed up to the caller.
            this2Dcollider.enabled = value;
        } catch (Exception e)
        {
            Debug.Log(name + " " + e.Message);
        }
    }

    public void FadeOut()
    {
        try
        {
            // Resetting first makes each call replay the fade from its start, even after it has
            // already finished.
            fadeOut.ResetToBeginning();
            fadeOut.PlayForward();
        }
        catch (Exception e)
        {
            Debug.Log(name + " " + e.Message);
        }
    }

    public void FadeIn()
    {
        fadeIn.ResetToBeginning();
        fadeIn.PlayForward();
    }

    public void ExecuteHandler(object sender, EventArgs args)
    {
        // The branches differ only in whether the item actions run before or after
        // actionsWithoutItem. For example, with withItemFirst true and the matching item selected,
        // the order is ItemUsed, actionsWithItem, actionsWithoutItem. If item is unset and nothing
        // is selected, both sides are null, so the item branch runs too.
        if (withItemFirst)
        {
            if (Inventory.Instance.SelectedItem == item)
            {
                Inventory.Instance.ItemUsed(item);
                actionsWithItem.Invoke();
            }
            actionsWithoutItem.Invoke();
        }
        else
        {
            actionsWithoutItem.Invoke();

            if (Inventory.Instance.SelectedItem == item)
            {
                Inventory.Instance.ItemUsed(item);
                actionsWithItem.Invoke();
            }
        }
    }

    public void ClearActionsWithoutItem()
    {
        // Replacing the event drops every listener, including those set in the inspector.
        actionsWithoutItem = new Button.ButtonClickedEvent();
    }

    public void ClearActionsWithItem()
    {
        actionsWithItem = new Button.ButtonClickedEvent();
    }

    public void EnableColliders()
    {
        this2Dcollider.enabled = true;
    }

    public void DisableCollider()
    {
        this2Dcollider.enabled = false;
    }

    //Вызывается при активации вложенных обработчиков на событие OnClick
    public void PassHints()
    {
        foreach(var pass in hintsPasser)
        {
            pass.Execute();
        }
    }

    [ContextMenu("Anchor")]
    public void AnchorWidget()
    {
        // GetComponentInParent also checks this object, so the widget anchors to the nearest
        // UIPanel upward, with all four offsets zero.
        var thisUIWidget = GetComponent<UIWidget>();
        var parent = GetComponentInParent<UIPanel>();
        thisUIWidget.SetAnchor(parent.gameObject, 0, 0, 0, 0);
    }
}
