/*
 * Shows and buys upgrades for one of the player's lands: three tower buffs (attack, defense, HP)
 * and three protection durations paid in stars. SetData stores the land sequence and builds the
 * rows. Each action looks the land up again through cNewLandManager.GetMyLand, and FixedUpdate
 * closes the popup as soon as that lookup returns null. Buying a buff goes through a
 * cUIPopupNewLandUpgradeAsk confirmation and buying protection through a yes/no popup; after a
 * successful query the rows are rebuilt and RefreshCallback, if set, lets the opener refresh too.
 */
using UnityEngine;
using System;

public class cUIPopupNewLandUpgrade : PopupBase
{
	public UpgradeItem[] UpgradeItems;
	public ProtectItem[] ProtectItems;

	/// <summary>
	/// Sequence of the land this popup shows; it is set only by SetData.
	/// </summary>
	private int mLandSeq;
	public ResultHandler RefreshCallback;

	public void SetData (int land_seq)
	{
		mLandSeq = land_seq;

		BuildUI();
	}

	/// <summary>
	/// UpgradeItems must hold at least three entries, in the order attack, defense, HP, and
	/// ProtectItems at least three. When the land is not found, nothing is redrawn.
	/// </summary>
	public void BuildUI ()
	{
		tNewLandInfo info = cNewLandManager.Instance.GetMyLand(mLandSeq);
		if (info == null) return;

		int attack_max = GameData.Instance.mLandTowerInfo.Get(DataLandTowerInfo.EType.Attack).MAX_LEVEL;

		UpgradeItems[0].SetData(DataLandTowerInfo.EType.Attack, info.buff_attack_level, attack_max, info.buff_attack_finish_time);
		int defence_max = GameData.Instance.mLandTowerInfo.Get(DataLandTowerInfo.EType.Defense).MAX_LEVEL;
		UpgradeItems[1].SetData(DataLandTowerInfo.EType.Defense, info.buff_defense_level, defence_max, info.buff_defense_finish_time);
		int hp_max = GameData.Instance.mLandTowerInfo.Get(DataLandTowerInfo.EType.HP).MAX_LEVEL;
		UpgradeItems[2].SetData(DataLandTowerInfo.EType.HP, info.buff_hp_level, hp_max, info.buff_hp_finish_time);

		// i + 1 maps slot 0 to Hours1, slot 1 to Hours3 and slot 2 to Hours6, which are the enum
		// values 1 to 3.
		for (int i = 0; i < 3; ++i)
		{
			ProtectItemData data = new ProtectItemData();
			data.SetData((ProtectItemData.EType)(i + 1));

			ProtectItems[i].SetData(data.Type, data.Cost);
		}
	}

	/// <summary>
	/// Runs every physics step so the popup shuts itself once the land is no longer among the
	/// player's lands.
	/// </summary>
	void FixedUpdate ()
	{
		tNewLandInfo info = cNewLandManager.Instance.GetMyLand(mLandSeq);
		if (info == null)
		{
			ClosePopup();
			return;
		}
	}

	/// <summary>
	/// Checks, in order, that the buff is below its max level and that remain_sec_occupy is not
	/// positive. It then asks for confirmation with the next level's cost.
	/// </summary>
	private void BuyBuff (DataLandTowerInfo.EType type)
	{
		tNewLandInfo info = cNewLandManager.Instance.GetMyLand(mLandSeq);
		if (info == null) return;

		int lv = 0;
		switch (type)
		{
		case DataLandTowerInfo.EType.Attack:
			lv = info.buff_attack_level;
			break;
		case DataLandTowerInfo.EType.Defense:
			lv = info.buff_defense_level;
			break;
		case DataLandTowerInfo.EType.HP:
			lv = info.buff_hp_level;
			break;
		}

		int max = GameData.Instance.mLandTowerInfo.Get(type).MAX_LEVEL;

		if (lv >= max)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_NEWLAND_IMPOSSIBLE_BUFF_UPGRADE"));
			return;
		}

		if (info.remain_sec_occupy > 0)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), string.Format(DataString.Get("UI_TEXT_NEWLAND_CANT_PROTECT"), UIUtil.GetTimeStringKor(info.remain_sec_occupy)));
			return;
		}

		// Since lv < max here, next_lv is always lv + 1; for example, lv 2 with max 5 gives level
		// 3 and the cost from the level-3 row.
		int next_lv = Mathf.Min(lv + 1, max);
		int cost = GameData.Instance.mLandTowerInfo.Get(type, next_lv).land_tower_cost;

		GameObject popup = LocalDefine.GetPopupPrefab("Popup_Plunder_StranghLand");
		GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup);

		cUIPopupNewLandUpgradeAsk ui = obj.GetComponent<cUIPopupNewLandUpgradeAsk>();
		ui.SetData(type, lv, next_lv, cost);
        ui.clickCancel = () => {
			ui.ClosePopup();
		};
		ui.clickOk = () => {
			// If the query does not succeed, the confirmation stays open and nothing is rebuilt.
			cNewLandManager.Instance.QueryUpgradeLand(mLandSeq, (int)type, (result) => {
				if (result == cNewLandManager.EResult.Success)
				{
					ui.ClosePopup();
					BuildUI();
					if (RefreshCallback != null)
						RefreshCallback();
				}
			});
		};
	}

    /// <summary>
    /// Checks run in order: today's hot land, tomorrow's hot land, the protection cooldown,
    /// remain_sec_occupy, then the star balance. The first that fails shows its message and stops,
    /// and a short star balance opens the star charge shop instead.
    /// </summary>
    private void BuyProtect(ProtectItemData.EType type)
    {
		tNewLandInfo info = cNewLandManager.Instance.GetMyLand(mLandSeq);
		if (info == null) return;
        
		if (cNewLandManager.Instance.HotLandListInfo.IsTodayHotLand(info.land_seq))
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_NEWLAND_CANT_PROTECT_HOTLAND"));
			return;
		}

		if (cNewLandManager.Instance.HotLandListInfo.IsTomorrowHotLand(info.land_seq))
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_NEWLAND_CANT_PROTECT_HOTLAND_RESERVE"));
			return;
		}

		if (info.remainProtectionCoolSec > 0)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), string.Format(DataString.Get("UI_TEXT_NEWLAND_CANT_PROTECT"), UIUtil.GetTimeStringKor(info.remainProtectionCoolSec)));
			return;
		}

		if (info.remain_sec_occupy > 0)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), string.Format(DataString.Get("UI_TEXT_NEWLAND_CANT_PROTECT"), UIUtil.GetTimeStringKor(info.remain_sec_occupy)));
			return;
		}

		ProtectItemData data = new ProtectItemData();
        data.SetData(type);

        // Duration comes from NEW_LAND_PROTECT_TIME at the enum value minus one, the same index
        // SetCost uses for the price.
        int duration = 0;
        switch (type)
        {
            case ProtectItemData.EType.Hours1:
                duration = NewLandDefine.NEW_LAND_PROTECT_TIME[0];
                break;
            case ProtectItemData.EType.Hours3:
                duration = NewLandDefine.NEW_LAND_PROTECT_TIME[1];
                break;
            case ProtectItemData.EType.Hours6:
                duration = NewLandDefine.NEW_LAND_PROTECT_TIME[2];
                break;
        }

        if (GlobalData.Instance.UserInfo.mStar < data.Cost)
        {
            LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.STAR, false);
            return;
        }

        // The duration is handed to DataString.Get together with the "<>HOUR<>" token to build the
        // question text.
        string msg = DataString.Get("UI_TEXT_PROTECT_ASK_DESC", new object[] { "<>HOUR<>", duration });
        Popup popup = Popup.Show(DataString.Get("UI_TITLE_NOTICE"), msg, Popup.Type.YESNO);
        popup.clickOk = () =>
        {
			// Only a Success result rebuilds the rows and calls RefreshCallback.
			cNewLandManager.Instance.QueryBuyProtectLand(mLandSeq, (int)type, (result) => {
				if (result == cNewLandManager.EResult.Success)
				{
					BuildUI();
					if (RefreshCallback != null)
						RefreshCallback();
				}
			});
        };
	}

	private void OnBuyAttackButton ()
	{
		BuyBuff(DataLandTowerInfo.EType.Attack);
	}

	private void OnBuyDefenseButton ()
	{
		BuyBuff(DataLandTowerInfo.EType.Defense);
	}

	private void OnBuyHPButton ()
	{
		BuyBuff(DataLandTowerInfo.EType.HP);
	}

	/// <summary>
	/// Buys Hours1, the option at index 0 of the protect tables.
	/// </summary>
	private void OnBuyProtect4HoursButton ()
	{
		BuyProtect(ProtectItemData.EType.Hours1);
	}

	private void OnBuyProtect10HoursButton ()
	{
		BuyProtect(ProtectItemData.EType.Hours3);
	}

	private void OnBuyProtect24HoursButton ()
	{
		BuyProtect(ProtectItemData.EType.Hours6);
	}

	/// <summary>
	/// Holds one protection option and its star cost. SetData must be called before Cost is read,
	/// otherwise Cost stays 0.
	/// </summary>
	public class ProtectItemData
	{
		public enum EType
		{
			Hours1 = 1,
			Hours3 = 2,
			Hours6 = 3,
		}

		private EType mType;
		public EType Type { get { return mType; } }

		private int mCost;
		public int Cost { get { return mCost; } }

        public void SetData(EType type)
        {
            mType = type;
            SetCost();
        }

        private void SetCost()
        {
            switch (mType)
            {
                case EType.Hours1:
                    mCost = NewLandDefine.NEW_LAND_PROTECT_COST[0];
                    break;
                case EType.Hours3:
                    mCost = NewLandDefine.NEW_LAND_PROTECT_COST[1];
                    break;
                case EType.Hours6:
                    mCost = NewLandDefine.NEW_LAND_PROTECT_COST[2];
                    break;
            }
        }
	}

	[Serializable]
	public class UpgradeItem
	{
		public UISprite Level;
		public GameObject CostParent;
		public UILabel Cost;
		public UILabel Explain;

        /// <summary>
        /// level is the current buff level; the sprite shows the next level, capped at max_level.
        /// </summary>
        public void SetData(DataLandTowerInfo.EType type, int level, int max_level, int finish_time)
		{
			SetName(type, level, max_level, finish_time);
			SetCost(type, level, max_level);
			SetExplainText(type, level, max_level);
		}

		private void SetName(DataLandTowerInfo.EType type, int level, int max_level, int finish_time)
		{
			// For example, level 2 with max 5 gives cs_new_plunder_num_3, and level 5 stays at
			// cs_new_plunder_num_5.
			Level.spriteName = LocalDefine.GetConcatString("cs_new_plunder_num_", Mathf.Min(level + 1, max_level));
		}

		private void SetCost(DataLandTowerInfo.EType type, int level, int max_level)
		{
			// Only exact equality hides the cost; a level above max_level takes the else branch
			// and reads the max_level row.
			if (level == max_level)
			{
				CostParent.SetActive(false);
			}
			else
			{
				CostParent.SetActive(true);
				int cost = GameData.Instance.mLandTowerInfo.Get(type, Mathf.Min(level + 1, max_level)).land_tower_cost;
				Cost.text = cost.ToString();
			}
		}

		private void SetExplainText(DataLandTowerInfo.EType type, int level, int max_level)
		{
			int amount = 0;
			if (level == max_level)
			{
				Explain.text = DataString.Get("UI_TEXT_NEWLAND_EXPLAIN_MAX_LEVEL");
			}
			else
			{
				// land_strengthen_amount is scaled by 0.1 and truncated, so 155 shows as 15.
				amount = (int)(GameData.Instance.mLandTowerInfo.Get(type, Mathf.Min(level + 1, max_level)).land_strengthen_amount * 0.1f);

				switch (type)
				{
				case DataLandTowerInfo.EType.Attack:
					Explain.text = string.Format(DataString.Get("UI_TEXT_NEWLAND_EXPLAIN_ATTACK"), amount);
					break;
				case DataLandTowerInfo.EType.Defense:
					Explain.text = string.Format(DataString.Get("UI_TEXT_NEWLAND_EXPLAIN_DEFENSE"), amount);
					break;
				case DataLandTowerInfo.EType.HP:
					Explain.text = string.Format(DataString.Get("UI_TEXT_NEWLAND_EXPLAIN_HP"), amount);
					break;
				}
			}
		}
	}

	[Serializable]
	public class ProtectItem
	{
		public UISprite Time;
		public GameObject CostParent;
		public UILabel Cost;

		public void SetData (ProtectItemData.EType type, int cost)
		{
			SetName(type);
			SetCost(cost);
		}

		private void SetName (ProtectItemData.EType type)
		{
			int time = 0;
			switch (type)
			{
                case ProtectItemData.EType.Hours1:
                    time = NewLandDefine.NEW_LAND_PROTECT_TIME[0];
                    break;
                case ProtectItemData.EType.Hours3:
                    time = NewLandDefine.NEW_LAND_PROTECT_TIME[1];
                    break;
                case ProtectItemData.EType.Hours6:
                    time = NewLandDefine.NEW_LAND_PROTECT_TIME[2];
                    break;
			}

			// The sprite name uses the hour value from NEW_LAND_PROTECT_TIME, not the enum value.
			Time.spriteName = LocalDefine.GetConcatString("cs_new_plunder_num_", time);
		}

		private void SetCost (int cost)
		{
			Cost.text = cost.ToString();
		}
	}
}
