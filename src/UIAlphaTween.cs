using UnityEngine;

/// <summary>
/// Tweens the CanvasGroup's alpha from From to To.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class UIAlphaTween : UITween
{
	public float From = 0f;
	public float To = 1f;

	protected override void Apply(float progress)
	{
		GetComponent<CanvasGroup>().alpha = From + (To - From) * progress;
	}
}
