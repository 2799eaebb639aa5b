/*
 * Scales this field's transform on both axes; AdvertiesmentManager must be initialized first.
 */
using UnityEngine;

public class CheckersField : MonoBehaviour
{
    public void Adjust(Vector2 size)
    {
        AdvertiesmentManager.Instance.Adjust(transform, size);
    }
}
