using System;
using TouchScript.Gestures;

/// <summary>
/// Fires onTriggered when its object is tapped while the trigger is active.
/// </summary>
public class TapTrigger : BaseTrigger
{
    public override event Action<BaseTrigger> onTriggered = (a) => { };

    private bool isActive;

    public override void Initialize()
    {
        if (isInitialized)
            return;

        GetComponent<TapGesture>().Tapped += (sender, args) =>
        {
            if (isActive)
                onTriggered(this);
        };

        isInitialized = true;
    }

    public override void SetActiveTrigger(bool value)
    {
        isActive = value;
    }
}
