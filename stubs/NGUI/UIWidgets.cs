// Stand-in for NGUI's widgets: UIRect, UIWidget, UIBasicSprite, UISprite, UIAtlas, UIPanel, UILabel (plug-in not available here).
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }

    // Only records the target: nothing here lays widgets out.
    public Transform anchorTarget { get; private set; }

    public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
    {
        anchorTarget = go != null ? go.transform : null;
    }
}

public class UIWidget : UIRect
{
    public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

    public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
    public float aspectRatio = 1f;
    public int depth;
    public Color color = new Color(1f, 1f, 1f, 1f);

    int mWidth = 100;
    int mHeight = 100;

    // As NGUI: at least 2 pixels; a side that follows the other through the aspect ratio ignores writes.
    public int width
    {
        get { return mWidth; }
        set
        {
            if (keepAspectRatio == AspectRatioSource.BasedOnHeight) return;
            mWidth = value < 2 ? 2 : value;
            if (keepAspectRatio == AspectRatioSource.BasedOnWidth) mHeight = (int)System.Math.Round(mWidth / aspectRatio);
        }
    }

    public int height
    {
        get { return mHeight; }
        set
        {
            if (keepAspectRatio == AspectRatioSource.BasedOnWidth) return;
            mHeight = value < 2 ? 2 : value;
            if (keepAspectRatio == AspectRatioSource.BasedOnHeight) mWidth = (int)System.Math.Round(mHeight * aspectRatio);
        }
    }

    public override float alpha
    {
        get { return color.a; }
        set { Color c = color; c.a = value; color = c; }
    }
}

public abstract class UIBasicSprite : UIWidget
{
}

public class UISpriteData
{
    public string name = "Sprite";
    public int width, height;
    public int paddingLeft, paddingRight, paddingTop, paddingBottom;
}

public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    public UISpriteData GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name)) return null;
        return spriteList.Find(s => s.name == name);
    }
}

public class UISprite : UIBasicSprite
{
    UIAtlas mAtlas;

    public string spriteName;

    // As NGUI: null clears only the atlas; an atlas set while no sprite is named picks its first sprite.
    public UIAtlas atlas
    {
        get { return mAtlas; }
        set
        {
            mAtlas = value;
            if (string.IsNullOrEmpty(spriteName) && mAtlas != null && mAtlas.spriteList.Count > 0)
                spriteName = mAtlas.spriteList[0].name;
        }
    }

    // The atlas's own entry (shared by every sprite that shows it), or null.
    public UISpriteData GetAtlasSprite()
    {
        return mAtlas != null ? mAtlas.GetSprite(spriteName) : null;
    }
}

public class UIPanel : UIRect
{
    float mAlpha = 1f;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = value < 0f ? 0f : value > 1f ? 1f : value; }
    }
}

public class UILabel : UIWidget
{
    public string text = "";
}
