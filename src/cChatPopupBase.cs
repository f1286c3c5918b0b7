/*
 * Base for chat popups. On Awake each popup is pushed onto one static stack, fades in and may get
 * an input-blocking collider and a dimmed background. CloseChatPopup pops the popup and destroys
 * it, after a fade-out when alpha is used, and CloseAllPopup drains the stack from the top.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class cChatPopupBase : MonoBehaviour {

	public UIPanel panel;

	public delegate void ResultHandler();
	
	[HideInInspector]
	public ResultHandler closeCallback;

	public bool IgnoreBackKey = false;
	
	GameObject DarkBG;

	public bool mbUseAlpha = true;
	public bool mbUseDarkBG = true;
	public bool mbUseCollider = true;

	/// <summary>
	/// Shared by every popup of this type, in opening order with the newest on top.
	/// </summary>
	private static Stack<cChatPopupBase> mChatPopupStack = new Stack<cChatPopupBase>();

	public static Stack<cChatPopupBase> ChatPopupStack
	{
		get
		{
			return mChatPopupStack;
		}
	}

	public static int ChatPopupCount
	{
		get
		{
			return mChatPopupStack.Count;
		}
	}

	public static void CloseAllPopup()
	{
		// A popup whose object was already destroyed compares equal to null and is popped here
		// directly; live popups pop themselves in CloseChatPopup.
		while(ChatPopupCount > 0)
		{
			var popup = mChatPopupStack.Peek();
			if(popup != null)
			{
				popup.CloseChatPopup();
			}
			else
			{
				mChatPopupStack.Pop();
			}			
		}
		mChatPopupStack.Clear();
	}

	#region Dark BG
	// dark bg

	static Texture2D GetDarkTexture()
	{
		return PopupBase.GetDarkTexture();
	}

	/// <summary>
	/// Reuses the existing DarkBG object if there is one. The 1300 by 730 texture sits at depth -10
	/// so it draws behind the popup's widgets.
	/// </summary>
	public void MakeDarkBG(float alpha = 0.8f)
	{
		if (DarkBG == null)
		{
			DarkBG = new GameObject("DarkBG");
		}
		DarkBG.transform.parent = panel.transform;
		DarkBG.transform.localPosition = Vector3.zero;
		UITexture ut = DarkBG.GetComponent<UITexture>();
		if (ut == null)
		{
			ut = DarkBG.AddComponent<UITexture>();
		}
		ut.mainTexture = GetDarkTexture();
		ut.width = 1300;
		ut.height = 730;
		ut.depth = -10;
		ut.alpha = alpha;
	}

	#endregion

	public virtual void Awake ()
	{
		if (panel == null)
		{
			panel = this.gameObject.GetComponent<UIPanel>();
		}

		SetBase();
		if(mbUseDarkBG)
		{
			MakeDarkBG();
		}
	}

	protected virtual void SetBase()
	{
		cChatPopupBase.ChatPopupStack.Push(this);
		
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;
		
		if(mbUseCollider)
		{
			// Covers a 1280 by 720 area so clicks do not reach what lies behind the popup.
			BoxCollider collider = gameObject.AddComponent<BoxCollider>();
			collider.size = new Vector3(1280, 720);
		}

		if (mbUseAlpha)
		{
		// Starts almost transparent and tweens to full alpha in 0.2 seconds, ignoring time scale
		// so the tween still plays when the game is paused.
		panel.alpha = 0.1f;
			TweenAlpha ta = TweenAlpha.Begin(gameObject, 0.2f, 1f);
			ta.ignoreTimeScale = true;
		}
		else
		{
			panel.alpha = 1;
		}
	}

	void AlphaUpdate(float v)
	{
		panel.alpha = v;
	}

	/// <summary>
	/// Without alpha, the callback and destruction happen at once; otherwise both wait for the
	/// 0.2-second fade to zero to finish.
	/// </summary>
	void Destroy()
	{
		if(!mbUseAlpha)
		{
			if (closeCallback != null)
		    {
				closeCallback();
			}
			Destroy(gameObject);
			return;
		}

		float fadeTime = 0.20f;
		TweenAlpha ta = TweenAlpha.Begin(this.gameObject, fadeTime, 0);
		ta.ignoreTimeScale = true;

		EventDelegate.Set(ta.onFinished, () => {
			if (closeCallback != null)
		    {
				closeCallback();
			}
			Destroy(this.gameObject);
			return;
		});
	}

	public virtual void CloseChatPopup()
	{
		cChatPopupBase.ChatPopupStack.Pop();

		Destroy();
	}
}
