// Stand-in for HOTween (Holoville.HOTween): the endless linear turn that Rotate asks of a transform.
using System;
using UnityEngine;

namespace Holoville.HOTween
{
	public enum EaseType { Linear }

	public class TweenParms
	{
		internal string mProperty;
		internal Vector3 mTarget;
		internal int mLoops = 1;

		public TweenParms Prop(string propertyName, Vector3 endValue) { mProperty = propertyName; mTarget = endValue; return this; }
		public TweenParms Loops(int loops) { mLoops = loops; return this; }
		public TweenParms Ease(EaseType ease) { return this; }
	}

	public static class HOTween
	{
		// Turns the transform's rotation from no rotation to the target Euler angles, once per cycle; -1 loops forever.
		public static void To(Transform target, float duration, TweenParms parms)
		{
			float elapsed = 0f;
			Engine.EveryFrame(() =>
			{
				if (target == null)
					return false;
				elapsed += Time.deltaTime;
				bool done = parms.mLoops >= 0 && elapsed >= duration * parms.mLoops;
				float t = done ? 1f : (elapsed % duration) / duration;
				target.rotation = Quaternion.Euler(Vector3.Lerp(Vector3.zero, parms.mTarget, t));
				return !done;
			});
		}
	}
}

namespace Holoville.HOTween.Core
{
	// HOTween's core types; the scripts import the namespace and use none of them.
	public class ABSTweenComponent { }
}
