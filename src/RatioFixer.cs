/*
 * Rescales colliders, transforms, vectors and widgets so that a layout built for a reference
 * aspect ratio fits the current screen. Initialize reads the main camera's aspect and divides it
 * by the reference ratio, giving one correction multiplier that every overload without a size
 * argument uses. The overloads that take a Vector2 scale by that vector instead and ignore the
 * stored multiplier. Initialize must run before the multiplier-based overloads, because until then
 * the multiplier is 0 and they would shrink sizes and positions to zero.
 */
using UnityEngine;

public class RatioFixer : MonoBehaviour, IRatioFixer
{
    public static RatioFixer Instance { get; set; }
    private float currentRatio;
    /// <summary>
    /// Ratio of the current aspect to the reference aspect; it is below 1 on narrower screens and
    /// above 1 on wider ones.
    /// </summary>
    private float correctionMultiplier;
    private float originalRatio = 16.0f / 9.0f;
   
    public void Initialize(float originalRatio = 16 / 9f)
    {
        Instance = this;
        currentRatio = Camera.main.aspect;
        this.originalRatio = originalRatio;
        // Example: a reference of 16/9 ≈ 1.778 on a 4:3 screen (aspect ≈ 1.333) gives 1.333 /
        // 1.778 = 0.75, so a width of 200 becomes 150.
        correctionMultiplier = currentRatio / originalRatio;
    }

    /// <summary>
    /// Scales by an explicit factor pair instead of the stored multiplier. A box collider has only
    /// its width multiplied by newSize.x; its height is left as it was.
    /// </summary>
    public void Adjust(Collider2D collider, Vector2 newSize, bool withOffset = true)
    {
        if (collider == null)
        {
            return;
        }

        if (collider is BoxCollider2D)
        {
            var box = (BoxCollider2D)collider;
            box.size = new Vector2(newSize.x * box.size.x, box.size.y);
        }
        else if (collider is PolygonCollider2D)
        {
            var polygon = (PolygonCollider2D)collider;
            for (int i = 0; i < polygon.pathCount; i++)
            {
                var newPathPoints = new Vector2[polygon.GetPath(i).Length];

                // Polygon points are scaled on both axes, unlike the box branch above.
                for (int j = 0; j < newPathPoints.Length; j++)
                {
                    newPathPoints[j] = new Vector2(polygon.GetPath(i)[j].x * newSize.x, polygon.GetPath(i)[j].y * newSize.y);
                }

                polygon.SetPath(i, newPathPoints);
            }
        }

        // The offset is scaled on both axes so the collider keeps its relative place on the
        // resized object.
        if (withOffset)
        {
            collider.offset = new Vector2(newSize.x * collider.offset.x, newSize.y * collider.offset.y);
        }
    }

    /// <summary>
    /// Scales by the stored multiplier. A box always has its width scaled, and its height only when
    /// withYOxis is set.
    /// </summary>
    public void Adjust(Collider2D collider, bool withYOxis = false, bool withOffset = true)
    {
        if (collider == null)
        {
            return;
        }

        if (collider is BoxCollider2D)
        {
            var box = (BoxCollider2D)collider;
            var newSize = new Vector2(box.size.x * correctionMultiplier, box.size.y);

            if (withYOxis)
            {
                newSize.y = newSize.y * correctionMultiplier;
            }

            box.size = newSize;
        }
        else if (collider is PolygonCollider2D)
        {
            var polygon = (PolygonCollider2D)collider;
            for (int i = 0; i < polygon.pathCount; i++)
            {
                var newPathPoints = new Vector2[polygon.GetPath(i).Length];

                for (int j = 0; j < polygon.GetPath(i).Length; j++)
                {
                    // Only x is scaled for polygon points, so withYOxis has no effect on polygon
                    // colliders.
                    newPathPoints[j] = new Vector2(polygon.GetPath(i)[j].x *= correctionMultiplier, polygon.GetPath(i)[j].y);
                }

                polygon.SetPath(i, newPathPoints);
            }
        }

        if (withOffset)
        {
            // Both offset components are multiplied here, whatever withYOxis is.
            collider.offset *= correctionMultiplier;
        }
    }

    /// <summary>
    /// The most selective overload: each flag turns on scaling for one size axis or one offset
    /// component. With all flags false the values stay the same, although the paths and the offset
    /// are still written back.
    /// </summary>
    public void Adjust(Collider2D collider, bool width = false, bool height = false, bool xOffset = false, bool yOffset = false)
    {
        if (collider == null)
        {
            return;
        }

        if (collider is BoxCollider2D)
        {
            var box = (BoxCollider2D)collider;
            var newSize = new Vector2(box.size.x, box.size.y);

            if (width)
            {
                newSize.x *= correctionMultiplier;
            }

            if (height)
            {
                newSize.y *= correctionMultiplier;
            }

            box.size = newSize;
        }
        else if (collider is PolygonCollider2D)
        {
            var polygon = (PolygonCollider2D)collider;
            for (int i = 0; i < polygon.pathCount; i++)
            {
                var newPathPoints = new Vector2[polygon.GetPath(i).Length];

                for (int j = 0; j < polygon.GetPath(i).Length; j++)
                {
                    newPathPoints[j] = new Vector2(polygon.GetPath(i)[j].x, polygon.GetPath(i)[j].y);

                    if (width)
                    {
                        newPathPoints[j].x *= correctionMultiplier;
                    }

                    if (height)
                    {
                        newPathPoints[j].y *= correctionMultiplier;
                    }
                }

                polygon.SetPath(i, newPathPoints);
            }
        }

        var offset = new Vector2(collider.offset.x, collider.offset.y);

        if (xOffset)
        {
            offset.x *= correctionMultiplier;
        }

        if (yOffset)
        {
            offset.y *= correctionMultiplier;
        }

        collider.offset = offset;
    }

    /// <summary>
    /// Moves the object instead of resizing it. World x and y are scaled about the world origin,
    /// and z is kept.
    /// </summary>
    public void Adjust(Transform transform, Vector2 newSize)
    {
        transform.position = new Vector3(transform.position.x * newSize.x, transform.position.y * newSize.y, transform.position.z);
    }

    public void Adjust(Transform transform, bool withYOxis = false)
    {
        var position = new Vector3(transform.position.x * correctionMultiplier, transform.position.y, transform.position.z);

        if (withYOxis)
        {
            position.y = position.y * correctionMultiplier;
        }

        transform.position = position;
    }

    /// <summary>
    /// Scales the caller's vector in place through ref; components without a flag are left
    /// untouched.
    /// </summary>
    public void Adjust(ref Vector3 value, bool x = false, bool y = false)
    {
        if (x)
        {
            value.x = value.x * correctionMultiplier;
        }

        if (y)
        {
            value.y = value.y * correctionMultiplier;
        }
    }

    /// <summary>
    /// Scales all three components, z included.
    /// </summary>
    public void Adjust(ref Vector3 value)
    {
        value = value * correctionMultiplier;
    }

    /// <summary>
    /// Widget sizes are ints, so each product is truncated toward zero: 0.75 × 201 = 150.75 becomes
    /// 150.
    /// </summary>
    public void Adjust(UIWidget widget, Vector2 newSize, bool withHeight = false)
    {
        widget.width = (int)(newSize.x * widget.width);

        if (withHeight)
        {
            widget.height = (int)(newSize.y * widget.height);
        }
    }

    /// <summary>
    /// The result is truncated in the same way; the height changes only when withYOxis is set.
    /// </summary>
    public void Adjust(UIWidget widget, bool withYOxis = false)
    {
        widget.width = (int)(widget.width * correctionMultiplier);
        if (withYOxis)
        {
            widget.height = (int)(widget.height * correctionMultiplier);
        }
    }
}
