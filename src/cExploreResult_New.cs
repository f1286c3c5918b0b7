/*
 * Shows the result popup after an exploration. setData takes the exploring step, region index, exp
 * gain and server JSON. It builds the hero's 3D actor and turns the JSON into reward boxes. Item,
 * equip and hero rewards go through the shared MetaData public reward list, which setRewardItems
 * reads and then clears; gold, star, AP and honor amounts stay in a local list. Start runs
 * StartAnimation: intro clip, exp count-up, level-up effect and max-level popups when IsLevelUp
 * holds, then the second clip. Closing restores the region display on the exploring step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class cExploreResult_New : PopupRootType
{
	/// <summary>
	/// Animation choices passed as _type to makeActor and ieActorAnimation; setData always passes
	/// 0, so the hero plays the victory loop.
	/// </summary>
	private const int ANI_VICTORY = 0;
	private const int ANI_RUN = 1;

	/// <summary>
	/// Slot arrays indexed by actor index; the loop in setData fills only index 0, although
	/// makeActor has scales for indexes 0 to 2.
	/// </summary>
	public GameObject[] mActorPos = new GameObject[1];
	private cHeroInfo[] mHeroInfo = new cHeroInfo[1];
	public UILabel mAreaName;
	public UIGrid mBoxGrid;
	public cExploreRewardBox[] mRewardBox;
	public UILabel mLblExp;
	public GameObject mPosParent;
	public UILabel mLblNothing;
	public GameObject mLevUpEffect;
	
	
	
	private cExploreStep1 mEstep1;
	private int mRegion;
	private int mExp;
	
	/// <summary>
	/// Actor built for each slot; makeActor destroys and unloads any actor already in a slot before
	/// placing a new one.
	/// </summary>
	private cActor[] mActor = new cActor[1];
	private cActorManager mActorManager;
	/// <summary>
	/// Gold, star, AP and honor rewards, filled by SetRewardList and shown after the item rewards
	/// by setRewardItems.
	/// </summary>
	private List<cGoldStarApHonor> mRewardNotItemList = new List<cGoldStarApHonor>();
	/// <summary>
	/// Set by setRewardItems when no box was filled, read by SetLabelNothingReward.
	/// </summary>
	private bool mbRewardNothing = false;

	/// <summary>
	/// Type and amount pair for rewards that are not items; SetRewardList assigns type 1 for gold,
	/// 2 for star, 3 for AP and 4 for honor, and cExploreRewardBox.SetGoldStarApHonor maps these
	/// codes to icons.
	/// </summary>
	public class cGoldStarApHonor
	{
		private int type = 0;
		private int add_cnt = 0;
		
		public cGoldStarApHonor()
		{

		}


		public int aType
		{
			get{ return this.type; }
		}

		public int Add_Cnt
		{
			get{ return this.add_cnt; }
		}

		public void setData(int _type, int _add_cnt)
		{
			this.type = _type;
			this.add_cnt = _add_cnt;
		}

	}

	public override void Awake()
	{ 


		base.Awake(); 
	}
	
	// Use this for initialization
	public override void Start()
	{
		base.Start();

		
		SoundExplorePlay();
		
		// 첫 애니메이션 종료후 다음 단계 진행
		StartCoroutine(StartAnimation());
	}

	// EXP 연출 타이밍
	private float StartAnimationExpBar(float time)
	{
		if (mExp <= 0)
			return 0.0f;
		   
		iTween.ValueTo(this.gameObject, 
			iTween.Hash("from",0, "to",mExp, "time",time, "easetype",iTween.EaseType.linear, 
			            "onupdate","ExpChangeUpdate","oncomplete", "ExpChangeComplete"));
		return time;
	}
	
	private void ExpChangeUpdate (float v)
	{
		// Truncates the tweened value, so 57.8 shows as +57.
		mLblExp.text = "+" + ((int)v);
	}
	
	
	/// <summary>
	/// Runs the result sequence in order: intro clip, exp count-up, optional level-up effect and
	/// popups, then the second clip.
	/// </summary>
	private IEnumerator StartAnimation()
	{
		AnimationClip clip = GetComponent<Animation>().GetClip("explore_result_new");
		
		GetComponent<Animation>().Play("explore_result_new");
		
		AnimationState state = GetComponent<Animation>()["explore_result_new"];
		
		// Waits the intro clip's full length so the exp count starts only after the intro has
		// played.
		yield return new WaitForSeconds(clip.length);
		
		float exp_time = StartAnimationExpBar(0.8f);
		yield return new WaitForSeconds( exp_time);
		
		
		if (IsLevelUp() == true)
		{
			SoundHeroLevelUpPlay();
			
			mLevUpEffect.SetActive(true);
			// One second lets the level-up effect show before the max-level reward popups open
			// over it.
			yield return new WaitForSeconds(1.0f);
			
			SetHeroMaxLevelRewardPopup();
		
		}
		
		StartCoroutine( NextAnimation() );
	}
		  
	private IEnumerator NextAnimation()
	{
		AnimationClip clip = GetComponent<Animation>().GetClip("explore_result_new2");
		
		GetComponent<Animation>().Play("explore_result_new2");
		
		AnimationState state = GetComponent<Animation>()["explore_result_new2"];
		
		yield return 0; 
	}
	
	/// <summary>
	/// Opens one popup per pending entry in MetaData's max-level reward list, then clears the list
	/// so the same entries are not shown again on a later result.
	/// </summary>
	private void SetHeroMaxLevelRewardPopup()
	{
		for (int i = 0; i < MetaData.mHeroMaxLevelRewardInfo.Count; ++i)
		{
			ShowHeroMaxLevelReward( MetaData.mHeroMaxLevelRewardInfo[i] ); 
		}
		 
		MetaData.mHeroMaxLevelRewardInfo.Clear(); 
	}
	
	private void ShowHeroMaxLevelReward( MetaData.HeroMaxLevelRewardInfo data )
	{
		GameObject popoup = LocalDefine.GetPopupPrefab("Popup_Max_Level_Reward");
		// The popup is created as a child of the object of UICamera.popupEventHandler.
		GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popoup);
		cUIMaxLevelReward cmaxlevelreward = obj.GetComponent<cUIMaxLevelReward>();
		cmaxlevelreward.SetData( data );
	}
	
	private void SoundHeroLevelUpPlay()
	{
		ESoundManager.Instance.Play(1833, false );
	}
	
	private void SoundExplorePlay()
	{
		ESoundManager.Instance.Play(1785, false );
	} 
	
	/// <summary>
	/// Entry point that fills the popup; IsLevelUp later reads mHeroInfo[0], so the level-up step
	/// relies on this call having filled slot 0.
	/// </summary>
	public void setData(cExploreStep1 e_step1, int _region, int exp, JsonData _data)
	{ 
		mActorManager = cActorManager.Instance;
		
		mEstep1 = e_step1;
		mRegion = _region;
		mExp = exp;	
	 
		if (mEstep1 != null)
		{ 
			// Runs once; the area name and hero info are set only when the region's first actor
			// exists.
			for (int i = 0; i < 1; ++i)
			{
				if (mEstep1.mRegionItems[_region].mActor[i] != null)
				{
					
					mAreaName.text = mEstep1.mRegionItems[_region].Form.local_search_name;
					
					mHeroInfo[i] = mEstep1.mRegionItems[_region].mActor[i].HeroInfo;
					
					StartCoroutine( makeActor(mHeroInfo[i], i, 0) );
					
				}
			}
		}	

		// Must run before setRewardItems, because it fills the MetaData public rewards and
		// mRewardNotItemList that setRewardItems reads.
		SetRewardList(_data);

		setRewardItems();
	}
	
	
	/// <summary>
	/// Compares the hero's exp before this gain (current Exp minus mExp) with a threshold of
	/// levelUpExpRate percent of the previous level's level-up exp. Example: rate 50 and level 3
	/// with mLevelUpExp.Get(2) = 200 give a threshold of 100; Exp 130 and mExp 40 give 90, which is
	/// below 100, so it returns true. At level 1 the threshold stays 0.
	/// </summary>
	private bool IsLevelUp()
	{
		int level_up_per = mHeroInfo[0].hero_data.levelUpExpRate;
		float per = level_up_per * 0.01f;
		int _subExp = 0;
		
		if (mHeroInfo[0].LevelInfo.Level > 1)
		{
			_subExp = Mathf.FloorToInt(GameData.Instance.mLevelUpExp.Get(mHeroInfo[0].LevelInfo.Level - 1) * per );    
		}    
		
		bool levelUp = (mHeroInfo[0].LevelInfo.Exp - mExp) < _subExp;
		
		return levelUp;
	}
	
	//****************************************************************
	// 보상정보 셋팅
	// 영웅 젬 드랍아이템 장비조각 [골드/스타/AP 경험치/명예공헌도]

	private void SetRewardList(JsonData _data )
	{
		// Each block runs only if its key is present and adds only positive amounts; the block
		// order sets the display order of honor, gold, star and AP.
		if (((IDictionary)_data).Contains("reward_data"))
		{
			JsonData reward_data_json_info = _data["reward_data"];
			SetRewardInfo(reward_data_json_info);
		}
		
		// 명예공헌도 보상 ==========================
		if (((IDictionary)_data).Contains("honor_item_no"))
		{
			int item_no = Util.ParseInt(_data["honor_item_no"]);
			// add_honor is read only when honor_item_no is present.
			int add_honor_cnt = Util.ParseInt(_data["add_honor"]);
			if (add_honor_cnt > 0)
			{
				SetGoldStarApHonor(4, add_honor_cnt);
			}
		}
		
		
		// 골드 보상 ==========================
		if (((IDictionary)_data).Contains("add_gold"))
		{
			int add_gold = Util.ParseInt(_data["add_gold"]);
			if (add_gold > 0)
			{
				SetGoldStarApHonor(1, add_gold);
			}
		}
		
		// 별 보상 ==========================
		if (((IDictionary)_data).Contains("add_star"))
		{
			int add_star = Util.ParseInt(_data["add_star"]);
			if (add_star > 0)
			{
				SetGoldStarApHonor(2, add_star);
			}
		}
		
		// Ap 보상 ==========================
		if (((IDictionary)_data).Contains("add_ap"))
		{
			int add_ap  = Util.ParseInt(_data["add_ap"]);			
			if (add_ap > 0)
			{
				SetGoldStarApHonor(3, add_ap);
			}
		}
		
		
	}
	
	
	
	/// <summary>
	/// Walks the reward array and adds each item, equip or hero entry to the MetaData public
	/// rewards with WaveNo 0 and IsObtain true. Entries without target_info_no or with 0 there are
	/// skipped, and any other target type is ignored.
	/// </summary>
	private void SetRewardInfo(JsonData reward_info)
	{
		for (int i = 0; i < reward_info.Count; ++i)
		{
			JsonData Info = reward_info[i];

			
			if (((IDictionary)Info).Contains("target_info_no"))
			{
				int info_no = (int) Info["target_info_no"];
				if (info_no == 0)
					continue;
				
				int target_type = (int) Info["target_type"];
				int add_count = (int) Info["target_cnt"];
				
				// 여분의 효과
				int[] extra_additive_info_no = (int[])cEquipInfo.INIT_EXTRA_ADDITIVE.Clone();
				if (Info.ContainKey("extra_additive_info_no1"))
				{
					extra_additive_info_no[0] = Util.ParseInt(Info["extra_additive_info_no1"]);
				}
				if (Info.ContainKey("extra_additive_info_no2"))
				{
					extra_additive_info_no[1] = Util.ParseInt(Info["extra_additive_info_no2"]);
				}
				
				if (target_type == Types.REWARD_TYPE_ITEM)
				{
					
					MetaData.cBattleRewardItem item_reward = new MetaData.cBattleRewardItem();
					item_reward.WaveNo = 0;
					item_reward.IsObtain = true;
					item_reward.ItemInfoNo = info_no;
					item_reward.AddCount = add_count;
					
					MetaData.addPublicReward(item_reward);
												
				}
				else if (target_type == Types.REWARD_TYPE_EQUIP)
				{
					//장비
					MetaData.cBattleRewardEquip equip_reward = new MetaData.cBattleRewardEquip();
					equip_reward.WaveNo = 0;
					equip_reward.IsObtain = true;
					equip_reward.EquipInfoNo = info_no;
					equip_reward.ExtraAdditiveInfoNo = extra_additive_info_no;
					// Each equip entry counts as one piece whatever target_cnt says.
					equip_reward.AddCount = 1;
					
					MetaData.addPublicReward(equip_reward);
				
				}
				else if (target_type == Types.REWARD_TYPE_HERO)
				{
					//영웅
					MetaData.cBattleRewardHero hero_reward = new MetaData.cBattleRewardHero();
					hero_reward.WaveNo = 0;
					hero_reward.IsObtain = true;
					hero_reward.HeroInfoNo = info_no;
					
					MetaData.addPublicReward(hero_reward);
				
				}
				
				
			}
		}
		
	}
	
	
	/// <summary>
	/// Adds one obtained item reward to the shared list, the same way as the item branch of
	/// SetRewardInfo.
	/// </summary>
	private void SetBonusItem(int info_no, int add_cnt)
	{
		MetaData.cBattleRewardItem bonus_reward = new MetaData.cBattleRewardItem();
		bonus_reward.WaveNo = 0;
		bonus_reward.IsObtain = true;
		bonus_reward.ItemInfoNo = info_no;
		bonus_reward.AddCount = add_cnt;
		
		MetaData.addPublicReward(bonus_reward);
		
	}


	private void SetGoldStarApHonor(int type, int add_cnt)
	{
		cGoldStarApHonor _goldStarApHonor = new cGoldStarApHonor();
		_goldStarApHonor.setData(type, add_cnt);
		mRewardNotItemList.Add(_goldStarApHonor);
	}	
	
	// 보상정보 셋팅
	//-------------------------------------------------------------------------------
	public void setRewardItems()
	{
		// Fills boxes in order: obtained MetaData rewards first, then the non-item amounts. cnt
		// indexes mRewardBox directly, so the array must hold at least as many boxes as rewards
		// shown.
		List<MetaData.cBattleReward> reward_list = MetaData.getPublicRewards() ;
		
		int cnt = 0;
		for (int j = 0; j < reward_list.Count; ++j)
		{
			//획득한것만.
			if (reward_list[j].IsObtain == false)
				continue;
				
			cExploreRewardBox item = mRewardBox[cnt++];
			// cnt has already been incremented, so boxes are named 1_reward, 2_reward and so on.
			item.name = ((cnt) + "_reward");
			item.SetData( reward_list[j] );
		}

		for (int j = 0; j < mRewardNotItemList.Count; ++j)
		{
			cExploreRewardBox item = mRewardBox[cnt++];
			item.name = ((cnt) + "_reward");
			item.SetData_NotItem( mRewardNotItemList[j] );
		}


		// Hides every box left over after the last filled one.
		for (int j = cnt; j < mRewardBox.Length; ++j)
		{
			mRewardBox[j].gameObject.SetActive(false);
		}

		if (cnt == 0)
		{
			mbRewardNothing = true;
		}
		else
		{
			mbRewardNothing = false;
		}

		// Resets the label so the exp tween in StartAnimation starts visibly from +0.
		mLblExp.text = "+0";

		mBoxGrid.Reposition();
		
		// Clears the shared list after reading it, so the next result starts from an empty list.
		MetaData.clearPublicReward();
		
		cUIRootPopup.checkAchieveAlert();
	}

	/// <summary>
	/// Shows the no-reward label only when setRewardItems filled no box.
	/// </summary>
	public void SetLabelNothingReward()
	{
		mLblNothing.gameObject.SetActive(mbRewardNothing);
	}	
	
	/*****************************************************************
	 * 
	 *  Actor 생성
	 */
	private IEnumerator makeActor(cHeroInfo hero, int idx, int _type)
	{ 
		if (mActor[idx] != null)
		{
			Destroy(mActor[idx].gameObject);
			
			if (mActor[idx].HeroInfo != null)
				mActorManager.UnloadActor(mActor[idx].HeroInfo.hero_data, mActor[idx].HeroInfo.CostumeInfo.costume_info_no);

			mActor[idx] = null;
		}

		mActorManager.LoadActorImmediately(hero.hero_data, hero.BossType, hero.CostumeInfo.costume_info_no);


		// bundle 이 언로드 될때까지 잠시 대기.
		yield return new WaitForSeconds(0.5f);

		cActor _actor = mActorManager.MakeActor(hero.hero_data, hero.BossType, hero.CostumeInfo.costume_info_no, true);

		if (_actor != null)
		{
			// 텍스쳐 설정
			_actor.SetBattleView(null);

			_actor.transform.parent = mActorPos[idx].transform;
			_actor.transform.localPosition = Vector3.zero;
            _actor.transform.localEulerAngles = new Vector3(0.0f, 180.0f, 0.0f);
			// Each slot gets its own scale: 290, 250 or 210 for slots 0, 1 and 2.
			switch(idx)
			{
			case 0:
				_actor.transform.localScale = new Vector3(290.0f, 290.0f, 290.0f);
				break;
			case 1:
				_actor.transform.localScale = new Vector3(250.0f, 250.0f, 250.0f);
				break;
			case 2:
				_actor.transform.localScale = new Vector3(210.0f, 210.0f, 210.0f);
				break;
			}
			NGUITools.SetLayer(_actor.gameObject, mActorPos[idx].layer);

			
			GlobalData.TempSetScalePlacement(_actor);
            
			GlobalData.SetHeroMyDiffuseShader(_actor);
            
			GlobalData.TempSetUseLightProbes ( _actor, false);



			// Forwards clicks and drags on the actor to this popup; the added BoxCollider gives
			// the actor a surface to receive them.
			UIForwardEvents forward = _actor.gameObject.AddComponent<UIForwardEvents>();
			forward.target = this.gameObject;
			forward.onClick = forward.onDrag = true;

			BoxCollider col = _actor.gameObject.AddComponent<BoxCollider>();
			col.center = new Vector3(0.0f, 1.0f, 0.0f);
			col.size = new Vector3(1.0f, 1.6f, 1.0f);
						
			mActor[idx] = _actor;
			
			StartCoroutine (ieActorAnimation(_actor, _type));
		}

		yield return new WaitForEndOfFrame();
	}
	
	/// <summary>
	/// Starts the victory loop or the run animation without looping and does nothing for any other
	/// _type.
	/// </summary>
	private IEnumerator ieActorAnimation(cActor _actor, int _type)
	{
		switch(_type)
		{
		case ANI_VICTORY:
			_actor.VictoryLoop(false);
			break;
			
		case ANI_RUN:
			_actor.Run(false);
			break;
		}
		
		yield return 0;

	}

	

	//***************************************************************************
	// 팝업 닫기
	private void doClose()
	{ 
		if (mEstep1 != null)
		{
			for (int i = 0; i < mEstep1.mRegionItems.Length; ++ i)
			{   
				mEstep1.mRegionItems[i].mActorPosParent.SetActive(true); 
			}
			
			for (int i = 0; i < mEstep1.mRegionItems[mRegion].mActor.Length; ++ i)
			{
				if (mEstep1.mRegionItems[mRegion].mActor[i] != null)
				{
					Destroy( mEstep1.mRegionItems[mRegion].mActor[i].gameObject );
				}
			} 
			
			mEstep1.mRegionItems[mRegion].mLblPossible.gameObject.SetActive(true); 
			mEstep1.mMain.setStep(0,0,false);
		}
		base.ClosePopup();
	}
	
	//UIRootType
	public override void ClosePopup()
	{
		doClose();
	}							
}
