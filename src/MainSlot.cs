/*
 * A slot that mirrors another slot's item at main-slot size and reports single taps through
 * mainSlotTaped. Initialize runs the base setup, swaps the base tap handlers for its own and then
 * uses the UISprite on this object for display.
 */
using System;
using TouchScript.Gestures;
using UnityEngine;

public class MainSlot : InventorySlot
{
    public event Action mainSlotTaped;

    public InventorySlot ReflectedSlot
    {
        get { return reflectedSlot; }

        set
        {
            reflectedSlot = value;

            if (reflectedSlot != null)
            {
                // Draws the reflected slot's item at mainSlotSize rather than the spare size the
                // base setter uses.
                itemViewSprite.atlas = reflectedSlot.CurrentItem.sprite.atlas;
                itemViewSprite.spriteName = reflectedSlot.CurrentItem.sprite.spriteName;
                itemViewSprite.width = (int)reflectedSlot.CurrentItem.mainSlotSize.x;
                itemViewSprite.height = (int)reflectedSlot.CurrentItem.mainSlotSize.y;
            }
            else
            {
                itemViewSprite.atlas = null;
            }
        }
    }

     public override void Initialize(IAdjuster adjuster, IRatioFixer ratioFixer)
     {
         base.Initialize(adjuster, ratioFixer);

         try
         {
             // Detaches the base item handlers, so taps raise mainSlotTaped whether or not an item
             // is shown, and double taps do nothing.
             once.Tapped -= Once;
         }
         catch
         {}
         try
         {
             twice.Tapped -= Twice;
         }
         catch {}

         once.Tapped += MainSlotOnceTaped;

        // Replaces the serialized sprite reference with the one on this object, after the base
        // setup.
        itemViewSprite = GetComponent<UISprite>();
     }

    private void MainSlotOnceTaped(object sender, System.EventArgs e)
    {
        mainSlotTaped();
    }

    /// <summary>
    /// Unlike the base, the item sprite is not adjusted.
    /// </summary>
    public override void Adjust(Vector2 size)
    {
        adjuster.Adjust(this2DCollider, size);
        adjuster.Adjust(transform, size);
    }

    private InventorySlot reflectedSlot;
}
