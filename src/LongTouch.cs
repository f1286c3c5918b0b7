/*
 * Detects a press that is held for 0.3 seconds without dragging more than 10 units on either axis.
 * When that happens, it sends a message named LongTouchFunctonName once: to eventReciver with the
 * target as its argument, or with no argument if there is no target. With no receiver set, the
 * message goes to this GameObject.
 */
using UnityEngine;

public class LongTouch : MonoBehaviour {
	
	public GameObject eventReciver;
	public string LongTouchFunctonName = "LongTouch";
	
	private UnityEngine.Object target;
	
	public void SetEventReciver(GameObject reciver, UnityEngine.Object sender)
	{
		eventReciver = reciver;
        target = sender;
	}
	
	bool _isPressed = false;
	float _touchTime = 0;
	
	float _mouseX = 0.0f;
	float _mouseY = 0.0f;
	
	void OnPress( bool pressed )
	{
        // While a tutorial plays, press and release events are ignored, so no hold timer is ever
        // started.
        if (ATManager.getInstance().IsTutorialPlaying() == true) return;

		_isPressed = pressed;	
		if( _isPressed )
		{
			// Stores the deadline, not the start time. A press at 12.0 s fires in the first Update
			// after 12.3 s.
			_touchTime = TimeHelper.realtimeSinceStartup + 0.3f;
			_mouseX = 0.0f;
			_mouseY = 0.0f;
		}
	}

	void Update()
	{
		if( _isPressed == false )
			return;

		if( _touchTime < TimeHelper.realtimeSinceStartup)
		{
			// The flag is cleared before sending, so one hold fires only once.
			_isPressed = false;
			if( eventReciver != null )
			{
                if (target != null)
				    eventReciver.SendMessage(LongTouchFunctonName, target);
                else
                    eventReciver.SendMessage(LongTouchFunctonName);
			}
			else
			{
				gameObject.SendMessage(LongTouchFunctonName);
			}
		}
	}
	
	void OnDrag( Vector2 delta )
	{
		if( _isPressed == false )
			return;
		
		_mouseX += delta.x;
		_mouseY += delta.y;
		
		// The drag deltas add up from zero for each press, so small moves in opposite directions
		// can cancel out. For example, +8 followed by -5 leaves 3 and does not cancel the hold.
		if( Mathf.Abs(_mouseX) > 10.0f ||  Mathf.Abs(_mouseY) > 10.0f   )
		{
			_isPressed = false;
		}

	}
	
}
