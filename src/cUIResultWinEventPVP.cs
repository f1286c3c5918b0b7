/// <summary>
/// Win variant of the event PVP result popup: it plays the two win clips, and SetListItem fills row
/// 0 with the enemy at the manager's TargetIndex and row 1 with the player's party leader for the
/// current event sequence, lord level, nickname and event rank.
/// </summary>
public class cUIResultWinEventPVP : cUIResultEventPVPPopupBase
{
    public void SetListItem()
    {
        cEventPVPManager instance = cEventPVPManager.Instance;
        tEventPVPDetailInfo eventDetail = instance.EventPVPDetail;
        tEventPVPEnemyData enemyData = instance.EventPVPEnemyList.enemy_list[instance.TargetIndex];

        int leaderNo = instance.EventPVPParty.GetLeaderNo(instance.CurrEventPVPSeq);
        cHeroInfo heroInfo = GlobalData.Instance.UserInfo.GetHero(leaderNo);

        cUserInfo userInfo = GlobalData.Instance.UserInfo;

        ListItem[0].SetData(enemyData.GetLeaderHeroInfoNo(), enemyData.level, enemyData.nickname, enemyData.rank, false, enemyData.GetLeaderCostumeInfoNo());
        ListItem[1].SetData(heroInfo.hero_info_no, userInfo.LordInfo.Level, userInfo.mNick, eventDetail.my_rank, true, heroInfo.CostumeInfo.costume_info_no);
    }

    protected override string GetAnimationName()
    {
        return "pvp_result_win_1";
    }

    protected override string GetAnimationName2()
    {
        return "pvp_result_win_2";
    }

    public void SoundWinPlay()
    {
        ESoundManager.Instance.Play(26);
    }
}
