/*
 * Drives the hero merge screen: setData shows the chosen base hero as a 3D actor with its name,
 * level, current and next grade and merge cost. addMaterial lets the player pick one material
 * hero, which is shown as a second actor. MakeHeroBaseList filters the user's mercenaries into
 * base candidates, and UpdateBaseList binds them to a scrolling list that ticks the entry equal to
 * mTempHeroBase. doHeroMerge checks the material, the gold and the hero's placements before
 * opening a confirmation popup with the base, the material and the play callback. mActor holds the
 * base actor at index 0 and the material actor at index 1; removeActor destroys both.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class cUIHeroDetailHeroMerge : cUIHeroDetailParent
{
	// hide object.
	public GameObject mHeroOriPos;
	public GameObject mHeroMatPos;
	
	public UILabel mLblHerobaseName;
	public UILabel mLblLevel;
	public UISprite mSprHeroBattleType;
	public UISprite mHeroGrade;
	
	public UISprite mNextGrade;
	
	public GameObject mBaseListParent;
	
	public UIButton mBaseListButton;
	public UISprite mBaseListMark;
	
	public GameObject mBtnSelectHeroBase;

	public UILabel mLblGold;

	public UIDraggablePanel2 mBaseScrollView;

	/// <summary>
	/// Set only when setData receives a non-null main, which also hides the base list panel.
	/// </summary>
	private cHeroDetail mMain;					// main
	[HideInInspector]
	public cPopupHeroDetailHeroMerge mMergeMain;
	
	private cHeroInfo mHeroBase;
	private cHeroInfo mHeroMat;
	
	
	private cHeroInfo mHeroInfo;
	
	/// <summary>
	/// Tracks whether the base list panel is slid in; doOpenHeroBase flips it on every call.
	/// </summary>
	private bool IsOpenHeroBaseList = false;
	
	private List<cHeroInfo> mList;
	/// <summary>
	/// Filled in UpdateBaseList as the scroll view binds items, with mHeroBaseCount counting how
	/// many bindings were stored.
	/// </summary>
	private cHeroUpgradeBaseList[] mHeroBaseList;
	[HideInInspector]
	public cHeroInfo mTempHeroBase;
	
	private int mHeroBaseCount;

	cPopupHeroDetailHeroMergePlay.showHeroDetailHeroMergeDelegate mPlayCallback = null;

	private cActor[] mActor = new cActor[2];	// two hero object (base hero, etc..)

	/// <summary>
	/// Opens the screen with no base hero: labels are cleared one frame later by EmptyUI,
	/// candidates are rebuilt, and the base list panel is toggled, which slides it in if it was
	/// closed.
	/// </summary>
	public void setData_NoneBase(cPopupHeroDetailHeroMerge merge_main)
	{
		mMergeMain = merge_main;
		StartCoroutine(EmptyUI());	
		MakeHeroBaseList();		// 합성할 수 있는 영웅리스트를 갱신해 준다
		doOpenHeroBase();
	}
	
	// choicemerge이이씬 화면으로 넘어오는 순간 데이터에 넣는다.
	public void setData(cHeroInfo hero_base, cPopupHeroDetailHeroMerge merge_main, cHeroDetail main = null, cPopupHeroDetailHeroMergePlay.showHeroDetailHeroMergeDelegate callback = null)
	{
		// A null callback keeps any callback stored by an earlier call.
		if (callback != null)
		{
			mPlayCallback = callback;
		}

		if (main != null)
		{
			mMain = main;
			mBaseListParent.gameObject.SetActive(false);
		}
		
		mMergeMain = merge_main;				// 부모
		
		mHeroBase = hero_base;					// 위 화면에서 넘어 온 cheroinfo
		mTempHeroBase = hero_base;				// 영웅리스트에서 영웅 바꾸는 기능을 위해 임시로 변수를 선언
		// The old base actor is destroyed first so repeated calls never leave two base actors
		// under mHeroOriPos.
		if (mActor[0] != null)
		{
			Destroy(mActor[0].gameObject);
		}
		// mHeroBase is assigned before this call because makeActor compares hero_no against
		// mHeroBase to choose the facing angle.
		mActor[0] = makeActor(hero_base, mHeroOriPos);	// base hero를 만든다
		
		int maxlevel = hero_base.LevelInfo.MaxLevel;		// 보여지는 mHeroOriPos의 max레벨을 가져온다
		
		mLblHerobaseName.text 	= hero_base.hero_data.mRealName + " <01f97c>+" + hero_base.UpgradeLevelInfo.mCurrStrengthenLevel;
		mLblLevel.text = hero_base.LevelInfo.Level.ToString();

		mHeroGrade.spriteName = hero_base.getIconGradeforHeroEvo1();
		mHeroGrade.MakePixelPerfect();
		// The next-grade icon is looked up for the current grade plus one; for grade 3 it shows
		// the grade 4 icon.
		mNextGrade.spriteName = hero_base.getIconGradeforMerge(hero_base.hero_data.grade+1);
		mNextGrade.MakePixelPerfect();
		mSprHeroBattleType.spriteName = hero_base.getIconBattleType3();
		mSprHeroBattleType.MakePixelPerfect();
		
		mLblGold.text = Util.getValueWithCommaToString(hero_base.getMergeCost());

		// doReset reads mMergeMain.mHeroDetailHeroListMerge, so mMergeMain has to be set above.
		// doReset destroys the material actor and unchecks every choice item; reset then clears
		// mHeroMat again.
		doReset();
		reset();
		
		ActiveSelectHeroBaseBtn(false);
		MakeHeroBaseList();		// 합성할 수 있는 영웅리스트를 갱신해 준다
	}
	
	/// <summary>
	/// Waits until the end of the current frame before blanking the name, level and both grade
	/// sprites.
	/// </summary>
	private IEnumerator EmptyUI()
	{
		yield return new WaitForEndOfFrame();
		mLblHerobaseName.text = string.Empty;
		mLblLevel.text = string.Empty;
		mHeroGrade.spriteName = string.Empty;
		
		mNextGrade.spriteName = string.Empty;
	}

	// choice item animaiton을 갱신해주고 여기에서 다시 선택한 material 영웅의 icon을 set시켜 준다.
	public void addMaterial(cHeroInfo hero_mat, cHeroChoiceBig item)
	{
		if (mHeroMat == null)
		{
			item.SetCheck(true);
			mHeroMat = hero_mat;
			mActor[1] = makeActor(hero_mat, mHeroMatPos);
		}
		else if(mHeroMat != null && mHeroMat.hero_no == hero_mat.hero_no)
		{
			item.SetCheck(false);
			if (mActor[1] != null)
			{
				Destroy(mActor[1].gameObject);
			}
			mHeroMat = null;
		}
		else
		{			
			Popup.Show(DataString.Get("UI_LABEL_MATERIAL_HERO_TITLE"), DataString.Get("UI_LABEL_NOT_SELECT") );
		}
	}
	
	private void reset()
	{
		mHeroMat = null;
	}
	
	#region HeroBaseList
	
	/// <summary>
	/// Keeps mercenaries with strengthen level 5 or more that can no longer level up. It skips
	/// those in any placement group or the infinity tower group and those whose status is not
	/// Active. A hero at strengthen level 4 is never listed.
	/// </summary>
	private void MakeHeroBaseList()
	{
		mList = new List<cHeroInfo>();
		mHeroBaseCount = 0;
		
		cUserInfo userInfo = GlobalData.Instance.UserInfo;

		List<cHeroInfo> list = cPlacementGroupManager.Instance.getAllGroupHeroInfoList();
		List<cHeroInfo> inifity_list = cPlacementGroupManager.Instance.getInfinityTowerGroupHeroInfoList();

		foreach (KeyValuePair<int, cHeroInfo> m in userInfo.mMercenaries)				// userInfo를 돌려서 갖고 있는 영웅들의 리스트를 가져온다
		{
			if (m.Value.UpgradeLevelInfo.mCurrStrengthenLevel >= 5)
			{
				if(!m.Value.LevelInfo.IsPossibleLevelUp)
				{
					if (list.Contains (m.Value))				// 십이지가 들어갈 때
					{
						continue;
					}
					if (inifity_list.Contains(m.Value) )		// 무한의 탑
					{
						continue;
					}
					if (m.Value.hero_status != cHeroInfo.EHeroStatus.Active) // 유물 착용시
					{
						continue;
					}

					mList.Add(m.Value);
				}
			}
		}

		UpdateBaseList();
	}

	/// <summary>
	/// Each bound item gets its index, its hero and this panel; a null mList leaves the scroll view
	/// untouched.
	/// </summary>
	private void UpdateBaseList()
	{
		if (mList == null)
		{
			return;
		}
		
		// With an empty list the scroll view is re-initialised empty and mHeroBaseList is cleared.
		if (mList.Count <= 0)
		{
			mHeroBaseList = new cHeroUpgradeBaseList[0];
			mBaseScrollView.Init(0, delegate(UIListItem item, int index) {});
			return;
		}
		
		mHeroBaseList = new cHeroUpgradeBaseList[mList.Count];
		mBaseScrollView.Init(mList.Count, delegate(UIListItem item, int index) 		// index == item.Index
		{
			cHeroUpgradeBaseList comp = item.Target.GetComponent<cHeroUpgradeBaseList>();
			
			cHeroInfo hero_info = mList[index];
			
			comp.setData(index, hero_info, this);
			
			// 한페이지에서만 작동한다.
			if(mHeroBaseCount < mList.Count)
			{
				mHeroBaseList[index] = comp;
				mHeroBaseCount++;
			}
			
			bool flagCheck = false;
			if(mTempHeroBase == comp.mHeroInfo)
			{
				flagCheck = true;
			}
			
			comp.SetChoiceCheck(flagCheck);
		});
		// Every rebuild scrolls the list back to its start.
		mBaseScrollView.ScrollRatio = 0f;
	}
	
	public void ActiveSelectHeroBaseBtn(bool tf)
	{
		mBtnSelectHeroBase.SetActive(tf);
	}
	
	// merge => hero base list
	public void doOpenHeroBase()
	{
		if(!IsOpenHeroBaseList)
		{
			iTween.MoveTo(mBaseListParent,
							  iTween.Hash("x", 0, 
							  				"islocal", true,
							  				"time", 1.0f,
							  				"easetype", iTween.EaseType.easeOutExpo));
			IsOpenHeroBaseList = !IsOpenHeroBaseList;
			Quaternion quat = Quaternion.identity;
			quat.eulerAngles = new Vector3(0.0f, 180.0f, 0.0f);
			mBaseListMark.gameObject.transform.rotation = quat;
		}
		else
		{
			iTween.MoveTo(mBaseListParent,
							  iTween.Hash("x", -685,
							  				"islocal", true,
							  				"time", 1.0f,
							  				"easetype", iTween.EaseType.easeOutExpo));
			IsOpenHeroBaseList = !IsOpenHeroBaseList;
			Quaternion quat = Quaternion.identity;
			quat.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
			mBaseListMark.gameObject.transform.rotation = quat;
		}
	}
	
	#endregion
	
	/// <summary>
	/// Unticks every stored list entry, skipping slots whose item was never bound.
	/// </summary>
	public void ChoiceCheckReset()
	{
		if(mHeroBaseList == null)
		{
			return;
		}
		
		for(int i =0; i <mHeroBaseList.Length; i++)
		{
			if(mHeroBaseList[i] == null)
			{
				continue;
			}
			
			mHeroBaseList[i].SetChoiceCheck(false);
		}	
	}
	
	// merge를 위한 funcion
	private void doHeroMerge()
	{
		// cheroinfo null 체크
		if (mHeroBase == null)
		{
			return;
		}
		
		if (mHeroMat == null)
		{
			Popup.Show(DataString.Get("UI_LABEL_HERO_DETAIL_MERGE"), DataString.Get("UI_LABEL_HERO_MERGE_HEROMAT_NULL"),Popup.Type.OK );
			return;
		}
		// 등가교환인 경우 체크
		if(mHeroBase.hero_no == -999)
		{
			if(!cTutorialManager.Instance.IsTutorial())
			{
				// 불가능 알럿 출력
				Popup.Show(DataString.Get("UI_ALERT_IMPOSSIBLE_MERGE_HERO"));
				return;
			}
		}
		else
		{
			if(GlobalData.Instance.UserInfo.mGold < mHeroBase.getMergeCost())
			{
				LocalDefine.ShowPopupShopCharge (cPopupCharge.CHARGE_TYPE.GOLD, false);
				return;
			}
		}
		
		// -> 안전장치 (항상 체크하도록 변경한다.
		
		// 1. 십이지배치에 들어가 있으면 업그레이드 불가능
		List<cHeroInfo> list = cPlacementGroupManager.Instance.getAllGroupHeroInfoList();
		if (list.Contains(mHeroBase))
		{
			Popup.Show (DataString.Get ("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_HEROBASE_GROUP_CONTAIN", new string[]{"<>NAME<>", DataString.Get ("UI_LABEL_HERO_DETAIL_MERGE")}), Popup.Type.OK).clickOk = delegate()
			{
				return;
			};
			return;
		}
		
		// 2. 무한의 탑에 들어가 있으면 합성 안됨
		List<cHeroInfo> infinity_list =  cPlacementGroupManager.Instance.getInfinityTowerGroupHeroInfoList();
		if (infinity_list.Contains (mHeroBase))
		{
			Popup.Show (DataString.Get ("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_HEROBASE_INFINITE_CONTAIN", new string[]{"<>NAME<>", DataString.Get ("UI_LABEL_HERO_DETAIL_MERGE")}), Popup.Type.OK).clickOk = delegate()
			{
				return;
			};
			
			return;
		}
		
		// NewLand에 등록된 영웅들은 기본옵션에서 합성을 못하도록 막아둔다.
		if (cNewLandManager.Instance.IsContainPostingHero(mHeroBase.hero_no))
		{
			Popup.Show (DataString.Get ("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_HEROBASE_NEWLAND_CONTAIN", new string[]{"<>NAME<>", DataString.Get ("UI_LABEL_HERO_DETAIL_MERGE")}), Popup.Type.OK).clickOk = delegate()
			{
				return;
			};
			
			return;
		}
		
		
		
		// 기타 등등 영웅이 잠겨져 있거나 파견되어 있을 경우 합성을 막아준다.
		if (mHeroBase.IsNoneActive())
		{
			Popup.Show (DataString.Get ("UI_TITLE_NOTICE"), DataString.Get("U_LABEL_HEROBASE_ETC_CONTAIN", new string[]{"<>NAME<>", DataString.Get ("UI_LABEL_HERO_DETAIL_MERGE")}), Popup.Type.OK).clickOk = delegate()
			{
				return;
			};
			return;
		}
		// <- 안전장치 체크 끝

		GameObject obj = LocalDefine.GetPopupPrefab("Popup_AskHeroMerge");
		GameObject popup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, obj);

		// 선택한 영웅의 cheroinfo를 보낸다.
		// 팝업창에 선택한 영웅의 cheroinfo와 베이스가 되는 영웅의 cheroinfo를 전달한다.
		cUIHeroMergePopup mergePopup = popup.GetComponent<cUIHeroMergePopup>();
		mergePopup.SetData(cUIHeroMergePopup.EAskType.Merge, mHeroBase, mHeroMat, mPlayCallback);
	}
	
	// add herochioce prefab
	private cActor makeActor(cHeroInfo hero, GameObject ActorPos)
	{
		cActorManager actorMgr = cActorManager.Instance;

		actorMgr.LoadActorImmediately(hero.hero_data, hero.BossType, hero.CostumeInfo.costume_info_no);
		cActor actor = actorMgr.MakeActor(hero.hero_data, hero.BossType, hero.CostumeInfo.costume_info_no, true);
		if (actor != null)
		{ 
			actor.SetBattleView(null);
			actor.transform.parent = ActorPos.transform;
			actor.transform.localPosition = Vector3.zero;
			actor.transform.localScale = new Vector3(360.0f, 360.0f, 360.0f);
			
			// mergeBase는 방향이 다르다.
			if (hero.hero_no == mHeroBase.hero_no)
			{
				actor.transform.localEulerAngles = new Vector3(0.0f, 160.0f, 0.0f);
			}
			else
			{
				actor.transform.localEulerAngles = new Vector3(0.0f, 180.0f, 0.0f);
			}
			
			NGUITools.SetLayer(actor.gameObject, ActorPos.layer);

			actor.SetActorInfo(hero);
			GlobalData.TempSetScalePlacement(actor);
			GlobalData.SetHeroDefaultShader(actor);			// 멀티렌더링화면일때 약한그림자를 적용시켜준다.
			GlobalData.TempSetUseLightProbes(actor, false);
			
			// Click, press and drag on the actor are forwarded to this object so OnClick and
			// OnDrag respond; the box collider supplies the hit area.
			UIForwardEvents events = actor.gameObject.AddComponent<UIForwardEvents>();
			events.target = gameObject;
			events.onClick = events.onPress = events.onDrag = true;

			BoxCollider box = actor.gameObject.AddComponent<BoxCollider>();
			box.center = new Vector3(0.0f, 1.0f, 0.0f);					// 콜리더의 크기를 정해준다
			box.size = new Vector3(1.0f, 1.6f, 1.0f);
			
			actor.Victory(false);
		}
		
		// When MakeActor fails, null is returned.
		return actor;
	}
	
	// 이페이지를 벗어날때 actor를 지워준다
	public void removeActor()
	{
		for (int i = 0; i < 2; ++i)
		{
			if (mActor[i] != null)
			{
				Destroy(mActor[i].gameObject);
			}
			mActor[i] = null;
		}
	}
	
	// 선택해제 버튼버튼 
	private void doReset()
	{
		// material만 reset해서 합성한다.
		if (mActor[1] != null)
		{
			Destroy(mActor[1].gameObject);
		}
		mHeroMat = null;
		
		// choice all
		if (mMergeMain.mHeroDetailHeroListMerge.HeroChoiceBig != null)
		{
			for (int i = 0; i <  mMergeMain.mHeroDetailHeroListMerge.HeroChoiceBig.Length; ++i)
			{
				if (mMergeMain.mHeroDetailHeroListMerge.HeroChoiceBig[i] == null)
				{
					continue;
				}
				mMergeMain.mHeroDetailHeroListMerge.HeroChoiceBig[i].SetCheck(false);
			}
		}
	}
	
	// when scrolling mouse on the monster model.
	public void OnDrag(Vector2 delta)
	{
		mHeroOriPos.transform.Rotate(Vector3.down , delta.x);
	}
	
	/// <summary>
	/// Plays a random action on the base actor held in mActor[0], which setData creates.
	/// </summary>
	public void OnClick()
	{
		mActor[0].randomAction();
	}
	
	/// <summary>
	/// Closes the parent merge popup when one has been set.
	/// </summary>
	public void doBack()
	{
		if (mMergeMain != null)
		{
			mMergeMain.ClosePopup();
		}
	}
}
