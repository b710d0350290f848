using UnityEngine;

/// <summary>
/// Tweens the RectTransform's anchoredPosition from From to To.
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class UIPositionTween : UITween
{
	public Vector2 From;
	public Vector2 To;

	protected override void Apply(float progress)
	{
		GetComponent<RectTransform>().anchoredPosition = From + (To - From) * progress;
	}
}
