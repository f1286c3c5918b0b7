/*
 * Guild siege lobby: Start fills a castle info panel and guild and member ranking lists from the
 * guild war data in GlobalData, then shows the first tab. Tabs and Parents are parallel arrays,
 * with index i of Tabs being the button for the panel at index i of Parents. SetTab activates only
 * the panel at the given index. Buttons change scenes or open popups, and the weapon selection
 * popup writes its choice back to both this component and GlobalData.
 */
using System;
using UnityEngine;

[Obsolete("이 컴포넌트는 사용되지 않습니다. (cGuildStruggle... 대체됨.)")]
public class cUIGuildWarLobby : MonoBehaviour {
    #region UI Rules
    public GameObject mTopInfoObject;		// Inspector에서 셋팅되는 상단 정보창 prefab object
    public GameObject[] Tabs;
    public GameObject[] Parents;
    public UIDraggablePanel2 UserScrollView;
    public UIDraggablePanel2 GuildScrollView;

    public UISprite SelectedWeaponIcon;
    public UIButton BattleButton;
    #endregion

    #region Data Rules
    private DataFormRaidWeapon mSelectedData;
    #endregion

    #region Mono Behaviour
    /// <summary>
    /// Every panel is activated here and hidden again in Start, so components under panels that
    /// start inactive still get their Awake call before being hidden.
    /// </summary>
    void Awake() {
        for(int i = 0; i < Parents.Length; i++) {
            Parents[i].SetActive(true);
        }
    }

    void Start() {
        for (int i = 0; i < Parents.Length; i++) {
            Parents[i].SetActive(false);
        }
        Util.makeTopAdd(mTopInfoObject, MoneyCostType.GUILD_SHOP_POINT, true, true,MoneyCostType.AP);

        BuildUI();
        // Runs after BuildUI, so whatever BuildMemberRankList hid, the guild ranking panel at
        // index 0 ends up as the visible one.
        SetTab(0);
    }

    void Update() {
    }
    #endregion


    #region UI Action
    void BuildUI() {
        BuildInfoUI();

        BuildGuildRankList();
        BuildMemberRankList();
    }

    public UILabel InfoCastleName;
    public UISprite InfoStarGrade;
    void BuildInfoUI() {
        var data = GameData.Instance.mSiegeInfo.Get(GlobalData.Instance.GuildDataInfo.GuildWarInfo.SiegeInfoNo);
        InfoCastleName.text = data.siege_name;
        InfoStarGrade.spriteName = GetStar(data.grade);
        InfoStarGrade.MakePixelPerfect();

        // With no selected weapon the icon is hidden; with one, only the sprite name is set and
        // the icon's active state is left as it is.
        if (GlobalData.Instance.GuildDataInfo.SelectedWeapon == null) {
            SelectedWeaponIcon.gameObject.SetActive(false);
        } else {
            var weaponData = GameData.Instance.mItems.Get(GlobalData.Instance.GuildDataInfo.SelectedWeapon.item_info_no);
            SelectedWeaponIcon.spriteName = weaponData.icon;
        }

        // Battle is enabled only when siege_open is exactly 1 and the selected siege is the
        // current one; siege_open 1 with a different SelectedSiegeInfoNo leaves it disabled.
        var siegeOpen = (GlobalData.Instance.GuildDataInfo.GuildWarInfo.TopRankList.siege_open == 1);
        var selectedCity = (GlobalData.Instance.GuildDataInfo.GuildWarInfo.SelectedSiegeInfoNo == GlobalData.Instance.GuildDataInfo.GuildWarInfo.SiegeInfoNo);
        BattleButton.isEnabled = siegeOpen && selectedCity;
    }

    /// <summary>
    /// Grades 1 and 2 get their own sprite; every other value, including 0 or a negative grade,
    /// falls back to the class 3 sprite.
    /// </summary>
    string GetStar(int grade) {
        switch(grade) {
            case 1:
                return "cs_guild_suppression_class_1_big";
            case 2:
                return "cs_guild_suppression_class_2_big";
            default:
                return "cs_guild_suppression_class_3_big";
        }
    }

    /// <summary>
    /// Returns the threshold of the next higher grade, checking from S downward so the first
    /// threshold reached wins. With S = 2000 and A = 1000, a score of 1500 returns 2000, and any
    /// score at or above S returns the 99999999 cap. The cascade relies on the constants descending
    /// from S to E.
    /// </summary>
    int GetCurrentMaxScore(int score) {
        var S = cDataUtil.GetConstant("guild_battle_score_s");
        var A = cDataUtil.GetConstant("guild_battle_score_a");
        var B = cDataUtil.GetConstant("guild_battle_score_b");
        var C = cDataUtil.GetConstant("guild_battle_score_c");
        var D = cDataUtil.GetConstant("guild_battle_score_d");
        var E = cDataUtil.GetConstant("guild_battle_score_e");
        if (score >= S) {
            return 99999999;
        } else if (score >= A) {
            return S;
        } else if (score >= B) {
            return A;
        } else if (score >= C) {
            return B;
        } else if (score >= D) {
            return C;
        } else if (score >= E) {
            return D;
        } else {
            return E;
        }
    }

    /// <summary>
    /// Same top-down cascade as GetCurrentMaxScore but yields the grade letter; a score below E
    /// gives F, and with A = 1000 and S = 2000 a score of exactly 1000 gives A.
    /// </summary>
    string GetGuildRank(int score) {
        var S = cDataUtil.GetConstant("guild_battle_score_s");
        var A = cDataUtil.GetConstant("guild_battle_score_a");
        var B = cDataUtil.GetConstant("guild_battle_score_b");
        var C = cDataUtil.GetConstant("guild_battle_score_c");
        var D = cDataUtil.GetConstant("guild_battle_score_d");
        var E = cDataUtil.GetConstant("guild_battle_score_e");
        if (score >= S) {
            return "S";
        } else if (score >= A) {
            return "A";
        } else if (score >= B) {
            return "B";
        } else if (score >= C) {
            return "C";
        } else if (score >= D) {
            return "D";
        } else if (score >= E) {
            return "E";
        } else {
            return "F";
        }
    }

    public void SetTab(int index) {
        for (int i = 0; i < Tabs.Length; i++) {
            EnableTab(i, i == index);
        }
    }

    /// <summary>
    /// Tabs[index] needs a UIImageButton, and Parents must be at least as long as Tabs, since the
    /// same index addresses both arrays.
    /// </summary>
    void EnableTab(int index, bool isEnable) {
        UIImageButton buttonSprite = Tabs[index].GetComponent<UIImageButton>();
        buttonSprite.SetImages((isEnable) ? "cs_tap_active" : "cs_tap_inactive");

        Parents[index].SetActive(isEnable);
    }

    void BuildMemberRankList() {

        // Without a user ranking list, or when the chosen siege is not the current one, the member
        // tab button and its panel are hidden and UserScrollView is never initialized.
        if (GlobalData.Instance.GuildDataInfo.GuildWarInfo.UserRankList == null) {
            Tabs[1].gameObject.SetActive(false);
            Parents[1].gameObject.SetActive(false);
            return;
        }

        if (GlobalData.Instance.GuildDataInfo.GuildWarInfo.SelectedSiegeInfoNo != GlobalData.Instance.GuildDataInfo.GuildWarInfo.SiegeInfoNo) {
            Tabs[1].gameObject.SetActive(false);
            Parents[1].gameObject.SetActive(false);
            return;
        } 

        var entryCnt = GlobalData.Instance.GuildDataInfo.GuildWarInfo.UserRankList.list.Length;
        // The fill callback reads the list from GlobalData when it runs, not from a copy taken
        // here; index runs from 0 to entryCnt - 1.
        UserScrollView.Init(entryCnt, (item, index) => {
            var info = item.Target.GetComponent<cUIGuildWarGuildUserRankListItem>();
            info.SetData(GlobalData.Instance.GuildDataInfo.GuildWarInfo.UserRankList.list[index]);
        });
    }

    void BuildGuildRankList() {
        var guildRankInfo = GlobalData.Instance.GuildDataInfo.GuildWarInfo.GuildRankList;
        if (guildRankInfo == null) {
            return;
        }

        var entryCnt = guildRankInfo.list.Length;
        GuildScrollView.Init(entryCnt, (item, index) => {
            var info = item.Target.GetComponent<cUIGuildWarGuildRankListItem>();
            info.SetData(GlobalData.Instance.GuildDataInfo.GuildWarInfo.GuildRankList.list[index]);
        });
    }

    void doBack() {
        SceneChanger.LoadLevelPrev();
    }

    void OnGuildListTab() {
        SetTab(0);
    }

    void OnGuildUserListTab() {
        SetTab(1);
    }

    void OnBattleReadyButton() {
        GlobalData.Instance.CoreType = ECoreType.GuildWar;
        SceneChanger.LoadLevel("HeroManagement2D");
    }

    void OnRewardInfoButton() {
        var popupObject = LocalDefine.GetPopupPrefab("Popup_FriendRaidRewardInfo");
        var goPopup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupObject);
        var cmp = goPopup.GetComponent<cUIFriendRaidRewardInfo>();

        // Rewards are looked up by SelectedSiegeInfoNo, the chosen siege, not by the SiegeInfoNo
        // used for the info panel.
        var rewardList = GameData.Instance.mSiegeRewardInfo.GetWithSiegeInfo(GlobalData.Instance.GuildDataInfo.GuildWarInfo.SelectedSiegeInfoNo);

        cmp.SetTitle(string.Format(DataString.Get("UI_TEXT_REWARD_TITLE"), DataString.Get("UI_TEXT_GUILD_BATTLE")));
        cmp.SetDataForSiegeInfo(rewardList);
    }

    void OnMakeWeaponButton() {
        var popupObject = LocalDefine.GetPopupPrefab("Popup_WeaponMake");
        var goPopup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupObject);
    }

    void OnSelectWeaponButton() {
        var popupObject = LocalDefine.GetPopupPrefab("Popup_WeaponSelect");
        var goPopup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupObject);
        var cmp = goPopup.GetComponent<cUIWeaponSelectPopup>();

        // mSelectedData is assigned only by this callback, so the first time the popup opens it
        // receives null.
        cmp.SetData(mSelectedData);
        cmp.SelectCallback = form => {
            mSelectedData = form;

            GlobalData.Instance.GuildDataInfo.SelectedWeapon = form;
            // A null choice clears the selection and hides the icon; a non-null one shows the icon
            // with the item's sprite.
            if (form == null) {
                SelectedWeaponIcon.gameObject.SetActive(false);
            } else {
                var data = GameData.Instance.mItems.Get(form.item_info_no);
                SelectedWeaponIcon.gameObject.SetActive(true);
                SelectedWeaponIcon.spriteName = data.icon;
            }
        };
    }
    #endregion
}
