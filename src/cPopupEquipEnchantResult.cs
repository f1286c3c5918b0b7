/*
 * Shows the outcome of an enchant that used several material items on one base item. SetData
 * stores the result and an optional completion callback, then BuildUI fills the base panel and
 * packs the non-null materials into icon slots. It also creates a hidden success or failure effect
 * for each entry in mat_equip_list. A coroutine then reveals those effects one by one, updates the
 * base item's enchant label and shows the final result. Closing the popup hands the base item to
 * the callback before the base close runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class cEquipEnchantResultData
{
    public cEquipInfo mEquipBase;
    /// <summary>
    /// Five material slots. Null entries are skipped, and the rest fill icon slots in order.
    /// </summary>
    public cEquipInfo[] mEquipMaterial = new cEquipInfo[5];
    public int before_enchant_count;
    public int enchant_bonus_point;
    public int useGold;
    public int totalCostGold;

    /// <summary>
    /// Its order drives the per-material reveal, and the two dictionaries below are keyed by its
    /// entries.
    /// </summary>
    public List<int> mat_equip_list;
    /// <summary>
    /// A value above 0 means that material succeeded. A material with no key here gets no effect
    /// and shows the return marker instead.
    /// </summary>
    public Dictionary<int, int> result_success;
    /// <summary>
    /// Read only for failed materials; the shown bonus is 3 * (value / 10) with integer division.
    /// </summary>
    public Dictionary<int, int> result_bonusPoint;
}

/// <summary>
/// Inspector-assigned widgets for one material slot. mReturn and mCostObj are toggled during the
/// timed reveal.
/// </summary>
[Serializable]
public class cUIResultEquip
{
    public GameObject mThumbnail;

    public UISprite mMatIcon;

    public UISprite mMatGrade;

    public UILabel mMatEnchant;

    public GameObject mMatRare;

    public UILabel MatSpecialType;

    public UISprite mSlot1;

    public UISprite mSlot2;

    public GameObject mReturn;

    public GameObject mCostObj;

    public UILabel mCost;
}

public class cPopupEquipEnchantResult : PopupBase
{
    /// <summary>
    /// Signature of the completion callback. This popup's only call passes the base item with the
    /// other three arguments null.
    /// </summary>
    public delegate void SetEquipInfo(cEquipInfo equip_base, cPopupHeroDetailEquip equip_main = null, cHeroDetail main = null, cPopupEquipBuildupPlay.showEquipUpgradeDelegate callback = null);

    private const string SocketEmpty = "cs_equipment_slot_inactive_small";

    private const string SocketFill = "cs_equipment_slot_active_small";

    /// <summary>
    /// Set by SetData and may be null; invoked from ClosePopup.
    /// </summary>
    private cPopupEquipEnchantResult.SetEquipInfo EnchantCompleteEquipInfo;

    public GameObject mBaseSuccessObj;

    public GameObject mBaseEquipResult_Obj;

    /// <summary>
    /// Indexed two ways: by packed material position in SetMaterialEquip, and by mat_equip_list
    /// position in BuildUI and the coroutine.
    /// </summary>
    public cUIResultEquip[] mMaterialIcon = new cUIResultEquip[5];

    public UILabel enchantBefore;

    public UILabel enchantAfter;

    public UILabel fail_bonus;

    public UILabel use_gold;

    public UILabel return_gold;

    public UISprite mBaseIcon;

    public UISprite mBaseGrade;

    public UILabel mBaseEnchant;

    public GameObject mBaseRare;

    public UILabel mBaseSpecialType;

    public UILabel mBaseName;

    public UISprite mBaseSlot1;

    public UISprite mBaseSlot2;

    /// <summary>
    /// Stat labels filled in order from mRealState. There must be at least as many labels as stat
    /// lines collected in SetBaseEquip.
    /// </summary>
    public UILabel[] mStateList;

    /// <summary>
    /// Parents for the per-material effects, indexed by mat_equip_list position.
    /// </summary>
    public GameObject[] mMaterialEffect_pos;

    public GameObject mBaseEffect;

    /// <summary>
    /// Prefabs instantiated per material; each must carry a cEquipEffectState component for BuildUI
    /// to label it.
    /// </summary>
    public GameObject mMat_success;

    public GameObject mMat_fail;

    private cEquipEnchantResultData mResultData;

    private List<string> mRealState;

    /// <summary>
    /// Parallel to mat_equip_list: holds a spawned effect for each material with a result, or null
    /// for one without.
    /// </summary>
    private List<GameObject> mResultEffect;

    public override void Awake()
    {
        base.Awake();
        // Lists are created here so BuildUI can clear and reuse them on every SetData.
        this.mResultEffect = new List<GameObject>();
        this.mRealState = new List<string>();
    }

    public override void ClosePopup()
    {
        // Hands the enchanted base item back before the base close runs. With no callback it just
        // closes.
        if (this.EnchantCompleteEquipInfo != null)
        {
            this.EnchantCompleteEquipInfo(this.mResultData.mEquipBase, null, null, null);
        }
        base.ClosePopup();
    }

    public void SetData(cEquipEnchantResultData data, cPopupEquipEnchantResult.SetEquipInfo callback = null)
    {
        // The callback is stored before BuildUI, so closing at any later point reports this
        // result.
        this.EnchantCompleteEquipInfo = callback;
        this.mResultData = data;
        this.BuildUI();
    }

    private void BuildUI()
    {
        // Without data nothing is built and no reveal coroutine starts.
        if (this.mResultData == null)
        {
            return;
        }
        this.SetBaseEquip();
        this.SetMaterialEquip();
        // Running enchant level. It starts at the pre-enchant value and rises by one per
        // successful material, so later costs use the higher level.
        int enchantCount = this.mResultData.before_enchant_count;
        this.mResultEffect.Clear();
        for (int i = 0; i < this.mResultData.mat_equip_list.Count; i++)
        {
            if (this.mResultData.result_success.ContainsKey(this.mResultData.mat_equip_list[i]))
            {
                // A value above 0 marks success; 0 or less is a failure.
                if (this.mResultData.result_success[this.mResultData.mat_equip_list[i]] > 0)
                {
                    // Cost grows with the level being attempted. Grade 3 at level 2 gives 3 * (3 *
                    // 200) = 1800; after that success the next material uses level 3, giving 3 *
                    // 800 = 2400. GetGold_DC(12, cost) then gives the value shown.
                    int cost = this.mResultData.mEquipBase.form.mGrade * ((enchantCount + 1) * 200);
                    int gold_DC = GlobalData.Instance.mEventManager.GetGold_DC(12, cost);
                    // The effect is created under this material's position, labelled, then hidden
                    // until the coroutine reaches it.
                    GameObject effect = NGUITools.AddChild(this.mMaterialEffect_pos[i].gameObject, this.mMat_success);
                    effect.GetComponent<cEquipEffectState>().SetSuccess(enchantCount.ToString(), (enchantCount + 1).ToString());
                    enchantCount++;
                    effect.SetActive(false);
                    this.mResultEffect.Add(effect);
                    // Return and cost markers stay hidden here; the coroutine turns the cost
                    // marker on when it reveals this effect.
                    this.mMaterialIcon[i].mReturn.SetActive(false);
                    this.mMaterialIcon[i].mCostObj.SetActive(false);
                    this.mMaterialIcon[i].mCost.text = gold_DC.ToString();
                }
                else
                {
                    // A failure's cost uses the current level, which a failure does not raise.
                    int cost = this.mResultData.mEquipBase.form.mGrade * ((enchantCount + 1) * 200);
                    int gold_DC = GlobalData.Instance.mEventManager.GetGold_DC(12, cost);
                    GameObject effect = NGUITools.AddChild(this.mMaterialEffect_pos[i].gameObject, this.mMat_fail);
                    // Integer division floors first: a bonus point of 25 gives 25 / 10 = 2, shown
                    // as 6.
                    effect.GetComponent<cEquipEffectState>().SetFail((3 * (this.mResultData.result_bonusPoint[this.mResultData.mat_equip_list[i]] / 10)).ToString());
                    effect.SetActive(false);
                    this.mResultEffect.Add(effect);
                    this.mMaterialIcon[i].mReturn.SetActive(false);
                    this.mMaterialIcon[i].mCostObj.SetActive(false);
                    this.mMaterialIcon[i].mCost.text = gold_DC.ToString();
                }
            }
            else
            {
                // The null keeps mResultEffect aligned with mat_equip_list; the coroutine shows
                // the return marker for this entry.
                this.mResultEffect.Add(null);
                this.mMaterialIcon[i].mReturn.SetActive(false);
                this.mMaterialIcon[i].mCostObj.SetActive(false);
            }
        }
        this.enchantBefore.text = this.mResultData.before_enchant_count.ToString();
        // The after value comes from the updated base item, not from enchantCount.
        this.enchantAfter.text = this.mResultData.mEquipBase.mEnchant.ToString();
        // Same 3 * (x / 10) rule as the per-material text: 47 shows as +12%.
        this.fail_bonus.text = LocalDefine.GetConcatString(new object[]
        {
            "+",
            3 * (this.mResultData.enchant_bonus_point / 10),
            "%"
        });
        this.use_gold.text = this.mResultData.useGold.ToString();
        // Gold handed back is the difference; for example, 5000 total and 3200 used gives 1800.
        this.return_gold.text = DataString.Get("UI_TEXT_RETURN_GOLD", new object[]
        {
            "<>GOLD<>",
            this.mResultData.totalCostGold - this.mResultData.useGold
        });
        // Starts the timed reveal. It reads mResultEffect, so it must follow the loop above.
        base.StartCoroutine(this.cor_RsultEffect());
    }

    private void SetBaseEquip()
    {
        // The final result object stays hidden until the end of the coroutine.
        this.mBaseEquipResult_Obj.SetActive(false);
        this.mBaseIcon.spriteName = this.mResultData.mEquipBase.getIcon();
        this.mBaseGrade.spriteName = this.mResultData.mEquipBase.getIconGrade();
        this.mBaseGrade.MakePixelPerfect();
        this.mBaseSpecialType.text = this.mResultData.mEquipBase.GetSpecialTypeString();
        this.mBaseName.text = this.mResultData.mEquipBase.getUIName();
        // The label shows the level before enchanting; the coroutine replaces it with the new
        // level later.
        if (this.mResultData.before_enchant_count > 0)
        {
            this.mBaseEnchant.text = LocalDefine.GetConcatString(new object[]
            {
                "+",
                this.mResultData.before_enchant_count
            });
        }
        else
        {
            this.mBaseEnchant.text = string.Empty;
        }
        // Every label is blanked first so that slots past the collected stats show nothing.
        for (int i = 0; i < this.mStateList.Length; i++)
        {
            this.mStateList[i].text = string.Empty;
        }
        // Only positive stats are listed, in the fixed order STR, DEF, HP, DEX, INT, then three
        // additive options and two extra additive options, so at most ten lines.
        this.mRealState.Clear();
        if (this.mResultData.mEquipBase.STR > 0)
        {
            this.mRealState.Add(LocalDefine.GetConcatString(new object[]
            {
                DataString.Get("UI_LABEL_STR"),
                " + ",
                this.mResultData.mEquipBase.STR
            }));
        }
        if (this.mResultData.mEquipBase.DEF > 0)
        {
            this.mRealState.Add(LocalDefine.GetConcatString(new object[]
            {
                DataString.Get("UI_LABEL_DEF"),
                " + ",
                this.mResultData.mEquipBase.DEF
            }));
        }
        if (this.mResultData.mEquipBase.HP > 0)
        {
            this.mRealState.Add(LocalDefine.GetConcatString(new object[]
            {
                DataString.Get("UI_LABEL_HP"),
                " + ",
                this.mResultData.mEquipBase.HP
            }));
        }
        if (this.mResultData.mEquipBase.DEX > 0)
        {
            this.mRealState.Add(LocalDefine.GetConcatString(new object[]
            {
                DataString.Get("UI_LABEL_DEX"),
                " + ",
                this.mResultData.mEquipBase.DEX
            }));
        }
        if (this.mResultData.mEquipBase.INT > 0)
        {
            this.mRealState.Add(LocalDefine.GetConcatString(new object[]
            {
                DataString.Get("UI_LABEL_INT"),
                " + ",
                this.mResultData.mEquipBase.INT
            }));
        }
        if (this.mResultData.mEquipBase.hasAdditiveByIndex(0))
        {
            this.mRealState.Add(this.mResultData.mEquipBase.GetAdditiveText(0));
        }
        if (this.mResultData.mEquipBase.hasAdditiveByIndex(1))
        {
            this.mRealState.Add(this.mResultData.mEquipBase.GetAdditiveText(1));
        }
        if (this.mResultData.mEquipBase.hasAdditiveByIndex(2))
        {
            this.mRealState.Add(this.mResultData.mEquipBase.GetAdditiveText(2));
        }
        // Extra additive options count as present when their info number is above 0.
        if (this.mResultData.mEquipBase.ExtraAddtiveInfoNo[0] > 0)
        {
            this.mRealState.Add(this.mResultData.mEquipBase.GetExtraAdditiveText(0));
        }
        if (this.mResultData.mEquipBase.ExtraAddtiveInfoNo[1] > 0)
        {
            this.mRealState.Add(this.mResultData.mEquipBase.GetExtraAdditiveText(1));
        }
        for (int j = 0; j < this.mRealState.Count; j++)
        {
            this.mStateList[j].text = this.mRealState[j];
        }
        // Slot 1 appears when the item has at least one socket, and slot 2 when it has two or
        // more. Each uses the filled sprite when its socket info number is above 0; the strings
        // match SocketFill and SocketEmpty.
        if (this.mResultData.mEquipBase.mSocketItemCnt > 0)
        {
            this.mBaseSlot1.gameObject.SetActive(true);
            if (this.mResultData.mEquipBase.mSocketItemInfoNo[0] > 0)
            {
                this.mBaseSlot1.spriteName = "cs_equipment_slot_active_small";
            }
            else
            {
                this.mBaseSlot1.spriteName = "cs_equipment_slot_inactive_small";
            }
        }
        else
        {
            this.mBaseSlot1.gameObject.SetActive(false);
        }
        if (this.mResultData.mEquipBase.mSocketItemCnt > 1)
        {
            this.mBaseSlot2.gameObject.SetActive(true);
            if (this.mResultData.mEquipBase.mSocketItemInfoNo[1] > 0)
            {
                this.mBaseSlot2.spriteName = "cs_equipment_slot_active_small";
            }
            else
            {
                this.mBaseSlot2.spriteName = "cs_equipment_slot_inactive_small";
            }
        }
        else
        {
            this.mBaseSlot2.gameObject.SetActive(false);
        }
    }

    private void SetMaterialEquip()
    {
        // Every slot is reset so that unused ones stay hidden when fewer materials are given.
        for (int i = 0; i < this.mMaterialIcon.Length; i++)
        {
            this.mMaterialIcon[i].mThumbnail.SetActive(false);
            this.mMaterialIcon[i].mReturn.SetActive(false);
            this.mMaterialIcon[i].mCostObj.SetActive(false);
        }
        // Next free icon slot. Null materials are skipped, so materials in array slots 0, 2 and 4
        // land in icon slots 0, 1 and 2.
        int iconIndex = 0;
        for (int j = 0; j < this.mResultData.mEquipMaterial.Length; j++)
        {
            if (this.mResultData.mEquipMaterial[j] != null)
            {
                this.mMaterialIcon[iconIndex].mThumbnail.SetActive(true);
                this.mMaterialIcon[iconIndex].mMatIcon.spriteName = this.mResultData.mEquipMaterial[j].getIcon();
                this.mMaterialIcon[iconIndex].mMatGrade.spriteName = this.mResultData.mEquipMaterial[j].getIconGrade();
                this.mMaterialIcon[iconIndex].mMatGrade.MakePixelPerfect();
                this.mMaterialIcon[iconIndex].MatSpecialType.text = this.mResultData.mEquipMaterial[j].GetSpecialTypeString();
                // +N is shown only for an enchant above 0.
                if (this.mResultData.mEquipMaterial[j].getEnchant() > 0)
                {
                    this.mMaterialIcon[iconIndex].mMatEnchant.text = LocalDefine.GetConcatString(new object[]
                    {
                        "+",
                        this.mResultData.mEquipMaterial[j].getEnchant()
                    });
                }
                else
                {
                    this.mMaterialIcon[iconIndex].mMatEnchant.text = string.Empty;
                }
                if (this.mResultData.mEquipMaterial[j].mSocketItemCnt > 0)
                {
                    this.mMaterialIcon[iconIndex].mSlot1.gameObject.SetActive(true);
                    if (this.mResultData.mEquipMaterial[j].mSocketItemInfoNo[0] > 0)
                    {
                        this.mMaterialIcon[iconIndex].mSlot1.spriteName = "cs_equipment_slot_active_small";
                    }
                    else
                    {
                        this.mMaterialIcon[iconIndex].mSlot1.spriteName = "cs_equipment_slot_inactive_small";
                    }
                }
                else
                {
                    this.mMaterialIcon[iconIndex].mSlot1.gameObject.SetActive(false);
                }
                if (this.mResultData.mEquipMaterial[j].mSocketItemCnt > 1)
                {
                    this.mMaterialIcon[iconIndex].mSlot2.gameObject.SetActive(true);
                    if (this.mResultData.mEquipMaterial[j].mSocketItemInfoNo[1] > 0)
                    {
                        this.mMaterialIcon[iconIndex].mSlot2.spriteName = "cs_equipment_slot_active_small";
                    }
                    else
                    {
                        this.mMaterialIcon[iconIndex].mSlot2.spriteName = "cs_equipment_slot_inactive_small";
                    }
                }
                else
                {
                    this.mMaterialIcon[iconIndex].mSlot2.gameObject.SetActive(false);
                }
                this.mMaterialIcon[iconIndex].mReturn.SetActive(false);
                iconIndex++;
            }
        }
    }

    private IEnumerator cor_RsultEffect()
    {
        // Walks the effects in order, revealing one every 0.5 seconds, so four materials take 2
        // seconds before the 0.4 second pause.
        int i = 0;
        while (i < this.mResultEffect.Count)
        {
            if (this.mResultEffect[i] != null)
            {
                this.mResultEffect[i].SetActive(true);
                this.mMaterialIcon[i].mCostObj.SetActive(true);
            }
            else
            {
                // Materials without a result show the return marker and no cost.
                this.mMaterialIcon[i].mReturn.SetActive(true);
                this.mMaterialIcon[i].mCostObj.SetActive(false);
            }
            yield return new WaitForSeconds(0.5f);
            i++;
        }
        yield return new WaitForSeconds(0.4f);
        // The base label switches to the new level; if the new level is 0 the label keeps its
        // earlier text.
        if (this.mResultData.mEquipBase.getEnchant() > 0)
        {
            this.mBaseEnchant.text = LocalDefine.GetConcatString(new object[]
            {
                "+",
                this.mResultData.mEquipBase.getEnchant()
            });
        }
        // Waits one physics step before showing the final result object.
        yield return new WaitForFixedUpdate();
        this.mBaseEquipResult_Obj.SetActive(true);
        // The success marker appears only when the level actually rose.
        if (this.mResultData.before_enchant_count < this.mResultData.mEquipBase.getEnchant())
        {
            this.mBaseSuccessObj.SetActive(true);
        }
        yield break;
    }
}
