/*
 * Moves a particle emitter along a path of serialized points in a coroutine while emission is on,
 * optionally in reverse order. SetActiveEffect starts emission and the route together, or stops
 * both and optionally leaves noise on. Initialize must cache the particle modules first. The route
 * repeats until coroutines are stopped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DigitEffect : HintEffect
{
	[SerializeField]
	private ParticleSystem particles;

	[SerializeField]
	private List<Transform> routePoints;

	public bool isReverse;

	private ParticleSystem.EmissionModule emitter;

	private ParticleSystem.NoiseModule noise;

	[Space(10f)]
	[UnityEngine.Range(50f, 250f)]
	public float minSpeed = 111f;

	[Space(10f)]
	[UnityEngine.Range(50f, 250f)]
	public float maxSpeed = 222f;

	public override void Initialize(IRatioFixer rationFixer, IAdjuster adjuster)
	{
		base.Initialize(rationFixer, adjuster);
		this.emitter = this.particles.emission;
		this.noise = this.particles.noise;
	}

	public override void SetActiveEffect(bool value, bool withAdditionalEffect = true)
	{
		if (value)
		{
			this.emitter.enabled = true;
			this.noise.enabled = false;
			this.particles.Play();
			base.StartCoroutine(this.ParticleRouting());
		}
		else
		{
			this.emitter.enabled = false;
			this.noise.enabled = withAdditionalEffect;
			base.StopAllCoroutines();
		}
	}

	private IEnumerator ParticleRouting()
	{
		float timeCharger = 0f;
		float distance = 0f;
		// One random speed is drawn per run and used for every segment; with the defaults it lies
		// between 111 and 222 units per second.
		float speed = UnityEngine.Random.Range(this.minSpeed, this.maxSpeed);
		List<Transform> route = new List<Transform>(this.routePoints);
		if (this.isReverse)
		{
			// Reverses a copy, so the serialized route keeps its order for the next run.
			route.Reverse();
		}
		while (true)
		{
			// After the last point the outer loop restarts at index 1, so the emitter jumps back
			// to the first point.
			for (int index = 1; index < route.Count;)
			{
				do
				{
					timeCharger += Time.deltaTime;
					// Distance is taken before the move, so a segment ends on the frame after the
					// emitter comes within 0.2 units.
					distance = Vector3.Distance(this.particles.transform.localPosition, route[index].localPosition);
					// Position is measured from the segment start by elapsed time, not stepped
					// from the current position: after 0.5 s at speed 200 it is 100 units along,
					// clamped at the end point.
					this.particles.transform.localPosition = Vector3.MoveTowards(route[index - 1].localPosition, route[index].localPosition, timeCharger * speed);
					yield return new WaitForFixedUpdate();
				}
				while (distance > 0.2f);
				timeCharger = 0f;
				index++;
			}
		}
	}

	public void Swap<T>(ref T a, ref T b)
	{
		T t = a;
		a = b;
		b = t;
	}

	/// <summary>
	/// Does nothing, so size changes leave this effect's route where it was placed.
	/// </summary>
	public override void Adjust(Vector2 size)
	{
	}

	/// <summary>
	/// Editor menu entry that starts routing without going through SetActiveEffect, so noise is
	/// left as it is.
	/// </summary>
	[ContextMenu("Start routing")]
	public void StartRouting()
	{
		this.emitter = this.particles.emission;
		this.emitter.enabled = true;
		this.particles.Play();
		base.StartCoroutine(this.ParticleRouting());
	}
}
