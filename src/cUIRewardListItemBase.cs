/*
 * Shared base for reward list rows. SetData stores the listener, attendance count, status and
 * reward. It then either switches to the multi-reward icon or fills exactly one of the item, hero
 * or equip panels from game data. The class also owns the claim button's look, the tooltip that
 * shows a single reward's name, and the detail popup for multi rewards; subclasses add the status
 * indicators and the claim click.
 */
using UnityEngine;

/// <summary> 출석 보상 UI. </summary>
public class cUIRewardListItemBase : cUIScrollListBase
{
    public GameObject			Complete;
    public GameObject			Success;
	public UILabel				RewardText;

	[Header("Reward Item"), Space(4)]
	public GameObject			RewardItemParent;
	public UISprite				RewardItemIcon;
	public UILabel				RewardItemName;
	public UILabel				RewardItemCount;

	[Header("Reward Hero"), Space(4)]
	public GameObject			RewardHeroParent;
	public UITexture			RewardHeroIcon;
	public UISprite				RewardHeroGrade;
	public UILabel				RewardHeroName;

	[Header("Reward Equip"), Space(4)]
	public GameObject			RewardEquipParent;
	public UISprite				RewardEquipIcon;
	public UISprite				RewardEquipGrade;
	public UILabel				RewardEquipName;

    [Header("ETC"), Space(4)]
    public UIImageButton        RewardButton;
    public UILabel              LblRewardButton;
    public GameObject           ToolTipParent;
    public UILabel              ToolTipRewardName;
    public GameObject           MultiRewardIcon;

    /// <summary>
    /// The current reward, read by the subclasses' status and click logic and by OnMultiRewardInfo.
    /// </summary>
    protected tEventRewardDatailInfo.tReward mReward;

    /// <summary>
    /// Stays Single until SetData runs; Multi turns off the tooltip.
    /// </summary>
    private ERewardNumberType mNumberType;

    protected cPopupBaseListener mMain;
    protected int mAttendanceCnt;
    protected cRewardInfo.EStatus mStatus;
    protected cRewardInfo.EType rewardType;

    Color mActiveRewardButtonColor = new Color(1f, 1f, 1f, 1f);
    Color mInactiveRewardButtonColor = new Color(0.32f, 0.32f, 0.32f, 1f);
    //=============================================================================
    // public

    static protected Color clrON = new Color( 159f/255f, 159f/255f, 159f/255f );
    static protected Color clrOFF = new Color( 71f/255f, 49f/255f, 16f/255f );

    protected void SetMultiRewardIcon()
    {
        mNumberType = ERewardNumberType.Multi;

        if (MultiRewardIcon != null)
        {
            MultiRewardIcon.SetActive(true);
        }

        // All three single-reward panels are hidden and the tooltip name is not set, which is why
        // the tooltip handlers return early in Multi mode.
        RewardItemParent.SetActive(false);
        RewardHeroParent.SetActive(false);
        RewardEquipParent.SetActive(false);
    }

    protected void SetRewardIcon(int target_type, int target_info_no, int target_cnt, string icon_sprite_name) 
    {
        mNumberType = ERewardNumberType.Single;

        if (MultiRewardIcon != null)
        {
            MultiRewardIcon.SetActive(false);
        }
	    // Any target_type other than item or equip falls through to the hero branch.
	    if (target_type == Types.REWARD_TYPE_ITEM) // item
	    {
		    RewardItemParent.SetActive(true);
		    RewardHeroParent.SetActive(false);
		    RewardEquipParent.SetActive(false);

		    // The form lookups are used without a null check, so target_info_no must exist in the
		    // matching table.
		    DataFormItem form = GameData.Instance.mItems.Get(target_info_no);
            RewardItemIcon.spriteName = form.icon;
            RewardItemCount.text = LocalDefine.GetConcatString("x", target_cnt);
            RewardItemName.text = form.name;

            if (ToolTipRewardName != null)
            {
                ToolTipRewardName.text = form.name;
            }
	    }
	    else if (target_type == Types.REWARD_TYPE_EQUIP) // equip
	    {
		    RewardItemParent.SetActive(false);
		    RewardHeroParent.SetActive(false);
		    RewardEquipParent.SetActive(true);

		    DataFormEquip form = GameData.Instance.mEquip.Get(target_info_no);
            RewardEquipIcon.spriteName = form.mIcon;
            // Grade 3 gives the sprite "Character_Star03", and MakePixelPerfect then resizes the
            // widget to that sprite.
            RewardEquipGrade.spriteName = "Character_Star0" + form.mGrade;
            RewardEquipGrade.MakePixelPerfect();
            RewardEquipName.text = form.mName;

            if (ToolTipRewardName != null)
            {
                ToolTipRewardName.text = form.mName;
            }
	    }
	    else // hero
	    {
            RewardItemParent.SetActive(false);
		    RewardHeroParent.SetActive(true);
		    RewardEquipParent.SetActive(false);

            DataFormHero form = GameData.Instance.mHeros.GetHero(target_info_no);
            RewardHeroIcon.mainTexture = Util.getFaceTex(form.face);
            RewardHeroGrade.spriteName = cHeroInfo.GetIconGrade(form.grade);
            RewardHeroGrade.MakePixelPerfect();
            RewardHeroName.text = form.mRealName;

            if (ToolTipRewardName != null)
            {
                ToolTipRewardName.text = form.mRealName;
            }
	    }
    }

    /// <summary>
    /// tf true sets "btn_big_01" with the dark clrOFF label; false sets "btn_big_none" with the
    /// grey clrON label.
    /// </summary>
    protected void SetRewardButton(bool tf) 
    {
        RewardButton.SetImages(tf ? "btn_big_01" : "btn_big_none");

        // The label is looked up among the button's children only if none was assigned, and the
        // result is kept for later calls.
        if ( LblRewardButton == null )     LblRewardButton = RewardButton.GetComponentInChildren<UILabel>();
        if ( LblRewardButton != null )     LblRewardButton.color = (tf == true ? clrOFF : clrON);
    }
    
	public virtual void SetData (cPopupBaseListener main, int attendance_cnt, cRewardInfo.EStatus status, tEventRewardDatailInfo.tReward reward)
	{
        mMain = main;
        mAttendanceCnt = attendance_cnt;
        mStatus = status;
        mReward = reward;

        // A multi reward shows one generic icon; OnMultiRewardInfo lists its contents instead.
        if (reward.IsMultiReward)
        {
            SetMultiRewardIcon();
        }
        else
        {
            SetRewardIcon(reward.target_type,
                          reward.target_info_no, 
                          reward.target_cnt,
                          reward.icon_sprite_name
                          );
        }
	}

    public virtual void SetData(cPopupBaseListener main, int attendance_cnt, cRewardInfo.EStatus status, tEventRewardDatailInfo.tReward reward, cRewardInfo.EType rewardType)
    {
        // The four-argument SetData is virtual, so any subclass override of it runs here before
        // rewardType is stored.
        SetData(main, attendance_cnt, status, reward);

        this.rewardType = rewardType;
    }

    private void OnToolTip ()
    {
        if (this.mNumberType == ERewardNumberType.Multi)
        {
            return;
        }

        if (ToolTipParent != null)
        {
            ToolTipParent.SetActive(true);
        }
    }

    private void OffToolTip ()
    {
        if (this.mNumberType == ERewardNumberType.Multi)
        {
            return;
        }

        if (ToolTipParent != null)
        {
            ToolTipParent.SetActive(false);
        }
    }

    private void OnMultiRewardInfo()
    {
        // Guards against clicks that arrive before SetData.
        if (mReward == null)
        {
            return;
        }

        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_RewardSystemDetail");
        // The detail popup is placed under UICamera.popupEventHandler and titled with the current
        // RewardText, so SetRewardText should have run first.
        GameObject popupObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
        cUIRewardSystemDetail popup = popupObj.GetComponent<cUIRewardSystemDetail>();
        popup.SetData(RewardText.text, mReward);
    }

    protected void SetRewardText(string text)
    {
        this.RewardText.text = text;
    }

    private enum ERewardNumberType
    {
        Single,
        Multi
    }
}
