using UnityEngine;

/// <summary>
/// Hands each call to RatioFixer's factor-taking overloads; RatioFixer.Initialize must have run.
/// </summary>
public class Adjuster : IAdjuster
{
    public void Adjust(Collider2D collider, Vector2 size)
    {
        RatioFixer.Instance.Adjust(collider, size);
    }

    public void Adjust(Transform transform, Vector2 size, bool withYOxis = true)
    {
        RatioFixer.Instance.Adjust(transform, withYOxis ? size : new Vector2(size.x, 1));
    }

    public void Adjust(UIWidget widget, Vector2 size)
    {
        RatioFixer.Instance.Adjust(widget, size);
    }
}
