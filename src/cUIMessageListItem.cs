/*
 * Shows one message row in a scroll list: the sender's face, nickname, text and time left until
 * expiry, plus a reward preview for an item, equipment or hero when the message type is above 10.
 * setData stores the listener, tab and message and then refreshes the widgets; with a null message
 * it stops before refreshing. Clicks are passed to the listener, a tooltip opens through OnToolTip
 * when the reward data can be found, and dragging hides it.
 */
using UnityEngine;

public class cUIMessageListItem : cUIScrollListBase
{
    #region property
    public UITexture mSprIcon;
    public UILabel mLblNickname;
    public UILabel mLblDesc;
	//個別
	public UILabel mRewardCount;
    public UISprite mRewardIcon;
    public UITexture mHeroIcon;
    public UILabel mRewardName;
	//共通
	public UILabel mKeepDayHour;
	public GameObject ToolTipParent;
    public UILabel NeedCount;

    /// <summary>
    /// Receives this row through popupBaseClick in doClick; while it is null, clicks do nothing.
    /// </summary>
    private cPopupBaseListener mMain = null;
    private bool mbMessage = false;
    public cMessageItem mMessageItem;

    public int mTab;
    /// <summary>
    /// Index 0 is used for item icons and index 1 for equipment icons.
    /// </summary>
    public UIAtlas[] mAtlas;
    #endregion

    #region function
    public void setData(cPopupBaseListener main, cMessageItem item, int tab)
    {
        mTab = tab;
        mMain = main;
        // A null item returns after the tab and listener are stored, leaving mMessageItem and the
        // widgets as they were.
        if (item == null)
            return;

        mMessageItem = item;

        UpdateUI();
    }

    /// <summary>
    /// update
    /// </summary>
    private void UpdateUI()
    {
        mSprIcon.gameObject.SetActive(true);
        // The sender face uses the leader mercenary with its costume; a zero number or a failed
        // lookup falls back to the char_gm texture.
        if (mMessageItem.leader_mercenary_info_no != 0)
        {
            DataFormHero mercenaryData = GameData.Instance.mHeros.GetHero(mMessageItem.leader_mercenary_info_no);
            if (mercenaryData != null)
            {
                mSprIcon.mainTexture = Util.getFaceTex(mercenaryData, mMessageItem.leader_costume_info_no);
            }
            else
            {
                mSprIcon.mainTexture = Util.getFaceTex("char_gm");
            }
        }
        else
        {
            mSprIcon.mainTexture = Util.getFaceTex("char_gm");
        }
        
        mLblNickname.text = mMessageItem.nickname;
        mLblDesc.text = mMessageItem.msg;


        // Types up to 10 are plain messages and skip reward setup, so this method leaves the
        // reward widgets untouched for them.
        mbMessage = mMessageItem.message_type <= 10;
        if (mbMessage == false)
        {
			SetRewardMessage();
        }
        // Remaining time is expire_date minus the current Unix time; an expiry 7200 seconds ahead
        // passes 7200 to Util.GetRemainTime.
        mKeepDayHour.text = Util.GetRemainTime((mMessageItem.expire_date - cTime.Now_Unix));
    }



    private void SetRewardMessage()
    {
        // Each case toggles the sprite and the hero texture before looking up data, so a failed
        // lookup returns with the icons switched but not filled.
        switch (mMessageItem.target_type)
        {
            case 1://item
                mRewardIcon.gameObject.SetActive(true);
                mHeroIcon.gameObject.SetActive(false);
               DataFormItem itemData =  GameData.Instance.mItems.Get(mMessageItem.target_info_no);
               if (itemData == null)
                   return;
               mRewardIcon.atlas =  mAtlas[0];
                mRewardIcon.spriteName = itemData.icon;

                if(UIUtil.isShowName(itemData.itemType))
                {
                   if( mRewardName != null &&  itemData!= null )
                        mRewardName.text = itemData.name;

                    // The count is the item's unit amount times the message count (item_amount 100
                    // with target_cnt 3 gives 300) and is formatted by
                    // Util.getValueWithCommaToString; the name is set only when isShowName allows
                    // it and is cleared otherwise.
                    mRewardCount.text = "x" + Util.getValueWithCommaToString(itemData.item_amount * mMessageItem.target_cnt);

                }
                else
                {
                    if(mRewardName != null  )
                        mRewardName.text = string.Empty;

                    mRewardCount.text = "x" + Util.getValueWithCommaToString(itemData.item_amount * mMessageItem.target_cnt);
                }
				// For items of group type 1, the label compares the player's owned count with the
				// exchange material count, and without exchange info it is hidden and the method
				// returns. An unowned item counts as 0, and the colour tag depends on whether the
				// owned count reaches the needed count; 3 owned of 10 needed uses the second tag
				// and reads 3/10.
				if(itemData.item_group_type == 1)
				{
                    NeedCount.gameObject.SetActive(true);

                    cItemInfo itemInfo =  GlobalData.Instance.UserInfo.GetItemByItemInfoNo(itemData.itemInfoNo);
                    cExchangeItemInfoList.cExchangeItemInfo exchangeInfo = GlobalData.Instance.mHeroPieceExchangeInfo.GetExchangeInfoItem(itemData.itemInfoNo);

                    if (exchangeInfo == null)
                    {
                        NeedCount.gameObject.SetActive(false);
                        return;
                    }
                    int nNeedCount = exchangeInfo.material_item_cnt;
                    int nCount = itemInfo == null ? 0: itemInfo.mCount;                    
                    string col = nCount >= nNeedCount ? "<07fa46>" : "<afafaf>";
					NeedCount.text = col + nCount.ToString() + "<fff98d>/" + nNeedCount.ToString();
				}
                else
                    NeedCount.gameObject.SetActive(false);
			
                break;
            case 2://equip
                mRewardIcon.gameObject.SetActive(true);
                mHeroIcon.gameObject.SetActive(false);
                NeedCount.gameObject.SetActive(false);

                DataFormEquip eqiupData = GameData.Instance.mEquip.Get(mMessageItem.target_info_no);
                if (eqiupData == null)
                    return;

                mRewardIcon.atlas = mAtlas[1];
                mRewardIcon.spriteName = eqiupData.mIcon;
                // Counts above 1 show as x followed by the count; a count of 1 or less clears the
                // label.
                if (mMessageItem.target_cnt > 1)
                {
                    mRewardCount.text = "x" + mMessageItem.target_cnt.ToString();
                }
                else
                {
                    mRewardCount.text = "";
                }

                if (mRewardName != null )
                    mRewardName.text = eqiupData.mName;

                break;
            case 3://hero
                mRewardIcon.gameObject.SetActive(false);
                mHeroIcon.gameObject.SetActive(true);
                NeedCount.gameObject.SetActive(false);

                DataFormHero heroData = GameData.Instance.mHeros.GetHero(mMessageItem.target_info_no);
                if (heroData == null)
                    return;
                // Hero reward faces always use costume 0.
                mHeroIcon.mainTexture = Util.getFaceTex(heroData,0);

                if (mMessageItem.target_cnt > 1)
                {
                    mRewardCount.text = "x" + mMessageItem.target_cnt.ToString();
                }
                else
                {
                    mRewardCount.text = "";
                }

                if (mRewardName != null )
                    mRewardName.text = heroData.name;

                break;
            default:
                break;
        }
    }


    void doClick()
    {
        if (mMain != null)
            mMain.popupBaseClick(this);
    }
#endregion


#region event
	void PressToolTipRewardName()
	{
        // Opens the tooltip only under the same data lookups as SetRewardMessage, and an item also
        // needs isShowName, matching the items that show a name.
        switch (mMessageItem.target_type)
        {
            case 1://item
                  DataFormItem itemData =  GameData.Instance.mItems.Get(mMessageItem.target_info_no); 
               if (itemData == null || UIUtil.isShowName(itemData.itemType) == false)
                    return;
                   
                    ToolTipParent.SetActive(true);
                break;
            case 2://equip
               
                DataFormEquip eqiupData = GameData.Instance.mEquip.Get(mMessageItem.target_info_no);
                if (eqiupData == null)
                    return;
                ToolTipParent.SetActive(true);
                break;
            case 3://hero
              
                DataFormHero heroData = GameData.Instance.mHeros.GetHero(mMessageItem.target_info_no);
                if (heroData == null)
                    return;
                ToolTipParent.SetActive(true);
                break;
            default:
                break;
        }
	}


    /// <summary>
    /// OnToolTip and OnDrag are NGUI event handlers on this row, so dragging the list hides any
    /// open tooltip.
    /// </summary>
    void OnToolTip()
	{
        PressToolTipRewardName();
	}

    void ReleaseToolTipRewardName()
    {
        if( ToolTipParent != null )
		    ToolTipParent.SetActive(false);
    }

    void OnDrag(Vector2 delta)
	{
		ReleaseToolTipRewardName();
	}

#endregion

}
