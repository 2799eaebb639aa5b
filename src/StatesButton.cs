/*
 * Cycles through a list of sprites on each tap, enabling only the sprite for the current state.
 */
using System.Collections.Generic;
using UnityEngine;

public class StatesButton : MonoBehaviour
{
    public UISprite currentSpriteState;
    public TouchScript.Gestures.TapGesture gesture;

    [ Space ]
    [ Header( "" ) ]
    public List<UISprite> states;

    private int currentState;
    private int statesCount;

    private void Start()
    {
        Initialize();
    }

    public virtual void Initialize()
    {
        if( gesture == null )
            gesture = GetComponent<TouchScript.Gestures.TapGesture>();
        if( currentSpriteState == null )
        {
            currentSpriteState = states[0];
            currentState = 0;
        }
        else
        {
            // IndexOf returns -1 if the sprite is not in the list, and the first tap then computes
            // (-1 + 1) % count and loads state 0.
            currentState = states.IndexOf( currentSpriteState );
        }

        // The count is captured here, so sprites added to states later are not reached by
        // NextVisualState.
        statesCount = states.Count;

        gesture.Tapped += OnButtonPressedHandler;
    }

    private void OnButtonPressedHandler( object sender, System.EventArgs args )
    {
        NextVisualState();
    }

    public virtual void NextVisualState()
    {
        // Wraps around: with three states, state 2 advances to 0.
        LoadState( (currentState + 1) % statesCount );
    }

    public virtual void LoadState( int stateIndex )
    {
        foreach( var state in states )
        {
            state.enabled = false;
        }
        states[stateIndex].enabled = true;

        currentState = stateIndex % statesCount;
    }

}
