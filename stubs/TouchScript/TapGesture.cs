// Stand-in for TouchScript's TapGesture (plug-in not available here).
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
    public class TapGesture : MonoBehaviour
    {
        public event EventHandler<EventArgs> Tapped;

        // Raised by TouchScript.Touch, the host's stand-in for a finger.
        internal void RaiseTapped()
        {
            Tapped?.Invoke(this, EventArgs.Empty);
        }
    }
}
