/*
 * Win variant of the friend match popup. It supplies the two win clip names and fills two list
 * rows. Row 0 gets the player's group-1 leader face, lord level and nickname; row 1 gets the same
 * details for the opponent from GlobalData.Instance.FriendInfo.
 */
using UnityEngine;

public class cUIFriendMatchWinPopup : cUIFriendMatchPopupBase {
    [System.Serializable]
    public class cListItem
    {
        public UITexture LeaderIcon;
        public UILabel Level;
        public UILabel Name;

        /// <summary>
        /// The label reads "Lv " plus the number, e.g. 35 gives "Lv 35"; the face texture combines
        /// the hero form with the costume number, which defaults to 0.
        /// </summary>
        public void SetData(int leader_mercenary_info_no, int level, string nickname, bool is_me, int costume_info_no = 0)
        {
           LeaderIcon.mainTexture = Util.getFaceTex(cDataUtil.GetDataFormHero(leader_mercenary_info_no), costume_info_no);
            Level.text = "Lv " + level;
            Name.text = nickname;
        }
    }

    public cListItem[] ListItem;

    public void SetListItem()
    {
        // opponent info
        cFriendInfo opponent_info = GlobalData.Instance.FriendInfo;
        // my info
        int leaderNo = cPlacementGroupManager.Instance.getGroupLeaderHeroNo(1);
        cHeroInfo leaderHero = GlobalData.Instance.UserInfo.GetHero(leaderNo);
        cUserInfo userInfo = GlobalData.Instance.UserInfo;

        ListItem[0].SetData(leaderHero.hero_info_no, userInfo.LordInfo.Level, userInfo.mNick, true, leaderHero.CostumeInfo.costume_info_no);
        ListItem[1].SetData(opponent_info.LeaderHero.hero_info_no, opponent_info.LordInfo.Level, opponent_info.mNick, false, opponent_info.LeaderHero.CostumeInfo.costume_info_no);
    }

    protected override string GetAnimationName()
    {
        return "friend_result_win";
    }

    protected override string GetAnimationName2()
    {
        return "pvp_result_win_2";
    }
}
