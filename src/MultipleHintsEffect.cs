/*
 * A HintEffect that fans Initialize and SetActiveEffect out to every effect in its pointers list,
 * so one step can light several effects together; Adjust does nothing here.
 */
using System.Collections.Generic;
using UnityEngine;

public class MultipleHintsEffect : HintEffect
{
    [SerializeField]
    new protected List<HintEffect> pointers;

    public override void Initialize(IRatioFixer ratioFixer, IAdjuster adjuster)
    {
        foreach (var item in pointers)
        {
            item.Initialize(ratioFixer, adjuster);
        }
    }

    public override void SetActiveEffect(bool value, bool withAdditionalEffect = true)
    {
        foreach (var item in pointers)
        {
            item.SetActiveEffect(value, withAdditionalEffect);
        }
    }

    public override void Adjust(Vector2 size)
    {

    }

    [ContextMenu("EnableEffects")]
    public void EnableEffects()
    {
        // Editor shortcut; the default second argument is true, so the additional effect is shown
        // as well.
        SetActiveEffect(true);
    }

    [ContextMenu("DisableEffects")]
    public void DisableEffects()
    {
        SetActiveEffect(false);
    }
}
