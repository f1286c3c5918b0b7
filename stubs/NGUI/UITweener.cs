// Replacement of NGUI's UITweener and its tweens (position, scale, rotation, alpha): each frame of the loop moves
// the value from `from` to `to` over `duration` seconds, then the tween stops and calls onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public float delay;
	public bool ignoreTimeScale = true;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor;
	float mWait;
	int mDirection = 1;

	protected abstract void OnUpdate(float factor);

	void OnEnable() { mWait = delay; }

	/// <summary>
	/// The factor always grows linearly by delta / duration and the tween stops after one pass,
	/// unlike NGUI, whose UITweener can also loop or ping-pong and shapes the factor with its
	/// animationCurve.
	/// </summary>
	void Update()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (mWait > 0f)
		{
			mWait -= delta;
			if (mWait > 0f) return;
			delta = -mWait;
		}
		mFactor += (duration > 0f ? delta / duration : 1f) * mDirection;
		bool done = mDirection > 0 ? mFactor >= 1f : mFactor <= 0f;
		mFactor = Mathf.Clamp01(mFactor);
		OnUpdate(mFactor);
		if (!done) return;
		enabled = false;
		EventDelegate.Execute(onFinished);
	}

	public void PlayForward() { Play(true); }

	public void Play(bool forward)
	{
		mDirection = forward ? 1 : -1;
		mWait = delay;
		enabled = true;
	}

	public void ResetToBeginning()
	{
		mFactor = mDirection > 0 ? 0f : 1f;
		OnUpdate(mFactor);
	}

	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T tween = go.GetComponent<T>();
		if (tween == null) tween = go.AddComponent<T>();
		tween.duration = duration;
		tween.mFactor = 0f;
		tween.mDirection = 1;
		tween.mWait = tween.delay;
		tween.enabled = true;
		return tween;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor) { transform.localPosition = Vector3.Lerp(from, to, factor); }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition tween = Begin<TweenPosition>(go, duration);
		tween.from = go.transform.localPosition;
		tween.to = pos;
		if (duration <= 0f) { tween.OnUpdate(1f); tween.enabled = false; }
		return tween;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor) { transform.localScale = Vector3.Lerp(from, to, factor); }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale tween = Begin<TweenScale>(go, duration);
		tween.from = go.transform.localScale;
		tween.to = scale;
		if (duration <= 0f) { tween.OnUpdate(1f); tween.enabled = false; }
		return tween;
	}
}

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor)
	{
		transform.localRotation = Quaternion.Euler(Vector3.Lerp(from, to, factor));
	}

	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
	{
		TweenRotation tween = Begin<TweenRotation>(go, duration);
		tween.from = go.transform.localEulerAngles;
		tween.to = rot.eulerAngles;
		if (duration <= 0f) { tween.OnUpdate(1f); tween.enabled = false; }
		return tween;
	}
}

// Fades the widget or panel on its object (or keeps the value where there is neither).
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	float value
	{
		get
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) return w.alpha;
			UIPanel p = GetComponent<UIPanel>();
			return p != null ? p.alpha : mValue;
		}
		set
		{
			mValue = value;
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) w.alpha = value;
			UIPanel p = GetComponent<UIPanel>();
			if (p != null) p.alpha = value;
		}
	}
	float mValue = 1f;

	protected override void OnUpdate(float factor) { value = Mathf.Lerp(from, to, factor); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha tween = Begin<TweenAlpha>(go, duration);
		tween.from = tween.value;
		tween.to = alpha;
		if (duration <= 0f) { tween.OnUpdate(1f); tween.enabled = false; }
		return tween;
	}
}
