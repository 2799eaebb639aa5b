/*
 * Moves a particle emitter around a closed path of route-point transforms, with speed and arrival
 * threshold set in the inspector. SetActiveEffect copies the points' local positions and starts
 * the route coroutine, or stops it and switches emission off. Adjust repositions those points for
 * a given size through the adjuster stored by the base Initialize. Because positions are copied at
 * start, an Adjust made while the route runs takes effect only on the next activation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EllipseEffect : HintEffect
{
	public ParticleSystem particles;

	[UnityEngine.Range(1f, 999f)]
	public float resolution;

	[UnityEngine.Range(1f, 999f)]
	public float xRadius;

	[UnityEngine.Range(1f, 999f)]
	public float yRadius;

	[UnityEngine.Range(1f, 999f)]
	public float speed;

	[UnityEngine.Range(0f, 9f)]
	public float distanceTrashold;

	public List<Transform> routePoints;

	private ParticleSystem.EmissionModule emitter;

	private ParticleSystem.NoiseModule noise;

	public override void Initialize(IRatioFixer rationFixer, IAdjuster adjuster)
	{
		base.Initialize(rationFixer, adjuster);
		this.emitter = this.particles.emission;
		this.noise = this.particles.noise;
	}

	private Vector3[] GenerateEllipsePositions(float xRadius, float yRadius, float resolution)
	{
		List<Vector3> list = new List<Vector3>();
		for (float angle = 0f; angle < Mathf.PI; angle += Mathf.PI * 2 / resolution)
		{
			list.Add(new Vector3(xRadius * Mathf.Cos(angle), yRadius * Mathf.Sin(angle), 0f));
		}
		for (int i = list.Count - 2; i > 0; i--)
		{
			list.Add(new Vector3(list[i].x, -list[i].y, 0f));
		}
		return list.ToArray();
	}

	public override void SetActiveEffect(bool value, bool withAdditionalEffect = true)
	{
		if (!value)
		{
			base.StopAllCoroutines();
			this.emitter.enabled = false;
			this.noise.enabled = withAdditionalEffect;
		}
		else
		{
			if (value)
			{
				this.emitter.enabled = true;
				this.noise.enabled = false;
				this.particles.Play();
				base.StartCoroutine(this.Route(this.particles.transform, (from trans in this.routePoints
				select trans.localPosition).ToArray(), true));
			}
		}
	}

	private IEnumerator Route(Transform routedTransform, Vector3[] routePoints, bool closuredRoute)
	{
		float timeCharger = 0f;
		float distance = 0f;
		while (true)
		{
			// Each pass over the array restarts at the first segment, jumping back to the first
			// point.
			for (int index = 1; index < routePoints.Length;)
			{
				do
				{
					timeCharger += Time.deltaTime;
					distance = Vector3.Distance(routedTransform.localPosition, routePoints[index]);
					// MoveTowards returns the end point exactly once elapsed time times speed
					// reaches the segment length, so even a threshold of 0 lets the segment
					// finish.
					routedTransform.localPosition = Vector3.MoveTowards(routePoints[index - 1], routePoints[index], timeCharger * this.speed);
					yield return new WaitForFixedUpdate();
				}
				while (distance > this.distanceTrashold);
				timeCharger = 0f;
				index++;
			}
		}
	}

	public override void Adjust(Vector2 size)
	{
		foreach (Transform current in this.routePoints)
		{
			this.adjuster.Adjust(current, size);
		}
	}

	[ContextMenu("StartRoute")]
	private void StarRouting()
	{
		this.particles.Play();
		base.StartCoroutine(this.Route(this.particles.transform, (from point in this.routePoints
		select point.localPosition).ToArray(), false));
	}
}
