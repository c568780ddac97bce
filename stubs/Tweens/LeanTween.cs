// Stand-in for LeanTween: value tweens that run once a frame (linear, the one ease the scripts use), with their
// start and end calls.
using System;
using UnityEngine;

public enum LeanTweenType { linear }

public class LTDescr
{
	internal LeanTweenType mEase = LeanTweenType.linear;
	internal Action mOnStart, mOnComplete;

	public LTDescr setEase(LeanTweenType ease) { mEase = ease; return this; }
	public LTDescr setOnStart(Action onStart) { mOnStart = onStart; return this; }
	public LTDescr setOnComplete(Action onComplete) { mOnComplete = onComplete; return this; }
}

public static class LeanTween
{
	public static LTDescr value(GameObject gameObject, Action<Vector2> callOnUpdate, Vector2 from, Vector2 to, float time)
	{
		var d = new LTDescr();
		float elapsed = 0f;
		bool started = false;
		Engine.EveryFrame(() =>
		{
			if (gameObject == null)
				return false;
			if (!started)
			{
				started = true;
				d.mOnStart?.Invoke();
			}
			elapsed += Time.deltaTime;
			float t = time <= 0f ? 1f : Math.Min(1f, elapsed / time);
			callOnUpdate(Vector2.Lerp(from, to, t));
			if (t < 1f)
				return true;
			d.mOnComplete?.Invoke();
			return false;
		});
		return d;
	}
}
