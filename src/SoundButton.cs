/*
 * Shows the sound on or off artwork on an NGUI button and reports clicks through buttonPressed.
 * The button itself does not keep or flip a state, so callers set SoundButtonState after acting on
 * the click.
 */
using UnityEngine;

public class SoundButton : MonoBehaviour
{
    public UISprite thisSprite;
    public UIAtlas soundOnAtlas;
    public string soundOnSpriteName;
    public UIAtlas soundOffAtlas;
    public string soundOffSpriteName;
    public UIButton thisButton;


    private event System.Action<bool> soundsSwitchEvent = delegate { };
    public event System.Action buttonPressed            = delegate { };

    public void Initialization( bool startValue = true )
    {
        SoundButtonState = startValue;

        thisButton.onClick.Add( new EventDelegate( () =>
        {
            buttonPressed.Invoke();
        } ) );
    }

    public bool SoundButtonState
    {
        set 
        {
            if( value )
            {
                thisSprite.atlas         = soundOnAtlas;
                thisSprite.spriteName    = soundOnSpriteName;
                thisButton.normalSprite  = soundOnSpriteName;
            }
            else
            {
                thisSprite.atlas         = soundOffAtlas;
                thisSprite.spriteName    = soundOffSpriteName;
                thisButton.normalSprite  = soundOffSpriteName;
            }
        }
    }
}
