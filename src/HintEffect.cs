/*
 * Base for hint effects. Initialize stores the ratio fixer and adjuster for subclasses, and the
 * other virtual methods do nothing unless overridden.
 */
using UnityEngine;

public class HintEffect : MonoBehaviour
{
	protected IRatioFixer ratioFixer;

	protected IAdjuster adjuster;

	public virtual void Initialize(IRatioFixer ratioFixer, IAdjuster adjuster)
	{
		this.ratioFixer = ratioFixer;
		this.adjuster = adjuster;
	}

	public virtual void SetActiveEffect(bool value, bool withAdditionalEffect = true)
	{
	}

	public virtual void Adjust(Vector2 size)
	{
	}
}
