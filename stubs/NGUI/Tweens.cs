// Stand-in for NGUI's tweens: UITweener, TweenAlpha, TweenPosition, TweenRotation (plug-in not available here).
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    public Style style = Style.Once;
    public float delay = 0f;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    bool mStarted;
    float mWaited;
    float mFactor;
    float mDirection = 1f;

    float amountPerDelta { get { return (duration > 0f ? 1f / duration : 1000f) * mDirection; } }

    // As NGUI: a tween also steps once when it starts.
    protected void Start()
    {
        Update();
    }

    // Linear, Time.deltaTime per frame; waits `delay` first. A Once tween that reaches its end sets its final
    // value, disables itself, then runs onFinished (entries added meanwhile run next time, as NGUI).
    protected void Update()
    {
        if (!mStarted) { mStarted = true; mWaited = 0f; }
        else if (mWaited < delay) mWaited += Time.deltaTime;
        if (mWaited < delay) return;

        mFactor += amountPerDelta * Time.deltaTime;

        if (style == Style.Loop && mFactor > 1f)
        {
            mFactor -= (float)System.Math.Floor(mFactor);
        }
        else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
        {
            mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
            mDirection = -mDirection;
        }

        if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
        {
            mFactor = mFactor < 0f ? 0f : mFactor > 1f ? 1f : mFactor;
            OnUpdate(mFactor);
            enabled = false;
            List<EventDelegate> ran = onFinished;
            onFinished = new List<EventDelegate>();
            EventDelegate.Execute(ran);
            foreach (EventDelegate ed in ran)
                if (ed != null && !ed.oneShot) EventDelegate.Add(onFinished, ed);
        }
        else
        {
            OnUpdate(mFactor);
        }
    }

    // Back to the start (factor 0 when playing forward) and applies that value; starts the delay again.
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mDirection < 0f ? 1f : 0f;
        OnUpdate(mFactor);
    }

    public void PlayForward() { Play(true); }

    // As NGUI: enables the tween (fresh delay if it was off) and steps it once at once.
    public void Play(bool forward)
    {
        mDirection = forward ? 1f : -1f;
        if (!enabled)
        {
            enabled = true;
            mStarted = false;
        }
        Update();
    }

    public void AddOnFinished(EventDelegate.Callback del)
    {
        EventDelegate.Add(onFinished, new EventDelegate(del));
    }

    protected abstract void OnUpdate(float factor);
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    // Drives the UIWidget or UIPanel on this object.
    public float value
    {
        get { UIRect rect = GetComponent<UIRect>(); return rect != null ? rect.alpha : 1f; }
        set { UIRect rect = GetComponent<UIRect>(); if (rect != null) rect.alpha = value; }
    }

    protected override void OnUpdate(float factor)
    {
        value = from + (to - from) * factor;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor)
    {
        transform.localPosition = from + (to - from) * factor;
    }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    // Euler angles lerped, as NGUI does unless quaternionLerp is set.
    protected override void OnUpdate(float factor)
    {
        transform.localEulerAngles = from + (to - from) * factor;
    }
}
