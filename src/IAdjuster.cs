using UnityEngine;

/// <summary>
/// Scales parts by an explicit factor, e.g. to leave room for the banner.
/// </summary>
public interface IAdjuster
{
    void Adjust(Collider2D collider, Vector2 size);

    /// <summary>
    /// Without withYOxis only x is scaled.
    /// </summary>
    void Adjust(Transform transform, Vector2 size, bool withYOxis = true);

    void Adjust(UIWidget widget, Vector2 size);
}
