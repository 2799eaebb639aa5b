/*
 * Binds one hint step to a Location, an optional required Item and a HintEffect. Initialize must
 * run first: it keeps the services and passes them to the effect, once only. Adjust and
 * SetActiveStep then forward to that effect.
 */
using UnityEngine;

public class HintStep : MonoBehaviour
{
    public Item requaredItem;
    [SerializeField]
    Location location;

    [SerializeField]
    HintEffect hintEffect;

    public Location Location
    {
        get
        {
            return location;
        }
        set
        {
            location = value;
        }
    }

    bool isInitialiazed;

    IInventory inventory;

    IAdjuster adjuster;
    IRatioFixer ratioFixer;

    public void Initialize(IAdjuster adjuster, IInventory inventory, IRatioFixer ratioFixer)
    {
        if (isInitialiazed)
        {
            return;
        }

        this.inventory = inventory;
        this.adjuster = adjuster;
        this.ratioFixer = ratioFixer;

        hintEffect.Initialize(ratioFixer, adjuster);

        isInitialiazed = true;
    }

    public void Adjust(Vector2 size)
    {
        // GetComponentsInChildren includes the effect's own object, so the referenced effect and
        // any nested effects below it all get the new size.
        HintEffect[] hintEffects = hintEffect.GetComponentsInChildren<HintEffect>();
        foreach (var hint in hintEffects)
        {
            hint.Adjust(size);
        }
    }

    public virtual void SetActiveStep(bool value, bool withAdditionalEffect = false)
    {
        hintEffect.SetActiveEffect(value, withAdditionalEffect);
    }
}
