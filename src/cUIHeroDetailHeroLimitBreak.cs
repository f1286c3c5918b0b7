/*
 * Runs the screen where a hero's level limit is broken by using a second hero as material. setData
 * stores the parent screen, the popup and the base hero, spawns two 3D actors, fills the labels
 * and cost, then empties the material slot. addMaterial toggles a single material choice and arms
 * SendLimitBreakCallback to uncheck the chosen list item. doHeroLimitBreak checks the material and
 * gold and may ask for confirmation; SendLimitBreakProtocol then removes a worn costume if needed
 * before the limit-break request. ResultHeroLimitBreak applies the server's gold and hero data,
 * plays the result popup and refreshes the list.
 */
using System;
using UnityEngine;
using LitJson;

public class cUIHeroDetailHeroLimitBreak : cUIHeroDetailParent
{
	/// <summary>
	/// Set by addMaterial to uncheck the selected list item; invoked once and cleared after a
	/// successful limit break, and cleared directly when the material is deselected.
	/// </summary>
	public LimitBreakDelegate SendLimitBreakCallback;

	public GameObject mHeroOriPos;
	public GameObject mHeroMatPos;
	public cUIHeroMaterial mHeroBase;
	public cUIHeroMaterial mHeroMat;
	
	public UILabel mLblHeroName;
	public UILabel mLblHeroLevelCur;
	public UILabel mLblHeroLevelNext;
	public UILabel mLblHerobaseName;
	public UILabel mLblLevel;
	public UILabel mLblcurrMaxUpLevel;
	public UILabel mLblnextMaxUpLevel;
	public UILabel mLblGoldCost;


	public UISprite  mSprHeroBattleType;
	public UISprite  mHeroGrade;

	public UILabel SuccessRate;
	public UILabel SuccessBonusRate;

	private cHeroDetail mMain = null;
	private cPopupHeroDetailHeroLimitBreak mLimitBreakMain = null;
	private cHeroInfo mHeroInfo = null;
	
	/// <summary>
	/// makeActor fills slot 0 if it is empty, otherwise slot 1.
	/// </summary>
	private cActor[] mActor = new cActor[2];

	/// <summary>
	/// Order matters: updateCost reads mHeroBase.mHero, so mHeroBase.setData must run first. Both
	/// makeActor calls use hero_base, filling slots 0 and 1 in turn.
	/// </summary>
	public void setData(cHeroDetail main, cHeroInfo hero_base, cPopupHeroDetailHeroLimitBreak limitbreak_main)
	{
		mMain = main;
		mLimitBreakMain = limitbreak_main;
		mHeroInfo = hero_base;

		mHeroBase.setData(hero_base);

		makeActor(hero_base, mHeroOriPos);
		makeActor(hero_base, mHeroMatPos);

		BuildUI();
		updateCost();
		reset();
	}


	/// <summary>
	/// Called again after a successful limit break, when SetLimitBreakResultData has replaced
	/// mHeroInfo with the server's hero, so the labels show the new counts.
	/// </summary>
	void BuildUI()
	{
		mLblHeroName.text = mHeroInfo.hero_data.name; 

		int max_level = mHeroInfo.LevelInfo.MaxLevel;
 		mLblHerobaseName.text = LocalDefine.GetConcatString(mHeroInfo.hero_data.mRealName, " <01f97c>+", mHeroInfo.UpgradeLevelInfo.mCurrStrengthenLevel);
		mLblLevel.text = mHeroInfo.LevelInfo.Level.ToString();

		mHeroGrade.spriteName = mHeroInfo.getIconGradeforHeroEvo1();
		mHeroGrade.MakePixelPerfect();
		mSprHeroBattleType.spriteName = mHeroInfo.getIconBattleType();
		mSprHeroBattleType.MakePixelPerfect();

		mLblcurrMaxUpLevel.text = mHeroInfo.LevelInfo.maxStrengthenLevel.ToString();
		mLblnextMaxUpLevel.text = LocalDefine.GetConcatString(mHeroInfo.LevelInfo.maxStrengthenLevel + 1, "(Max Lv+2)");

		// The "#,##0" format adds group separators and drops decimals, so 40 shows as "40".
		SuccessRate.text = GetLimitBreakSuccessRate (mHeroInfo.LevelInfo.LimitBreakCount).ToString ("#,##0");
		SuccessBonusRate.text = LocalDefine.GetConcatString(mHeroInfo.LevelInfo.GetLimitBreakBonusRate(), "%");
	}
	
	/// <summary>
	/// Maps a limit break count to a displayed percentage: 0 gives 100, 1 gives 40, 2 gives 20, 3
	/// gives 5; any other count, including negatives and 4 or more, gives 0.
	/// </summary>
	int GetLimitBreakSuccessRate(int limit_break_count)
	{
		switch(limit_break_count)
		{
		case 0:
			return 100;
		case 1:
			return 40;
		case 2:
			return 20;
		case 3:
			return 5;
		}
		
		return 0;
	}
	
	/// <summary>
	/// Toggles the one material slot by hero_no. If the slot is empty, the hero is selected and
	/// checked. If the same hero is picked again, it is cleared. A different hero while the slot is
	/// full only shows a popup. For example, A then B gives a popup; A then A clears the slot.
	/// </summary>
	public void addMaterial(cHeroInfo hero_mat, cHeroChoiceBig item)
	{
		if(mHeroMat.mHero == null) 
		{
			item.SetCheck(true);
			mHeroMat.setData(hero_mat);
			updateCost();
			
			// Captures item so its check mark is removed only after the server confirms the limit
			// break.
			SendLimitBreakCallback = () => {
				if(item != null)
				{
					item.SetCheck(false);
				}
			};
		}
		else if(mHeroMat.mHero != null && mHeroMat.mHero.hero_no == hero_mat.hero_no)
		{
			item.SetCheck(false);
			mHeroMat.setData(null);
			updateCost();
			
			SendLimitBreakCallback = null;
		}
		else
		{
			Popup.Show(DataString.Get("UI_LABEL_MATERIAL_HERO_TITLE"), DataString.Get("UI_LABEL_NOT_SELECT"));
		}
	}

	void updateCost()
	{
		// The cost comes only from the base hero, so changing the material never changes the
		// displayed value.
		int cost = mHeroBase.mHero.getLimitBreakCost();
		mLblGoldCost.text = Util.getValueWithCommaToString(cost);
	}
	
	void reset()
	{
		mHeroMat.setData(null);
	}

	/// <summary>
	/// The checks run in order: a missing base hero returns silently, a missing material shows an
	/// OK popup, and too little gold opens the gold shop. A non-Normal OnlyType, or a hero with a
	/// resolvable evolution target, asks yes/no before sending; otherwise the request goes out at
	/// once.
	/// </summary>
	void doHeroLimitBreak()
	{
		if(mHeroBase.mHero == null)
		{
			return;
		}
		
		if(mHeroMat.mHero == null)
		{
			Popup.Show(DataString.Get("UI_LABEL_HERO_LIMITBREAK"),
			           DataString.Get("UI_LABEL_HERO_LIMITBREAK_HEROMAT_NULL"), Popup.Type.OK);
			return;
		}
		
		if(GlobalData.Instance.UserInfo.mGold < mHeroBase.mHero.getLimitBreakCost())
		{
			LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.GOLD);
			return;
		}

		if(mHeroBase.mHero.OnlyType != DataHero.OnlyType.Normal)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_HERO_DETAIL_LIMIT_BREAK_ASK_SPECIAL_ROLE_HERO"), Popup.Type.YESNO).clickOk = () => {
				SendLimitBreakProtocol();
			};
		}
		else
		{
			// Confirmation is asked only when both lookups succeed; if either returns null, the
			// request is sent without asking.
			DataFormHeroEvo hero_evo = GameData.Instance.mHeroEvo.Get(mHeroBase.mHero.hero_info_no);
			if(hero_evo != null)
			{
				DataFormHero evo_hero = cDataUtil.GetDataFormHero(hero_evo.evoHeroInfoNo);
				if(evo_hero != null)
				{
					Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_HERO_DETAIL_LIMIT_BREAK_ASK_EVO_HERO"), Popup.Type.YESNO).clickOk = () => {
							SendLimitBreakProtocol();
					};
				}
				else
				{
					SendLimitBreakProtocol();
				}
			}
			else 
			{
				SendLimitBreakProtocol();
			}
		}
	}
	
	/// <summary>
	/// If the status is 200, next_step_callback gets 1. A global error passes 0 at once; any other
	/// failure shows an error popup and passes 0 once OK is clicked.
	/// </summary>
	void ResultRegistLeaderHero(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{	
		int status = res.Status;
		if(status != 200)
		{
			if(res.is_global_error)
			{
				next_step_callback(0);
				return;
			}
			
			Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () => { 
				next_step_callback(0); 
			};
			return;
		}
		
		next_step_callback(1);
	}
	
	void ResultSaveParty(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		if(status != 200)
		{
			if(res.is_global_error)
			{
				next_step_callback(0);
				return;
			}
			
			Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () => { 
				next_step_callback(0); 
			};
			return;
		}
		
		next_step_callback(1);
	}
	
	/// <summary>
	/// The OnFinish lambda captures is_direct_limit_break, so setting it false below, before any
	/// response arrives, makes the handler chain the limit break.
	/// </summary>
	void SendLimitBreakProtocol()
	{
		bool is_direct_limit_break = true;
				
		// Request.
		ScreenLock.Instance.LockNetwork();
		// OnFinish is assigned before any request is sent. Each handler releases the network lock
		// taken for its request and acts only when that request succeeded.
		Protocol.OnFinish = (bool is_success) => {
			ScreenLock.Instance.UnLock();
			if(is_success)
			{
				if(is_direct_limit_break)
				{
					// Action.
					if(SendLimitBreakCallback != null)
					{
						SendLimitBreakCallback();
						SendLimitBreakCallback = null;
					}
					
					BuildUI();
				}
				else
				{
					// Request.
					ScreenLock.Instance.LockNetwork();
					// Replaces the handler so this one runs when the limit-break request, not the
					// costume request, finishes.
					Protocol.OnFinish = (bool is_success2) => {
						ScreenLock.Instance.UnLock();
						if(is_success2)
						{
							// Action.
							if(SendLimitBreakCallback != null)
							{
								SendLimitBreakCallback();
								SendLimitBreakCallback = null;
							}
							
							BuildUI();
						}
					};
					Protocol.HeroLimitBreak(mHeroBase.mHero.hero_no, mHeroMat.mHero.hero_no, 
					                        new tNetworkReceiver(this, ResultHeroLimitBreak, cNetworkManager.ERetryType.ForceRetry));
				}
			}
		};
		
		// A worn costume is taken off first; in that case the limit break is sent from the
		// OnFinish handler instead of below.
		if(mHeroMat.mHero.CostumeInfo.IsWearing)
		{
			is_direct_limit_break = false;
			Protocol.UnSetCostume(mHeroMat.mHero.hero_no, new tNetworkReceiver(this, ResultUnSetCostume, cNetworkManager.ERetryType.ForceRetry));
		}
		
		if(is_direct_limit_break)
		{
			Protocol.HeroLimitBreak(mHeroBase.mHero.hero_no, mHeroMat.mHero.hero_no, 
			                        new tNetworkReceiver(this, ResultHeroLimitBreak, cNetworkManager.ERetryType.ForceRetry));
		}
	}
	
	/// <summary>
	/// On success, reads mercenary_no and costume_no from the response, unsets the costume on the
	/// local hero, and marks the costume as used by hero 0 and Active. Lookups that return null are
	/// skipped.
	/// </summary>
	void ResultUnSetCostume(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		
		if(status != 200)
		{
			if(res.is_global_error)
			{
				next_step_callback(0);
				return;
			}
			
			Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () => {
				next_step_callback(0); 
			};
			return;
		}
		
		JsonData jd = res.ResultJson;
		int hero_no = (int)jd["mercenary_no"];
		int costume_no = (int)jd["costume_no"];
		
		cHeroInfo hero_info = GlobalData.Instance.UserInfo.GetHero(hero_no);
		tCostumeData hero_costume = cCostumeManager.Instance.GetMyCostume(costume_no);
		
		if(hero_info != null)
		{
			hero_info.UnSetCostume();
		}
		
		if(hero_costume != null)
		{
			hero_costume.UpdateUseHeroData(0);
			hero_costume.UpdateStatus(tCostumeData.eStatus.Active);
		}
		
		next_step_callback(1);
	}

	/// <summary>
	/// Error handling matches the other result handlers. On success it refreshes achievement
	/// alerts, overwrites gold with the server value, applies the result, plays the animation,
	/// clears the material slot and refreshes the base card and hero list.
	/// </summary>
	void ResultHeroLimitBreak(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		
		if(status != 200)
		{
			if(res.is_global_error)
			{
				next_step_callback(0);
				return;
			}
			
			Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () => {
				next_step_callback(0); 
			};
			return;
		}

		cUIRootPopup.checkAchieveAlert();

		GlobalData.Instance.UserInfo.mGold = Util.ParseInt(res.ResultJson["gold"]);
		int success = (int)res.ResultJson["result"]["success"];
		SetLimitBreakResultData(res.ResultJson);

		LimitBreakPlay(success);
		
		cHeroManagement2D.IsChangeParty = false;
		// Must follow LimitBreakPlay, which passes mHeroMat.mHero to the play popup before this
		// clears it.
		reset ();
		mHeroBase.update();
		mMain.mHeroDetailHeroListLimitBreak.updateList();
		mMain.mHeroDetailHeroListLimitBreak.setData(mMain, mLimitBreakMain, mHeroInfo, cHeroListFeedback.FEEDBACK_TYPE_HERO_LIMIT_BREAK);
		
		next_step_callback(1);
	}
	
	/// <summary>
	/// The top-level mercenary_no1 names the hero removed from the user's list. result.mercenary_no
	/// names the hero that receives the new limit break count and exp and becomes mHeroInfo for the
	/// next BuildUI.
	/// </summary>
	void SetLimitBreakResultData(JsonData data)
	{
		JsonData rejson = data["result"]; 
		int hero_no = (int)data["mercenary_no1"];

		int res_heroNo = (int)rejson["mercenary_no"];
		int res_limitBreakCount = (int)rejson["limit_break_count"];
		int res_limitBreakExp = (int)rejson["limit_break_exp"];
		
		cHeroInfo new_hero_info = GlobalData.Instance.UserInfo.GetHero(res_heroNo);
		mHeroInfo = new_hero_info;
		
		new_hero_info.LevelInfo.LimitBreakCount = res_limitBreakCount;
		new_hero_info.LevelInfo.LimitBreakExp = res_limitBreakExp;
		GlobalData.Instance.UserInfo.RemoveHero(hero_no);
		
		if(mHeroBase.mHero.hero_no != res_heroNo)
		{// 요청한 재료 용병과 응답받은 재료 용병이 달라요.
		}
	}

	/// <summary>
	/// If success is 1, the success animation plays, and closing it closes the limit-break popup
	/// through doBack. If it is 0, the failure animation plays and the popup object is hidden. Any
	/// other value does nothing.
	/// </summary>
	void LimitBreakPlay(int success)
	{
		if(success == 1)			// limit_break Success
		{
			GameObject popup = LocalDefine.GetPopupPrefab("Popup_HeroDetailtranscendencePlay");
			GameObject go = GameObject.Instantiate(popup) as GameObject;
			cPopupHeroDetailLimitBreakPlay play = go.GetComponent<cPopupHeroDetailLimitBreakPlay>();
			play.setData(mMain, mHeroBase.mHero, mHeroMat.mHero);
			
			play.ClosePlayCallback = () => {
				doBack ();
			};
		}
		else if(success == 0)		// limit_break Fail
		{
			GameObject popup = LocalDefine.GetPopupPrefab("Popup_HeroDetailtranscendencePlay");
			GameObject go = GameObject.Instantiate(popup) as GameObject;
			cPopupHeroDetailLimitBreakPlay play = go.GetComponent<cPopupHeroDetailLimitBreakPlay>();
			play.setData_Fail(mMain, mHeroBase.mHero, mHeroMat.mHero);
			
			if(mLimitBreakMain != null)
			{
				mLimitBreakMain.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Loads the actor, then creates it in the chosen slot. The first call rotates its actor 160
	/// degrees, the second 180; a third call overwrites slot 1. UIForwardEvents sends click, press
	/// and drag to this object, which is how OnClick and OnDrag receive input. The box collider
	/// gives a hit area of 1 by 1.6 by 1, centered one unit up.
	/// </summary>
	void makeActor(cHeroInfo hero, GameObject ActorPos)
	{
		int index = 0;
		
		cActorManager act_mgr = cActorManager.Instance;
		act_mgr.LoadActorImmediately(hero.hero_data, hero.BossType, hero.CostumeInfo.costume_info_no);
		
		if(mActor[0] == null)
			index = 0;
		else
			index = 1;
		
		mActor[index] = act_mgr.MakeActor(hero.hero_data, hero.BossType, hero.CostumeInfo.costume_info_no, true);
		
		if(mActor[index] != null)
		{
			mActor[index].SetBattleView(null);
			mActor[index].transform.parent = ActorPos.transform;
			mActor[index].transform.localPosition = Vector3.zero;
			mActor[index].transform.localScale = new Vector3(360f,360f,360f);
			
			if(index == 0)
			{
				mActor[index].transform.localEulerAngles = new Vector3(0f,160f, 0f);
			}
			else
			{
				mActor[index].transform.localEulerAngles = new Vector3(0f,180f,0f);
			}
			
			NGUITools.SetLayer(mActor[index].gameObject, ActorPos.layer);
			mActor[index].SetActorInfo(hero);
			
			GlobalData.TempSetScalePlacement(mActor[index]);
			GlobalData.SetHeroDefaultShader(mActor[index]);
			GlobalData.TempSetUseLightProbes(mActor[index], false);
			
			UIForwardEvents evt = mActor[index].gameObject.AddComponent<UIForwardEvents>();
			evt.target = this.gameObject;
			evt.onClick = evt.onPress = evt.onDrag = true;
			
			BoxCollider box = mActor[index].gameObject.AddComponent<BoxCollider>();
			box.center = new Vector3(0, 1f, 0);
			box.size = new Vector3(1f, 1.6f, 1f) ;
		}
		
		if(mActor[index] != null)
			mActor[index].Victory(false);
	}
	
	/// <summary>
	/// Destroys both actor objects and empties the slots; it assumes both slots are filled.
	/// </summary>
	public void removeActor()
	{
		for(int i=0; i<2; i++)
		{
			GameObject.Destroy(mActor[i].gameObject);
			mActor[i] = null;
		}
	}
	
	/// <summary>
	/// Clears the material and unchecks every non-null choice item in the hero list.
	/// </summary>
	void doReset()
	{
		mHeroMat.setData(null);

		if(mMain.mHeroDetailHeroListLimitBreak.HeroChoiceBig != null)
		{
			for(int i=0; i < mMain.mHeroDetailHeroListLimitBreak.HeroChoiceBig.Length; i++)
			{
				if(mMain.mHeroDetailHeroListLimitBreak.HeroChoiceBig[i] == null) continue;
				mMain.mHeroDetailHeroListLimitBreak.HeroChoiceBig[i].SetCheck(false);
			}
		}
	}
	
	/// <summary>
	/// A horizontal drag turns only the original-position anchor, so only actor 0 rotates, by
	/// delta.x degrees.
	/// </summary>
	public void OnDrag(Vector2 delta)
	{	
		mHeroOriPos.transform.Rotate(Vector3.down, delta.x);
	}
	
	/// <summary>
	/// Only the slot 0 actor reacts to a click.
	/// </summary>
	public void OnClick()
	{
		mActor[0].randomAction();
	}
	
	void doBack()
	{
		if(mLimitBreakMain != null)
		{
			mLimitBreakMain.ClosePopup ();
		}
	}
	
	public delegate void LimitBreakDelegate();
	
}
