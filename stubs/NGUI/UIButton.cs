// Replacement of NGUI's UIButton, UIImageButton, UIButtonMessage and UIForwardEvents: clickable things.
// A click is the OnClick message that UICamera.Notify (or a script) sends to the object.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
	public Color defaultColor = Color.white;
	public Color hover = Color.white;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	// Shows the button's state on the widget of its object: its default colour, or grey when disabled.
	public void UpdateColor(bool shouldBeEnabled, bool immediate)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.color = shouldBeEnabled ? defaultColor : Color.grey;
	}

	void OnClick()
	{
		if (isEnabled && enabled) EventDelegate.Execute(onClick);
	}
}

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;
	bool mEnabled = true;

	public bool isEnabled
	{
		get { return mEnabled; }
		set { mEnabled = value; UpdateImage(); }
	}

	// The game's own: one sprite for every state.
	public void SetImages(string name) { SetImage(name, name, name, name); }

	// The game's own: the sprites of the normal, hover, pressed and disabled states.
	public void SetImage(string normal, string hover, string pressed, string disabled)
	{
		normalSprite = normal;
		hoverSprite = hover;
		pressedSprite = pressed;
		disabledSprite = disabled;
		UpdateImage();
	}

	public void MakePixelPerfect()
	{
		if (target != null) target.MakePixelPerfect();
	}

	void UpdateImage()
	{
		if (target != null) target.spriteName = mEnabled ? normalSprite : disabledSprite;
	}
}

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick }

	// The game's own switch: while set (during tutorial steps and network waits) no button sends its message.
	public static bool IgnoreAllEvent;

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	void OnClick()
	{
		if (IgnoreAllEvent || !enabled || trigger != Trigger.OnClick || string.IsNullOrEmpty(functionName)) return;
		GameObject go = target != null ? target : gameObject;
		go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIForwardEvents : MonoBehaviour
{
	public GameObject target;
	public bool onClick;
	public bool onPress;
	public bool onDrag;

	void OnClick()
	{
		if (onClick && target != null) target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}

	void OnPress(bool pressed)
	{
		if (onPress && target != null) target.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
	}

	void OnDrag(Vector2 delta)
	{
		if (onDrag && target != null) target.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
	}
}
