/*
 * A selectable button that shrinks to a fraction of its starting scale while pressed and grows
 * back on release, invoking onClick on click while interactable. Press and release only set the
 * GoingDown and GoingUp flags and start scale coroutines, at most one running at a time. A release
 * that comes during the shrink just marks GoingUp, and OnScaleDone starts the grow-back once the
 * shrink completes.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;

public class ScaleButton : Selectable, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
	public UnityEvent onClick;

	public float scale = 0.8f;

	public Vector3 Scale0 { get; private set; }
	public Coroutine ScaleRoutine { get; private set; }
	public bool GoingDown { get; private set; } = false;
	public bool GoingUp { get; private set; } = false;

	public bool Enabled => interactable;


	protected override void Awake()
	{
		base.Awake();
		Scale0 = transform.localScale;
	}

	public float time = 0.1f;

	public override void OnPointerDown(PointerEventData eventData)
	{
		base.OnPointerDown(eventData);
		if (Enabled)
		{
			GoingDown = true;
			// A press during the grow-back cancels it, so the button stays small while held.
			GoingUp = false;
			ScaleTo(scale, time, false);
		}
	}

	public override void OnPointerUp(PointerEventData eventData)
	{
		base.OnPointerUp(eventData);
		if (Enabled)
		{
			GoingUp = true;
			// While the shrink is still running, the grow-back is left to OnScaleDone, so a quick
			// tap still reaches the pressed size.
			if (GoingDown == false)
			{
				ScaleTo(1, time, true);
			}
		}
	}


	public void OnPointerClick(PointerEventData eventData)
	{
		if (Enabled)
		{
			onClick.Invoke();
		}
	}

	private void ScaleTo(float factor, float duration, bool up)
	{
		if (ScaleRoutine != null)
		{
			// Stopping the previous routine keeps two lerps from fighting over localScale.
			StopCoroutine(ScaleRoutine);
		}

		ScaleRoutine = StartCoroutine(DoScaleTo(factor, duration, up));
	}


	private IEnumerator DoScaleTo(float factor, float duration, bool up)
	{
		Vector3 s0 = transform.localScale;
		// Targets are relative to the scale captured in Awake, so factor 1 restores it; with scale
		// 0.8 and a starting scale of (1,1,1), the target is (0.8,0.8,0.8).
		Vector3 s1 = Scale0 * factor;
		float elapsed = 0;
		while (elapsed <= duration)
		{
			// For example, a duration of 0.1 and 0.05 elapsed give a ratio of 0.5.
			float ratio = Mathf.Clamp01(elapsed / duration);
			transform.localScale = Vector3.Lerp(s0, s1, ratio);
			elapsed += Time.deltaTime;
			yield return null;
		}
		transform.localScale = s1;


		// Cleared first, so that a grow-back started by OnScaleDone keeps its handle.
		ScaleRoutine = null;
		OnScaleDone(up);
	}

	private void OnScaleDone(bool isUpDone)
	{
		if (isUpDone == false)
		{
			GoingDown = false;
			if (GoingUp == true)
			{
				ScaleTo(1, time, true);
			}
		}
		else
		{
			GoingUp = false;
		}
	}
}
