/*
 * Keeps the index of the state a states button shows, tells subscribers of each press, and reports
 * when a loaded state matches the serialized correctState.
 */
using System;
using UnityEngine;

/// <summary>
/// A states button with one correct state.
/// </summary>
public class PuzzleStateSlot : StatesButton
{
    public event Action<PuzzleStateSlot> onPressed = (a) => { };
    public event Action<PuzzleStateSlot> onCorrectState = (a) => { };

    [SerializeField] private int correctState;

    private int state;

    public override void Initialize()
    {
        base.Initialize();
        // Read from the sprite state shown after base initialization; onCorrectState is not raised
        // here even when it already matches.
        state = states.IndexOf(currentSpriteState);
    }

    public override void NextVisualState()
    {
        base.NextVisualState();
        onPressed(this);
    }

    public override void LoadState(int stateIndex)
    {
        base.LoadState(stateIndex);
        state = stateIndex;

        if (IsStateCorrect())
            onCorrectState(this);
    }

    public bool IsStateCorrect()
    {
        return state == correctState;
    }
}
