/*
 * Makes a scene object tappable and saves or restores its visible, collidable and alpha state as a
 * small byte array. Initialize receives the selected-item source, ratio fixer and adjuster. It
 * caches the collider, tap gesture, sprite and two alpha tweens, records the starting state in
 * defaultState, hooks the tap to ExecuteHandler and optionally anchors the widget. ExecuteHandler
 * runs actionsWithoutItem and, when the selected item equals requaredItem, reports the use and
 * runs actionsWithItem, in the order withItemFirst picks.
 */
using System;
using System.Collections.Generic;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class InteractableObject : MonoBehaviour
{
    /// <summary>
    /// A GUID string; both the constructor and the ResetID context menu replace it with a new one.
    /// </summary>
    [UniqueIdentifier]
    [SerializeField]
    string id;

    [UnityEngine.SerializeField]
    bool visible;

    [UnityEngine.SerializeField]
    bool collidable;

    [UnityEngine.SerializeField]
    float alpha;

    [UnityEngine.SerializeField]
    Item requaredItem;

    [Space(10)]
    public bool withItemFirst;
    public UnityEngine.Events.UnityEvent actionsWithoutItem;
    public UnityEngine.Events.UnityEvent actionsWithItem;

    [Space(10)]
    public bool anchor = true;

    [Space(10)]
    public UnityEngine.Events.UnityEvent onFadeOutOnFinish;
    public UnityEngine.Events.UnityEvent onFadeInOnFinish;

    Collider2D this2Dcollider;
    TapGesture gesture;
    TweenAlpha fadeOut;
    TweenAlpha fadeIn;
    UIBasicSprite thisImage;
    /// <summary>
    /// The caller supplies how the selected item is read, so this class never reads the inventory
    /// itself.
    /// </summary>
    Func<Item> getSelectedItem;

    IRatioFixer ratioFixer;
    IAdjuster adjuster;

    bool isInitialiazed;

    public string ID
    {
        get { return id; }
        private set { }
    }

    public Item RequaredItem
    {
        get
        {
            return requaredItem;
        }
    }

    byte[] defaultState;
    public byte[] DefaultState
    {
        get
        {
            return defaultState;
        }
    }

    public Collider2D Collider
    {
        get
        {
            return this2Dcollider;
        }
    }

    /// <summary>
    /// Called with requaredItem just before actionsWithItem runs; it starts as a no-op.
    /// </summary>
    Action<Item> itemUsed = (Item a) => { };

    public InteractableObject()
    {
        ResetID();
    }

    public virtual void Initialize(Func<Item> getSelectedItem, IRatioFixer ratioFixer, IAdjuster adjuster)
    {
        if (isInitialiazed)
            return;

        this.ratioFixer = ratioFixer;
        this.adjuster = adjuster;
        this.getSelectedItem = getSelectedItem;
        gesture = GetComponent<TapGesture>();
        this2Dcollider = GetComponent<Collider2D>();
        // Needs at least two TweenAlpha components: the first fades out and the second fades in.
        fadeOut = GetComponents<TweenAlpha>()[0];
        fadeIn = GetComponents<TweenAlpha>()[1];
        thisImage = GetComponent<UIBasicSprite>();

        ratioFixer.Adjust(this2Dcollider, true, false, false, false);

        // Taken after the collider adjustment and before any tap can change anything, so it holds
        // the object's starting visibility, collider state and alpha.
        defaultState = GetState();

        Subscriptions();

        ID = id;

        if (anchor)
            AnchorWidget();

        isInitialiazed = true;
    }

    public void SetState(bool visible, bool collidable, float alpha)
    {
        thisImage.enabled = visible;
        this2Dcollider.enabled = collidable;
        thisImage.alpha = alpha;
    }

    /// <summary>
    /// Reads the layout GetState writes: byte 0 is visible, byte 1 is collidable, and bytes 2 to 5
    /// are the alpha float. An array shorter than six bytes throws.
    /// </summary>
    public void SetState(byte[] state)
    {
        var visible = BitConverter.ToBoolean(state, 0);
        thisImage.enabled = visible;

        var collidable = BitConverter.ToBoolean(state, 1);
        this2Dcollider.enabled = collidable;

        var alpha = BitConverter.ToSingle(state, 2);
        thisImage.alpha = alpha;
    }

    public byte[] GetState()
    {
        var result = new List<byte>();
        // BitConverter writes one byte per bool and four per float, so the result is six bytes.
        // For example, visible, not collidable, alpha 1 gives 01 00 followed by the bytes of 1.0f
        // in the machine's byte order, which is 00 00 80 3F on little-endian.
        result.AddRange(BitConverter.GetBytes(thisImage.enabled));
        result.AddRange(BitConverter.GetBytes(this2Dcollider.enabled));
        result.AddRange(BitConverter.GetBytes(thisImage.alpha));

        return result.ToArray();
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

    public void Adjust(Vector2 size)
    {
        adjuster.Adjust(this2Dcollider, size);
    }

    public void OnLevelCompletedHandler()
    {
        SetActiveCollider(false);
    }

    public void SetActiveCollider(bool value)
    {
        try
        {
            this2Dcollider.enabled = value;
        }
        catch (Exception e)
        {
            Debug.LogError(name + " " + e.Message);
        }
    }

    public void FadeOut()
    {
        try
        {
            fadeOut.ResetToBeginning();
            fadeOut.PlayForward();
        }
        catch (Exception e)
        {
            Debug.LogError(name + " " + e.Message);
        }
    }

    public void FadeIn()
    {
        try
        {
            fadeIn.ResetToBeginning();
            fadeIn.PlayForward();
        }
        catch (Exception e)
        {
            Debug.LogError(name + " " + e.Message);
        }
    }

    public void ExecuteHandler(object sender, EventArgs args)
    {
        if (withItemFirst)
        {
            // A null requaredItem matches when nothing is selected, so the item branch also runs
            // in that case.
            if (getSelectedItem() == requaredItem)
            {
                itemUsed(requaredItem);
                actionsWithItem.Invoke();
            }
            actionsWithoutItem.Invoke();
        }
        else
        {
            actionsWithoutItem.Invoke();

            if (getSelectedItem() == requaredItem)
            {
                itemUsed(requaredItem);
                actionsWithItem.Invoke();
            }
        }
    }

    public void ClearActionsWithoutItem()
    {
        actionsWithoutItem = new UnityEngine.Events.UnityEvent();
    }

    public void ClearActionsWithItem()
    {
        actionsWithItem = new UnityEngine.Events.UnityEvent();
    }

    public void EnableColliders()
    {
        this2Dcollider.enabled = true;
    }

    public void DisableCollider()
    {
        this2Dcollider.enabled = false;
    }

    [ContextMenu("Anchor")]
    public void AnchorWidget()
    {
        var thisUIWidget = GetComponent<UIWidget>();
        // Anchors to the UIPanel on or above the object tagged LocationsManager rather than this
        // object's own parent, with zero offsets on every side. An object with that tag must
        // exist.
        var parent = GameObject.FindGameObjectWithTag("LocationsManager").GetComponentInParent<UIPanel>();
        thisUIWidget.SetAnchor(parent.gameObject, 0, 0, 0, 0);
    }

    [ContextMenu("ResetID")]
    public void ResetID()
    {
        // Running this from the constructor gives each new instance its own GUID; the context menu
        // regenerates it by hand.
        id = System.Guid.NewGuid().ToString();
    }
}
