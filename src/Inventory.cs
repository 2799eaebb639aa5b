/*
 * Keeps the player's items in a row of spare slots, plus a main slot that mirrors whichever spare
 * is selected, and slides the spares panel up and down. Initialize sets the singleton, initializes
 * every slot and subscribes the taps and tween-finish callbacks. Opening plays the up tween; only
 * when it finishes are the spare colliders enabled and two per-frame checks added to updateEvent,
 * which Update runs. One check closes the panel on a tap outside the spares and button, the other
 * after downTime seconds. Closing removes both checks at once, but sparesUp turns false only when
 * the down tween ends. Item changes are broadcast through the public events.
 */
using System;
using System.Collections.Generic;
using TouchScript.Gestures;
using UnityEngine;

public class Inventory : MonoBehaviour, IInventory
{ 
    [SerializeField]
    MainSlot mainSlot;

    [SerializeField]
    InventorySlot[] spares;
    public List<InventorySlot> Slots
    {
        get { return slots; }
    }

    /// <summary>
    /// Assigned only in Initialize, so Inventory.Instance is null until that has run;
    /// InteractableArea reads it on every tap.
    /// </summary>
    public static Inventory Instance
    {
        get;
        private set;
    }

    /// <summary>
    /// Always derived from the spare that the main slot reflects; null when no spare is selected.
    /// </summary>
    public Item SelectedItem
    {
        get {
            if (mainSlot.ReflectedSlot != null)
                return mainSlot.ReflectedSlot.CurrentItem;
            else
                return null;
        }

        private set { }
    }
    public bool IsSparesUp
    {
        get
        {
            return sparesUp;
        }
    }

    public GameObject inventoryButton;

    private List<InventorySlot> slots;

    private TweenPosition upSpares;
    private TweenPosition downSpares;

    private Collider2D inventoryButtonCollider;

    private bool sparesUp;

    private HintEffect effect;

    private Item requaredItem;

    private bool isInitialiazed;

    private EventHandler updateEvent = (a, b) => { };

    public event Action<Item> itemChangesEvent = (Item a) => { };
    public event Action<Item> itemUsedEvent = (Item a) => { };
    public event Action<Item> itemPickedUp = (Item a) => { };
    public event Action<Item> presentItem = (Item a) => { };
    public event Action<Item> itemDestroyed = (Item a) => { };
    public event Action itemSelecting = () => { };
    public event Action itemPickingUp = () => { };
    public event Action onSparesUpEvent = () => { };
    public event Action onSparesDownEvent = () => { };

    public float downTime = 10f;

    float effectRadius = 55f;

    IAdjuster adjuster;

    ILogger logger;

    public void Initialize(IRatioFixer ratioFixer, IAdjuster adjuster, ILogger logger)
    {
        if (isInitialiazed)
            return;

        this.adjuster = adjuster;
        this.logger = logger;

        inventoryButtonCollider = inventoryButton.GetComponent<Collider2D>();
        // Children must hold at least two TweenPosition components: the first is the opening slide
        // and the second the closing one. MoveUpSparesConstantly also uses a third.
        upSpares = GetComponentsInChildren<TweenPosition>()[0];
        downSpares = GetComponentsInChildren<TweenPosition>()[1];

        Instance = this;
        ratioFixer.Adjust(inventoryButtonCollider, false, true);

        // The main slot comes first, then the spares in inspector order.
        slots = new List<InventorySlot>();
        slots.Add(mainSlot);
        slots.AddRange(spares);

        foreach (var slot in slots)
        {
            slot.Initialize(adjuster, ratioFixer);
        }

        Subscriptions();

        isInitialiazed = true;
    }

    public void LoadState(Item[] itemsInSlots)
    {
        // Fills spares by index. The array must not be longer than spares, and spares beyond its
        // length keep their current items.
        for (int i = 0; i < itemsInSlots.Length; i++)
        {
            spares[i].CurrentItem = itemsInSlots[i];
        }
    }

    public uint[] GetItemsInside()
    {
        var result = new List<uint>();

        // Empty spares are skipped, so positions are lost. Spares holding A, nothing, B give the
        // IDs of A and B, which, loaded back in order, would fill spares 0 and 1.
        foreach (var slot in spares)
        {
            if (slot.CurrentItem != null)
            {
                result.Add(slot.CurrentItem.ID);
            }
        }

        return result.ToArray();
    }

    public void SetItems(Item[] items)
    {
        for (int i = 0; i < items.Length; i++)
        {
            spares[i].CurrentItem = items[i];
        }
    }

    void Update()
    {
        updateEvent(gameObject, null);
    }

    private void Subscriptions()
    {
        //Отмершение инвентаря
        downSpares.onFinished.Add(new EventDelegate(() =>
        {
            // Runs when the closing slide ends. Only now does sparesUp turn false and the button
            // and main slot accept taps again, so a MoveUpSpares call during the slide is ignored.
            inventoryButtonCollider.enabled = true;
            sparesUp = false;
            mainSlot.Collidable = true;

            try
            {
                updateEvent -= DownOnClickHandler;
            }
            catch {
            }
            try
            {
                updateEvent -= DownHandler;
            }
            catch {
            }
        }));

        //Поднятие инвентаря
        upSpares.onFinished.Add(new EventDelegate(() =>
        {
            // Spare slots become tappable, and the close checks start, only once the opening slide
            // has finished.
            SetActiveSparesColliders(true);
            updateEvent += DownOnClickHandler;
            updateEvent += DownHandler;
        }));
        inventoryButton.GetComponent<TapGesture>().Tapped += InventoryButtonPressedHandler;
        mainSlot.mainSlotTaped += MainSlotTapedOnceHandler;
        foreach (var slot in spares)
        {
            slot.tapedOnce += SlotTapedOnceHandler;
            slot.tapedTwice += SlotTapedTwiceHandler;
        }
    }

    /// <summary>
    /// Both overloads toggle the spares as a button press would; the one that is subscribed is the
    /// one matching the main slot event's delegate type.
    /// </summary>
    private void MainSlotTapedOnceHandler(InventorySlot slot, Item item)
    {
        InventoryButtonPressedHandler(null, null);
    }

    private void MainSlotTapedOnceHandler()
    {
        InventoryButtonPressedHandler(null, null);
    }

    private void SlotTapedTwiceHandler(InventorySlot slot, Item item)
    {
        presentItem(item);
    }

    private void SlotTapedOnceHandler(InventorySlot slot, Item item)
    {
        // Tapping the already selected spare, or an empty spare, changes nothing. Otherwise the
        // main slot mirrors the tapped spare, and itemSelecting fires, then itemChangesEvent.
        if (mainSlot.ReflectedSlot != slot && item != null)
        {
            mainSlot.ReflectedSlot = slot;
            itemSelecting();
            itemChangesEvent(item);
        }
    }

    public void Adjust(Vector2 size)
    {
        adjuster.Adjust(inventoryButtonCollider, size);
        adjuster.Adjust(inventoryButton.transform, size);
        adjuster.Adjust(inventoryButton.GetComponent<UIWidget>(), size);
    }

    public void OnLevelCompletedHandler()
    {
        // Disables every collider the inventory uses, so no slot or button responds after the
        // level ends.
        SetActiveSparesColliders(false);
        inventoryButtonCollider.enabled = false;
        mainSlot.GetComponent<Collider2D>().enabled = false;
    }

    private void InventoryButtonPressedHandler(object sender, EventArgs e)
    {
        if (!sparesUp)
        {
            MoveUpSpares();
        }
        else
        {
            Debug.Log("From InventoryButtonPressedHandler");
            MoveDownSpares();
        }
    }

    public void MoveUpSpares()
    {
        if (!sparesUp)
        {
            upSpares.ResetToBeginning();
            upSpares.PlayForward();

            // The button's first TweenAlpha plays on opening and its second on closing.
            inventoryButton.GetComponents<TweenAlpha>()[0].ResetToBeginning();
            inventoryButton.GetComponents<TweenAlpha>()[0].PlayForward();

            sparesUp = true;

            // The main slot stops taking taps while the panel is open; the closing slide's finish
            // callback turns it back on.
            mainSlot.Collidable = false;

            onSparesUpEvent();
        }
    }

    public void MoveUpSparesConstantly()
    {
        if (!sparesUp)
        {
            // Plays a third slide instead of upSpares, so the upSpares finish callback does not
            // run. The spare colliders, outside-tap check and timer are not set up, and the main
            // slot stays collidable.
            GetComponentsInChildren<TweenPosition>()[2].ResetToBeginning();
            GetComponentsInChildren<TweenPosition>()[2].PlayForward();

            inventoryButton.GetComponents<TweenAlpha>()[0].ResetToBeginning();
            inventoryButton.GetComponents<TweenAlpha>()[0].PlayForward();

            sparesUp = true;

            onSparesUpEvent();
        }
    }

    public void MoveDownSpares()
    {
        if (sparesUp)
        {
            Debug.Log("MoveDownSpares()");
            downSpares.ResetToBeginning();
            downSpares.PlayForward();

            // Spare colliders go off at the start of the slide, while the button and main slot
            // wait for its end.
            SetActiveSparesColliders(false);

            inventoryButton.GetComponents<TweenAlpha>()[1].ResetToBeginning();
            inventoryButton.GetComponents<TweenAlpha>()[1].PlayForward();

            updateEvent -= DownOnClickHandler;
            updateEvent -= DownHandler;

            // Resetting the timer here gives the next opening a full downTime before it closes on
            // its own.
            counter = 0f;

            onSparesDownEvent();
        }
    }

    private void SetActiveSparesColliders(bool value)
    {
        foreach (var spare in spares)
        {
            spare.GetComponent<Collider2D>().enabled = value;
        }
    }

    Vector2 touchPoint;
    Collider2D touchedCollider;

    private void DownOnClickHandler(object sender, EventArgs args)
    {
        // Reacts while the left mouse button is held or when the first touch begins; the point
        // always comes from Input.mousePosition.
        if (Input.GetMouseButton(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
        {
            touchPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // OverlapPoint returns one collider at the point, or null over empty space. A hit on
            // any spare or on the button keeps the spares open, and anything else closes them.
            touchedCollider = Physics2D.OverlapPoint(touchPoint);

            foreach (var slot in spares)
            {
                if (touchedCollider == slot.GetComponent<Collider2D>())
                {
                    return;
                }
            }

            if (touchedCollider == inventoryButtonCollider)
                return;

            MoveDownSpares();
        }
        else
        {
            return;
        }
    }

    float counter;
    private void DownHandler(object sender, EventArgs args)
    {
        // With downTime 10 at about 60 frames a second, deltaTime is near 0.0167, so the spares
        // close after roughly 600 frames.
        counter += Time.deltaTime;
        if (counter > downTime)
        {
            counter = 0f;
            MoveDownSpares();
        }
    }

    public void PickUpItem(Item item)
    {
        // Takes the first empty spare. When all spares are full the item is not stored, but every
        // event still fires.
        foreach (var slot in spares)
        {
            if (slot.CurrentItem == null)
            {
                slot.CurrentItem = item;
                break;
            }
        }

        // Listeners get itemPickedUp, then presentItem, then itemPickingUp.
        itemPickedUp(item);
        presentItem(item);
        itemPickingUp();
    }

    public void PickUpItemWithOutPresenter(Item item)
    {
        foreach (var slot in spares)
        {
            if (slot.CurrentItem == null)
            {
                slot.CurrentItem = item;
                break;
            }
        }

        itemPickedUp(item);
    }

    public void UseAndDestroyItem()
    {
        // Requires a selected spare. Clears its item, drops the selection and broadcasts null as
        // the new item.
        mainSlot.ReflectedSlot.CurrentItem = null;
        mainSlot.ReflectedSlot = null;
        SelectedItem = null;
        itemChangesEvent(null);
    }

    public void SelectItem(InventorySlot slot)
    {
        // There is no emptiness check, so an empty slot can be selected. itemChangesEvent fires
        // before itemSelecting, the reverse of a tap.
        mainSlot.ReflectedSlot = slot;
        SelectedItem = mainSlot.ReflectedSlot.CurrentItem;
        itemChangesEvent(SelectedItem);
        itemSelecting();
    }

    public void ItemUsed(Item item)
    {
        // Only raises itemUsedEvent; the item stays in its slot.
        itemUsedEvent(item);
    }

    public Vector3 ItemSlotPosition(Item item)
    {
        foreach (var slot in spares)
        {
            // Returns the local position of the first spare holding the item, or Vector3.zero when
            // no spare does.
            if (slot.CurrentItem == item)
                return slot.transform.localPosition;
        }

        return Vector3.zero;
    }


    public Vector3 MainslotPosition()
    {
        return mainSlot.transform.localPosition;
    }

    public bool Contains(Item item)
    {
        foreach (var slot in spares)
        {
            // Contains(null) is true whenever any spare is empty.
            if (slot.CurrentItem == item)
                return true;
        }

        return false;
    }

    public void ResetEvents()
    {
        // Assigning inside the class replaces each event's whole invocation list with a no-op,
        // dropping every subscriber.
        itemChangesEvent = (Item a) => { };
        itemUsedEvent = (Item a) => { };
        itemPickedUp = (Item a) => { };
        presentItem = (Item a) => { };
        itemDestroyed = (Item a) => { };
        itemSelecting = () => { };
        itemPickingUp = () => { };
        onSparesUpEvent = () => { };
        onSparesDownEvent = () => { };
    }
}
