/*
 * Reacts to press and click messages only when the component is enabled and the event matches the
 * chosen trigger, with press events split into the down and up phases.
 */
using UnityEngine;

public class UIButtonSoundFromResources : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnPress,
		OnRelease,
	}
	
	public Trigger trigger = Trigger.OnClick;

	void OnPress (bool isPressed)
	{
		if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease)))
		{
		}
	}

	void OnClick ()
	{
		if (enabled && trigger == Trigger.OnClick)
		{
		}
	}
}
