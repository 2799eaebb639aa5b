/*
 * A HintEffect that points at one trigger of a SequencePuzzle at a time. On its first activation
 * it pairs each distinct trigger in the puzzle's correct sequence with the effect at the same
 * index in pointers. It then follows the puzzle's continue and drop events to move the highlight
 * to the next right trigger.
 */
using UnityEngine.Events;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SequencePuzzleEffect : HintEffect
{
    [SerializeField]
    new List<HintEffect> pointers;
    [SerializeField]
    SequencePuzzle puzzle;

    public override void Initialize(IRatioFixer ratioFixer, IAdjuster adjuster)
    {
        foreach (var item in pointers)
        {
            item.Initialize(ratioFixer, adjuster);
        }
    }

    void AttachToPuzzle()
    {
        // Distinct keeps the order of first appearance, and pointers needs at least that many
        // entries. Example: sequence A, B, A, C gives triggers A, B, C mapped to pointers 0, 1 and
        // 2.
        triggers = puzzle.correctSequence.Distinct().ToList();
        for (int i = 0; i < triggers.Count; i++)
        {
            triggerToEffect.Add(triggers[i], pointers[i]);
        }
        currentPointer = triggerToEffect[triggers[0]];
        puzzle.onSequenceContinue.AddListener(() =>
        {
            currentPointer.SetActiveEffect(false, false);
            currentPointer = triggerToEffect[puzzle.GetNextRightTrigger()];
            SetActiveEffect(true, false);
        });
        puzzle.onSequenceDroped.AddListener(() =>
        {
            currentPointer.SetActiveEffect(false, false);
            currentPointer = triggerToEffect[puzzle.GetNextRightTrigger()];
            SetActiveEffect(true, false);
        });
    }

    List<BaseTrigger> triggers;

    Dictionary<BaseTrigger, HintEffect> triggerToEffect = new Dictionary<BaseTrigger, HintEffect>();

    HintEffect currentPointer;

    bool isAttachedToPuzzle;

    public override void SetActiveEffect(bool value, bool withAdditionalEffect = true)
    {
        if (value)
        {
            // currentPointer stays null until the first activation, so the puzzle listeners are
            // added only once; an earlier deactivation is absorbed by the catch.
            if (currentPointer == null)
            {
                AttachToPuzzle();
            }
        }
        try
        {
            currentPointer.SetActiveEffect(value, withAdditionalEffect);
        }
        catch
        {

        }
    }

    public override void Adjust(Vector2 size)
    {

    }
}
