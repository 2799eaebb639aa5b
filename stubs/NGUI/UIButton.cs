// Stand-in for NGUI's UIButton (plug-in not available here).
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    // Stored only: the stand-in swaps no sprites on hover or press.
    public string normalSprite { get; set; }

    // Enabled and its Collider2D, if any, on. Setting it switches the collider, or the component when there is none.
    public bool isEnabled
    {
        get
        {
            if (!enabled) return false;
            Collider2D col = GetComponent<Collider2D>();
            return col == null || col.enabled;
        }
        set
        {
            if (isEnabled == value) return;
            Collider2D col = GetComponent<Collider2D>();
            if (col != null) col.enabled = value;
            else enabled = value;
        }
    }

    // NGUI's click message (sent by UICamera; here by TouchScript.Touch.Tap).
    void OnClick()
    {
        if (isEnabled) EventDelegate.Execute(onClick);
    }
}
