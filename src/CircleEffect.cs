/*
 * Runs a particle hint placed at a set offset while a rotation tween plays, and switches emission,
 * noise and the tween on or off together. Initialize must run first, because it caches the
 * particle modules that SetActiveEffect toggles and applies the serialized radius.
 */
using System;
using UnityEngine;

public class CircleEffect : HintEffect
{
	[SerializeField]
	[UnityEngine.Range(2f, 333f)]
	private float radius = 66f;

	[SerializeField]
	private bool isAdjustable = true;

	public ParticleSystem particles;

	[Space(10f)]
	public TweenRotation rotator;

	private ParticleSystem.EmissionModule emitter;

	private ParticleSystem.NoiseModule noise;

	private IAdjuster adjuster;

	public float Radius
	{
		get
		{
			return this.radius;
		}
		set
		{
			this.radius = value;
			// The radius is also the particle object's local y offset, so 66 places it at (0, 66,
			// 0).
			this.particles.transform.localPosition = new Vector3(0f, this.radius, 0f);
		}
	}

	public override void Initialize(IRatioFixer ratioFixer, IAdjuster adjuster)
	{
		this.adjuster = adjuster;
		this.emitter = this.particles.emission;
		this.noise = this.particles.noise;
		// Goes through the setter so that the inspector radius moves the particles before the
		// first activation.
		this.Radius = this.radius;
		this.rotator.enabled = false;
	}

	public override void SetActiveEffect(bool value, bool withNoiseEffect = true)
	{
		if (value)
		{
			this.rotator.enabled = value;
			this.rotator.ResetToBeginning();
			this.rotator.PlayForward();
			this.emitter.enabled = true;
			this.noise.enabled = false;
			this.particles.Play();
		}
		else
		{
			this.rotator.enabled = value;
			// Emission stops but live particles are not cleared, and noise stays on only when the
			// caller asks for it.
			this.emitter.enabled = false;
			this.noise.enabled = withNoiseEffect;
			this.rotator.ResetToBeginning();
			this.rotator.enabled = false;
		}
	}

	public override void Adjust(Vector2 size)
	{
		this.adjuster.Adjust(base.transform, size, false);
	}

	[ContextMenu("SetActiveTrue")]
	public void SetActiveTrue()
	{
		this.SetActiveEffect(true, true);
	}
}
