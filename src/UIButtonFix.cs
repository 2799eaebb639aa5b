/*
 * At start, hides the MoveButton's sprite by setting its alpha to zero when that button has no
 * destination.
 */
using DORMETRO.Common;
using UnityEngine;

public class UIButtonFix : MonoBehaviour
{
    MoveButton target;
    void Start()
    {
        target = GetComponent<MoveButton>();

        if( target.destination == null )
        {

            var sprite = target.GetComponent<UISprite>();
            sprite.color = new Color( 1, 1, 1, 0 );
        }
    }

    void Update()
    {
        
    }
}
