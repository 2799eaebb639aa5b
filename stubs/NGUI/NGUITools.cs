// Stand-in for NGUI's NGUITools (plug-in not available here).
using UnityEngine;

public static class NGUITools
{
    // A new empty object under parent, at its origin.
    public static GameObject AddChild(GameObject parent)
    {
        GameObject go = new GameObject("New Game Object");
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
        }
        return go;
    }

    // A copy of prefab under parent, keeping the prefab's local position and scale.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;
        if (go != null && parent != null) go.transform.SetParent(parent.transform, false);
        return go;
    }
}
