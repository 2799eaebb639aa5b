using System;
using UnityEngine;

/// <summary>
/// What hints see of the inventory.
/// </summary>
public interface IInventory
{
    event Action<Item> itemChangesEvent;
    event Action onSparesUpEvent;
    event Action onSparesDownEvent;

    Item SelectedItem { get; }

    bool IsSparesUp { get; }

    Vector3 ItemSlotPosition(Item item);

    Vector3 MainslotPosition();
}
