// The screen fader: a full-screen overlay on its own camera, kept across scenes; it moves the overlay's alpha over frames.
using System.Collections;
using UnityEngine;

public class cFader : MonoBehaviour
{
	public enum EFadeColor
	{
		Black,
		White,
	}

	const float DEFAULT_FADE_TIME = 0.5f;

	private static cFader gInstance;

	public Camera Camera;
	public UISprite Overlay;

	private Color mColor = Color.black;
	private Coroutine mFade;

	public static cFader Instance
	{
		get
		{
			if (gInstance == null)
			{
				GameObject go = GameObject.Find("Fader");
				if (go == null)
				{
					go = new GameObject("Fader");
				}
				gInstance = go.GetComponent<cFader>();
				if (gInstance == null)
				{
					gInstance = go.AddComponent<cFader>();
				}
				gInstance.Setup();
			}
			return gInstance;
		}
	}

	private void Setup()
	{
		DontDestroyOnLoad(gameObject);

		if (Camera == null)
		{
			Camera = gameObject.GetComponent<Camera>();
			if (Camera == null)
			{
				Camera = gameObject.AddComponent<Camera>();
			}
			Camera.depth = 90f;
		}

		if (Overlay == null)
		{
			GameObject overlay = new GameObject("Overlay");
			overlay.transform.parent = transform;
			overlay.layer = gameObject.layer;
			Overlay = overlay.AddComponent<UISprite>();
			Overlay.color = mColor;
			Alpha = 0f;
		}
	}

	private float Alpha
	{
		get { return Overlay.alpha; }
		set
		{
			Overlay.alpha = value;
			// A clear overlay is hidden so that it does not take the touches.
			Overlay.gameObject.SetActive(value > 0f);
		}
	}

	void OnApplicationQuit()
	{
		gInstance = null;
	}

	#region fade
	/// <summary>
	/// Overlay goes from its alpha to clear. Returns the seconds the fade takes.
	/// </summary>
	public static float FadeIn(bool ignore_time_scale)
	{
		return FadeIn(DEFAULT_FADE_TIME, ignore_time_scale);
	}

	public static float FadeIn(float time, bool ignore_time_scale = false)
	{
		return Instance.StartFade(0f, time, ignore_time_scale);
	}

	/// <summary>
	/// Overlay goes from its alpha to opaque. Returns the seconds the fade takes.
	/// </summary>
	public static float FadeOut(bool ignore_time_scale)
	{
		return FadeOut(DEFAULT_FADE_TIME, ignore_time_scale);
	}

	public static float FadeOut(float time, bool ignore_time_scale = false)
	{
		return Instance.StartFade(1f, time, ignore_time_scale);
	}

	/// <summary>
	/// Between waves: the overlay covers the field, the battle UI cameras keep drawing above it.
	/// </summary>
	public static float FadeOutNextWaveUI(float time, bool ignore_time_scale)
	{
		return FadeOut(time, ignore_time_scale);
	}

	public static void FadeInImmediate()
	{
		Instance.StopFade();
		Instance.Alpha = 0f;
	}

	public static void FadeOutImmediate()
	{
		Instance.StopFade();
		Instance.Alpha = 1f;
	}

	public static IEnumerator ieFadeIn(float time, bool ignore_time_scale = false)
	{
		yield return new WaitForSeconds(FadeIn(time, ignore_time_scale));
	}

	public static IEnumerator ieFadeOut(float time, bool ignore_time_scale = false)
	{
		yield return new WaitForSeconds(FadeOut(time, ignore_time_scale));
	}

	private float StartFade(float to, float time, bool ignore_time_scale)
	{
		StopFade();
		if (time <= 0f)
		{
			Alpha = to;
			return 0f;
		}
		mFade = StartCoroutine(ieFade(Alpha, to, time, ignore_time_scale));
		return time;
	}

	private void StopFade()
	{
		if (mFade != null)
		{
			StopCoroutine(mFade);
			mFade = null;
		}
	}

	private IEnumerator ieFade(float from, float to, float time, bool ignore_time_scale)
	{
		float elapsed = 0f;
		Alpha = from;
		while (elapsed < time)
		{
			yield return null;
			elapsed += ignore_time_scale ? Time.unscaledDeltaTime : Time.deltaTime;
			Alpha = Mathf.Lerp(from, to, elapsed / time);
		}
		Alpha = to;
		mFade = null;
	}
	#endregion

	#region color
	public static void setColor(EFadeColor fade_color)
	{
		setColor(fade_color == EFadeColor.White ? Color.white : Color.black);
	}

	/// <summary>
	/// The overlay takes the colour; the fade keeps its own alpha.
	/// </summary>
	public static void setColor(Color color)
	{
		cFader fader = Instance;
		fader.mColor = color;
		fader.Overlay.color = new Color(color.r, color.g, color.b, fader.Overlay.alpha);
	}

	public static void restoreColor()
	{
		setColor(EFadeColor.Black);
	}
	#endregion
}
