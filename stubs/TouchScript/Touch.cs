// Stand-in for the player's finger (TouchScript's input, which is not available here): the host taps objects with it.
using TouchScript.Gestures;
using UnityEngine;

namespace TouchScript
{
    public static class Touch
    {
        // Points the mouse at go with the button down for the next frame, sends NGUI's OnPress(true) and runs that
        // frame; then, as on release in Unity, sends OnPress(false) and OnClick, raises its first TapGesture and runs
        // one more frame (so a handler added by the tap does not see the tap's own button-down).
        public static void Tap(GameObject go)
        {
            Press(go);
            Raise(go, 0);
            Engine.Frame();
        }

        // Tap(go), then raises its second TapGesture and runs one more frame.
        public static void DoubleTap(GameObject go)
        {
            Tap(go);
            Raise(go, 1);
            Engine.Frame();
        }

        static void Press(GameObject go)
        {
            Input.SetMouse(Camera.main.WorldToScreenPoint(go.transform.position));
            go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            Engine.Frame();
            go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }

        // Only when go is active, the gesture enabled and go's Collider2D, if any, on.
        static void Raise(GameObject go, int index)
        {
            TapGesture[] gestures = go.GetComponents<TapGesture>();
            if (index >= gestures.Length || !go.activeInHierarchy || !gestures[index].enabled) return;
            Collider2D col = go.GetComponent<Collider2D>();
            if (col != null && !col.enabled) return;
            gestures[index].RaiseTapped();
        }
    }
}
