/*
 * Raises target along a parabola while its world x lies strictly between the x borders: local y
 * becomes height times (x / width) squared. Example: x borders 0 and 4, y borders 0 and 2 give
 * width 4 and height 2, so x 2 yields y 0.5.
 */
using System;
using UnityEngine;

public class SliderTransformer : MonoBehaviour
{

    public float border1X;
    public float border2X;



    public float border1Y;
    public float border2Y;


    public Transform target;


    private float y;

    private float height;
    private float width;
    

    private void Start()
    {
        if (target == null)
        {
            target = gameObject.GetComponent<Transform>();
        }
        // The Y borders swap with the X ones so each pair stays together; equal x borders leave an
        // empty range, so width 0 is never divided by.
        if (border1X > border2X)
        {
            Extensions.Swap(ref border1X, ref border2X);
            Extensions.Swap(ref border1Y, ref border2Y);
        }
        height = border2Y - border1Y;
        width = Math.Abs(border1X - border2X);
    }

    private void Update()
    {
        if (target.position.x > border1X)
        {
            if (target.position.x < border2X)
            {
                y = height * (target.position.x / width) * (target.position.x / width);
                target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z);
            }
        }
    }
}
