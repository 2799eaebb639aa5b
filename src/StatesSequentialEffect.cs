/*
 * Pairs each puzzle state slot with one hint effect, and once a slot reaches its correct state,
 * hides that slot's hint and stops its taps.
 */
using UnityEngine;
using System.Collections.Generic;

public class StatesSequentialEffect : MultipleHintsEffect
{
    [SerializeField]
    List<PuzzleStateSlot> slots;

    Dictionary<PuzzleStateSlot, HintEffect> binds;

    public override void Initialize(IRatioFixer ratioFixer, IAdjuster adjuster)
    {
        base.Initialize(ratioFixer, adjuster);

        binds = new Dictionary<PuzzleStateSlot, HintEffect>();
        
        try
        {
            // Slot i is bound to pointers[i] from the base class. A missing pointer or a repeated
            // slot throws and is logged, leaving only the bindings added before it.
            for (int i = 0; i < slots.Count; i++)
            {
                binds.Add(slots[i], pointers[i]);
                slots[i].onPressed += obj => Debug.Log("Pressed");
                slots[i].onCorrectState += obj => Debug.Log("OnCorrectState");
            }
        }
        catch (System.Exception e)
        {
            Debug.LogException(e, gameObject);
        }
    }

    public override void SetActiveEffect(bool value, bool withAdditionalEffect = true)
    {
        if (value)
        {
            foreach (var slot in slots)
            {
                slot.onCorrectState += TurnOffSlot;
            }
        }
        else
        {
            foreach (var slot in slots)
            {
                try
                {
                    slot.onCorrectState -= TurnOffSlot;
                }
                catch
                {
                    continue;
                }
            }
        }

        // Only slots not yet in their correct state have their hint switched, so solved slots keep
        // their current hint state.
        foreach (var slot in slots)
        {
            if (!slot.IsStateCorrect())
                binds[slot].SetActiveEffect(value, withAdditionalEffect);
        }
    }

    /// <summary>
    /// Does nothing; size changes never reach this effect, and the base Adjust is not called.
    /// </summary>
    public override void Adjust(Vector2 size)
    {
        
    }

    void TurnOffSlot(PuzzleStateSlot sender)
    {
        // Disabling the tap gesture stops a solved slot from taking further presses.
        sender.GetComponent<TouchScript.Gestures.TapGesture>().enabled = false;
        binds[sender].SetActiveEffect(false);
    }

    void Update()
    {

    }
}
