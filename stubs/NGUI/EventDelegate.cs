// Stand-in for NGUI's EventDelegate (plug-in not available here).
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    public bool oneShot;
    readonly Callback mCallback;

    public EventDelegate(Callback call)
    {
        mCallback = call;
    }

    public bool Execute()
    {
        if (mCallback == null) return false;
        mCallback();
        return true;
    }

    // As NGUI: runs the list in order, logs (and swallows) a callback's exception, drops one-shot entries.
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; )
        {
            EventDelegate del = list[i];
            if (del != null)
            {
                try { del.Execute(); }
                catch (Exception ex) { Debug.LogException(ex); }
                if (i >= list.Count) break;
                if (list[i] != del) continue;
                if (del.oneShot) { list.RemoveAt(i); continue; }
            }
            ++i;
        }
    }

    // As NGUI: adds unless an equal delegate is already there.
    public static void Add(List<EventDelegate> list, EventDelegate ev)
    {
        foreach (EventDelegate d in list)
            if (d != null && d.Equals(ev)) return;
        list.Add(ev);
    }

    public override bool Equals(object obj)
    {
        if (obj is Callback cb) return Equals(mCallback, cb);
        if (obj is EventDelegate ed) return ReferenceEquals(this, ed) || (mCallback != null && Equals(mCallback, ed.mCallback));
        return false;
    }

    public override int GetHashCode()
    {
        return mCallback != null ? mCallback.GetHashCode() : 0;
    }
}
