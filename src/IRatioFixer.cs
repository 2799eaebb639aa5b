using UnityEngine;

/// <summary>
/// RatioFixer's aspect-ratio overloads, with its defaults, so calls pick the same overload.
/// </summary>
public interface IRatioFixer
{
    void Adjust(Collider2D collider, bool withYOxis = false, bool withOffset = true);

    void Adjust(Collider2D collider, bool width = false, bool height = false, bool xOffset = false, bool yOffset = false);

    void Adjust(Transform transform, bool withYOxis = false);

    void Adjust(UIWidget widget, bool withYOxis = false);
}
