/*
 * Popup for one equipment-material item: it shows the item's details, lists the stages whose wave
 * rewards include it and offers a path to equipment making. SetData stores the item, fills the
 * labels, then builds the stage list from game data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class cUIInventoryItemTouchByMaterialEquip : PopupBase
{
	[SerializeField]
	public UISprite Icon;

	[SerializeField]
	public UILabel Count;

	[SerializeField]
	public UILabel Name;

	[SerializeField]
	public UILabel Desc;

	[SerializeField]
	public GameObject NoneGainInfo;

	[SerializeField]
	public UIDraggablePanel2 mScrollView;

	private cItemInfo mItemInfo;

	public void SetData(cItemInfo item_info)
	{
		this.mItemInfo = item_info;
		this.BuildUI();
		this.MakeScrollView(this.GetGainStageList(item_info.mItemInfoNo));
	}

	private void BuildUI()
	{
		this.Icon.spriteName = this.mItemInfo.mForm.icon;
		this.Count.text = this.mItemInfo.mCount.ToString("#,##0");
		this.Name.text = this.mItemInfo.mForm.name;
		this.Desc.text = this.mItemInfo.mForm.GetItemDesc(1);
	}

	private List<DataFormStage> GetGainStageList(int item_info_no)
	{
		List<DataFormStage> list = new List<DataFormStage>();
		Dictionary<int, DataFormRewardItemInfo> withItemInfoNo = GameData.Instance.mRewardItemInfo.GetWithItemInfoNo(1, item_info_no);
		List<DataFormStage> allStages = GameData.Instance.mStages.GetAllStages(true);
		for (int i = 0; i < allStages.Count; i++)
		{
			// A stage is added once for each of its wave rewards that matches, so a stage with two
			// matching waves appears twice.
			for (int j = 0; j < allStages[i].wave_reward_info_cnt; j++)
			{
				if (withItemInfoNo.ContainsKey(allStages[i].wave_reward_info[j]))
				{
					list.Add(allStages[i]);
				}
			}
		}
		return list;
	}

	private void MakeScrollView(List<DataFormStage> list)
	{
		// Each list row is filled on demand from the captured list by its index.
		this.mScrollView.Init(list.Count, delegate(UIListItem item, int index)
		{
			cMonBookGetInfoBtn getInfoButton = item.Target.GetComponent<cMonBookGetInfoBtn>();
			getInfoButton.setData(list[index]);
		});
		this.mScrollView.ScrollRatio = 0f;
		// The "no gain info" object is shown only when no stage drops the item.
		if (list.Count == 0)
		{
			this.NoneGainInfo.SetActive(true);
		}
		else
		{
			this.NoneGainInfo.SetActive(false);
		}
	}

	private void DoMakeEquip()
	{
		// While IsLock(10) reports locked, a notice is shown instead of opening the recipe popup.
		if (cLockMenuManager.Instance.IsLock(10))
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_UNLOCK_TOOLTIP_MAKE_EQUIP"));
		}
		else
		{
			GameObject popupPrefab = LocalDefine.GetPopupPrefab("Popup_ChoiceMakeRecipe");
			GameObject popupObject = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupPrefab);
		}
	}
}
