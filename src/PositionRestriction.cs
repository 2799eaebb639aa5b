/*
 * Keeps this object's local x within from and to each frame; crossing a bound snaps the whole
 * local position to a border point whose y and z were captured in Start. Example: from -2, to 3,
 * start y 1: local x 4 becomes (3, 1, start z).
 */
using System;
using UnityEngine;

public class PositionRestriction : MonoBehaviour
{
    private event EventHandler updateEvent = (a, b) => { };

    public float from;
    public float to;
    private Vector3 leftBorder;
    private Vector3 rightBorder;



    #region UnityMethods

    private void Start()
    {
        updateEvent += RestrictionHandler;
        leftBorder = new Vector3(from, transform.localPosition.y, transform.localPosition.z);
        rightBorder = new Vector3(to, transform.localPosition.y, transform.localPosition.z);
    }


    #endregion

    #region DataMethods


    private void RestrictionHandler(object sender, EventArgs e)
    {
        if(transform.localPosition.x < from)
        {
            transform.localPosition = leftBorder;
        }
        if(transform.localPosition.x > to)
        {
                transform.localPosition = rightBorder;
        }
    }
    private void Update()
    {
        updateEvent(this, null);
    }

    #endregion
}
