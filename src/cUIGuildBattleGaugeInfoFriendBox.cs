/*
 * Marker for one guild member on the battle score track: SetData shows the leader face, nickname
 * and raw score, and an info box is visible only between a press and a release.
 */
using UnityEngine;

public class cUIGuildBattleGaugeInfoFriendBox : MonoBehaviour
{
	public UITexture HeroIcon;
	public GameObject InfoBox;
	public UILabel Name;
	public UILabel Score;

	cGuildBattleUserRankList.GuildUserRankData mData;
	// Use this for initialization
	void Start ()
	{
		// Info box starts hidden and only press/release toggle it.
		this.InfoBox.SetActive(false);
	}

	// Update is called once per frame
	void Update ()
	{

	}

	public void SetData(cGuildBattleUserRankList.GuildUserRankData data)
	{
		this.mData = data;

		// Face comes from the member's leader mercenary number and costume number.
		this.HeroIcon.mainTexture = Util.getFaceTex(cDataUtil.GetDataFormHero(data.leader_mercenary_info_no), data.leader_costume_info_no);
		this.Name.text = data.nick_name;
		this.Score.text = data.score.ToString();
	}

	void OnHeroPress()
	{
		this.InfoBox.SetActive(true);
	}

	void OnHeroRelease()
	{
		this.InfoBox.SetActive(false);
	}
}
