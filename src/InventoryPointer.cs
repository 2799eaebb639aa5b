/*
 * Shows a CircleEffect over the inventory slot a hint wants picked. SetActive(true) subscribes to
 * inventory events and places the pointer on the item's slot while spares are up, or on the main
 * slot otherwise. Selecting the pointed item raises onRightItemSelected and deactivates, which
 * also unsubscribes.
 */
using UnityEngine;
using System;

public class InventoryPointer : MonoBehaviour
{
    [SerializeField]
    CircleEffect pointer;

    public Item pointedItem;

    IInventory inventory;

    public event Action onRightItemSelected;

    bool isActive;

    public bool IsActive
    {
        get { return isActive; }
    }

    public void Initialize(IInventory inventory, IRatioFixer ratioFixer, IAdjuster adjuster)
    {
        // When no pointer is assigned, the first CircleEffect in the children is used.
        if (pointer == null)
        {
            pointer = GetComponentInChildren<CircleEffect>();
        }

        pointer.Initialize(ratioFixer, adjuster);
        this.inventory = inventory;
    }

    public void SetActive(bool value, Item pointedItem = null)
    {
        if (value)
        {
            inventory.onSparesDownEvent += OnSparesDownHandler;
            inventory.onSparesUpEvent += OnSparesUpHandler;
            inventory.itemChangesEvent += OnItemSelectedHandler;

            pointer.SetActiveEffect(true, true);

            this.pointedItem = pointedItem;
            isActive = true;
            // Initial placement follows the current spares state; after that, the two handlers
            // track changes.
            if (inventory.IsSparesUp)
            {
                pointer.transform.localPosition = inventory.ItemSlotPosition(pointedItem);
            }
            else
            {
                pointer.transform.localPosition = inventory.MainslotPosition();
            }
        }
        else
        {
            inventory.onSparesDownEvent -= OnSparesDownHandler;
            inventory.onSparesUpEvent -= OnSparesUpHandler;
            inventory.itemChangesEvent -= OnItemSelectedHandler;

            pointer.SetActiveEffect(false, false);

            isActive = false;
        }
    }

    public void OnSparesDownHandler()
    {
        pointer.transform.localPosition = inventory.MainslotPosition();
    }

    public void OnSparesUpHandler()
    {
        pointer.transform.localPosition = inventory.ItemSlotPosition(pointedItem);
    }

    public void OnItemSelectedHandler(Item selectedItem)
    {
        if (selectedItem == pointedItem)
        {
            // Raised before deactivating, so listeners run while IsActive is still true.
            onRightItemSelected();
            SetActive(false);
        }
    }

    public void UnSubscribe()
    {
        // Each removal is wrapped separately so one failure does not stop the others; removing a
        // handler that was never added does nothing.
        try
        {
            inventory.onSparesDownEvent -= OnSparesDownHandler;
        }
        catch
        {

        }

        try
        {
            inventory.onSparesUpEvent -= OnSparesUpHandler;
        }
        catch
        {

        }

        try
        {
            inventory.itemChangesEvent -= OnItemSelectedHandler;
        }
        catch
        {

        }
    }
}
