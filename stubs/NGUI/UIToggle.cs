// Replacement of NGUI's UIToggle, UIInput, UIProgressBar and UISlider: they keep their value and call onChange when it changes
// (toggles of a group turn each other off).
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	public static UIToggle current;

	public bool startsActive;
	// Toggles of one group (not 0) are tabs: the one turned on turns the others off (their handlers are not called: the game's
	// handlers, such as an alarm row's, read the one turned on), and a click can't turn it off.
	public int group;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mValue;
	bool mStarted;
	bool mQuietStart;	// the starting value came from value_nocallback

	public bool value
	{
		get { return mStarted ? mValue : startsActive; }
		set { if (!mStarted) startsActive = value; else if (group == 0 || value) Set(value, true); }
	}

	// The game's own: sets the value without calling onChange.
	public bool value_nocallback
	{
		set { if (mStarted) Set(value, false); else { startsActive = value; mQuietStart = true; } }
	}

	// The starting value is applied as a change, so onChange hears it (but one set by value_nocallback).
	void Start()
	{
		mValue = !startsActive;
		mStarted = true;
		Set(startsActive, !mQuietStart);
	}

	void OnClick()
	{
		if (enabled) value = !value;
	}

	void Set(bool state, bool notify)
	{
		if (mValue == state) return;
		if (state && group != 0)
			foreach (UIToggle other in FindObjectsOfType(typeof(UIToggle)))
				if (other != this && other.group == group) other.Set(false, false);
		mValue = state;
		if (!notify) return;
		UIToggle before = current;
		current = this;
		EventDelegate.Execute(onChange);
		current = before;
	}
}

public class UIInput : MonoBehaviour
{
	public static UIInput current;

	public UILabel label;
	public string defaultText = "";
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	string mValue = "";

	// The return key: hands the text on to the submit handlers.
	public void Submit()
	{
		UIInput before = current;
		current = this;
		EventDelegate.Execute(onSubmit);
		current = before;
	}

	public string value
	{
		get { return mValue; }
		set
		{
			string v = value ?? "";
			if (v == mValue) return;
			mValue = v;
			if (label != null) label.text = v.Length > 0 ? v : defaultText;
			UIInput before = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = before;
		}
	}

	public string text { get { return value; } set { this.value = value; } }
}

public class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;

	public UIWidget foregroundWidget;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	protected float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == mValue) return;
			mValue = v;
			UIProgressBar before = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = before;
		}
	}
}

public class UISlider : UIProgressBar
{
	// The game's own: moves the thumb without calling onChange.
	public void SetValueWithoutDelegate(float v) { mValue = Mathf.Clamp01(v); }
}
