// Stand-in for NGUI's UISlider, UIGrid, UIDragDropItem and UICamera (plug-in not available here).
using UnityEngine;

public class UISlider : MonoBehaviour
{
    float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set { mValue = value < 0f ? 0f : value > 1f ? 1f : value; }
    }
}

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical, CellSnap }

    public Arrangement arrangement = Arrangement.Horizontal;
}

public class UIDragDropItem : MonoBehaviour
{
}

public class UICamera : MonoBehaviour
{
    public enum ControlScheme { Mouse, Touch, Controller }

    // NGUI reports Touch while no key has been used; a test may set it.
    public static ControlScheme currentScheme { get; set; } = ControlScheme.Touch;
}
