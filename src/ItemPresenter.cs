/*
 * Shows a large view of an item on demand and hides it on the next touch or click. Initialize runs
 * only once: it caches two fade tweens and the sprite, optionally rebuilds the item list from the
 * object named "Items" and initializes every item. ShowItem fills the sprite, plays the show fade
 * and subscribes ClosePresenterHandler to updateEvent, which Update raises every frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemPresenter : MonoBehaviour
{
    public event EventHandler updateEvent = delegate { };
    public bool itemAutoGathering = true;
    public static ItemPresenter Instance { get; private set; }

    private TweenAlpha fadeOut;
    private TweenAlpha fadeIn;

    private UISprite itemSprite;
    private UISprite backgoundBSprite;

    private bool isInitialized;

    public List<Item> items;

    private ILogger logger;

    public void Initialize()
    {
        if (isInitialized)
            return;

        // The first TweenAlpha on the object is played to show the item and the second to hide it.
        fadeOut = GetComponents<TweenAlpha>()[0];
        fadeIn = GetComponents<TweenAlpha>()[1];

        itemSprite = GetComponent<UISprite>();
        backgoundBSprite = GetComponentsInChildren<UISprite>()[0];

        if (itemAutoGathering)
        {
            items.Clear();
            // Without an "Items" object the cleared list stays empty.
            if (GameObject.Find("Items") != null)
            foreach (var item in GameObject.Find("Items").GetComponentsInChildren<Item>())
            {
                items.Add(item);
            }
        }

        foreach (var item in items)
        {
            item.Initialize();
        }

        Instance = this;
        isInitialized = true;
    }

    public void FadeOut()
    {
        fadeOut.ResetToBeginning();
        fadeOut.PlayForward();
    }

    public void FadeIn()
    {
        fadeIn.ResetToBeginning();
        fadeIn.PlayForward();
    }

    public void ShowItem(UIAtlas atlas, string spriteName, Vector2 size)
    {
        FadeOut();
        itemSprite.atlas = atlas;
        itemSprite.spriteName = spriteName;
        itemSprite.width = (int)size.x;
        itemSprite.height = (int)size.y;

        // Each call adds one more subscription; ClosePresenterHandler clears them all at once.
        updateEvent += ClosePresenterHandler;
    }

    public void ShowItem(Item item)
    {
        if (item == null)
        {
            return;
        }

        FadeOut();
        itemSprite.atlas = item.sprite.atlas;
        itemSprite.spriteName = item.sprite.spriteName;
        itemSprite.width = (int)item.presenterSize.x;
        itemSprite.height = (int)item.presenterSize.y;

        updateEvent += ClosePresenterHandler;
    }

    public void ClosePresenterHandler(object sender, EventArgs args)
    {
        // Fires on a new first touch or a left mouse press in this frame; && binds tighter than
        // ||.
        if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began || Input.GetMouseButtonDown(0))
        {
            FadeIn();
            // Replacing the delegate removes every handler, so Update then does nothing until the
            // next ShowItem.
            updateEvent = delegate { };
        }
    }

    void Update()
    {
        updateEvent(gameObject, null);
    }
}
