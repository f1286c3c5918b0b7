/*
 * Previews what an equipment recipe produces. setData resolves the recipe's reward list and builds
 * a template cEquipInfo for the single rewarded equipment. It fills name, stat rows, grade, icon
 * and special type from that template. Accessories above grade 4 also get an extra-option button
 * whose tooltip lists five possible extra additives; pressing and releasing the button shows and
 * hides that tooltip. Form returns the recipe last passed in, even when the view could not be
 * filled.
 */
using UnityEngine;
using System.Collections.Generic;


public class cUIEquipRecipeBase : MonoBehaviour
{
	public	UILabel			mLblName;
	public	UIGrid			mGridStatus;
	public	UILabel[]		mLblStatus;
    public	UISprite		mSprGrade;
	public	UISprite		mSprIcon;
    public  UILabel         SpecialType;

    public GameObject ExtraOptionButton;
    public GameObject ExtraAdditiveToolTipParent;
    public UILabel ExtraAdditiveToolTip;
    public UILabel ExtraAdditiveSelectDesc;

    private DataFormEquipRecipe mFormEquipRecipe;
    public DataFormEquipRecipe Form
    {
        get
        {
            return mFormEquipRecipe;
        }
    }

    public void setData(DataFormEquipRecipe form)
    {
        mFormEquipRecipe = form;

        // A null recipe clears the name and every status text and hides both sprites.
        if (form == null)
        {
            mLblName.text = string.Empty;
			
			for( int i =0 ; i < mLblStatus.Length ; ++i)
				mLblStatus[i].text = string.Empty;

            mSprGrade.gameObject.SetActive(false);
            mSprIcon.gameObject.SetActive(false);
        }
        else
        {
            mSprGrade.gameObject.SetActive(true);
            mSprIcon.gameObject.SetActive(true);

            List<DataFormRewardItemInfo> ItemInfoList = GameData.Instance.mRewardItemInfo.GetWithRewardInfoNo(form.reward_info_no);

            // Only a reward of exactly one equipment entry is previewed; otherwise the method
            // returns with the sprites already activated and the labels unchanged.
            if( ItemInfoList.Count != 1 )
                return;

            if(ItemInfoList[0].item_type_no != Types.REWARD_TYPE_EQUIP )
                return;
			
			DataFormEquip equiplist = GameData.Instance.mEquip.Get(ItemInfoList[0].item_info_no);		//!< 아이템 정보 추출 - 장비

			// Built from table data with every per-item value at zero or its initial set, so the
			// cEquipInfo helpers below describe the base equipment rather than any owned copy.
			cEquipInfo equiplist_info = new cEquipInfo
            (
                -1,                                 //!< 고유 번호
                equiplist,						    //!< 테이블 데이타
                0,									//!< 현재 등급
                0,									//!< 초월 등급
                0,       	    					//!< 인챈트 수치
                0,									//!< 잠금 여부
                null,								//!< 보석 박은 아이템 공간
                0,
                0,									//!< 판매 금액 
                cEquipInfo.INIT_EMPEROR_SOCKET_ITEMS,//!< 황제의 보석 박은 아이템 정보
                cEquipInfo.INIT_EXTRA_ADDITIVE,
                true
            );
			
			    mLblName.text	=	equiplist.mName;

                // All rows start hidden. Base stats 0-4 come straight from the table and show only
                // above zero, additives 5-7 come from the template, and extra additives 8-9 need
                // an id above zero, so mLblStatus needs at least ten labels.
                for (int i = 0; i < mLblStatus.Length; ++i)
                    mLblStatus[i].gameObject.SetActive(false);

			    if( equiplist.mStr	>	0 )
			    {
                    mLblStatus[0].gameObject.SetActive(true);
                    mLblStatus[0].text = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_STR"), " + ", equiplist.mStr);
			    }
			
			    if( equiplist.mDef	>	0 )
			    {
                    mLblStatus[1].gameObject.SetActive(true);
                    mLblStatus[1].text = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_DEF"), " + ", equiplist.mDef);
			    }
			
			    if( equiplist.mHP	>	0 )
			    {
                    mLblStatus[2].gameObject.SetActive(true);
                    mLblStatus[2].text = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_HP"), " + ", equiplist.mHP);
			    }
			
			    if( equiplist.mDex	>	0 )
			    {
                    mLblStatus[3].gameObject.SetActive(true);
                    mLblStatus[3].text = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_DEX"), " + ", equiplist.mDex);
			    }
			
			    if( equiplist.mInt	>	0 )
			    {
                    mLblStatus[4].gameObject.SetActive(true);
                    mLblStatus[4].text = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_INT"), " + ", equiplist.mInt);
			    }			

			    if( equiplist_info.hasAdditiveByIndex(0) )
			    {
                    mLblStatus[5].gameObject.SetActive(true);
                    mLblStatus[5].text = equiplist_info.GetAdditiveText(0);
			    }
			
			    if( equiplist_info.hasAdditiveByIndex(1) )
			    {
                    mLblStatus[6].gameObject.SetActive(true);
                    mLblStatus[6].text = equiplist_info.GetAdditiveText(1);
			    }
			
			    if( equiplist_info.hasAdditiveByIndex(2) )
			    {
                    mLblStatus[7].gameObject.SetActive(true);
                    mLblStatus[7].text = equiplist_info.GetAdditiveText(2);
			    }

                if (equiplist_info.ExtraAddtiveInfoNo[0] > 0)
                {
                    mLblStatus[8].gameObject.SetActive(true);
                    mLblStatus[8].text = equiplist_info.GetExtraAdditiveText(0);
                }
                else
                {
                    mLblStatus[8].gameObject.SetActive(false);
                }

                if (equiplist_info.ExtraAddtiveInfoNo[1] > 0)
                {
                    mLblStatus[9].gameObject.SetActive(true);
                    mLblStatus[9].text = equiplist_info.GetExtraAdditiveText(1);
                }
                else
                {
                    mLblStatus[9].gameObject.SetActive(false);
                }

            // An accessory above grade 4 enables the extra-option button and starts with its
            // tooltip hidden; for example, grade 6 fills the select text's count with 6 - 4 = 2.
            if( equiplist_info.IsAccessory() && equiplist_info.form.mGrade > 4 )
            {
                if(ExtraOptionButton != null)
                    ExtraOptionButton.SetActive(true);

                if(ExtraAdditiveToolTipParent != null)
                    ExtraAdditiveToolTipParent.SetActive(false);

                SetExtraAdditiveOption(equiplist_info);
            }
            else
            {
                if(ExtraOptionButton != null)
                    ExtraOptionButton.SetActive(false);
            }
			    // Reposition after the rows are toggled so hidden stats leave no gaps.
			    mGridStatus.Reposition();
			
			    mSprGrade.spriteName	=	cEquipInfo.GetIconGrade(equiplist.mGrade);
			    mSprGrade.MakePixelPerfect();
			
			    mSprIcon.spriteName		=	equiplist.mIcon;
			    mSprIcon.MakePixelPerfect();
			

                SpecialType.text = equiplist_info.GetSpecialTypeString();
        }
    }

    /// <summary>
    /// Joins the five possible extra additive texts for indexes 0 to 4, with a newline between each
    /// and none after the last. It then puts the grade minus four into the &lt;&gt;CNT&lt;&gt;
    /// placeholder of the select description.
    /// </summary>
    private void SetExtraAdditiveOption(cEquipInfo equip_info)
    {
        string context = string.Empty;
        for (int i = 0; i < 5; ++i)
        {
            context = LocalDefine.GetConcatString(context, equip_info.GetPossibleExtraAdditiveText(i));
            if (i < 4)
            {
                context = LocalDefine.GetConcatString(context, "\n");
            }
        }

        if (ExtraAdditiveToolTip != null)
            ExtraAdditiveToolTip.text = context;
        
        if (ExtraAdditiveSelectDesc != null)
            ExtraAdditiveSelectDesc.text = DataString.Get("UI_TEXT_EQUIP_EXTRA_ADDITIVE_SELECT_DESC", "<>CNT<>", equip_info.form.mGrade - 4);
    }

    /// <summary>
    /// Shows the tooltip while the button is pressed; OnReleaseExtraAdditive hides it again.
    /// </summary>
    void OnPressExtraAdditive()
    {
        ExtraAdditiveToolTipParent.SetActive(true);
    }
    void OnReleaseExtraAdditive()
    {
        ExtraAdditiveToolTipParent.SetActive(false);
    }
}
