/*
 * Runs a 2D lord selection popup with three candidates. Each candidate is a set of UI objects
 * (base, effect and two info objects) rather than an actor. It starts on a random candidate and
 * plays that candidate's sound. In state 0, a swipe plays a transition clip, moves mSelectIndex
 * one step around the cycle, swaps the active effect and plays the new sound. Confirming stores
 * the lord info number in a static field, prepares the name step, switches to state 1 and slides
 * the chosen base to the left.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class cRegisterLordSelector2D : PopupRootType {
	/// <summary>
	/// Bounds the loop in InitSupportActive; each of the four public arrays needs at least this
	/// many entries.
	/// </summary>
	private const int MAX_SUPPORT_COUNT = 3;

	private GameObject mGO;
	private List<DataFormLord> mLordList;
	private int mSelectIndex;

	/// <summary>
	/// These arrays are parallel and indexed by candidate, matching mLordList order.
	/// </summary>
	public GameObject[] mSupportBase;
	public GameObject[] mSupportEffect;
	public GameObject[] SupportInfo1;
	public GameObject[] SupportInfo2;

	//for step2
	public GameObject mObjectStep1;
	public GameObject mObjectStep2;
	public cRegisterGooglePlay_New mStep2;
	
	//UI 관련
	public int mState;
	private Vector2 mFirstTouchPosition;
	private Vector2 mTouchDistance;
	private float mTouchDragTime;
	private bool mbPressed;

	private cHeroInfo[] mHeros = new cHeroInfo[3];
	private cHeroInfo[] mLordHeros = new cHeroInfo[3];

	public static int mSelectLordInfoNo;

	/// <summary>
	/// Hides the lobby hero camera until doClose restores it. As in the 3D version, Awake runs
	/// during Instantiate, before setData.
	/// </summary>
	public static cRegisterLordSelector2D makePopup(GameObject go)
	{
		if(cLobby.mRootHeroCamera != null)
		{
			cLobby.mRootHeroCamera.gameObject.SetActive(false);
		}
		GameObject prefab = Resources.Load("UI/Register/Popup_LordSelector_New_2D", typeof(GameObject)) as GameObject;
		GameObject popupObject = GameObject.Instantiate(prefab) as GameObject;
		cRegisterLordSelector2D popup = popupObject.GetComponent<cRegisterLordSelector2D>();
		popup.setData(popupObject);
		return popup;
	}
	
	public override void Awake ()
	{
		this.mbUseAlpha = false;
		this.mbUseDarkBG = false;
		base.Awake();
		setState(0);
		StartCoroutine(ShowStateUI(true));
	}
	
	//state에 따른변경을 수행합니다.
	public void setState(int s)
	{
		mState = s;
	}
	
	/// <summary>
	/// With is_first true the switch is skipped and only the final toggles run, which leaves step 1
	/// active. In state 1 the screen stays locked while the name-input clip plays.
	/// </summary>
	public IEnumerator ShowStateUI(bool is_first)
	{
		if(is_first == false)
		{
			switch(mState)
			{
			case 0:
				mObjectStep1.SetActive(true);
				mObjectStep2.SetActive(false);
				break;
				case 1:
				mObjectStep1.SetActive(false);
				mObjectStep2.SetActive(true);

				ScreenLock.Instance.LockWithoutImg();
				yield return this.StartCoroutine(PlayNameInputAnimation());
				ScreenLock.Instance.UnLock();
				break;
			}
		}
		
		this.mObjectStep1.SetActive(mState == 0);
		this.mObjectStep2.SetActive(mState == 1);
	}

	private IEnumerator PlayNameInputAnimation()
	{
		Animation anim = this.GetComponent<Animation>();
		AnimationClip clip = anim.GetClip("lord_selector_name_input");
		this.GetComponent<Animation>().Play("lord_selector_name_input");
		AnimationState state_first = anim["lord_selector_name_input"];
		yield return new WaitForSeconds(clip.length);
	}

	/// <summary>
	/// Each transition coroutine locks the screen itself for the length of its clip and unlocks it
	/// afterwards.
	/// </summary>
	private IEnumerator PlayZozoNokLeftToRightAnimation()
	{
		ScreenLock.Instance.LockWithoutImg();
		Animation anim = this.GetComponent<Animation>();

		//animation 실행
		AnimationClip clip = anim.GetClip("lord_selector_zozo_nok_left");
		this.GetComponent<Animation>().Play("lord_selector_zozo_nok_left");
		AnimationState state_first = anim["lord_selector_zozo_nok_left"];
		
		//animation 종료까지 대기
		yield return new WaitForSeconds(clip.length);
		ScreenLock.Instance.UnLock();
	}
	private IEnumerator PlayZozoNokRightToLeftAnimation()
	{
		ScreenLock.Instance.LockWithoutImg();
		Animation anim = this.GetComponent<Animation>();
		
		//animation 실행
		AnimationClip clip = anim.GetClip("lord_selector_zozo_nok_right");
		this.GetComponent<Animation>().Play("lord_selector_zozo_nok_right");
		AnimationState state_first = anim["lord_selector_zozo_nok_right"];

		//animation 종료까지 대기
		yield return new WaitForSeconds(clip.length);
		ScreenLock.Instance.UnLock();
	}

	private IEnumerator PlaySonkwonHongLeftToRightAnimation()
	{
		ScreenLock.Instance.LockWithoutImg();
		Animation anim = this.GetComponent<Animation>();
		
		//animation 실행
		AnimationClip clip = anim.GetClip("lord_selector_sonkwon_hong_left");
		this.GetComponent<Animation>().Play("lord_selector_sonkwon_hong_left");
		AnimationState state_first = anim["lord_selector_sonkwon_hong_left"];
		
		//animation 종료까지 대기
		yield return new WaitForSeconds(clip.length);
		ScreenLock.Instance.UnLock();
	}

	private IEnumerator PlaySonkwonHongRightToLeftAnimation()
	{
		ScreenLock.Instance.LockWithoutImg();
		
		//animation 실행
		Animation anim = this.GetComponent<Animation>();
		AnimationClip clip = anim.GetClip("lord_selector_sonkwon_hong_right");
		this.GetComponent<Animation>().Play("lord_selector_sonkwon_hong_right");
		AnimationState state_first = anim["lord_selector_sonkwon_hong_right"];
		
		//animation 종료까지 대기
		yield return new WaitForSeconds(clip.length);
		ScreenLock.Instance.UnLock();
	}

	private IEnumerator PlayYubiChungLeftToRightAnimation()
	{
		ScreenLock.Instance.LockWithoutImg();
		Animation anim = this.GetComponent<Animation>();
		
		//animation 실행
		AnimationClip clip = anim.GetClip("lord_selector_yubi_chung_left");
		this.GetComponent<Animation>().Play("lord_selector_yubi_chung_left");
		AnimationState state_first = anim["lord_selector_yubi_chung_left"];
		
		//animation 종료까지 대기
		yield return new WaitForSeconds(clip.length);
		ScreenLock.Instance.UnLock();
	}

	private IEnumerator PlayYubiChungRightToLeftAnimation()
	{
		ScreenLock.Instance.LockWithoutImg();
		
		//animation 실행
		Animation anim = this.GetComponent<Animation>();
		AnimationClip clip = anim.GetClip("lord_selector_yubi_chung_right");
		this.GetComponent<Animation>().Play("lord_selector_yubi_chung_right");
		AnimationState state_first = anim["lord_selector_yubi_chung_right"];
		
		//animation 종료까지 대기
		yield return new WaitForSeconds(clip.length);
		ScreenLock.Instance.UnLock();
	}
	
	//input c_register section
	private void OnPress(bool pressed)
	{
		if(this.mState != 0)
			return;
		
		if(pressed)
		{
			OnTouchBegin(UICamera.currentTouch);
		}
		else
		{
			OnTouchEnd(UICamera.currentTouch);
		}
	}
	
	
	private void OnDrag(Vector2 delta)
	{
		if(this.mState != 0)
			return;
		
		OnTouchMove(UICamera.currentTouch);
	}
	
	private void OnTouchBegin(UICamera.MouseOrTouch touch)
	{
		this.mFirstTouchPosition = touch.pos;
		this.mTouchDistance = Vector2.zero;
		this.mbPressed = true;
		
		this.mTouchDragTime = GameInfo.Instance.GetCurrentUnixTimeFloat();
	}
	
	/// <summary>
	/// A release counts only if it comes less than 2 seconds after the press. Unlike the 3D
	/// selector, a positive x displacement calls doRight and a negative one calls doLeft; exactly
	/// zero does nothing.
	/// </summary>
	private void OnTouchEnd(UICamera.MouseOrTouch touch)
	{
		if(this.mbPressed)
		{
			float new_time = GameInfo.Instance.GetCurrentUnixTimeFloat();
			if(new_time - this.mTouchDragTime < 2f)
			{
				if(this.mTouchDistance.x > 0f)
				{
					this.doRight();
				}
				else if(this.mTouchDistance.x < 0f)
				{
					this.doLeft();
				}
			}
		}
		
		this.mbPressed = false;
	}
	
	private void OnTouchMove(UICamera.MouseOrTouch touch)
	{
		if(this.mbPressed)
		{
			mTouchDistance = touch.pos - this.mFirstTouchPosition;
		}
	}
	//input c_register section end
	public void setData(GameObject go)
	{
		int[] lord_hero_info_no = new int[]
		{
			1246, 1249,	1252
		};
		
		this.mGO = go;
		this.mLordList = GameData.Instance.mLords.toList();
		this.mSelectIndex = Mathf.Clamp(UnityEngine.Random.Range(0, 3), 0, 2);
		for(int i=0; i<3; i++)
		{
			this.mHeros[i] = new cHeroInfo(-1, GameData.Instance.mHeros.GetHero(this.mLordList[i].ippn_hero_info_no));
			this.mLordHeros[i] = new cHeroInfo(-1, GameData.Instance.mHeros.GetHero(lord_hero_info_no[i]));
		}

		InitSupportActive();

		SoundSelectSupportPlay();
	}

	/// <summary>
	/// Turns off all four objects of every candidate, then turns on only those of mSelectIndex.
	/// </summary>
	private void InitSupportActive()
	{
		for(int i=0; i<MAX_SUPPORT_COUNT; i++)
		{
			this.mSupportBase [i].SetActive (false);
			this.mSupportEffect [i].SetActive (false);
			this.SupportInfo1 [i].SetActive (false);
			this.SupportInfo2 [i].SetActive (false);

			if(mSelectIndex == i)
			{
				this.mSupportBase [i].SetActive (true);
				this.mSupportEffect [i].SetActive (true);
				this.SupportInfo1 [i].SetActive (true);
				this.SupportInfo2 [i].SetActive (true);
			}
		}
	}
	
	//이펙트 처리및 일더하기
	private void doLeft()
	{
		if(this.mState != 0)
			return;
		
		RightToLeftAnimationPlay ();
		ActiveSupportEffect ();

		SoundSelectSupportPlay();

	}
	
	private void doRight()
	{
		if(this.mState != 0)
			return;
		
		LeftToRightAnimationPlay ();
		ActiveSupportEffect ();

		SoundSelectSupportPlay();
	}

	//Active true
	private void RightToLeftAnimationPlay()
	{
		switch (mSelectIndex)
		{
			case 0:
			mSelectIndex = 1;
			StartCoroutine (PlayZozoNokRightToLeftAnimation ());
			break;

			case 1:
			mSelectIndex = 2;
			StartCoroutine (PlaySonkwonHongRightToLeftAnimation ());
			break;

			case 2:
			mSelectIndex = 0;
			StartCoroutine (PlayYubiChungRightToLeftAnimation ());
			break;
		}
	}

	//Active true
	private void LeftToRightAnimationPlay()
	{
		switch (mSelectIndex)
		{
			case 0:
			mSelectIndex = 2;
			StartCoroutine (PlaySonkwonHongLeftToRightAnimation ());
			break;
			
			case 1:
			mSelectIndex = 0;
			StartCoroutine (PlayYubiChungLeftToRightAnimation ());
			break;
			
			case 2:
			mSelectIndex = 1;
			StartCoroutine (PlayZozoNokLeftToRightAnimation ());
			break;
		}
	}

	//Show Active Support Animation
	private void ActiveSupportEffect()
	{
		for (int i = 0; i < mSupportEffect.Length; i++)
		{
			if (mSelectIndex == i)
			{
				mSupportEffect[i].SetActive (true);
			}
			else
			{
				mSupportEffect[i].SetActive (false);
			}
		}
	}

	//Sound Select Support
	private void SoundSelectSupportPlay()
	{
		switch (mSelectIndex)
		{
		case 0:
			ESoundManager.Instance.Play (42, false);
			break;

		case 1:
			ESoundManager.Instance.Play (44, false);
			break;

		case 2:
			ESoundManager.Instance.Play (43, false);
			break;

		default:
			break;
		}
	}

	/// <summary>
	/// Sets the state to 1 before ShowStateUI, so the name-step branch runs and swipes are blocked.
	/// Because swipes are blocked, mSelectIndex stays the same for a later
	/// MoveSupportObject(false).
	/// </summary>
	private void doConfirmLord()
	{
		mSelectLordInfoNo = this.mLordList [this.mSelectIndex].lordInfoNo;
		this.mStep2.setData(this);
		this.setState(1);

		StartCoroutine(ShowStateUI(false));

		MoveSupportObject (true);
	}

	/// <summary>
	/// Tweens the selected candidate's base over 1 second: to local x = -150 on confirm, or back to
	/// the local origin otherwise.
	/// </summary>
	public void MoveSupportObject(bool is_confirm)
	{
		if (is_confirm)
		{
			iTween.MoveTo(mSupportBase[mSelectIndex], iTween.Hash(
															"position", new Vector3(-150, 0, 0),
															"time", 1.0f,
															"easetype", iTween.EaseType.easeOutCubic,
															"islocal", true
				));
		}
		else
		{
			iTween.MoveTo(mSupportBase[mSelectIndex], iTween.Hash(
															"position", new Vector3(0, 0, 0),
															"time", 1.0f,
															"easetype", iTween.EaseType.easeOutCubic,
															"islocal", true
				));
		}
	}

	/// <summary>
	/// Closes the popup and turns the lobby hero camera back on; this version loads no actors, so
	/// there is nothing to unload.
	/// </summary>
	private void doClose()
	{
		this.ClosePopup();
		
		if(cLobby.mRootHeroCamera != null)
		{
			cLobby.mRootHeroCamera.gameObject.SetActive(true);
		}
	}


}
