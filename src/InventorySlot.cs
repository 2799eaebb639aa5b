/*
 * Displays one inventory item in a touchable slot and turns taps into events. Initialize must run
 * first: it caches two tap gestures and the collider, fits them through the ratio fixer and hooks
 * the taps to Once and Twice. Those handlers raise tapedOnce or tapedTwice only while the slot
 * holds an item. Assigning CurrentItem redraws the slot sprite at the item's spare-slot size.
 */
using System;
using TouchScript.Gestures;
using UnityEngine;

public class InventorySlot : MonoBehaviour
{
    public event Action<Item> presentItem = delegate { };
    public event Action<InventorySlot,Item> tapedOnce = delegate { };
    public event Action<InventorySlot, Item> tapedTwice = delegate { };

    public virtual Item CurrentItem
    {
        get { return itemInslot; }

        set
        {
            itemInslot = value;

            if (value != null)
            {
                // Copies the atlas and sprite name from the item's own sprite and sizes it to
                // spareSlotSize, truncated to whole pixels, e.g. 121.6 becomes 121.
                itemViewSprite.atlas = itemInslot.sprite.atlas;
                itemViewSprite.spriteName = itemInslot.sprite.spriteName;
                itemViewSprite.width = (int)itemInslot.spareSlotSize.x;
                itemViewSprite.height = (int)itemInslot.spareSlotSize.y;
            }
            else
            {
                // Clearing the atlas is what hides the image for an empty slot.
                itemViewSprite.atlas = null;
            }
        }
    }

    protected TapGesture once;
    protected TapGesture twice;

    [SerializeField] protected UISprite itemViewSprite;

    protected Collider2D this2DCollider;

    private Item itemInslot;

    protected IAdjuster adjuster;

    public virtual void Initialize(IAdjuster adjuster,IRatioFixer ratioFixer)
    {
        this.adjuster = adjuster;

        // The two TapGesture components are taken by their order on the object: the first drives
        // single taps and the second double taps, so fewer than two throws here.
        once = GetComponents<TapGesture>()[0];
        twice = GetComponents<TapGesture>()[1];
        this2DCollider = GetComponent<Collider2D>();

        ratioFixer.Adjust(transform,false);
        ratioFixer.Adjust(this2DCollider,true,false,true,false);

        Subscriptions();
    }

    private void Subscriptions()
    {
        once.Tapped += Once;
        twice.Tapped += Twice;
    }

    /// <summary>
    /// Overridable; taps on an empty slot are ignored.
    /// </summary>
    protected virtual void Once(object sender , EventArgs args)
    {
        if (CurrentItem != null)
        {
            tapedOnce(this, CurrentItem);
        }
    }

    protected virtual void Twice(object sender , EventArgs args)
    {
        if (CurrentItem != null)
        {
            tapedTwice(this, CurrentItem);
        }
    }

    public virtual void Adjust(Vector2 size)
    {
         adjuster.Adjust(this2DCollider, size);
         adjuster.Adjust(transform, size);
         adjuster.Adjust(itemViewSprite.transform, size);
    }

    public IAdjuster Adjuster { get { return adjuster; } }

    public void SelectItem(object sender, EventArgs args)
    {
        if (CurrentItem != null)
        {
            // Only a filled slot asks the Inventory singleton to select it.
            Inventory.Instance.SelectItem(this);
        }
    }

    public bool Collidable
    {
        set { this2DCollider.enabled = value; }
        get { return this2DCollider.enabled; }
    }
}
