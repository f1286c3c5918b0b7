/// <summary>
/// Lose variant of the event PVP result popup: it plays the two lose clips, and SetListItem fills
/// the single row with the player's party leader for the current event sequence, lord level,
/// nickname and event rank.
/// </summary>
public class cUIResultLoseEventPVP : cUIResultEventPVPPopupBase
{
    public void SetListItem()
    {
        cEventPVPManager instance = cEventPVPManager.Instance;
        tEventPVPDetailInfo eventDetail = instance.EventPVPDetail;

        int leaderNo = instance.EventPVPParty.GetLeaderNo(instance.CurrEventPVPSeq);
        cHeroInfo heroInfo = GlobalData.Instance.UserInfo.GetHero(leaderNo);

        cUserInfo userInfo = GlobalData.Instance.UserInfo;

        ListItem[0].SetData(heroInfo.hero_info_no, userInfo.LordInfo.Level, userInfo.mNick, eventDetail.my_rank, true, heroInfo.CostumeInfo.costume_info_no);
    }

    protected override string GetAnimationName()
    {
        return "pvp_resultlose_new_1";
    }

    protected override string GetAnimationName2()
    {
        return "pvp_resultlose_new_2";
    }

    public void SoundLosePlay()
    {
        ESoundManager.Instance.Play(27);
    }
}
