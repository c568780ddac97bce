using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a room tile unlocked, or locked: dimmed and not tappable.
/// </summary>
public class SpriteEnabler : MonoBehaviour
{
	public void enable(bool val)
	{
		Image mImage = GetComponent<Image>();

		mImage.color = new Color(mImage.color.r, mImage.color.g, mImage.color.b, val ? 1f : 0.35f);
		mImage.raycastTarget = val;
	}
}
