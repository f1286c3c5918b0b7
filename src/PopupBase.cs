/*
 * Provides the shared behaviour for every popup. A static list keeps open popups with the newest
 * at index 0. Awake locates the panel, adds the dark background and pushes the popup through
 * SetBase, which sets depth and sorting order from the stack size; it also turns off tk2d input.
 * Closing runs ClosePopupDecreasDepths once, guarded by isClosed. That method removes the popup,
 * resumes the new top, runs close callbacks, reactivates the scene when the stack empties,
 * restores the BGM and places the mini chat icon, then fades out and destroys the object. Static
 * queries drop destroyed entries before reading the stack.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupBase : MonoBehaviour, ICreateListener
{
	public delegate void ResultHandler();
	public delegate void ResultHandlerBool(bool is_success);	
	
	public UIPanel panel;
	bool mIsHidePopup;
	[HideInInspector]
	public ResultHandler clickOk;
	[HideInInspector]
	public ResultHandler clickCancel;
	[HideInInspector]
	public ResultHandler closedCallback;
	[HideInInspector]
	public ResultHandler prevCloseCallback;
	protected bool isUpPosition;
	public bool IgnoreBackKey;		// 뒤로 가기 버튼 OR 안드로이드 뒤로 가기 입력
	

	public bool IsCallOnResume = true; // 팝업 닫을 때 SceneManager OnResume 함수 호출할지
	public bool IsFullScreenPopup;
	public bool mbUseAlpha = true;
	public bool mbNotEscapeClose = false; // Esc 버튼이 눌려도 팝업을 닫지 않도록 설정
	public bool mbUseDarkBG = true;
	public bool mbUseCollider = true; // Popup Collider 생성여부
	/// <summary>
	/// Created on the first MakeDarkBG call and reused on later calls.
	/// </summary>
	GameObject DarkBG = null;
	
	/// <summary>
	/// Set as soon as closing begins. It stops a second close and tells Popup.OnDestroy whether the
	/// stack entry is already gone.
	/// </summary>
	protected bool isClosed;
	/// <summary>
	/// Set by SetPopupBGM. On close the sound manager's BGM stack is played back once and the flag
	/// is cleared.
	/// </summary>
	private bool mIsBgmPushed = false;

	public ResultHandler FavoriteResultCallback;

	/// <summary>
	/// CloseEvent restores the screen lock only when this flag is set, and clears it when the last
	/// popup closes.
	/// </summary>
	static bool gIsScreenLock = false;

	/// <summary>
	/// PopupRootType sets this while it hides the popup, and its scan skips popups that are already
	/// hidden.
	/// </summary>
	public bool IsHidePopup
	{
		get { return mIsHidePopup; }
		set { mIsHidePopup = value; }
	}

	/// <summary>
	/// SetBase inserts at index 0, so index 0 is the topmost popup and every forward scan finds the
	/// most recent match.
	/// </summary>
	static List<PopupBase> mPopupStack = new List<PopupBase>();
	public static int PopupCount { get { return mPopupStack.Count; } }
    public static List<PopupBase> PopupStack { get {return mPopupStack;} set { mPopupStack = value;} }

	/// <summary>
	/// Handles back or Escape input. Only the top popup is considered, and if it refuses through
	/// mbNotEscapeClose or IgnoreBackKey, nothing closes.
	/// </summary>
	public static void CloseLastPopup()
	{
		PopupBase lastPopup = GetTopPopup();

		if (lastPopup != null)
		{
			if (lastPopup.mbNotEscapeClose)
				return;

			if (lastPopup.IgnoreBackKey)
				return;

			// When this is the last popup, the scene is reactivated before the close starts.
			if (PopupCount == 1 && SceneManager.currentScene != null && SceneManager.currentScene.gameObject != null)
			{
				SceneManager.currentScene.gameObject.SetActive(true);
			}

			lastPopup.ClosePopup();
		}
	}

	/// <summary>
	/// Unity's == reports destroyed objects as null, so this rebuilds the list without popups
	/// destroyed outside the close path.
	/// </summary>
	static void RemoveNull()
	{
		List<PopupBase> popups = new List<PopupBase>();

		for (int i = 0; i < mPopupStack.Count; ++i)
		{
			if (mPopupStack[i] != null)
				popups.Add(mPopupStack[i]);
		}

		mPopupStack = popups;
	}

	public static PopupBase GetTopPopup()
	{
		RemoveNull();
		if (PopupCount > 0)
			return mPopupStack[0];

		return null;
	}

	public static PopupBase GetLastPopupRootType()
	{
		RemoveNull();
		for (int i = 0; i < mPopupStack.Count; ++i)
		{
			if (mPopupStack[i] != null && mPopupStack[i] is PopupRootType)
			{
				return mPopupStack[i];
			}
		}
		return null;
	}

	public static PopupBase GetLastFullScreenPopup()
	{
		RemoveNull();
		for (int i = 0; i < mPopupStack.Count; ++i)
		{
			if ( mPopupStack[i] != null && mPopupStack[i].IsFullScreenPopup)
			{
				return mPopupStack[i];
			}
		}
		return null;
	}

	public static T GetPopupWithType<T>() where T : PopupBase
	{
		RemoveNull();
		for (int i = 0; i < mPopupStack.Count; ++i)
		{
			if (PopupStack[i] is T)
				return PopupStack[i] as T;
		}
		return null;
	}

	/// <summary>
	/// Iterates over a copy because each ClosePopup removes entries from mPopupStack. Each popup
	/// still fades and runs its callbacks.
	/// </summary>
	public static void ClearAllPopup()
	{
		RemoveNull();
		PopupBase[] popup_list = mPopupStack.ToArray();
		for (int i = 0; i < popup_list.Length; ++i)
		{
			if (popup_list[i] != null)
			{
				popup_list[i].ClosePopup();
			}
		}
		mPopupStack.Clear();
	}

	/// <summary>
	/// Destroys at once, skipping close callbacks and fades.
	/// </summary>
	public static void DestroyAllPopup()
	{
		RemoveNull();
		PopupBase[] popup_list = mPopupStack.ToArray();
		for (int i = 0; i < popup_list.Length; ++i)
		{
			if (popup_list[i] != null)
			{
				DestroyImmediate(popup_list[i].gameObject);
			}
		}
		mPopupStack.Clear();
	}
	
	static Texture2D gDarkTexture = null;
	/// <summary>
	/// Builds a single 4x4 all-black texture on first use and shares it across every dark
	/// background.
	/// </summary>
	public static Texture2D GetDarkTexture()
	{
		if (gDarkTexture == null)
		{
			gDarkTexture = new Texture2D(4, 4);

			Color[] pixelColors = new Color[16];
			for (int i = 0; i < 16; ++i)
			{
				pixelColors[i] = new Color(0.0f, 0.0f, 0.0f);
			}

			gDarkTexture.SetPixels(pixelColors);
			gDarkTexture.Apply();
		}
		return gDarkTexture;
	}

	/// <summary>
	/// A 2600x1500 texture at depth -10 under the panel sits behind the popup's widgets. Calling
	/// this again reuses both the object and the texture component.
	/// </summary>
	public void MakeDarkBG(float alpha = 0.8f)
	{
		if(DarkBG == null)
			DarkBG = new GameObject("DarkBG");
		
		DarkBG.transform.parent = panel.transform;
		DarkBG.transform.localPosition = Vector3.zero;
		

		UITexture tex = DarkBG.GetComponent<UITexture>();
		if(tex == null) tex = DarkBG.AddComponent<UITexture>();
		tex.mainTexture = GetDarkTexture();
		tex.width = 2600;
		tex.height = 1500;
		tex.depth = -10;
		tex.alpha = alpha;
	}

	public virtual void Awake()
	{
		// The panel is looked up on the object first, then in children. It must be found before
		// SetBase, which dereferences it.
		if (panel == null)
		{
			panel = gameObject.GetComponent<UIPanel>() as UIPanel;
		}
		if (panel == null)
		{
			panel = this.transform.GetComponentInChildren<UIPanel>();
		}
		SetBase(this);

		if (mbUseDarkBG)
		{
			MakeDarkBG(0.8f);
		}

		// tk2d input stays disabled while popups are open. CloseEvent turns it back on when the
		// stack is empty.
		tk2dUIManager tkManager = tk2dUIManager.Instance__NoCreate;
		if (tkManager != null)
		{
			tkManager.InputEnabled = false;
		}
	}

	public virtual void Start()
	{
		SetPopupSound();
	}

	public virtual void Update()
	{

	}

	public virtual void OnDestroy()
	{

	}

	/// <summary>
	/// Example: after insertion the stack holds 2 popups, so the panel gets depth 60 and
	/// sortingOrder 20. Child panels, sorted by their old depth, take 60 + index + 1. Panels sorted
	/// as [A, root, B] become A=61 and B=63 because the root's index is skipped. Each child's
	/// sortingOrder is raised by 20.
	/// </summary>
	protected virtual void SetBase(PopupBase popup)
	{
		mPopupStack.Insert(0, popup);

		this.transform.localPosition = Vector3.zero;
		this.transform.localScale = Vector3.one;
		
		if (mbUseCollider)
		{
			BoxCollider bcollider = gameObject.AddComponent<BoxCollider>();
			// A 1280x720 collider catches clicks so input does not reach what lies behind the
			// popup.
			bcollider.size = new Vector3(1280, 720, 0);
		}

		if (mbUseAlpha)
		{
			// Fades from 0.1 to 1 over 0.2 seconds. Ignoring time scale keeps the fade working
			// while the game is paused.
			panel.alpha = 0.1f;
			TweenAlpha ta = TweenAlpha.Begin(gameObject, .2f, 1);
			ta.ignoreTimeScale = true;
		}
		else
		{
			panel.alpha = 1.0f;
		}

		int beforeDepths = panel.depth;

		UIPanel[] panels = panel.gameObject.GetComponentsInChildren<UIPanel>(true);

		System.Array.Sort(panels, (x, y) => x.depth.CompareTo(y.depth));

		panel.depth = 30 * mPopupStack.Count;
		panel.sortingOrder = mPopupStack.Count * 10;

		for (int i = 0; i < panels.Length; ++i)
		{
			if (panel == panels[i])
				continue;

			panels[i].depth = panel.depth + i + 1;
			panels[i].sortingOrder = panel.sortingOrder + panels[i].sortingOrder;
		}

		// A full-screen popup lifts the mini chat icon just above itself. A root-type popup that
		// is not full screen hides the icon.
		if (IsFullScreenPopup)
		{
			cChatManager.Instance.chat.MiniChat.SetMiniChatIconDepth(panel.depth + 1, panel.sortingOrder);
		}
		else
		{
			cChatManager.Instance.chat.MiniChat.MakeDefaultChatIconDepth();
			
			if (this is PopupRootType)
				cChatManager.Instance.chat.MiniChat.MiniChatIconPanel.gameObject.SetActive(false);
		}
	}

	void AlphaUpdate(float v)
	{
		panel.alpha = v;
	}

	/// <summary>
	/// The inner Destroy(gameObject) call resolves to Unity's object destroy. closedCallback runs
	/// just before destruction, after the 0.2-second fade when alpha is in use.
	/// </summary>
	void Destroy()
	{
		if (mbUseAlpha == false)
		{
			if (closedCallback != null)
			{
				closedCallback();
			}
			Destroy(gameObject);
		}
		else
		{
			float fadeTime = .2f;
			TweenAlpha ta = TweenAlpha.Begin(gameObject, fadeTime, 0);
			ta.ignoreTimeScale = true;
			EventDelegate.Set(ta.onFinished, delegate ()
			{
				if (closedCallback != null)
				{
					closedCallback();
				}
				Destroy(gameObject);
			});
		}
	}

	public virtual void ClosePopup()
	{
		ClosePopupDecreasDepths();
		cTutorialManager.Instance.LoadTutorial();
	}

	/// <summary>
	/// Runs after this popup has left the stack, so PopupCount &lt;= 0 means the last popup has
	/// just closed.
	/// </summary>
	protected virtual void CloseEvent()
	{
		if (PopupCount <= 0)
		{
			tk2dUIManager tkManager = tk2dUIManager.Instance__NoCreate;
			if (tkManager != null)
			{
				tkManager.InputEnabled = true;
			}

			if (gIsScreenLock)
			{
				ScreenLock sl = ScreenLock.Instance_NoCreate;
				if (sl != null)
				{
					sl.ChangeLock(true);
				}

				gIsScreenLock = false;
			}
		}

		if (prevCloseCallback != null)
		{
			prevCloseCallback();
		}

		if (FavoriteResultCallback != null)
		{
			FavoriteResultCallback();
		}
	}

	protected virtual void ClosePopupDecreasDepths()
	{
		if (isClosed)
			return;

		// Stack removal comes first so that PopupCount and the lookups below no longer see this
		// popup.
		isClosed = true;
		DecreaseDepths();
		
		CloseEvent();

		cMacroAutoPlay.Instance.RemoveListener(this);

		if (PopupCount == 0 && SceneManager.currentScene != null && SceneManager.currentScene.gameObject != null)
		{
			SceneManager.currentScene.gameObject.SetActive(true);
			if (IsCallOnResume)
				SceneManager.currentScene.gameObject.SendMessage("onResume", SendMessageOptions.DontRequireReceiver);
		}
		if (mIsBgmPushed)
		{
			mIsBgmPushed = false;
			ESoundManager.Instance.PlayBGMWithStack();
		}

		#region MINICHAT Depths Default
		// The mini chat icon stays hidden while a non-full-screen root popup remains. Otherwise it
		// is shown above the nearest full-screen popup, or at its default depth.
		PopupBase popupBase = GetLastPopupRootType();
		if (popupBase != null && popupBase.IsFullScreenPopup == false)
		{
			cChatManager.Instance.chat.MiniChat.MiniChatIconPanel.gameObject.SetActive(false);
		}
		else
		{
			cChatManager.Instance.chat.MiniChat.MiniChatIconPanel.gameObject.SetActive(true);
			PopupBase fullScreenPopup = GetLastFullScreenPopup();
			if (fullScreenPopup != null)
			{
				cChatManager.Instance.chat.MiniChat.SetMiniChatIconDepth(fullScreenPopup.panel.depth + 1, fullScreenPopup.panel.sortingOrder);
			}
			else
			{
				cChatManager.Instance.chat.MiniChat.MakeDefaultChatIconDepth();
			}
		}
		#endregion
		Destroy();
	}

	protected void DecreaseDepths()
	{
		// Removes this popup, then tells the new top popup it is in front again.
		mPopupStack.Remove(this);
		if (mPopupStack.Count > 0)
		{
			mPopupStack[0].onResume();
		}
	}

	protected virtual void onResume()
	{

	}

	void OnCloseButton()
	{
		ClosePopupDecreasDepths();
		cTutorialManager.Instance.LoadTutorial();
	}

	protected void AutoClose(float time)
	{
		StartCoroutine(AutoClosePopup(time));
	}

	/// <summary>
	/// No guard is needed here, because ClosePopupDecreasDepths ignores repeat closes.
	/// </summary>
	protected IEnumerator AutoClosePopup(float time)
	{
		yield return new WaitForSeconds(time);

		ClosePopup();
	}

	void SetPopupSound()
	{
		// Instances are named "<prefab>(Clone)", so the suffix is stripped for the sound table
		// lookup. A sound number of 0 means no sound.
		string prefab_name = name.Replace("(Clone)", string.Empty);
		DataFormPopupSound data =  GameData.Instance.mPopupSound.Get(prefab_name);
		if (data == null)
			return;
		if (data.bgm_sound != 0)	SetPopupBGM(data.bgm_sound);
		if (data.effect_sound != 0) SetPopupEffectSound(data.effect_sound);
	}

	void SetPopupBGM(int sound_info_no)						
	{
		mIsBgmPushed = true;
		ESoundManager.Instance.Play(sound_info_no, true);
	}
	
	void SetPopupEffectSound(int sound_info_no)					
	{
		ESoundManager.Instance.Play(sound_info_no, false);
	}

	#region ICreateListener Functionality
	
	public string listener_name
	{
		get
		{
			return this.name;
		}
	}
	
	public virtual bool IsNetworkFinished()
	{
		return true;
	}
	
	/// <summary>
	/// No animation is played; the callback runs immediately with this popup.
	/// </summary>
	public virtual void PlayEnterAnimation(LocalDefine.ICreateListenerDelegate callback = null)
	{
		if (callback != null)
		{
			callback(this);
		}
	}
	
	public virtual void CreateFinished()		// 화면에 출력 후 완료
	{ 
		cLockMenuManager.Instance.Run();
		cTutorialManager.Instance.LoadTutorial();
	}
	
	public virtual void RefreshUI()
	{ 
	}
	
	#endregion ICreateListener Functionality

	protected virtual void MacroAutoCloseCancelImpl()
	{
		CancelInvoke("ClosePopup");
	}
	
	/// <summary>
	/// Stops a macro-driven auto close by dropping the listener and cancelling the pending Invoke.
	/// </summary>
	public void MacroAutoCloseCancel()
	{
		cMacroAutoPlay.Instance.RemoveListener(this);
		MacroAutoCloseCancelImpl();
	}

	/// <summary>
	/// Registers with the macro player and closes the popup after 2 seconds. The close path also
	/// removes the listener.
	/// </summary>
	protected virtual void MacroAutoCloseImpl() { Invoke("ClosePopup", 2.0f); }
	public void MacroAutoClose() 
	{
		cMacroAutoPlay.Instance.AddListener(this);
		MacroAutoCloseImpl();
	}
}
