/*
 * Holds an item's sprite and the pixel sizes it is drawn at in the main slot, the spare slot and
 * the presenter. Initialize caches the sprite and calls SetSize, which clears the atlas sprite's
 * padding. While autoResize is set, SetSize also fits the image into each fixed frame with
 * SetSizeIntoFrame. The context menu commands let sizes be set by hand and clear autoResize, so
 * later initialization keeps them.
 */
using UnityEngine;

/// <summary>
/// Data about item
/// </summary>
public class Item : MonoBehaviour
{
    /// <summary>
    /// Frame sizes in pixels that the image is fitted into; newPresenterBorders is used only by
    /// SetSizeIntoNewFrame.
    /// </summary>
    private Vector2 mainSlotBorders = new Vector2(145, 145);
    private Vector2 spareSlotBorders = new Vector2(122, 122);
    private Vector2 presenterBorders = new Vector2(725, 365);
    private Vector2 newPresenterBorders = new Vector2(666, 335);

    [SerializeField] private uint instanceID;
    private float aspect;

    public Vector2 mainSlotSize;
    public Vector2 spareSlotSize;
    public Vector2 presenterSize;
    public bool autoResize = true;

    public uint ID { get { return instanceID; } }
    public float Aspect { get { return aspect; } }

    public UISprite sprite { get; private set; }

    public void Initialize()
    {
        sprite = GetComponent<UISprite>();

        SetSize();
    }

    [ContextMenu("Set paddings to zero")]
    public void SetSize()
    {
        sprite = GetComponent<UISprite>();

        // Padding is zeroed on the atlas sprite entry itself, so the fitted size covers only the
        // image pixels.
        sprite.GetAtlasSprite().paddingBottom = 0;
        sprite.GetAtlasSprite().paddingLeft = 0;
        sprite.GetAtlasSprite().paddingRight = 0;
        sprite.GetAtlasSprite().paddingTop = 0;
        if (autoResize)
        {
            var imageSize = new Vector2(sprite.GetAtlasSprite().width, sprite.GetAtlasSprite().height);

            mainSlotSize = SetSizeIntoFrame(imageSize, mainSlotBorders);
            spareSlotSize = SetSizeIntoFrame(imageSize, spareSlotBorders);
            presenterSize = SetSizeIntoFrame(imageSize, presenterBorders);
        }
    }

    /// <summary>
    /// Scales the image to fill the frame's width or height while keeping its aspect. For a 200x100
    /// image in a 145x145 frame, the image aspect 2 is at least the frame aspect 1, so width is 145
    /// and height is (int)(145/2) = 72. For a 100x200 image in 725x365, aspect 0.5 is below about
    /// 1.99, so height is 365 and width is (int)182.5 = 182.
    /// </summary>
    public Vector2 SetSizeIntoFrame(Vector2 imageSize, Vector2 frameSize)
    {
        float frrameAspect = frameSize.x / frameSize.y;
        float imageAspect = imageSize.x / imageSize.y;

        int width;
        int height;

        if (imageAspect >= frrameAspect)
        {
            width = (int) frameSize.x;
            height = (int)(width / imageAspect);
        }
        else
        {
            height = (int) frameSize.y;
            width = (int)(height * imageAspect);
        }

        return new Vector2(width, height);
    }

    [ContextMenu("SetSizeToInoutLabels")]
    public void SetSizeToInoutLabels()
    {
        GetComponent<UIWidget>().width = (int)presenterSize.x;
        GetComponent<UIWidget>().height = (int)presenterSize.y;
        GetComponent<UIWidget>().keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
        GetComponent<UIWidget>().depth = 22;
        GetComponent<UIWidget>().enabled = true;
        autoResize = false;
    }

    [ContextMenu("SetWidgestValuesToItem")]
    public void SetWidgestValuesToItem()
    {
        // Copies the widget's edited size into presenterSize and turns the widget off again.
        presenterSize.x = GetComponent<UIWidget>().width;
        presenterSize.y = GetComponent<UIWidget>().height;
        GetComponent<UIWidget>().enabled = false;
    }

    [ContextMenu("SetSizeIntoNewFrame")]
    public void SetSizeIntoNewFrame()
    {
        var imageSize = new Vector2(GetComponent<UISprite>().GetAtlasSprite().width,GetComponent<UISprite>().GetAtlasSprite().height);

        presenterSize = SetSizeIntoFrame(imageSize,newPresenterBorders);
        autoResize = false;
    }
}
