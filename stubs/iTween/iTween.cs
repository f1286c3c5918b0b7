// Replacement of the iTween library: each tween is a component on its target that moves a value or the transform over frames and sends the named onupdate/oncomplete messages.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	/// <summary>
	/// Only nine of iTween's ease types, in another order, so their numbers differ from the
	/// library's (easeOutCubic is 2 here), and a name not listed fails in Enum.Parse.
	/// </summary>
	public enum EaseType { easeInQuad, easeOutQuad, easeOutCubic, easeInOutCubic, easeOutExpo, easeInOutSine, linear, easeOutBounce, easeOutBack }

	public enum LoopType { none, loop, pingPong }

	enum Kind { Value, Move, Rotate, RotateAdd, Scale, Shake, Fade }

	static GameObject sCameraFade;
	// Alpha of the full-screen fade; nothing draws it.
	static float sCameraFadeAmount;

	Kind mKind;
	Hashtable mArgs;
	float mTime, mDelay, mElapsed;
	EaseType mEase;
	LoopType mLoop;
	bool mLocal, mIgnoreTimeScale, mStarted, mReverse, mDone;
	Vector3 mFrom, mTo;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[((string)args[i]).ToLowerInvariant()] = args[i + 1];
		return table;
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		iTween tween = Launch(target, args, Kind.Value);
		tween.mFrom.x = Convert.ToSingle(args["from"]);
		tween.mTo.x = Convert.ToSingle(args["to"]);
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move); }

	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate); }

	public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, args, Kind.RotateAdd); }

	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale); }

	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, Kind.Shake); }

	public static void ShakePosition(GameObject target, Vector3 amount, float time)
	{
		Launch(target, Hash("amount", amount, "time", time), Kind.Shake);
	}

	public static GameObject CameraFadeAdd()
	{
		if (sCameraFade == null)
		{
			sCameraFade = new GameObject("iTween Camera Fade");
			sCameraFadeAmount = 0f;
		}
		return sCameraFade;
	}

	public static void CameraFadeTo(Hashtable args)
	{
		if (sCameraFade != null)
			Launch(sCameraFade, args, Kind.Fade);
	}

	/// <summary>
	/// Places the target on the curve through the path points (Catmull-Rom), percent 0 = first point, 1 = last.
	/// </summary>
	public static void PutOnPath(GameObject target, Vector3[] path, float percent)
	{
		int n = path.Length;
		if (n == 0)
			return;
		if (n == 1)
		{
			target.transform.position = path[0];
			return;
		}
		int sections = n - 1;
		int i = Math.Max(0, Math.Min((int)Math.Floor(percent * sections), sections - 1));
		float u = percent * sections - i;
		Vector3 b = path[i], c = path[i + 1];
		Vector3 a = i > 0 ? path[i - 1] : new Vector3(2f * b.x - c.x, 2f * b.y - c.y, 2f * b.z - c.z);
		Vector3 d = i + 2 < n ? path[i + 2] : new Vector3(2f * c.x - b.x, 2f * c.y - b.y, 2f * c.z - b.z);
		target.transform.position = new Vector3(Spline(a.x, b.x, c.x, d.x, u), Spline(a.y, b.y, c.y, d.y, u), Spline(a.z, b.z, c.z, d.z, u));
	}

	public static void Stop(GameObject target)
	{
		iTween[] tweens = target.GetComponents<iTween>();
		for (int i = 0; i < tweens.Length; i++)
			tweens[i].Dispose();
	}

	public void Dispose()
	{
		if (mDone)
			return;
		mDone = true;
		Destroy(this);
	}

	static iTween Launch(GameObject target, Hashtable args, Kind kind)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.mKind = kind;
		tween.mArgs = args;
		tween.mTime = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
		tween.mDelay = args.Contains("delay") ? Convert.ToSingle(args["delay"]) : 0f;
		tween.mEase = EaseType.easeOutExpo;
		if (args["easetype"] is string)
			tween.mEase = (EaseType)Enum.Parse(typeof(EaseType), (string)args["easetype"]);
		else if (args.Contains("easetype"))
			tween.mEase = (EaseType)args["easetype"];
		tween.mLoop = args.Contains("looptype") ? (LoopType)args["looptype"] : LoopType.none;
		tween.mLocal = args.Contains("islocal") && (bool)args["islocal"];
		tween.mIgnoreTimeScale = args.Contains("ignoretimescale") && (bool)args["ignoretimescale"];
		return tween;
	}

	void Update()
	{
		if (mDone)
			return;
		float dt = mIgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!mStarted)
		{
			if (mDelay > 0f)
			{
				mDelay -= dt;
				return;
			}
			Begin();
		}

		mElapsed += dt;
		float t = mTime > 0f ? Math.Min(mElapsed / mTime, 1f) : 1f;
		Apply(Ease(mEase, mReverse ? 1f - t : t), t);
		if (t < 1f || mDone)
			return;

		if (mLoop == LoopType.none)
		{
			mDone = true;
			SendCallback("oncomplete", "oncompletetarget", mArgs.Contains("oncompleteparams"), mArgs["oncompleteparams"]);
			Destroy(this);
			return;
		}
		mElapsed = 0f;
		if (mLoop == LoopType.pingPong)
			mReverse = !mReverse;
	}

	// Reads the start and end values when the tween starts (after its delay), and stops an older tween of the same kind.
	void Begin()
	{
		mStarted = true;
		iTween[] others = GetComponents<iTween>();
		for (int i = 0; i < others.Length; i++)
		{
			iTween other = others[i];
			if (other != this && other.mStarted && !other.mDone && other.mKind == mKind && Equals(other.mArgs["onupdate"], mArgs["onupdate"]))
				other.Dispose();
		}

		Transform tr = transform;
		switch (mKind)
		{
			case Kind.Move:
				mFrom = mLocal ? tr.localPosition : tr.position;
				mTo = Axes(mArgs.Contains("position") ? (Vector3)mArgs["position"] : mFrom);
				if (mArgs.Contains("speed"))
				{
					float dx = mTo.x - mFrom.x, dy = mTo.y - mFrom.y, dz = mTo.z - mFrom.z;
					mTime = (float)Math.Sqrt(dx * dx + dy * dy + dz * dz) / Convert.ToSingle(mArgs["speed"]);
				}
				break;
			case Kind.Rotate:
				mFrom = mLocal ? tr.localEulerAngles : tr.eulerAngles;
				mTo = Axes(mArgs.Contains("rotation") ? (Vector3)mArgs["rotation"] : mFrom);
				mTo = new Vector3(mFrom.x + Turn(mTo.x - mFrom.x), mFrom.y + Turn(mTo.y - mFrom.y), mFrom.z + Turn(mTo.z - mFrom.z));
				break;
			case Kind.RotateAdd:
				mFrom = mLocal ? tr.localEulerAngles : tr.eulerAngles;
				Vector3 add = Axes(mArgs.Contains("amount") ? (Vector3)mArgs["amount"] : new Vector3(0f, 0f, 0f));
				mTo = new Vector3(mFrom.x + add.x, mFrom.y + add.y, mFrom.z + add.z);
				break;
			case Kind.Scale:
				mFrom = tr.localScale;
				mTo = Axes(mArgs.Contains("scale") ? (Vector3)mArgs["scale"] : mFrom);
				break;
			case Kind.Shake:
				mFrom = mLocal ? tr.localPosition : tr.position;
				mTo = Axes(mArgs.Contains("amount") ? (Vector3)mArgs["amount"] : new Vector3(0f, 0f, 0f));
				break;
			case Kind.Fade:
				mFrom.x = sCameraFadeAmount;
				mTo.x = Convert.ToSingle(mArgs["amount"]);
				break;
		}
	}

	// Overrides single axes given as "x", "y", "z".
	Vector3 Axes(Vector3 v)
	{
		if (mArgs.Contains("x")) v.x = Convert.ToSingle(mArgs["x"]);
		if (mArgs.Contains("y")) v.y = Convert.ToSingle(mArgs["y"]);
		if (mArgs.Contains("z")) v.z = Convert.ToSingle(mArgs["z"]);
		return v;
	}

	void Apply(float e, float t)
	{
		Vector3 v = new Vector3(mFrom.x + (mTo.x - mFrom.x) * e, mFrom.y + (mTo.y - mFrom.y) * e, mFrom.z + (mTo.z - mFrom.z) * e);
		Transform tr = transform;
		switch (mKind)
		{
			case Kind.Value:
				SendCallback("onupdate", "onupdatetarget", true, v.x);
				break;
			case Kind.Move:
				if (mLocal) tr.localPosition = v; else tr.position = v;
				break;
			case Kind.Rotate:
			case Kind.RotateAdd:
				if (mLocal) tr.localEulerAngles = v; else tr.eulerAngles = v;
				break;
			case Kind.Scale:
				tr.localScale = v;
				break;
			case Kind.Shake:
				// Random offsets within the amount that shrink to nothing; back at the start point at the end.
				float k = 1f - t;
				Vector3 p = new Vector3(mFrom.x + UnityEngine.Random.Range(-mTo.x, mTo.x) * k, mFrom.y + UnityEngine.Random.Range(-mTo.y, mTo.y) * k, mFrom.z + UnityEngine.Random.Range(-mTo.z, mTo.z) * k);
				if (mLocal) tr.localPosition = p; else tr.position = p;
				break;
			case Kind.Fade:
				sCameraFadeAmount = v.x;
				break;
		}
	}

	void SendCallback(string nameKey, string targetKey, bool withValue, object value)
	{
		string method = mArgs[nameKey] as string;
		if (method == null)
			return;
		GameObject target = mArgs.Contains(targetKey) ? (GameObject)mArgs[targetKey] : gameObject;
		if (target == null)
			return;
		if (withValue)
			target.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
		else
			target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
	}

	// Shortest turn for an angle difference, in -180..180.
	static float Turn(float d)
	{
		d %= 360f;
		if (d > 180f) d -= 360f;
		if (d < -180f) d += 360f;
		return d;
	}

	static float Spline(float a, float b, float c, float d, float u)
	{
		return 0.5f * (2f * b + (c - a) * u + (2f * a - 5f * b + 4f * c - d) * u * u + (3f * b - a - 3f * c + d) * u * u * u);
	}

	static float Ease(EaseType type, float t)
	{
		double s = 1.0 - t;
		switch (type)
		{
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeOutQuad: return (float)(1.0 - s * s);
			case EaseType.easeOutCubic: return (float)(1.0 - s * s * s);
			case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : (float)(1.0 - 4.0 * s * s * s);
			case EaseType.easeOutExpo: return t >= 1f ? 1f : (float)(1.0 - Math.Pow(2.0, -10.0 * t));
			case EaseType.easeInOutSine: return (float)((1.0 - Math.Cos(Math.PI * t)) / 2.0);
			case EaseType.easeOutBack: return (float)(1.0 + 2.70158 * -(s * s * s) + 1.70158 * s * s);
			case EaseType.easeOutBounce:
				if (t < 1f / 2.75f) return 7.5625f * t * t;
				if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
				if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
				t -= 2.625f / 2.75f;
				return 7.5625f * t * t + 0.984375f;
			default: return t;
		}
	}
}
