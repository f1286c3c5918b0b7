/*
 * Draws one reward slot in the daily attendance grid. The nested cTargetReward hides its hero,
 * equipment and item groups, then shows the group that matches the reward's target type with its
 * icon, grade or count, and name. An unknown type leaves all three groups hidden. SetData stores
 * the reward, and BuildUI draws it and sets the stamp from the reward status. A completed reward
 * whose idx equals the global new-attendance count gets the animated stamp and lowers that count
 * by one. The current-day frame marks the slot whose idx equals the last achieved reward index.
 */
using UnityEngine;

public class cAttendanceDailyItem : MonoBehaviour {

    [System.Serializable]
    public class cTargetReward
    {
        public GameObject HeroParent;
        public UITexture HeroIcon;
        public UISprite HeroGrade;

        public GameObject EquipParent;
        public UISprite    EquipIcon;
        public UISprite    EquipGrade;

        public GameObject ItemParent;
        public UISprite    ItemIcon;
        public UILabel     ItemCount;

        public UILabel RewardName;

        // set data
        public void SetRewardInfo(tEventRewardDatailInfo.tReward reward_data)
        {
            HeroParent.SetActive(false);
            EquipParent.SetActive(false);
            ItemParent.SetActive(false);
            switch( reward_data.target_type )
            {
                case Types.REWARD_TYPE_ITEM:
                {
                    DataFormItem itemData = GameData.Instance.mItems.Get(reward_data.target_info_no);
                    if (itemData != null)
                    {
                        ItemParent.SetActive(true);
                        ItemIcon.spriteName     = itemData.icon;
                        // The displayed count is the per-unit amount times the reward count;
                        // item_amount 10 with target_cnt 3 shows "30".
                        ItemCount.text          = (itemData.item_amount * reward_data.target_cnt ).ToString();
                        RewardName.text         = itemData.name;
                    }
                }
                break;

                case Types.REWARD_TYPE_EQUIP:
                {
                    // The cEquipInfo is built from the equipment form only so that getIcon and
                    // form can be read for display.
                    cEquipInfo equipData = new cEquipInfo(-1, GameData.Instance.mEquip.Get(reward_data.target_info_no), 0, 0, 0, 0, null, 0, 0, cEquipInfo.INIT_EMPEROR_SOCKET_ITEMS, cEquipInfo.INIT_EXTRA_ADDITIVE, true);
                    if (equipData != null)
                    {
                        EquipParent.SetActive(true);
                        EquipIcon.spriteName    = equipData.getIcon();
                        // The sprite name is the prefix followed by the grade number; grade 3
                        // gives "Character_Star03".
                        EquipGrade.spriteName   = "Character_Star0" + equipData.form.mGrade;
                        EquipGrade.MakePixelPerfect();
                        RewardName.text         = equipData.form.mName;
                    }
                }
                break;

                case Types.REWARD_TYPE_HERO:
                {
                    cHeroInfo heroData = new cHeroInfo(-1, GameData.Instance.mHeros.GetHero(reward_data.target_info_no));
                    if (heroData != null)
                    {
                        HeroParent.SetActive(true);
                        // The face texture is picked using the hero's costume number.
                        HeroIcon.mainTexture    = Util.getFaceTex(heroData.hero_data, heroData.CostumeInfo.costume_info_no);
                        HeroGrade.spriteName    = heroData.getUIIconGrade();
                        HeroGrade.MakePixelPerfect();
                        RewardName.text         = heroData.hero_data.mRealName;
                    }
                }
                break;
            }
        }
    }

    public cTargetReward   TargetReward;

    // 보상관련
    public GameObject   AttendanceStampAni;
    public GameObject   AttendanceStamp;
    public GameObject   CurrentDayFrame;
    public GameObject   ShiningEffect;
    public UILabel      RewardDay;

    private tEventRewardDatailInfo.tReward mRewardData = null;


    public void SetData( tEventRewardDatailInfo.tReward reward)
    {
        mRewardData = reward;

        BuildUI();
    }

    void BuildUI()
    {
        int attendanceNewCount          = GlobalData.Instance.mAttendance.mAttendanceNewCount;
        tEventRewardDatailInfo eventInfo = GlobalData.Instance.UserInfo.RewardInfo.GetDetailInfo( cRewardInfo.EType.NewAttendance );
        TargetReward.SetRewardInfo( mRewardData );
        switch (mRewardData.RewardStaus)
        {
            case tEventRewardDatailInfo.ERewardStatus.RewardComplete:
                {
                    // Only the completed slot matching the shared new-attendance count gets the
                    // animated stamp and shining effect.
                    if( mRewardData.idx == attendanceNewCount )
                    {
                        AttendanceStampAni.SetActive(true);
                        AttendanceStamp.SetActive(false);
                        ShiningEffect.SetActive(true);

                        // Lowering the shared count means a later build of this same slot compares
                        // against a smaller number and shows the static stamp instead.
                        GlobalData.Instance.mAttendance.UpdateAttendanceNewCount( -1 );
                    }
                    else
                    {
                        AttendanceStampAni.SetActive(false);
                        AttendanceStamp.SetActive(true);
                        ShiningEffect.SetActive(false);
                    }

                }
                break;
            // Rewards that are not complete show no stamp or effect.
            default:
                {
                    AttendanceStampAni.SetActive(false);
                    AttendanceStamp.SetActive(false);
                    ShiningEffect.SetActive(false);
                }
                break;
        }
        bool cur_day    = eventInfo.GetLastAchieveRewardIndex() == mRewardData.idx;
        CurrentDayFrame.SetActive(cur_day);
        // The day label is idx followed by the localized suffix; idx 3 gives "3" plus that suffix.
        RewardDay.text  = mRewardData.idx + DataString.Get("UI_TEXT_DAY_COUNT");
    }
}
