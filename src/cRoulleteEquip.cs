/*
 * Shows one piece of equipment as a result popup. It fills the name with an enchant suffix, the
 * icon and grade sprites, up to ten stat and option lines, two socket markers and an optional
 * dimmed backdrop. The public entry points differ only in the description text set first, whether
 * a grade effect is added and whether the popup closes itself. All of them funnel into the
 * four-argument setData. doClose rebuilds the roulette window when one was given and then closes
 * the popup; AutoDestroy calls it after 2.5 s.
 */
using UnityEngine;
using System.Collections;

public class cRoulleteEquip : PopupBase
{
    public Camera mEffectCamera;
    public GameObject mEffectPos;
    public UILabel mName;
    public UIGrid mStateGrid;
    public UILabel[] mStates;
    public UISprite mEquipImg;
    public UISprite mGrade;
    public UILabel mLblSlot;
    public GameObject[] mSlots;
    public UILabel SpecialType;

    public UILabel mDesc;

    public UISprite mAlphaBG;

    cRoullete mRoullete;

    public override void Awake()
    {
        base.Awake();
    }

    public void setDataFromProductEquip(cEquipInfo Equip_info, bool _bshowAlphaBG = false, float _alpha = 255f)
    {
        // Each description key is written before setData, which never touches mDesc.
        mDesc.text = DataString.Get("UI_LABEL_UPGRADE_EQUIP_SUCCESS_PHRASE1");
        setData(Equip_info, null, _bshowAlphaBG, _alpha);
    }

    public void setDataFromProductEquipMaking(cEquipInfo Equip_info, bool _bshowAlphaBG = false, float _alpha = 255f)
    {
        mDesc.text = DataString.Get("UI_LABEL_EQUIP_MAKING_SUCCESS");
        setData(Equip_info, null, _bshowAlphaBG, _alpha);
    }

    public void setDataFromMergeEquip(cEquipInfo Equip_info, bool _bshowAlphaBG = false, float _alpha = 255f)
    {
        mDesc.text = DataString.Get("UI_LABEL_MERGE_EQUIP_SUCCESS_DESC");
        setData(Equip_info, null, _bshowAlphaBG, _alpha);
    }

    /// <summary>
    /// The only entry point here that starts the 2.5 s automatic close.
    /// </summary>
    public void setData(cEquipInfo Equip_info, bool _bshowAlphaBG = false, float _alpha = 255f)
    {
        setData(Equip_info, null, _bshowAlphaBG, _alpha);

        StartCoroutine("AutoDestroy");
    }

    public void setData_Roullete(cEquipInfo Equip_info, cRoullete _Roullete, bool _bshowAlphaBG = false, float _alpha = 255f)
    {
        // roullete object 확률 외의 무기 뽑은 경우 pass
        setData(Equip_info, _Roullete, _bshowAlphaBG, _alpha);
        // Without a roulette window no effect is added. With one, grades 1–2 give silver, 3–4 gold
        // and higher grades special.
        if (_Roullete == null) return;
        GameObject effect;
        if (Equip_info.form.mGrade <= 2)
        {
            effect = makeEffect("gacha_hero_silver_result");
        }
        else if (Equip_info.form.mGrade <= 4)
        {
            effect = makeEffect("gacha_hero_gold_result");
        }
        else
        {
            effect = makeEffect("gacha_hero_special_result");
        }
        SetEffect(effect);
    }

    public void setData(cEquipInfo Equip_info, cRoullete _Roullete, bool _bshowAlphaBG, float _alpha)
    {
        mRoullete = _Roullete;

        // Name followed by the enchant string.
        mName.text = Equip_info.form.mName + " <01f97c>" + Equip_info.getEnchantString();

        if (SpecialType != null)
        {
            SpecialType.text = Equip_info.GetSpecialTypeString();
        }

        UpdateStateDesc(Equip_info);

        mEquipImg.spriteName = Equip_info.form.mIcon;
        mGrade.spriteName = Equip_info.getIconGrade();
        mGrade.MakePixelPerfect();

        // With zero sockets the slot label reads "none"; otherwise it keeps whatever text it
        // already had.
        if (Equip_info.mSocketItemCnt == 0)
        {
            mLblSlot.text = DataString.Get("UI_LABEL_EQUIP_SLOT_NONE");
        }
        
        // Exactly two socket markers are set: one socket shows only the first, two or more show
        // both. mSlots needs at least two entries.
        for (int i = 0; i < 2; i++)
        {   
            mSlots[i].SetActive(Equip_info.mSocketItemCnt != 0 && i < Equip_info.mSocketItemCnt);
        }

        mAlphaBG.gameObject.SetActive(_bshowAlphaBG);
        mAlphaBG.alpha = _alpha / 255f;
    }

    GameObject makeEffect(string effect_name)
    {
        GameObject effect = cEffectManager.GetEffect(effect_name);
        GameObject result = GameObject.Instantiate(effect) as GameObject;
        result.SetActive(true);
        return result;
    }

    private void SetEffect(GameObject effect)
    {
        // If either the camera or the anchor is missing, the effect stays where it was created, on
        // its own layer.
        if (mEffectCamera == null || mEffectPos == null) return;
        NGUITools.SetLayer(effect, mEffectCamera.gameObject.layer);

        effect.transform.parent = mEffectPos.transform;
    }

    void UpdateStateDesc(cEquipInfo equip_info)
    {
        // Every line is hidden first so rows from an earlier equipment item don't linger. Slots
        // 0–4 are STR, DEF, HP, DEX and INT and show only when above zero; 5–7 are the additive
        // options and 8–9 the extra options, so mStates needs ten labels.
        for (int i = 0; i < mStates.Length; i++)
            mStates[i].gameObject.SetActive(false);

        if (equip_info.STR > 0)
        {
            mStates[0].gameObject.SetActive(true);
            mStates[0].text = DataString.Get("UI_LABEL_STR") + " + " + equip_info.STR.ToString();
        }

        if (equip_info.DEF > 0)
        {
            mStates[1].gameObject.SetActive(true);
            mStates[1].text = DataString.Get("UI_LABEL_DEF") + " + " + equip_info.DEF.ToString();
        }

        if (equip_info.HP > 0)
        {
            mStates[2].gameObject.SetActive(true);
            mStates[2].text = DataString.Get("UI_LABEL_HP") + " + " + equip_info.HP.ToString();
        }

        if (equip_info.DEX > 0)
        {
            mStates[3].gameObject.SetActive(true);
            mStates[3].text = DataString.Get("UI_LABEL_DEX") + " + " + equip_info.DEX.ToString();
        }

        if (equip_info.INT > 0)
        {
            mStates[4].gameObject.SetActive(true);
            mStates[4].text = DataString.Get("UI_LABEL_INT") + " + " + equip_info.INT.ToString();
        }

        if (equip_info.hasAdditiveByIndex(0))
        {
            mStates[5].gameObject.SetActive(true);
            mStates[5].text = equip_info.GetAdditiveText(0);
        }

        if (equip_info.hasAdditiveByIndex(1))
        {
            mStates[6].gameObject.SetActive(true);
            mStates[6].text = equip_info.GetAdditiveText(1);
        }

        if (equip_info.hasAdditiveByIndex(2))
        {
            mStates[7].gameObject.SetActive(true);
            mStates[7].text = equip_info.GetAdditiveText(2);
        }

        // 추가 특수 옵션 각각 분리
        if (equip_info.ExtraAddtiveInfoNo[0] > 0)
        {
            // Extra options count only when their info number is above zero; otherwise the row
            // stays hidden.
            mStates[8].gameObject.SetActive(true);
            mStates[8].text = equip_info.GetExtraAdditiveText(0);
        }
        else
        {
            mStates[8].gameObject.SetActive(false);
        }
        if (equip_info.ExtraAddtiveInfoNo[1] > 0)
        {
            mStates[9].gameObject.SetActive(true);
            mStates[9].text = equip_info.GetExtraAdditiveText(1);
        }
        else
        {
            mStates[9].gameObject.SetActive(false);
        }


        // Lays the rows out again after their visibility changed.
        mStateGrid.Reposition();
    }

    public void doClose()
    {
        if (mRoullete != null)
        {
            // Unlike the hero popup, the ten-draw types are included here, so their decoration is
            // also hidden.
            if (mRoullete.mType == cRoullete._dTYPE_HERO_NORMAL || mRoullete.mType == cRoullete._dTYPE_EQUIP_NORMAL || mRoullete.mType == cRoullete._dTYPE_HERO_NORMAL_TEN)
            {
                mRoullete.mDecoBackBlue_Up.SetActive(false);
            }
            else if (mRoullete.mType == cRoullete._dTYPE_HERO_SP || mRoullete.mType == cRoullete._dTYPE_EQUIP_SP || mRoullete.mType == cRoullete._dTYPE_HERO_SP_TEN)
            {
                mRoullete.mDecoBackRed_Up.SetActive(false);
            }
            // Any roulette type rebuilds the window, even one matching neither branch.
            mRoullete.setData(mRoullete.mType, mRoullete.ShopData);
        }

        ClosePopup();
    }


    IEnumerator AutoDestroy()
    {
        yield return new WaitForSeconds(2.5f);
        doClose();
    }
}
