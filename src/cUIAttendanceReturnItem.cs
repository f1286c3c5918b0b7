/*
 * Draws one day of the return-attendance reward board. SetData stores the day's reward, and
 * BuildUI draws the reward icon through cTargetReward and a stamp that depends on the reward
 * status. BuildUI also shows a frame on the day equal to the last achieved index and sets the day
 * label. The icon group shown is chosen by target type: 1 item, 2 equipment, 3 hero.
 */
using System;
using UnityEngine;

public class cUIAttendanceReturnItem : MonoBehaviour {
    [Serializable]
    public class cTargetReward {
        public GameObject HeroParent;
        public UITexture HeroIcon;
        public UISprite HeroGrade;

        public GameObject EquipParent;
        public UISprite EquipIcon;
        public UISprite EquipGrade;

        public GameObject ItemParent;
        public UISprite ItemIcon;
        public UILabel ItemCount;

        public UILabel RewardName;

        public void SetRewardInfo(tEventRewardDatailInfo.tReward reward_data) {
            // All three groups are hidden first so a reused cell shows only the current type. An
            // unknown type shows none and leaves RewardName unchanged.
            HeroParent.SetActive(false);
            EquipParent.SetActive(false);
            ItemParent.SetActive(false);

            switch (reward_data.target_type) {
                case 1: {
                        DataFormItem item_info = GameData.Instance.mItems.Get(reward_data.target_info_no);
                        if (item_info != null) {
                            ItemParent.SetActive(true);
                            ItemIcon.spriteName = item_info.icon;
                            // The shown amount is the per-item amount times the reward count, e.g.
                            // 10 x 3 = 30.
                            ItemCount.text = (item_info.item_amount * reward_data.target_cnt).ToString();
                            RewardName.text = item_info.name;
                        }
                        break;
                    }
                case 2: {
                        // Builds a temporary equipment info with id -1 only to read its icon,
                        // grade and name.
                        cEquipInfo equip = new cEquipInfo(-1, GameData.Instance.mEquip.Get(reward_data.target_info_no), 0, 0, 0, 0, null, 0, 0, cEquipInfo.INIT_EMPEROR_SOCKET_ITEMS, cEquipInfo.INIT_EXTRA_ADDITIVE, true);
                        if (equip != null) {
                            EquipParent.SetActive(true);
                            EquipIcon.spriteName = equip.getIcon();
                            EquipGrade.spriteName = LocalDefine.GetConcatString("Character_Star0", equip.form.mGrade);
                            EquipGrade.MakePixelPerfect();
                            RewardName.text = equip.form.mName;
                        }
                        break;
                    }

                case 3: {
                        // The hero icon uses the face texture for the hero's current costume.
                        cHeroInfo hero_info = new cHeroInfo(-1, GameData.Instance.mHeros.GetHero(reward_data.target_info_no));
                        if (hero_info != null) {
                            HeroParent.SetActive(true);
                            HeroIcon.mainTexture = Util.getFaceTex(hero_info.hero_data, hero_info.CostumeInfo.costume_info_no);
                            HeroGrade.spriteName = hero_info.getUIIconGrade();
                            HeroGrade.MakePixelPerfect();
                            RewardName.text = hero_info.hero_data.mRealName;
                        }
                        break;
                    }
            }
        }
    }

    public cTargetReward TargetReward;
    public GameObject AttendanceStampAni;
    public GameObject AttendanceStamp;
    public GameObject CurrentDayFrame;
    public GameObject ShiningEffect;
    public UILabel RewardDay;

    tEventRewardDatailInfo.tReward mRewardData;

    public void SetData(tEventRewardDatailInfo.tReward reward) {
        mRewardData = reward;
        BuildUI();
    }

    void BuildUI() {
        int return_attendance_count = GlobalData.Instance.mAttendance.mAttendanceReturnCount;
        tEventRewardDatailInfo detail_info = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo(cRewardInfo.EType.ReturnAttendance);

        TargetReward.SetRewardInfo(mRewardData);
        switch (mRewardData.RewardStaus) {
            case tEventRewardDatailInfo.ERewardStatus.RewardComplete: {
                    // Only the completed day whose idx matches the stored return count plays the
                    // stamp animation and shine, and it then calls UpdateAttendanceReturnCount
                    // with -1. Other completed days show a static stamp.
                    if (mRewardData.idx == return_attendance_count) {
                        AttendanceStampAni.SetActive(true);
                        AttendanceStamp.SetActive(false);
                        ShiningEffect.SetActive(true);

                        GlobalData.Instance.mAttendance.UpdateAttendanceReturnCount(-1);
                    }
                    else {
                        AttendanceStampAni.SetActive(false);
                        AttendanceStamp.SetActive(true);
                        ShiningEffect.SetActive(false);
                    }
                    break;
                }
            // Days not yet rewarded show no stamp.
            default: {
                    AttendanceStampAni.SetActive(false);
                    AttendanceStamp.SetActive(false);
                    ShiningEffect.SetActive(false);
                    break;
                }
        }
        // Highlights the cell whose idx equals the last achieved reward index.
        bool is_attendance_item = detail_info.GetLastAchieveRewardIndex() == mRewardData.idx;
        CurrentDayFrame.SetActive(is_attendance_item);
        // The day label joins the index with the localized day text, e.g. idx 3 followed by that
        // text.
        RewardDay.text = LocalDefine.GetConcatString(mRewardData.idx, DataString.Get("UI_TEXT_DAY_COUNT"));
    }
}
