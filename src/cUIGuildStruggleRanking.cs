/*
 * Shows the ranking popup for one castle. SetData stores the castle record, sets the titles and
 * cold-time notice, fills today's and yesterday's guild lists from
 * cGuildStruggleManager.Instance.Rank, and opens the today tab. During cold time, both lists stay
 * uninitialized.
 */
using UnityEngine;

public class cUIGuildStruggleRanking : PopupBase
{
	public UILabel[] CityRankName;
	public GameObject CityRankParent;
	public GameObject YesterRankParent;
	public UIDraggablePanel2 CityRankScrollView;
	public UIDraggablePanel2 YesterdayRankScrollView;
	public GameObject ColdTimeDesc;

	private DataFormGuildCastleInfo mGuildCastleData;

	public void SetData(DataFormGuildCastleInfo guild_castle_data)
	{
		mGuildCastleData = guild_castle_data;

		BuildUI();

		MakeCityRankScrollView();
		MakeYesterdayRankScrollView();
		OnTabCityRank();
	}

	private void BuildUI()
	{
		// Every title label gets the castle name followed by the rank label text.
		for (int i = 0; i < CityRankName.Length; ++i) {
			CityRankName[i].text = LocalDefine.GetConcatString(mGuildCastleData.castle_name, DataString.Get("UI_LABEL_RANK"));
		}

		bool is_cold_time = cGuildStruggleManager.Instance.IsColdTime;
		if (ColdTimeDesc != null) {
			ColdTimeDesc.SetActive(is_cold_time);
		}
	}

	private void MakeCityRankScrollView()
	{
		// Cold time, or a castle with no rank data, leaves this list uninitialized.
		if (cGuildStruggleManager.Instance.IsColdTime) {
			return;
		}

		tGuildStruggleRank.tCastleRankData castle_rank_info = cGuildStruggleManager.Instance.Rank.GetCastleRankData(mGuildCastleData.castle_info_no);
		if (castle_rank_info == null) {
			return;
		}

		var guild_rank_list = castle_rank_info.today_guild_list;
		// Init takes the row count and a fill callback, and each row index maps straight to
		// today_guild_list.
		CityRankScrollView.Init(guild_rank_list.Count, (item, index) => {
			var listitem = item.Target.GetComponent<cUICityGuildRankListItem>();
			listitem.SetData(guild_rank_list[index]);
		});
		// The scroll ratio is reset to 0 once the list is built.
		CityRankScrollView.ScrollRatio = 0f;
	}

	private void MakeYesterdayRankScrollView()
	{
		if (cGuildStruggleManager.Instance.IsColdTime) {
			return;
		}

		tGuildStruggleRank.tCastleRankData castle_rank_info = cGuildStruggleManager.Instance.Rank.GetCastleRankData(mGuildCastleData.castle_info_no);
		if (castle_rank_info == null) {
			return;
		}

		var guild_rank_list = castle_rank_info.yesterday_guild_list;
		// Same flow as the today list, but rows come from yesterday_guild_list.
		YesterdayRankScrollView.Init(guild_rank_list.Count, (item, index) => {
			var listitem = item.Target.GetComponent<cUICityGuildRankListItem>();
			listitem.SetData(guild_rank_list[index]);
		});
		YesterdayRankScrollView.ScrollRatio = 0f;
	}

	/// <summary>
	/// The tabs toggle the two parents so that only one ranking list is visible at a time.
	/// </summary>
	private void OnTabCityRank()
	{
		CityRankParent.SetActive(true);
		YesterRankParent.SetActive(false);
	}

	private void OnTabYesterdayRank()
	{
		CityRankParent.SetActive(false);
		YesterRankParent.SetActive(true);
	}
}
