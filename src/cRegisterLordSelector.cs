/*
 * Runs a three-candidate lord selection popup in 3D. Each candidate index 0 to 2 gets a hero actor
 * and a lord actor, parented under two base objects that turn together. In state 0, horizontal
 * swipes queue left or right steps. Update takes one step at a time while no turn is running,
 * moves mSelectIndex cyclically and tweens both bases to mSelectIndex * 120 degrees. Confirming
 * stores the chosen lord's info number in a static field, passes the selected actor to the
 * step-two component and switches to state 1, which blocks input and slides the view to the name
 * step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class cRegisterLordSelector : PopupRootType
{
	/// <summary>
	/// These constants are compared with mScrollType. While mScrollType is _dROTATE_NONE, a swipe
	/// queues a discrete step; any other value lets a drag spin the selected pair freely, and
	/// releasing snaps it to the nearest angle in mAngle.
	/// </summary>
	private const int _dROTATE_NONE = 0;
	private const int _dROTATE_LEFT = 1;
	private const int _dROTATE_RIGHT = 2;

	private static Color EnabledColor = new Color(1f, 1f, 1f, 1f);
	private static Color DisabledColor = new Color(0.3f, 0.3f, 0.3f, 1f);

	/// <summary>
	/// Chooses between swipe-step mode and free-drag mode in OnTouchEnd, OnTouchMove and Update.
	/// </summary>
	private int mScrollType;
	/// <summary>
	/// Index into mAngle, chosen at release in free-drag mode.
	/// </summary>
	private int mAngleIndex;

	public UIImageButton ConfirmButton;
	public GameObject mActorBaseObject;
	public GameObject mLordActorBaseObject;
	public GameObject mLookAtPoint;
	public GameObject mBackgroundObject;
	private cActorManager mActorManager;
	private cUserInfo mUserInfo;
	private GameObject mGO;
	/// <summary>
	/// The three snap angles, 120 degrees apart, which match the mSelectIndex * 120 targets used by
	/// the swipe steps.
	/// </summary>
	private float[] mAngle = new float[]
	{
		0f,
		120f,
		240f
	};

	/// <summary>
	/// The per-candidate arrays are parallel: index i in each refers to the same candidate, and
	/// mSelectIndex indexes all of them.
	/// </summary>
	public GameObject[] mActorObject = new GameObject[3];
	public GameObject[] mLordActorObject = new GameObject[3];
	public GameObject[] mBattleTypeTitles = new GameObject[3];
	public GameObject[] mEffectBG = new GameObject[3];
	/// <summary>
	/// True from the start of a tryMoveAngle turn until onCompleteRotate runs. While it is set,
	/// Update re-aims every actor each frame and does not start the next queued step.
	/// </summary>
	private bool mbLookAt;
	private cActor[] mActors = new cActor[3];
	private cActor[] mLordActors = new cActor[3];
	private cHeroInfo[] mHeros = new cHeroInfo[3];
	private cHeroInfo[] mLordHeros = new cHeroInfo[3];
	/// <summary>
	/// setData reads the first three entries, so the lord data must hold at least three lords.
	/// </summary>
	private List<DataFormLord> mLordList;
	private int mSelectIndex;

	//for step2
	public GameObject mObjectStep1;
	public GameObject mObjectStep2;
	public cRegisterGooglePlay mStep2;

	//UI 관련
	public int mState;
	private Vector2 mFirstTouchPosition;
	private Vector2 mTouchDistance;
	private float mTouchDragTime;
	private bool mbPressed;

	/// <summary>
	/// Pending swipe steps, -1 for left and 1 for right. doLeft and doRight stop adding once more
	/// than three are waiting, so at most four are ever queued.
	/// </summary>
	private Queue<int> mQueueRotate;
	private int mRotateState;

	/// <summary>
	/// Static so the chosen lord's info number can still be read after the popup is closed.
	/// </summary>
	public static int mSelectLordInfoNo;

	/// <summary>
	/// Hides the lobby hero camera while the popup is open; doClose turns it back on. Unity runs
	/// Awake during Instantiate, so Awake's ShowStateUI call happens before setData fills in the
	/// actors.
	/// </summary>
	public static cRegisterLordSelector makePopup(GameObject go)
	{
		if(cLobby.mRootHeroCamera != null)
		{
			cLobby.mRootHeroCamera.gameObject.SetActive(false);
		}
		GameObject prefab = Resources.Load("UI/Register/Popup_LordSelector_New", typeof(GameObject)) as GameObject;
		GameObject popupObject = GameObject.Instantiate(prefab) as GameObject;
		cRegisterLordSelector popup = popupObject.GetComponent<cRegisterLordSelector>();
		popup.setData(popupObject);	
		return popup;
	}

	public override void Awake ()
	{
		this.mbUseAlpha = false;
		this.mbUseDarkBG = false;
		base.Awake();
		// The queue must exist before the first Update reads it.
		this.mQueueRotate = new Queue<int>();
		setState(0);
		// With is_first true, ShowStateUI never yields, so it finishes inside this call. At this
		// point mActors holds only nulls, so ShowActorByState skips every entry; only step 1 ends
		// up active.
		StartCoroutine(ShowStateUI(true, 0.5f));
	}

	//state에 따른변경을 수행합니다.
	public void setState(int s)
	{
		mState = s;
	}

	/// <summary>
	/// Each branch moves both bases by 0.5 on x: going to state 1 subtracts 0.5 and returning to
	/// state 0 adds it back, so the two moves cancel out. The screen stays locked while the name
	/// clip plays. The last two lines settle which step object is visible, so the step 2 object
	/// turned on in case 0 is hidden again once the clip has finished.
	/// </summary>
	public IEnumerator ShowStateUI(bool is_first, float move_time = 0.5f)
	{
		if(is_first == false)
		{
			switch(mState)
			{
			case 0:
				mObjectStep2.SetActive(true);

				Vector3 actorbase_pos = this.mActorBaseObject.transform.localPosition + new Vector3(0.5f, 0f, 0f);
				Vector3 lord_actorbase_pos = this.mLordActorBaseObject.transform.localPosition + new Vector3(0.5f, 0f, 0f);

				iTween.MoveTo(this.mActorBaseObject, iTween.Hash("position", actorbase_pos, 
					"islocal", true,
					"time", move_time,
					"easeType", iTween.EaseType.linear));

				iTween.MoveTo(this.mLordActorBaseObject, iTween.Hash("position", lord_actorbase_pos, 
					"islocal", true,
					"time", move_time,
					"easeType", iTween.EaseType.linear));

				ScreenLock.Instance.LockWithoutImg();
				yield return StartCoroutine(LordNameOffAnimation());
				ScreenLock.Instance.UnLock();

				// Reveals all candidates again only after the Off clip has finished.
				ShowActorByState(mState);
				break;
			case 1:
				mObjectStep1.SetActive(false);
				mObjectStep2.SetActive(true);
				// Hides the other candidates before the slide starts, so only the chosen pair
				// moves across.
				ShowActorByState(mState);

				actorbase_pos = this.mActorBaseObject.transform.localPosition - new Vector3(0.5f, 0f, 0f);
				lord_actorbase_pos = this.mLordActorBaseObject.transform.localPosition - new Vector3(0.5f, 0f, 0f);

				iTween.MoveTo(this.mActorBaseObject, iTween.Hash("position", actorbase_pos, 
					"islocal", true,
					"time", move_time,
					"easeType", iTween.EaseType.linear));

				iTween.MoveTo(this.mLordActorBaseObject, iTween.Hash("position", lord_actorbase_pos, 
					"islocal", true,
					"time", move_time,
					"easeType", iTween.EaseType.linear));

				ScreenLock.Instance.LockWithoutImg();
				yield return this.StartCoroutine(LordNameOnAnimation());
				ScreenLock.Instance.UnLock();
				break;
			}
		}
		else
		{
			ShowActorByState(mState);
		}

		this.mObjectStep1.SetActive(mState == 0);
		this.mObjectStep2.SetActive(mState == 1);
	}

	/// <summary>
	/// Waits for the clip's full length in seconds, so a caller that yields on this coroutine
	/// resumes when the clip ends.
	/// </summary>
	private IEnumerator LordNameOnAnimation()
	{
		Animation anim = this.GetComponent<Animation>();
		AnimationClip clip = anim.GetClip("Popup_LordSelector_On");
		this.GetComponent<Animation>().Play("Popup_LordSelector_On");
		AnimationState state_first = anim["Popup_LordSelector_On"];
		yield return new WaitForSeconds(clip.length);
	}

	private IEnumerator LordNameOffAnimation()
	{
		Animation anim = this.GetComponent<Animation>();
		AnimationClip clip = anim.GetClip("Popup_LordSelector_Off");
		this.GetComponent<Animation>().Play("Popup_LordSelector_Off");
		AnimationState state_first = anim["Popup_LordSelector_Off"];
		yield return new WaitForSeconds(clip.length);
	}


	private IEnumerator LordUIWaterAnimation()
	{
		Animation anim = this.GetComponent<Animation>();
		AnimationClip clip = anim.GetClip("Popup_LordSelector_water");
		this.GetComponent<Animation>().Play("Popup_LordSelector_water");
		AnimationState state_first = anim["Popup_LordSelector_water"];
		yield return new WaitForSeconds(clip.length);
	}

	private IEnumerator LordUIWoodAnimation()
	{
		Animation anim = this.GetComponent<Animation>();
		AnimationClip clip = anim.GetClip("Popup_LordSelector_wood");
		this.GetComponent<Animation>().Play("Popup_LordSelector_wood");
		AnimationState state_first = anim["Popup_LordSelector_wood"];
		yield return new WaitForSeconds(clip.length);
	}

	private IEnumerator LordUIFireAnimation()
	{
		Animation anim = this.GetComponent<Animation>();
		AnimationClip clip = anim.GetClip("Popup_LordSelector_fire");
		this.GetComponent<Animation>().Play("Popup_LordSelector_fire");
		AnimationState state_first = anim["Popup_LordSelector_fire"];
		yield return new WaitForSeconds(clip.length);
	}

	/// <summary>
	/// In state 0, every pair is shown. In any other state, only the selected pair is shown, and
	/// the selected actor is turned toward mLookAtPoint. The null check covers the call from Awake
	/// that happens before setData.
	/// </summary>
	private void ShowActorByState(int s)
	{
		if(mActors == null)
		{
			return;
		}

		for(int i=0; i<mActors.Length; i++)
		{
			if(mActors[i] == null || mActors[i].gameObject == null)
				continue;

			if(s == 0)
			{
				mActors[i].gameObject.SetActive(true);
				mLordActors[i].gameObject.SetActive(true);
			}
			else
			{
				mActors[i].transform.LookAt(this.mLookAtPoint.transform.position);

				mActors[i].gameObject.SetActive(i == mSelectIndex);
				mLordActors[i].gameObject.SetActive(i == mSelectIndex);
			}
		}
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
	/// In swipe mode, a release counts only if it comes less than 2 seconds after the press. The
	/// sign of the total x displacement picks the step: a positive value (finger moved right) calls
	/// doLeft, a negative one calls doRight, and exactly zero does nothing.
	/// </summary>
	private void OnTouchEnd(UICamera.MouseOrTouch touch)
	{
		if(this.mbPressed)
		{
			if(this.mScrollType == _dROTATE_NONE)
			{
				float new_time = GameInfo.Instance.GetCurrentUnixTimeFloat();
				
				if(new_time - this.mTouchDragTime < 2f)
				{
					if(this.mTouchDistance.x > 0f)
					{
						this.doLeft();
					}
					else if(this.mTouchDistance.x < 0f)
					{
						this.doRight();
					}
				}
			}
			else
			{
				//현재 각도에서 가장 가까운 회전위치로 돌렸다.
				float tempAngle = (this.mActors[this.mSelectIndex].transform.rotation.eulerAngles.y + 360f) % 360f;
				if(300f < tempAngle || tempAngle <= 60f)
				{
					this.mAngleIndex = 0;
				}
				else if(60f < tempAngle && tempAngle <= 180f)
				{
					this.mAngleIndex = 1;
				}
				else
				{
					this.mAngleIndex = 2;
				}
				// Setting mState to 1 makes OnPress and OnDrag return early while the snap runs.
				this.mState = 1;	//Lock
				StartCoroutine(this.tryMoveAngle(false, new Vector3(0f, this.mAngle[this.mAngleIndex], 0f)));
			}
		}

		// Cleared on every release, so a later release without a recorded press does nothing.
		this.mbPressed = false;
	}

	/// <summary>
	/// In swipe mode, this only records the displacement from the press point for OnTouchEnd. In
	/// free mode, it spins both selected actors by delta.x * deltaTime degrees per frame.
	/// </summary>
	private void OnTouchMove(UICamera.MouseOrTouch touch)
	{
		if(this.mbPressed)
		{
			if(this.mScrollType == _dROTATE_NONE)
			{
				mTouchDistance = touch.pos - this.mFirstTouchPosition;
			}
			else
			{
				this.mActors[this.mSelectIndex].transform.Rotate(Vector3.down, touch.delta.x * Time.deltaTime);
				this.mLordActors[this.mSelectIndex].transform.Rotate(Vector3.down, touch.delta.x * Time.deltaTime);
			}
		}
	}
	//input c_register section end

	
	public void setData(GameObject go)
	{
		// Hero info numbers for the lord actors, listed by candidate index in step with mLordList.
		int[] lord_hero_info_no = new int[]
		{
			1246, 1249,	1252
		};

		this.mGO = go;
		this.mLordList = GameData.Instance.mLords.toList();
		this.mActorManager = cActorManager.Instance;
		this.mSelectIndex = 0;
		for(int i=0; i<3; i++)
		{
			this.mHeros[i] = new cHeroInfo(-1, GameData.Instance.mHeros.GetHero(this.mLordList[i].ippn_hero_info_no));
			this.mLordHeros[i] = new cHeroInfo(-1, GameData.Instance.mHeros.GetHero(lord_hero_info_no[i]));
			this.mActors[i] = makeActorImmediately(this.mHeros[i], mActorObject[i]);
			this.mLordActors[i] = makeActorImmediately(this.mLordHeros[i], mLordActorObject[i]);
			mBattleTypeTitles[i].SetActive(i == mSelectIndex);

			if(i != this.mSelectIndex)
			{
				this.mActors[i].setGrayscaleShader();
				// The same gray tint is used in tryMoveAngle; the two places must stay in step.
				this.mLordActors[i].setGrayscaleShader(new Color(0.509803951f, 0.509803951f, 0.509803951f));
				this.mEffectBG[i].SetActive(false);
			}
			else
			{
				this.mActors[i].SetHeroBattleShader();
				this.mLordActors[i].setUnfocusColorShader();
				this.mEffectBG[i].SetActive(true);
			}
			this.mActors[i].transform.LookAt(this.mLookAtPoint.transform.position);

			SetLordRotate(mLordActors[i], i);
		}
		this.mActorBaseObject.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		this.mLordActorBaseObject.transform.localEulerAngles = Vector3.zero;
		this.mbLookAt = false;
		this.mBackgroundObject.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Loads the actor's resources synchronously before creating it; if MakeActor returns null,
	/// that null is returned unchanged. The actor is placed at the parent's origin with a
	/// 180-degree yaw and unit scale. NGUITools.SetLayer moves it onto the parent's layer, so the
	/// camera that draws that layer renders it too.
	/// </summary>
	public cActor makeActorImmediately(cHeroInfo hero, GameObject parentObject)
	{
		mActorManager.LoadActorImmediately (hero.hero_data, hero.BossType, hero.CostumeInfo.costume_info_no);
		cActor actorObject = mActorManager.MakeActor (hero.hero_data, hero.BossType, hero.CostumeInfo.costume_info_no, true);
		if (actorObject != null) {
			actorObject.SetBattleView (null);
			actorObject.gameObject.transform.parent = parentObject.transform;
			actorObject.gameObject.transform.localPosition = Vector3.zero;
			actorObject.gameObject.transform.localEulerAngles = new Vector3(0f, 180f, 0);
			actorObject.gameObject.transform.localScale = new Vector3 (1f, 1f, 1f);
			NGUITools.SetLayer (actorObject.gameObject, parentObject.layer);
			actorObject.SetActorInfo(hero);
			GlobalData.SetHeroDefaultShader (actorObject);

			try
			{//액터에 따라서 대기 모션이 없을 수도 있기 때문에
				actorObject.TalkNormal(false);
			}
			catch(Exception)
			{
				actorObject.Idle();
			}
		}
		return actorObject;
	}

	/// <summary>
	/// Gives each lord actor a fixed local yaw by index; any index outside 0 to 2 leaves the
	/// rotation unchanged.
	/// </summary>
	private void SetLordRotate(cActor actor, int index)
	{
		Quaternion rotate;
		rotate = new Quaternion();

		switch(index)
		{
		case 0://물 군주
			rotate.eulerAngles = new Vector3(0, 145f, 0);
			actor.transform.localRotation = rotate;
			break;
		case 1://나무 군주
			rotate.eulerAngles = new Vector3(0, 36f, 0);
			actor.transform.localRotation = rotate;
			break;
		case 2://불군주
			rotate.eulerAngles = new Vector3(0, 270f, 0);
			actor.transform.localRotation = rotate;
			break;
		}
	}

	/// <summary>
	/// Only one step runs at a time, because a step starts only while mbLookAt is false. A -1 step
	/// moves back with (i + 2) % 3, so 0 becomes 2; a 1 step moves forward with (i + 1) % 3, so 2
	/// becomes 0. The target yaw is the new index times 120.
	/// </summary>
	public override void Update()
	{
		base.Update();

		if(this.mScrollType == _dROTATE_NONE)
		{
			if(!this.mbLookAt && this.mQueueRotate.Count > 0)
			{
				int doType = this.mQueueRotate.Dequeue();

				if(doType == -1)
				{
					mSelectIndex = (mSelectIndex + 2) % 3;
					StartCoroutine(tryMoveAngle(false, new Vector3(0, this.mSelectIndex * 120f, 0)));
				}
				else
				{
					mSelectIndex = (mSelectIndex + 1) % 3;
					StartCoroutine(tryMoveAngle(true, new Vector3(0, this.mSelectIndex * 120f, 0)));
				}
			}

			if(this.mbLookAt)
			{
				for(int i=0; i<this.mActors.Length; i++)
				{
					this.mActors[i].transform.LookAt(this.mLookAtPoint.transform.position);
				}
			}
		}
	}

	//이펙트 처리및 일더하기
	private void doLeft()
	{
		if(this.mState != 0)
			return;

		if(this.mQueueRotate.Count > 3)
			return;

		this.mQueueRotate.Enqueue(-1);
	}

	private void doRight()
	{
		if(this.mState != 0)
			return;

		if(this.mQueueRotate.Count > 3)
			return;

		this.mQueueRotate.Enqueue(1);
	}

	/// <summary>
	/// Does the same backward step as a dequeued -1 in Update, but at once, without the queue or
	/// the mbLookAt check.
	/// </summary>
	private void doRotationLeft()
	{
		mSelectIndex = (mSelectIndex + 2) % 3;
		StartCoroutine(tryMoveAngle(false, new Vector3(0, this.mSelectIndex * 120f, 0)));
	}

	private void doRotationRight()
	{
		mSelectIndex = (mSelectIndex + 1) % 3;
		StartCoroutine(tryMoveAngle(true, new Vector3(0, this.mSelectIndex * 120f, 0)));
	}

	private void doRotationEnd()
	{
		this.mRotateState = _dROTATE_NONE;
	}

	/// <summary>
	/// Maps index 0, 1 and 2 to the water, wood and fire clips; any other value plays nothing.
	/// </summary>
	private void AnimationLordUIPlay(int index)
	{
		switch(index)
		{
		case 0:
			StartCoroutine(LordUIWaterAnimation());
			break;
		case 1:
			StartCoroutine(LordUIWoodAnimation());
			break;
		case 2:
			StartCoroutine(LordUIFireAnimation());
			break;
		}
	}

	/// <summary>
	/// Updates the highlighting for the new mSelectIndex first, then tweens both bases to
	/// targetAngle.y over 0.5 seconds. Both tweens send onCompleteRotate to this object when they
	/// finish. The effect backgrounds change only after the wait, so the new one appears once the
	/// turn is done.
	/// </summary>
	private IEnumerator tryMoveAngle(bool isRight, Vector3 targetAngle)
	{
		for(int i=0; i<3; i++)
		{
			mBattleTypeTitles[i].SetActive(i == mSelectIndex);
			
			if(i != this.mSelectIndex)
			{
				this.mActors[i].setGrayscaleShader();
				this.mLordActors[i].setGrayscaleShader(new Color(0.509803951f, 0.509803951f, 0.509803951f));
			}
			else
			{
				this.mActors[i].SetHeroBattleShader();
				this.mLordActors[i].setUnfocusColorShader();
				AnimationLordUIPlay(i);
			}
		}

		Quaternion rot = new Quaternion();
		rot.eulerAngles = targetAngle;
		float time = 0.5f;
		iTween.RotateTo(this.mActorBaseObject, iTween.Hash("y", targetAngle.y, 
		                                                    "time", time, 
		                                                    "oncompletetarget", this.gameObject,
		                                                    "easeType", iTween.EaseType.linear,
		                                                    "oncomplete", "onCompleteRotate"));


		iTween.RotateTo(this.mLordActorBaseObject, iTween.Hash("y", targetAngle.y, 
		                                                    "time", time, 
		                                                    "oncompletetarget", this.gameObject,
		                                                    "easeType", iTween.EaseType.linear,
		                                                    "oncomplete", "onCompleteRotate"));

		//target을 바라본다. (w,p)
		this.mbLookAt = true;

		yield return new WaitForSeconds(time);
		
		for(int i=0; i<3; i++)
		{
			if(i != this.mSelectIndex)
			{
				this.mEffectBG[i].SetActive (false);
			}
			else
			{
				this.mEffectBG[i].SetActive(true);
			}
		}
		yield break;
	}

	/// <summary>
	/// Wraps x into the range -1280 to 0 with at most one add or subtract of 1280. For example, v =
	/// -1300 gives -20, and v = 50 gives -1230.
	/// </summary>
	private void onUpdateRotateBackground(float v)
	{
		Vector3 pos = this.mBackgroundObject.transform.localPosition;

		pos.x = v;
		
		if(pos.x < -1280)
		{
			pos.x += 1280;
		}
		else if(pos.x > 0)
		{
			pos.x -= 1280;
		}
		this.mBackgroundObject.transform.localPosition = pos;
	}

	/// <summary>
	/// iTween calls this by name through the "oncomplete" entry. Clearing the flag lets Update
	/// start the next queued step and stops the per-frame re-aiming.
	/// </summary>
	private void onCompleteRotate()
	{
		this.mbLookAt = false;
	}

	/// <summary>
	/// The state must be 1 before ShowStateUI runs, so that its switch takes the step-two branch;
	/// state 1 also blocks further swipes.
	/// </summary>
	private void doConfirmLord()
	{
		mSelectLordInfoNo = this.mLordList [this.mSelectIndex].lordInfoNo;
		this.mStep2.setData(this, this.mActors[mSelectIndex]);
		this.setState(1);

		StartCoroutine(ShowStateUI(false, 0.5f));
	}

	/// <summary>
	/// Releases each pair's loaded actor resources, closes the popup and restores the lobby camera
	/// that makePopup hid.
	/// </summary>
	private void doClose()
	{
		for(int i=0; i<this.mActors.Length; i++)
		{
			mActorManager.UnloadActor(this.mActors[i].HeroInfo.hero_data, this.mActors[i].HeroInfo.CostumeInfo.costume_info_no);
			mActorManager.UnloadActor(this.mLordActors[i].HeroInfo.hero_data, this.mActors[i].HeroInfo.CostumeInfo.costume_info_no);
		}
		this.ClosePopup();

		if(cLobby.mRootHeroCamera != null)
		{
			cLobby.mRootHeroCamera.gameObject.SetActive(true);
		}
	}
}
