using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Solved by firing the triggers in the order of correctSequence; a wrong trigger starts it over.
/// </summary>
public class SequencePuzzle : BasePuzzle
{
    /// <summary>
    /// A trigger may appear more than once.
    /// </summary>
    public List<BaseTrigger> correctSequence;

    public UnityEvent onSequenceContinue;
    public UnityEvent onSequenceDroped;

    private int nextIndex;

    private IEnumerable<BaseTrigger> Triggers
    {
        get { return correctSequence.Distinct(); }
    }

    public override void Initialize(IRatioFixer ratioFixer, IAdjuster adjuster)
    {
        if (isInitialized)
            return;

        base.Initialize(ratioFixer, adjuster);

        foreach (var trigger in Triggers)
        {
            trigger.Initialize();
            trigger.onTriggered += OnTriggeredHandler;
        }
    }

    public override void SetActivePuzzle(bool value)
    {
        foreach (var trigger in Triggers)
        {
            trigger.SetActiveTrigger(value);
        }

        if (value)
            EnablePuzzle();
        else
            DisablePuzzle();
    }

    public override void Adjust(Vector2 size)
    {
        foreach (var trigger in Triggers)
        {
            trigger.Adjust(size);
        }
    }

    public BaseTrigger GetNextRightTrigger()
    {
        return correctSequence[nextIndex];
    }

    /// <summary>
    /// Once solved, nextIndex stays at the end and further triggers are ignored.
    /// </summary>
    private void OnTriggeredHandler(BaseTrigger trigger)
    {
        if (nextIndex == correctSequence.Count)
            return;

        if (trigger != GetNextRightTrigger())
        {
            nextIndex = 0;
            onSequenceDroped.Invoke();
            return;
        }

        nextIndex++;

        if (nextIndex == correctSequence.Count)
            onSolved.Invoke();
        else
            onSequenceContinue.Invoke();
    }
}
