using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Shared base of the UI tweens. The value goes from its start to its end over duration seconds
/// after delay, eased by easeType; reverse plays it from the end back to the start.
/// </summary>
public abstract class UITween : MonoBehaviour
{
	public float duration = 1f;
	public float delay = 0f;
	public EaseType easeType = EaseType.Linear;
	public LoopType loopType = LoopType.None;
	public UnityEvent onFinish = new UnityEvent();

	bool playing;
	bool reversed;
	float elapsed;

	// Sets the value for an eased progress, 0 at the start and 1 at the end.
	protected abstract void Apply(float progress);

	public void PlayTween(bool reverse = false)
	{
		reversed = reverse;
		elapsed = -delay;
		playing = true;
		Apply(reversed ? 1f : 0f);
	}

	public void ReverseTween()
	{
		PlayTween(true);
	}

	public void Stop()
	{
		playing = false;
		Apply(0f);
	}

	void Update()
	{
		if(!playing) return;

		elapsed += Time.deltaTime;
		if(elapsed < 0f) return;

		float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
		Apply(Ease(easeType, reversed ? 1f - t : t));

		if(t >= 1f)
		{
			// Loop starts again from the same end, PingPong turns back.
			if(loopType == LoopType.Loop)
			{
				elapsed -= duration;
			}
			else if(loopType == LoopType.PingPong)
			{
				elapsed -= duration;
				reversed = !reversed;
			}
			else
			{
				playing = false;
				onFinish.Invoke();
			}
		}
	}

	public static float Ease(EaseType type, float t)
	{
		if(t <= 0f) return 0f;
		if(t >= 1f) return 1f;

		// Each family has one ease-in curve; Out mirrors it, InOut joins both halves.
		string name = type.ToString();
		if(name == "Linear") return t;
		if(name == "Spring") return (Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));
		if(name.StartsWith("EaseInOut"))
		{
			string family = name.Substring(9);
			return t < 0.5f ? EaseIn(family, 2f * t) / 2f : 1f - EaseIn(family, 2f - 2f * t) / 2f;
		}
		if(name.StartsWith("EaseIn")) return EaseIn(name.Substring(6), t);
		return 1f - EaseIn(name.Substring(7), 1f - t);
	}

	static float EaseIn(string family, float t)
	{
		switch(family)
		{
			case "Quad": return t * t;
			case "Cubic": return t * t * t;
			case "Quart": return t * t * t * t;
			case "Quint": return t * t * t * t * t;
			case "Sine": return 1f - Mathf.Cos(t * Mathf.PI / 2f);
			case "Expo": return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
			case "Circ": return 1f - Mathf.Sqrt(1f - t * t);
			case "Back": return t * t * (2.70158f * t - 1.70158f);
			case "Elastic": return t <= 0f || t >= 1f ? t : -Mathf.Pow(2f, 10f * (t - 1f)) * Mathf.Sin((t - 1.075f) * 2f * Mathf.PI / 0.3f);
			case "Bounce": return 1f - BounceOut(1f - t);
		}
		return t;
	}

	static float BounceOut(float t)
	{
		if(t < 1f / 2.75f) return 7.5625f * t * t;
		if(t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
		if(t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}
}
