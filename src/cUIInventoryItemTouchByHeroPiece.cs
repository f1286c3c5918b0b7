/*
 * Shows a popup for one hero-piece item: the hero's face, attribute, grade, name and five stats,
 * the held exchange material against the required amount, and up to five skill tooltips. SetData
 * must be called first, because it stores the hero and exchange entry that every other method
 * reads, then fills the labels and tooltip texts. Pressing a tooltip button shows its panel, and
 * releasing hides them all. The exchange button re-checks the material and sends an exchange
 * request. On a 200 reply the handler updates the local inventory, opens a reward popup by reward
 * type and refreshes the count labels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 인벤토리 영웅 조각 아이템 터치 정보.
/// </summary>
public class cUIInventoryItemTouchByHeroPiece : PopupBase
{
    /// <summary>
    /// 툴팁 인덱스(지도자 전용 스킬)
    /// </summary>
    private const int _dTOOLTIP_LEADER = 0;

    /// <summary>
    /// 툴팁 인덱스(액티브 스킬 1)
    /// </summary>
    private const int _dTOOLTIP_ACTIVE01 = 1;

    /// <summary>
    /// 툴팁 인덱스(액티브 스킬 2)
    /// </summary>
    private const int _dTOOLTIP_ACTIVE02 = 2;

    /// <summary>
    /// 툴팁 인덱스(패시브 스킬 1)
    /// </summary>
    private const int _dTOOLTIP_PASSIVE01 = 3;

    /// <summary>
    /// 툴팁 인덱스(패시브 스킬 2)
    /// </summary>
    private const int _dTOOLTIP_PASSIVE02 = 4;

    /// <summary>
    /// 액티브 스킬 타입.
    /// </summary>
    private const int _dSKILL_TYPE_ACTIVE = 1;

    /// <summary>
    /// 패시브 스킬 타입.
    /// </summary>
    private const int _dSKILL_TYPE_PASSIVE = 2;

    /// <summary>
    /// 지도자 스킬 타입.
    /// </summary>
    private const int _dSKILL_TYPE_LEADER = 3;

    /// <summary>
    /// 영웅 교환 완료 후 콜백.
    /// </summary>
    public PopupBase.ResultHandler AfterExchangeHeroCallback;

    /// <summary>
    /// 영웅 정면 이미지.
    /// </summary>
    public UITexture Face;

    /// <summary>
    /// 영웅 속성 타입 스프라이트.
    /// </summary>
    public UISprite AttributeType;

    /// <summary>
    /// 영웅 레어도.
    /// </summary>
    public UISprite Grade;

    /// <summary>
    /// 영웅 이름.
    /// </summary>
    public UILabel Name;

    /// <summary>
    /// 영웅 HP.
    /// </summary>
    public UILabel Hp;

    /// <summary>
    /// 영웅 공격력.
    /// </summary>
    public UILabel Atk;

    /// <summary>
    /// 영웅 방어력.
    /// </summary>
    public UILabel Def;

    /// <summary>
    /// 영웅 민첩.
    /// </summary>
    public UILabel Dex;

    /// <summary>
    /// 영웅 지력.
    /// </summary>
    public UILabel Int;

    /// <summary>
    /// 툴팁 부모들.
    /// </summary>
    public GameObject[] ToolTipParents;

    /// <summary>
    /// 툴팁 제목들.
    /// </summary>
    public UILabel[] ToolTipTitle;

    /// <summary>
    /// 툴팁들.
    /// </summary>
    public UILabel[] ToolTips;

    /// <summary>
    /// 교환하기 버튼(활성화 상태).
    /// </summary>
    public GameObject ExchangeActiveButton;

    /// <summary>
    /// 교환하기 버튼(비 활성화 상태).
    /// </summary>
    public GameObject ExchangeInActiveButton;

    /// <summary>
    /// 아이템 개수.
    /// </summary>
    public UILabel[] ItemCount;

    /// <summary>
    /// 툴팁 활성.
    /// </summary>
    private bool[] IsToolTipEnable = new bool[5];

    /// <summary>
    /// 영웅 정보.
    /// </summary>
    private cHeroInfo mHeroInfo;

    /// <summary>
    /// 아이템 교환 정보.
    /// </summary>
    private cExchangeItemInfoList.cExchangeItemInfo mExchangeItemInfo;

    /// <summary>
    /// 데이터 설정.
    /// </summary>
    /// <param name="hero_info">
    /// 영웅 정보.
    /// </param>
    /// <param name="exchange_item_info">
    /// 아이템 교환 정보.
    /// </param>
    public void SetData(cHeroInfo hero_info, cExchangeItemInfoList.cExchangeItemInfo exchange_item_info) {
        // Both fields are stored before UpdateUI and SetToolTip run, because those methods read
        // mHeroInfo and mExchangeItemInfo instead of taking parameters.
        mHeroInfo = hero_info;
        mExchangeItemInfo = exchange_item_info;
        UpdateUI();
        SetToolTip();
    }

    /// <summary>
    /// 아이템 개수 UI 변경.
    /// </summary>
    private void UpdateMaterialItemCountUI() {
        // The material is looked up by item info number in the player's inventory; a null result
        // means the player holds none.
        cItemInfo material_item = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(mExchangeItemInfo.material_item_info_no);
        // Exchange is allowed only when the held count reaches the required count: 10 held of 10
        // required enables it, 9 does not. Exactly one of the two button objects ends up active.
        bool can_exchange = material_item != null && material_item.mCount >= mExchangeItemInfo.material_item_cnt;
        ExchangeActiveButton.SetActive(can_exchange);
        ExchangeInActiveButton.SetActive(!can_exchange);

        // A missing item counts as zero so the labels still render; no item with 10 required shows
        // "0/10". Every label in ItemCount gets the same text.
        int have_count = (material_item == null) ? 0 : material_item.mCount;
        for (int i = 0; i < ItemCount.Length; i++) {
            ItemCount[i].text = LocalDefine.GetConcatString(new object[] {
                have_count, "/", mExchangeItemInfo.material_item_cnt
            });
        }
    }

    /// <summary>
    /// ui 갱신.
    /// </summary>
    private void UpdateUI() {
        // The face texture is chosen from the hero data together with the hero's current costume
        // number.
        Face.mainTexture = Util.getFaceTex(mHeroInfo.hero_data, mHeroInfo.CostumeInfo.costume_info_no);
        AttributeType.spriteName = mHeroInfo.getIconBattleType3();
        Grade.spriteName = mHeroInfo.getIconGradeforHeroEvo1();
        Grade.MakePixelPerfect();
        Name.text = mHeroInfo.hero_data.mRealName;
        Hp.text = mHeroInfo.status.MAX_HP.ToString();
        Atk.text = mHeroInfo.status.STR.ToString();
        Def.text = mHeroInfo.status.DEF.ToString();
        Dex.text = mHeroInfo.status.DEX.ToString();
        Int.text = mHeroInfo.status.INT.ToString();
        // The material count and exchange buttons are refreshed here as well, so SetData needs no
        // separate call for them.
        UpdateMaterialItemCountUI();
    }

    /// <summary>
    /// 툴팁 설정.
    /// </summary>
    private void SetToolTip() {
        // Gets the hero's skill rows by hero_info_no; each row's skillInfoNo is resolved to full
        // skill data below.
        List<DataFormHeroSkill> hero_skills = GameData.Instance.mHeroSkills.Gets(mHeroInfo.hero_info_no);
        DataSkill skill_data = GameData.Instance.mSkills;
        List<DataFormSkill> active_skills = new List<DataFormSkill>();
        List<DataFormSkill> passive_skills = new List<DataFormSkill>();
        DataFormSkill leader_skill = null;

        // Every tooltip slot starts enabled, so a slot with no skill still opens and shows the
        // placeholder text set just below.
        for (int i = 0; i < IsToolTipEnable.Length; i++) {
            IsToolTipEnable[i] = true;
        }

        // Fills every slot with the empty-skill title and description first, so slots the hero has
        // no skill for keep these texts. The loop bound is ToolTipParents.Length, so ToolTips and
        // ToolTipTitle need at least as many entries.
        for (int i = 0; i < ToolTipParents.Length; i++) {
            ToolTips[i].text = DataString.Get("UI_LABEL_EMPTY_SKILL_DESC");
            ToolTipTitle[i].text = DataString.Get("UI_LABEL_EMPTY_SKILL");
        }

        // Sorts the skills by type: 3 is the leader skill, 1 is active and 2 is passive. Other
        // types are skipped, and if several leader skills are listed, the last one is kept.
        for (int i = 0; i < hero_skills.Count; i++) {
            DataFormSkill skill = skill_data.Get(hero_skills[i].skillInfoNo);
            if (skill.type == _dSKILL_TYPE_LEADER) {
                leader_skill = skill;
            } else if (skill.type == _dSKILL_TYPE_ACTIVE) {
                active_skills.Add(skill);
            } else if (skill.type == _dSKILL_TYPE_PASSIVE) {
                passive_skills.Add(skill);
            }
        }

        // The leader skill goes to slot 0; each description call in this method asks GetSkillDesc
        // for level 1.
        if (leader_skill != null) {
            ToolTips[_dTOOLTIP_LEADER].text = leader_skill.GetSkillDesc(1);
            IsToolTipEnable[_dTOOLTIP_LEADER] = true;
            ToolTipTitle[_dTOOLTIP_LEADER].text = leader_skill.name;
        }

        // Active skills fill slots from 1 in list order, so two active skills land in slots 1 and
        // 2.
        for (int i = 0; i < active_skills.Count; i++) {
            int idx = _dTOOLTIP_ACTIVE01 + i;
            ToolTips[idx].text = active_skills[i].GetSkillDesc(1);
            IsToolTipEnable[idx] = true;
            ToolTipTitle[idx].text = active_skills[i].name;
        }

        // Passive skills fill slots from 3 in the same way, so two passive skills land in slots 3
        // and 4.
        for (int i = 0; i < passive_skills.Count; i++) {
            int idx = _dTOOLTIP_PASSIVE01 + i;
            ToolTips[idx].text = passive_skills[i].GetSkillDesc(1);
            IsToolTipEnable[idx] = true;
            ToolTipTitle[idx].text = passive_skills[i].name;
        }
    }

    /// <summary>
    /// 툴팁 1번 누름.
    /// </summary>
    private void doPressTooltip1() {
        // Button 1 maps to the leader slot; buttons 2 to 5 map to slots 1 to 4 in the methods
        // below.
        pressTooltip(_dTOOLTIP_LEADER);
    }

    /// <summary>
    /// 툴팁 2번 누름.
    /// </summary>
    private void doPressTooltip2() {
        pressTooltip(_dTOOLTIP_ACTIVE01);
    }

    /// <summary>
    /// 툴팁 3번 누름.
    /// </summary>
    private void doPressTooltip3() {
        pressTooltip(_dTOOLTIP_ACTIVE02);
    }

    /// <summary>
    /// 툴팁 4번 누름.
    /// </summary>
    private void doPressTooltip4() {
        pressTooltip(_dTOOLTIP_PASSIVE01);
    }

    /// <summary>
    /// 툴팁 5번 누름.
    /// </summary>
    private void doPressTooltip5() {
        pressTooltip(_dTOOLTIP_PASSIVE02);
    }

    /// <summary>
    /// 툴팁을 누름.
    /// </summary>
    /// <param name="idx">
    /// 툴팁 인덱스.
    /// </param>
    private void pressTooltip(int idx) {
        // Shows only the pressed slot's panel; a slot whose flag is false stays hidden.
        if (IsToolTipEnable[idx]) {
            ToolTipParents[idx].SetActive(true);
        }
    }

    /// <summary>
    /// 툴팁 릴리즈.
    /// </summary>
    private void doReleaseTooltip() {
        // Hides every tooltip panel at once, whichever one was shown.
        for (int i = 0; i < ToolTipParents.Length; i++) {
            ToolTipParents[i].SetActive(false);
        }
    }

    public override void ClosePopup() {
        base.ClosePopup();
    }

    /// <summary>
    /// 임무 화면으로 이동하기.
    /// </summary>
    private void GotoMission() {
        // -1 marks that no exchange entry for this hero was found.
        int world_no = -1;
        // Searches exchange entries of exchange type 1 for the first one whose target is this hero
        // and takes its world number.
        List<DataFormItemExchangeInfo> exchange_list = GameData.Instance.mItemExchangeInfo.ToListByItemExchangeType(1);
        for (int i = 0; i < exchange_list.Count; i++) {
            if (exchange_list[i].target_info_no == mHeroInfo.hero_info_no) {
                world_no = exchange_list[i].world_no;
                break;
            }
        }

        // A world number above 8 gets the "nowhere to get" notice and no navigation: 9 stops here,
        // while 8 continues.
        if (world_no > 8) {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_NO_WHERE_GET"));
            return;
        }

        int field_info_no = GameData.Instance.mField.getFieldInfoNoFromWorldNo(world_no);
        // Also stops with the same notice when the world has no field (-1) or the player's field
        // for it is not open.
        if (field_info_no == -1 || !GlobalData.Instance.UserInfo.mField.IsOpenField(field_info_no, true)) {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_NO_WHERE_GET"));
            return;
        }

        // Only a non-negative world number is written to the battle field's shared world setting
        // before navigating to the mission screen.
        if (world_no >= 0) {
            cBattleField.mBattleWorldNo = world_no;
        }
        cNavigationManager.Instance.GotoNavigation(cGotoNavigationManager.ENavigationInfo.BattleField_Mission);
    }

    /// <summary>
    /// 영웅 교환하기.
    /// </summary>
    private void DoExchangeHero() {
        // Re-checks the material against the required count before any network call and shows a
        // shortage popup instead of sending the request.
        cItemInfo material_item = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(mExchangeItemInfo.material_item_info_no);
        if (material_item == null || material_item.mCount < mExchangeItemInfo.material_item_cnt) {
            Popup.Show(DataString.Get("UI_LABEL_FIELD_REWARD_MAT_LACK_TITLE"), DataString.Get("UI_LABEL_FIELD_REWARD_MAT_LACK_PHRASE1"));
            return;
        }

        // The screen is locked for the request. The OnFinish handler set next unlocks it whether
        // or not the request succeeds; on success it refreshes the counts and runs
        // AfterExchangeHeroCallback if one is set.
        ScreenLock.Instance.LockNetwork();
        Protocol.OnFinish = delegate(bool is_success) {
            ScreenLock.Instance.UnLock();
            if (is_success) {
                UpdateMaterialItemCountUI();
                if (AfterExchangeHeroCallback != null) {
                    AfterExchangeHeroCallback();
                }
            }
        };

        // The exchange type comes from the game data entry for this exchange. One exchange is
        // requested, and the reply goes to ResultExchangeFieldRewardItem with forced retry.
        DataFormItemExchangeInfo exchange_info = GameData.Instance.mItemExchangeInfo.Get(mExchangeItemInfo.item_exchange_info_no);
        Protocol.ExchangeItemTrade(exchange_info.item_exchange_type, mExchangeItemInfo.item_exchange_info_no, 1
            , new tNetworkReceiver(this, new cNetworkManager.ResultDelegate(ResultExchangeFieldRewardItem), cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// 필드 보상 아이템 교환 응답 콜백.
    /// </summary>
    /// <param name="res">
    /// 결과 객체.
    /// </param>
    /// <param name="next_step_callback">
    /// 다음 스텝 콜백.
    /// </param>
    private void ResultExchangeFieldRewardItem(tResult res
            , cNetworkManager.NextQueueDelegate next_step_callback) {
        // Any status other than 200 passes 0 to the next-step callback. A global error does so at
        // once; otherwise an error popup is shown, and the step continues only after OK is
        // pressed.
        if (res.Status != 200) {
            if (res.is_global_error) {
                next_step_callback(0);
                return;
            }
            Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
            popup.clickOk = delegate {
                next_step_callback(0);
            };
            return;
        }

        // Reads the consumed material and the reward (type, instance number, info number, count)
        // from the reply JSON.
        LitJson.JsonData json = res.ResultJson;
        int material_item_no = Util.ParseInt(json["material_item_no"]);
        int material_item_cnt = Util.ParseInt(json["material_item_cnt"]);
        int target_type = Util.ParseInt(json["target_type"]);
        int target_no = Util.ParseInt(json["target_no"]);
        int target_info_no = Util.ParseInt(json["target_info_no"]);
        int target_cnt = Util.ParseInt(json["target_cnt"]);
        // Works on a clone of the default extra additive array, so writing the reply's values into
        // slots 0 and 1 leaves the shared default unchanged. Keys absent from the reply keep the
        // default values.
        int[] extra_additive_info_no = (int[])cEquipInfo.INIT_EXTRA_ADDITIVE.Clone();
        if (json.ContainKey("extra_additive_info_no1")) {
            extra_additive_info_no[0] = Util.ParseInt(json["extra_additive_info_no1"]);
        }
        if (json.ContainKey("extra_additive_info_no2")) {
            extra_additive_info_no[1] = Util.ParseInt(json["extra_additive_info_no2"]);
        }

        // Passes the server-reported material_item_cnt to AddItem for the material item already
        // held.
        cItemInfo material_item = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(mExchangeItemInfo.material_item_info_no);
        GlobalData.Instance.UserInfo.AddItem(material_item.mItemNo, material_item.mItemInfoNo, material_item_cnt);

        // Reward type 2 is shown as equipment, 3 as a hero, and anything else as an item. Each
        // branch adds the reward and opens its popup only when the matching game data is found.
        if (target_type == 2) {
            DataFormEquip equip_form = GameData.Instance.mEquip.Get(target_info_no);
            if (equip_form != null) {
                GameObject prefab = LocalDefine.GetPopupPrefab("Popup_RoulleteEquip");
                GameObject popup_object = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
                cRoulleteEquip roullete_equip = popup_object.GetComponent<cRoulleteEquip>();
                // Builds the equipment from the reply's instance number, form and count, with
                // default sockets and the parsed extra additives, before adding it and showing it.
                cEquipInfo equip_info = new cEquipInfo(target_no, equip_form, 0, 0, 0, target_cnt, cEquipInfo.INIT_SOCKET_ITEMS, 0, 0
                    , cEquipInfo.INIT_EMPEROR_SOCKET_ITEMS, extra_additive_info_no, true);
                GlobalData.Instance.UserInfo.AddEquip(equip_info, true);
                roullete_equip.setDataFromProductEquip(equip_info, false, 255f);
                roullete_equip.closedCallback = delegate {
                };
            }
        } else if (target_type == 3) {
            DataFormHero hero_form = cDataUtil.GetDataFormHero(target_info_no);
            if (hero_form != null) {
                GameObject prefab = LocalDefine.GetPopupPrefab("Popup_RoulleteCharacter");
                GameObject popup_object = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
                cRoulleteCharacter RoulletHero = popup_object.GetComponent<cRoulleteCharacter>();
                RoulletHero.OnClickCallback = delegate {
                    RoulletHero.ClosePopup();
                };
                // The new hero is registered under the reply's instance and info numbers before
                // the popup is filled.
                GlobalData.Instance.UserInfo.AddNewHero(target_no, target_info_no);
                RoulletHero.setData(hero_form, true, 220f, 2);
                RoulletHero.closedCallback = delegate {
                };
            }
        } else {
            // The item's form is resolved from the info number; a null form means no popup and
            // nothing added.
            cItemInfo reward_item = new cItemInfo(target_no, target_info_no, true);
            reward_item.mCount = target_cnt;
            if (reward_item.mForm != null) {
                GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Reward_Get");
                GameObject popup_object = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
                cUIPopupRewardItem reward_popup = popup_object.GetComponent<cUIPopupRewardItem>();
                GlobalData.Instance.UserInfo.AddItem(reward_item);
                reward_popup.setData(DataString.Get("UI_TEXT_GAIN_INFO"), reward_item);
            }
        }

        // Passes 1 to the next-step callback to mark success once all local updates and popups are
        // set up.
        next_step_callback(1);
    }
}
