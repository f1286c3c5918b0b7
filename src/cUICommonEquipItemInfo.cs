/*
 * Shows one piece of equipment: name, grade, enchant, description, up to five base stats, up to
 * three additive traits, two extra traits and a special type. setData and SetDataBySlot both store
 * the item and call UpdateUI. They differ only in whether the slot info child is hidden, or shown
 * and filled. A null item only clears the description and returns, so the previous item and all
 * other labels stay on screen.
 */
using UnityEngine;


/*
 * Usage:
 * 하나의 장비에 대한 기본 정보를 보여줌
 * 
 */
public class cUICommonEquipItemInfo : PopupBase
{ 
	public UISprite mIcon;
	public UISprite mGrade;
	public UILabel mName;
	public UILabel mDesc;
	public UILabel mStatus;
	public UILabel mStatus2;
	public UILabel mStatus3;
	public UILabel mStatus4;
	public UILabel mStatus5;
	public UILabel mAdditive1;
	public UILabel mAdditive2;
	public UILabel mAdditive3;
	public UILabel mExtraAdditive1;
	public UILabel mExtraAdditive2;
	public UILabel mEnchant;
	public GameObject mRare;
	public UILabel SpecialType;

    public cUIUpgradeEquipItemSlotInfo SlotInfo;
    
	private cEquipInfo mEquip;


	public override void Awake()
	{
		base.Awake();
	}

	public void setData(cEquipInfo equip_info)
	{
	    if (equip_info == null)
	    {
	        mDesc.text = string.Empty;
	        return;
	    }

        mEquip = equip_info;

        mDesc.text = mEquip.getSimpleDesc();

        UpdateUI();

        // 붙일 위치에 따라 적절하게 처리 중 (Scroll 끊김 방지)
        SlotInfo.gameObject.SetActive(false);
    }

    public void SetDataBySlot(cEquipInfo equip_info)
    {
        if (equip_info == null)
        {
            mDesc.text = string.Empty;
            return;
        }

        mEquip = equip_info;

        mDesc.text = mEquip.getSimpleDesc();

        UpdateUI();

        // 붙일 위치에 따라 적절하게 처리 중 (Scroll 끊김 방지)
        SlotInfo.gameObject.SetActive(true);
        SlotInfo.setData(equip_info);
    }

    /// <summary>
    /// Fills the labels from mEquip. Each stat and trait label is switched on or off by its own
    /// check, so a stat or trait missing on the new item hides its label instead of keeping the old
    /// text.
    /// </summary>
    private void UpdateUI()
	{
		if (mEquip == null)
		{
			mGrade.enabled = false;
			mName.text = string.Empty;		// 이름
			mDesc.text = string.Empty;
			mStatus.text = string.Empty;
			mAdditive1.text = string.Empty;			// 추가 특성정보(3 슬롯으로 변경)
			mAdditive2.text = string.Empty;
			mAdditive3.text = string.Empty;
			mEnchant.text = string.Empty;
			return;
		}

		mIcon.spriteName = mEquip.form.mIcon;

		mGrade.spriteName = mEquip.getIconGrade3();
		mGrade.MakePixelPerfect();

		mName.text = mEquip.getUIName();
		// Description shows the simple description, matching what the caller set.
		mDesc.text = mEquip.getSimpleDesc();
		mEnchant.text = mEquip.getEnchantString();

		string desc;

		// 장비 상세보기 표현
		if (mEquip.STR > 0)
		{
			// Zero or negative stats hide the label. A STR of 12 shows the localized STR label
			// followed by " + 12", and DEF, HP, DEX and INT below follow the same pattern on
			// mStatus2 to mStatus5.
			mStatus.gameObject.SetActive(true);
			desc = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_STR"), " + ", mEquip.STR);
			mStatus.text = desc;
		}
		else
		{
			mStatus.gameObject.SetActive(false);
		}

		if (mEquip.DEF > 0)
		{
			mStatus2.gameObject.SetActive(true);
			desc = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_DEF"), " + ", mEquip.DEF);
			mStatus2.text = desc;
		}
		else
		{
			mStatus2.gameObject.SetActive(false);
		}

		if (mEquip.HP > 0)
		{
			mStatus3.gameObject.SetActive(true);
			desc = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_HP"), " + ", mEquip.HP);
			mStatus3.text = desc;
		}
		else
		{
			mStatus3.gameObject.SetActive(false);
		}

		if (mEquip.DEX > 0)
		{
			mStatus4.gameObject.SetActive(true);
			desc = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_DEX"), " + ", mEquip.DEX);
			mStatus4.text = desc;
		}
		else
		{
			mStatus4.gameObject.SetActive(false);
		}

		if (mEquip.INT > 0)
		{
			mStatus5.gameObject.SetActive(true);
			desc = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_INT"), " + ", mEquip.INT);
			mStatus5.text = desc;
		}
		else
		{
			mStatus5.gameObject.SetActive(false);
		}

        ////////////////////////////////////////////
		// 장비 추가 특성

        // 0~3개 까지 설정
		if (mEquip.hasAdditiveByIndex(0))
		{
			// Slots 0 to 2 map to mAdditive1 to mAdditive3 and are checked independently, so slot
			// 1 can show while slot 0 is hidden.
			mAdditive1.gameObject.SetActive(true);

			mAdditive1.text = mEquip.GetAdditiveText(0);
		}
		else
		{
			mAdditive1.gameObject.SetActive(false);
		}

		if (mEquip.hasAdditiveByIndex(1))
		{
			mAdditive2.gameObject.SetActive(true);

			mAdditive2.text = mEquip.GetAdditiveText(1);
		}
		else
		{
			mAdditive2.gameObject.SetActive(false);
		}

		if (mEquip.hasAdditiveByIndex(2))
		{
			mAdditive3.gameObject.SetActive(true);

			mAdditive3.text = mEquip.GetAdditiveText(2);
		}
		else
		{
			mAdditive3.gameObject.SetActive(false);
		}


        ////////////////////////////////////////////
        // 추가 특성
        if (mEquip.ExtraAddtiveInfoNo[0] > 0)
        {
            // ExtraAddtiveInfoNo must hold at least two entries, and a positive entry means that
            // extra trait exists. The two extra labels are optional, so a prefab without them
            // skips this block.
            if (mExtraAdditive1 != null)
            {
                mExtraAdditive1.gameObject.SetActive(true);
                mExtraAdditive1.text = mEquip.GetExtraAdditiveText(0);
            }
        }
        else
        {
            if (mExtraAdditive1 != null)
            {
                mExtraAdditive1.gameObject.SetActive(false);
            }
        }

        if (mEquip.ExtraAddtiveInfoNo[1] > 0)
        {
            if (mExtraAdditive2 != null)
            {
                mExtraAdditive2.gameObject.SetActive(true);
                mExtraAdditive2.text = mEquip.GetExtraAdditiveText(1);
            }
        }
        else
        {
            if (mExtraAdditive2 != null)
            {
                mExtraAdditive2.gameObject.SetActive(false);
            }
        }




		// The rare marker is turned on for every item, regardless of grade.
		mRare.SetActive(true);

		if (SpecialType != null)
		{
			// SpecialType is optional in the prefab and is only filled when assigned.
			SpecialType.text = mEquip.GetSpecialTypeString();
		}
	}

}
