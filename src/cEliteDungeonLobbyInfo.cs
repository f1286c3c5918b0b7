/*
 * Fills an elite-dungeon lobby panel for the stage that GlobalStageSetting returns: tries left
 * over the maximum, the stage name, a scroll list of the distinct monsters in its waves and a
 * scroll list of its rewards. SetData runs the steps in a fixed order, because the scroll-view
 * callbacks index into mMonsterList and mStageRewards, so both lists must be built first. Rewards
 * are collected, filtered and sorted before the item view is made. Pressing an Item reward shows a
 * tooltip with its name and description, and releasing it hides the tooltip.
 */
using System.Collections.Generic;
using UnityEngine;


public class cEliteDungeonLobbyInfo : MonoBehaviour
{
	public UILabel RemainCount;
	public UILabel DungeonName;

	public UIDraggablePanel2 RewardHeroScrollView;
	public UIDraggablePanel2 RewardItemScrollView;
    
	public GameObject ToolTipParent;
	public UILabel ToolTip;

	private DataFormStage mStageData;
	private List<int> mMonsterList;
	/// <summary>
	/// Filled by SetRewardItemInfo; HasStageReward reads it while it is being filled to drop
	/// repeats.
	/// </summary>
	private List<cUIStageInfoBase.cReward> mStageRewards;

	public void SetData()
	{
		mStageData = GlobalStageSetting.Instance().GetStage();

		// Only the first waveCnt entries of waves are read.
		mMonsterList = GetMonsters(mStageData.waveCnt, mStageData.waves);

        SetRewardItemInfo();

        BuildUI();

        MakeRewardHeroScrollView();
		MakeRewardItemScrollView();
	}

	void BuildUI()
	{
		cSpecialFieldInfo.tEliteDungeonData data = GlobalData.Instance.SpecialField.GetEliteDungeonData(mStageData.stage_info_no);
		if (data == null)
		{
			// With no elite data for the stage, both labels keep whatever text they had.
			return;
		}
		
		int remainCount = data.remain_cnt;
		int maxCount = data.max_try_cnt;
		
		// For example, 2 tries left of 3 shows "2/3".
		RemainCount.text = LocalDefine.GetConcatString(remainCount, "/", maxCount);
		DungeonName.text = mStageData.stage_name;
	}

	void SetRewardItemInfo()
	{
        mStageRewards = new List<cUIStageInfoBase.cReward>();
		// Exactly three entries of wave_reward_info are read, so the array must hold at least
		// three.
		for (int i = 0; i < 3; ++i)
		{
			int roundRewardInfo = mStageData.wave_reward_info[i];
			List<DataFormRewardItemInfo> formList = GameData.Instance.mRewardItemInfo.GetWithRewardInfoNo(roundRewardInfo);

			for (int j = 0; j < formList.Count; ++j)
			{
                if (HasStageReward(formList[j]) == false)
                {
                    mStageRewards.Add(new cUIStageInfoBase.cReward(formList[j]));
                }
			}
		}

        // First-clear rewards are added only when their info number is positive and the stage type
        // counts as elite.
        if (mStageData.first_clear_reward_info_no > 0 && LocalDefine.IsEliteStage(mStageData.type))
		{
            List< DataFormRewardItemInfo > formList = GameData.Instance.mRewardItemInfo.GetWithRewardInfoNo( mStageData.first_clear_reward_info_no );

			for (int i = 0; i < formList.Count; ++i)
			{
				if (HasStageReward(formList[i]) == false)
				{
					mStageRewards.Add(new cUIStageInfoBase.cReward(formList[i]));
				}
			}
		}

		// List.Sort is not stable, so rewards of equal type may come out in any order.
		mStageRewards.Sort(
			(cUIStageInfoBase.cReward s1, cUIStageInfoBase.cReward s2) => 
			{
				//NOTE: Type 내림 차순으로 정렬한다.
				if (s1.form.item_type_no == s2.form.item_type_no)
				{
					return 0;
				}
				
				return s1.form.item_type_no > s2.form.item_type_no ? -1 : 1;
			}
		);

		// Second pass compares the type first as well, so it keeps the type-descending order set
		// by the first pass and orders only Items among themselves.
		mStageRewards.Sort(
			(cUIStageInfoBase.cReward s1, cUIStageInfoBase.cReward s2) => 
			{
				if (s1.form.item_type_no != s2.form.item_type_no)
				{
					return s1.form.item_type_no > s2.form.item_type_no ? -1 : 1;
				}

				//NOTE: ItemType 내림 차순으로 정렬한다.
				if (s1.form.item_type_no == Types.REWARD_TYPE_ITEM)
				{
					DataFormItem itemform1 = GameData.Instance.mItems.Get(s1.form.item_info_no);
					DataFormItem itemform2 = GameData.Instance.mItems.Get(s2.form.item_info_no);
					
					// If either item form is missing, the pair counts as equal.
					if (itemform1 == null || itemform2 == null)
					{
						return 0;
					}
					
					if (itemform1.itemType == itemform2.itemType)
					{
						return 0;
					}
					
					return itemform1.itemType > itemform2.itemType ? -1 : 1;
				}
				
				// Rewards of the same non-Item type count as equal.
				return 0;
			}
		);
	}

	void MakeRewardHeroScrollView()
	{
		RewardHeroScrollView.Init(mMonsterList.Count, 
			(item, index) => 
			{
				cUIRewardHero reward = item.Target.GetComponent<cUIRewardHero>();
				int lv = GetLevel(index);
                reward.SetData(mMonsterList[index], lv);
			}
		);

		RewardHeroScrollView.ScrollRatio = 0f;
	}

	void MakeRewardItemScrollView()
	{
		RewardItemScrollView.Init(mStageRewards.Count, 
			(item, index) => 
			{
				cUIRewardItem reward = item.Target.GetComponent<cUIRewardItem>();
				reward.SetData(mStageRewards[index]);

				// The handlers are set again each time a row is filled.
				reward.PressCallback = ShowToolTipItem;
				reward.ReleaseCallback = ReleaseToolTipItem;
			}
			);
		
		RewardItemScrollView.ScrollRatio = 0f;
	}

	void ShowToolTipItem(cUIStageInfoBase.cReward reward_item)
	{
		if (reward_item == null)
		{
			return;
		}

		if (reward_item.form == null)
		{
			return;
		}

        // NOTE: 툴팁 뿌리기
        if (reward_item.form.item_type_no != Types.REWARD_TYPE_ITEM)
            return;
        
        // Only Item rewards reach this point; other reward types leave the tooltip hidden.
        ToolTipParent.SetActive(true);
		ToolTip.text = GetRewardNameAndDesc(reward_item);
	}

	void ReleaseToolTipItem(cUIStageInfoBase.cReward reward_item)
	{
		// Hides the tooltip whatever reward is passed.
		ToolTipParent.SetActive(false);
	}

	string GetRewardNameAndDesc(cUIStageInfoBase.cReward reward_item)
	{
		// An unknown type or a missing data form returns this empty string.
		string strReturn = string.Empty;

		DataFormRewardItemInfo data = reward_item.form;
		switch (data.item_type_no)
		{
		case Types.REWARD_TYPE_ITEM:
			DataFormItem itemData = GameData.Instance.mItems.Get(data.item_info_no);
			if (itemData != null)
			{
				// The name and its type label take the <ffff00> tag, and after a line break the
				// description takes <ffffff>.
				strReturn = LocalDefine.GetConcatString("<ffff00>", itemData.name, "(", DataString.Get("UI_LABEL_ITEM"), ")\n<ffffff>", itemData.GetItemDesc(1)); 
			}
			break;
		case Types.REWARD_TYPE_EQUIP:
			DataFormEquip equipData = GameData.Instance.mEquip.Get(data.item_info_no);
			if (equipData != null)
			{
				strReturn = LocalDefine.GetConcatString("<ffff00>", equipData.mName, "(", DataString.Get("UI_LABEL_EQUIP_ITEM"), ")\n<ffffff>", equipData.mDesc); 
			}
			break;
		case Types.REWARD_TYPE_HERO:
			DataFormHero heroData = GameData.Instance.mHeros.GetHero(data.item_info_no);
			if (heroData != null)
			{
				// Heroes show the face field with no type label.
				strReturn = LocalDefine.GetConcatString("<ffff00>", heroData.face, "\n<ffffff>", heroData.mDesc); 
			}
			break;
		}

		return strReturn;
	}

	/// <summary>
	/// Returns monster ids in first-seen order and skips zero and repeats; for example, waves with
	/// mons {3,0,5} and {5,7} give [3,5,7].
	/// </summary>
	public static List<int> GetMonsters(int waveCnt, int[] waveNo)
	{
		List<int> monsters = new List<int>();
		for(int i = 0; i < waveCnt; i++)
		{
			DataFormWave dff = GameData.Instance.mWaves.GetWave(waveNo[i]);

			for (int j = 0; j < dff.mons.Length; j++)
			{
				int monsterId = dff.mons[j];
				if (monsterId != 0 && !monsters.Contains(monsterId))
					monsters.Add(monsterId);
			}
		}

		return monsters;
	}

	int GetLevel(int index)
	{
		// In a boss stage only the first entry of mMonsterList gets bossLv; every other row, and
		// every row in other stages, gets monLv.
		if (LocalDefine.IsBossStage(mStageData.type) && index == 0)
		{
			return mStageData.bossLv;
		}
		else
		{
			return mStageData.monLv;
		}
	}

	/// <summary>
	/// True means the reward is left out: either it is an Item of one of the five listed item
	/// types, or it is already in mStageRewards.
	/// </summary>
	bool HasStageReward(DataFormRewardItemInfo in_form)
	{
		//NOTE: 골드, 다이아, 어센던트 가루, 스태미나는 리스트에서 뺀다.
		if (Types.REWARD_TYPE_ITEM == in_form.item_type_no)
		{   
			DataFormItem itemForm = GameData.Instance.mItems.Get(in_form.item_info_no);

			// An Item reward with no item form is not left out.
			if (itemForm != null)
			switch ((cItemInfo.EItemType)( itemForm.itemType ))
			{
			case cItemInfo.EItemType.STAR:	
			case cItemInfo.EItemType.GOLD:
			case cItemInfo.EItemType.AP:
			case cItemInfo.EItemType.HONOR:
			case cItemInfo.EItemType.HERO_EXP_POINT:
				return true;
			}
		}
		
		//NOTE: 이미 리스트에 있는 경우도 뺀다.
		int i;
		for (i = 0; i < mStageRewards.Count; ++i)
		{
			// A repeat must match on both info number and type, so the same number under two types
			// keeps both.
			if (in_form.item_info_no == mStageRewards[i].form.item_info_no && in_form.item_type_no == mStageRewards[i].form.item_type_no)
			{
				return true;
			}
		}

		return false;
	}
}
