/*
 * Makes this object UICamera's generic event handler so it receives every press and drag. It
 * records the time of each press and release, then forwards them as OnTouchBegin, OnTouchEnd and
 * OnTouchMove messages carrying the current touch to EventReceiver.
 */
using UnityEngine;

/// <summary>
/// 戦闘のタッチ入力を受け取り、EventReceiverへ送る
/// </summary>
public class cBattleTouchManager : MonoBehaviour
{
	public GameObject EventReceiver;
	
	private float m_LastOperateTime;
	public float LastPressTime
	{
		get
		{
			return m_LastOperateTime;
		}
	}
	
	void Awake()
	{
		UnityEngine.Input.multiTouchEnabled = true;
		
		UICamera.genericEventHandler = gameObject;
	}
	
	/// <summary>
	/// Clears the handler so UICamera keeps no reference to a destroyed object.
	/// </summary>
	void OnDestroy()
	{
		UICamera.genericEventHandler = null;
	}
	
	void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}
	
	void OnPress(bool pressed)
	{
		m_LastOperateTime = Time.time;
		if (pressed)
		{
			TouchBegin(UICamera.currentTouch);
		}
		else
		{
			TouchEnd(UICamera.currentTouch);
		}
	}
	
	void OnDrag(Vector2 delta)
	{
		TouchMove(UICamera.currentTouch);
	}
	
	/// <summary>
	/// A press that hit nothing, or hit the BattleUI layer, is not forwarded. Releases and drags
	/// are always sent.
	/// </summary>
	private void TouchBegin(UICamera.MouseOrTouch touch)
	{
		// 押すポイントはUICameraの物の場合は何もしない
		if (touch.current == null || touch.current.layer == LayerMask.NameToLayer("BattleUI"))
			return;
		
		EventReceiver.SendMessage("OnTouchBegin", touch, SendMessageOptions.DontRequireReceiver);
	}
	
	private void TouchEnd(UICamera.MouseOrTouch touch)
	{
		EventReceiver.SendMessage("OnTouchEnd", touch, SendMessageOptions.DontRequireReceiver);
	}
	
	private void TouchMove(UICamera.MouseOrTouch touch)
	{
		EventReceiver.SendMessage("OnTouchMove", touch, SendMessageOptions.DontRequireReceiver);
	}
}
