/*
 * Lets the player pick two owned equipment items, a target and a material, and enchant the target
 * with the material. The same screen can also send requests to equip an item to a hero or to sell
 * one. Start builds a scrolling list from the user's equipment, and tapping a row calls
 * chooseEquipItem, which fills the target slot first and then the material slot. Each request
 * locks the screen, sets Protocol.OnFinish to unlock it, and sends the reply to a Result handler.
 * On status 200 that handler updates the shared GlobalData user info and calls the next-step
 * callback with 1; on failure it calls it with 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class cCallevoEquipment : SceneManager
{
	public UIDraggablePanel2 mScrollView;

    /// <summary>
    /// Copy of the user's equipment made by initData; its indices are the scroll row indices.
    /// </summary>
    List<cEquipInfo> mList;

    /// <summary>
    /// Row components indexed by list position; slots for rows that are not currently built stay
    /// null.
    /// </summary>
    cEquipItem[] mArEquipItems;

    public UISprite mSprEnchant;
    public UISprite mSprMateria;

    /// <summary>
    /// Selected target and material; null marks an empty slot, and setEnchant uses that to choose
    /// where the next pick goes.
    /// </summary>
    cEquipInfo mEnchantEquipInfo;
    cEquipInfo mMaterialEquipInfo;

    /// <summary>
    /// Equipment number of the pending sale, kept because the sell reply handler removes the item
    /// by this value instead of reading it from the reply.
    /// </summary>
    int         mEquipNo;

	public override void Start()
    {
		base.Start();
        initData();
	}

    void doBack()
    {
        SceneChanger.LoadLevelPrev();
    }

    void doRemoveEnchant()
    {
        // removeEquipInfo only resets the icon, so the field is cleared here to let the next pick
        // refill this slot.
        removeEquipInfo(0);
        mEnchantEquipInfo = null;
    }

    void doRemoveMateria()
    {
        removeEquipInfo(1);
        mMaterialEquipInfo = null;
    }

    void doEnchant()
    {
        // Nothing is sent until both slots hold an item.
        if (mEnchantEquipInfo != null && mMaterialEquipInfo != null)
        {            
            ScreenLock.Instance.LockNetwork();
            Protocol.OnFinish = new cNetworkManager.RequestFinishDelegate(delegate(bool is_success) { ScreenLock.Instance.UnLock(); if (is_success) {} });
            Protocol.EquipEnchant(mEnchantEquipInfo.mEquipNo, mMaterialEquipInfo.mEquipNo, new tNetworkReceiver(this, ResulteEnchant, cNetworkManager.ERetryType.ForceRetry));
        }
    }

    void ResulteEnchant(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        // Any status other than 200 counts as failure; global errors continue with 0 at once,
        // others wait for the player to close the popup first.
        int result = res.Status;

        if (result != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
            }
            else
            {
                Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                                        DataString.GetNetErrMsg(res),
                                        Popup.Type.OK);
                popup.clickOk = delegate()
                {
                    next_step_callback(0);
                };
            }

            return;
        }

        cUIRootPopup.checkAchieveAlert();

		int enchant_status			= (int)res.ResultJson["enchant_success"];
		int equip_no				= (int)res.ResultJson["equip_no"];
		int material_equip_no		= (int)res.ResultJson["equip_no2"];
		int enchant_cnt				= (int)res.ResultJson["equip_enchant_cnt"];
		int equip_bonus_ench_point	= (int)res.ResultJson["equip_bonus_point"];
		int current_gold			= (int)res.ResultJson["gold"];


        // The reply is applied to the cached user data: the target gets the new enchant count and
        // bonus points, the consumed material is removed, and gold is replaced by the server
        // total.
        cUserInfo user = GlobalData.Instance.UserInfo;
		cEquipInfo equip = user.GetEquip(equip_no);
		equip.mEnchant = enchant_cnt;
		equip.mBonusEnchantPoint = equip_bonus_ench_point;

		user.RemoveEquip(material_equip_no);
		user.mGold = current_gold;

		next_step_callback(1);
	}

    void setEnchantEquip(int type, cEquipInfo equip_info)
    {
        // Type 0 is the target slot and any other value is the material slot; the slot shows the
        // item form's icon.
        if (type == 0)
        {
            this.mEnchantEquipInfo = equip_info;
            this.mSprEnchant.spriteName = equip_info.form.mIcon;
        }
        else
        {
            this.mMaterialEquipInfo = equip_info;
            this.mSprMateria.spriteName = equip_info.form.mIcon;
        }
    }

    void removeEquipInfo(int type)
    {
        // Puts back the empty-slot sprite, using the same type numbers as setEnchantEquip.
        if (type == 0)
            this.mSprEnchant.spriteName = "battle_icon_count_bg_l4";
        else
            this.mSprMateria.spriteName = "battle_icon_count_bg_l4";
    }

    public void chooseEquipItem(cEquipItem item)
    {
        setEnchant(item.mEquipInfo);
    }

    void setEnchant(cEquipInfo equip_info)
    {
        // Fills the target first and then the material; once both are filled, further picks are
        // ignored.
        if (mEnchantEquipInfo == null)
        {
            setEnchantEquip(0, equip_info);
        }
        else if (mMaterialEquipInfo == null)
        {
            setEnchantEquip(1, equip_info);
        }
    }

    void equipToHero(cEquipInfo equip_info)
    {
        cUserInfo userInfo = GlobalData.Instance.UserInfo;
        cHeroInfo heroInfo = null;
        // Takes only the first mercenary the dictionary yields; with no mercenaries nothing is
        // sent.
        foreach (KeyValuePair<int, cHeroInfo> pair in userInfo.mMercenaries)
        {
            heroInfo = pair.Value;
            break;
        }

        if (heroInfo == null)
            return;
        ScreenLock.Instance.LockNetwork();
        Protocol.OnFinish = new cNetworkManager.RequestFinishDelegate(delegate(bool is_success) { ScreenLock.Instance.UnLock(); if (is_success) {} });
        // The slot sent is the form type plus one, so a form type of 0 goes out as 1.
        Protocol.EquipToHero(heroInfo.hero_no, equip_info.mEquipNo, equip_info.form.mType + 1, new tNetworkReceiver(this, ResultequipToHero, cNetworkManager.ERetryType.ForceRetry));
    }

    void ResultequipToHero(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int result = res.Status;

        if (result != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
            }
            else
            {
                Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                                        DataString.GetNetErrMsg(res),
                                        Popup.Type.OK);
                popup.clickOk = delegate()
                {
                    next_step_callback(0);
                };
            }

            return;
        }

        int hero_no = (int)res.ResultJson["mercenary_no"];
        int equip_no = (int)res.ResultJson["equip_no"];

        cUserInfo userInfo = GlobalData.Instance.UserInfo;
        cEquipInfo equipInfo = userInfo.GetEquip(equip_no);
        // The item is attached to the hero from the reply before it leaves the free equipment
        // list, so it must be read before RemoveEquip.
        userInfo.addHeroEquip(hero_no, equipInfo);
        userInfo.RemoveEquip(equip_no);

        next_step_callback(1);
    }

    void sellEquipItem(int equip_no)
    {
        this.mEquipNo = equip_no;
        // The sell request takes an array, so the single number is wrapped in one.
        int[] equip_nos = { equip_no };
        ScreenLock.Instance.LockNetwork();
        Protocol.OnFinish = new cNetworkManager.RequestFinishDelegate(delegate(bool is_success) { ScreenLock.Instance.UnLock(); if (is_success) {} });
        Protocol.EquipSell(equip_nos, new tNetworkReceiver(this, ResultSellEquipItem, cNetworkManager.ERetryType.ForceRetry));
    }

    void ResultSellEquipItem(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        // Unlocks before handling the reply, in addition to the unlock in OnFinish.
        ScreenLock.Instance.UnLock();
        int result = res.Status;

        if (result != 200)
        {
            if (res.is_global_error)
            {
                next_step_callback(0);
            }
            else
            {
                Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                                        DataString.GetNetErrMsg(res),
                                        Popup.Type.OK);
                popup.clickOk = delegate()
                {
                    next_step_callback(0);
                };
            }

            return;
        }

        cUIRootPopup.checkAchieveAlert();
        cUserInfo userInfo = GlobalData.Instance.UserInfo;
        userInfo.RemoveEquip(mEquipNo);
        // Gold here comes from the current_gold key, not the gold key that the enchant reply uses.
        userInfo.mGold = (int)res.ResultJson["current_gold"];
        next_step_callback(1);
    }

    void initData()
    {
        mEnchantEquipInfo = null;
        mMaterialEquipInfo = null;
        

        cUserInfo user = GlobalData.Instance.UserInfo;

        // Copied into a list so rows can be addressed by index; the dictionary's enumeration order
        // sets the row order.
        mList = new List<cEquipInfo>();
        foreach (KeyValuePair<int, cEquipInfo> pair in user.mEquips)
        {
            mList.Add(pair.Value);
        }

        // With no equipment, the scroll view is neither initialised nor walked.
        if (mList.Count <= 0)
            return;

        // The array and scroll view are set up only on the first call, sized to that call's count;
        // later calls clear the existing slots and reuse them.
        if (mArEquipItems == null)
        {
            mArEquipItems = new cEquipItem[mList.Count];

            mScrollView.Init(mList.Count,
                delegate(UIListItem item, int index)
                {
                    cEquipItem equipItem = item.Target.GetComponent<cEquipItem>();
                    equipItem.setData(this, mList[index]);
                });
        }
        else
        {
            for (int i = 0; i < mArEquipItems.Length; i++)
            {
                mArEquipItems[i] = null;
            }
        }
        // Walks the chain of built rows from Head through Next and stores each row's component
        // under its list index.
        ListItemBase head = mScrollView.Head;
        while (true)
        {
            UIListItem item = (UIListItem)head;
            mArEquipItems[item.Index] = item.Target.GetComponent<cEquipItem>();
            if (item.Next == null)
            {
                break;
            }
            else
            {
                head = item.Next;
            }
        }

        // Only slots filled by the walk above hold visible items; the others stay null and are skipped.
        for (int i = 0; i < mArEquipItems.Length; i++)
        {
            if (mArEquipItems[i] != null)
                mArEquipItems[i].setData(this, mList[i]);
        }
    }
}
