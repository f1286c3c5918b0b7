/*
 * Draws one castle entry on the guild-struggle map and opens its detail popup when chosen. SetData
 * stores the castle row and rebuilds the name, icon, guild label and two indicators from the
 * manager's search data; OnCityInfo records the row as the manager's current castle and hands the
 * same row to a new cUIGuildStruggleCityInfo.
 */
using UnityEngine;

public class cUIGuildStruggleCityItem : MonoBehaviour
{
	public UISprite CityIcon;
	public UILabel CityName;
	public UITexture GuildIcon;
	public UILabel GuildName;

	public GameObject obj_PlayerOccupiedIndicator;
	public GameObject obj_FlagLightIndicator;

	// Non ugui
	private DataFormGuildCastleInfo mGuildCastleData;

	public void SetData(DataFormGuildCastleInfo guild_castle_data)
	{
		mGuildCastleData = guild_castle_data;

		BuildUI();
	}

	private void BuildUI()
	{
		CityIcon.spriteName = mGuildCastleData.castle_icon;
		CityName.text = mGuildCastleData.castle_name;

		tGuildStruggleSearch search = cGuildStruggleManager.Instance.Search;
		// Without search data the entry shows the not-joined text with both indicators off.
		if (search == null)
		{
			GuildIcon.gameObject.SetActive(false);
			GuildName.text = DataString.Get("UI_GUILD_NOT_JOIN");
			obj_FlagLightIndicator.SetActive(false);
			obj_PlayerOccupiedIndicator.SetActive(false);
			return;
		}
		System.Collections.Generic.List<tGuildStruggleSearch.tCastleDataBase> occupy = search.GetOccypyingCastleData(mGuildCastleData.castle_info_no);

		if (occupy.Count > 0)
		{
			tGuildStruggleSearch.tCastleDataBase castledata = occupy[0];

			// On a play date the label shows the leading candidate's name with no symbol;
			// otherwise it shows the occupying guild's name and symbol. An empty name in either
			// case falls back to the not-joined text.
			if(cGuildStruggleManager.Instance.IsPossiblePlayDate)
			{
				if (!string.IsNullOrEmpty(castledata.rank_first_guild_name))
				{
					GuildName.text = castledata.rank_first_guild_name;
					GuildIcon.gameObject.SetActive(false);
				}
				else
				{
					GuildName.text = DataString.Get("UI_GUILD_NOT_JOIN");
					GuildIcon.gameObject.SetActive(false);
				}
			}
			else
			{
				if (!string.IsNullOrEmpty(castledata.guild_name))
				{
					GuildName.text = castledata.guild_name;
					GuildIcon.gameObject.SetActive(true);
					GuildIcon.mainTexture = Util.getGuildSymbolTex(castledata.guild_icon);
				}
				else
				{
					GuildName.text = DataString.Get("UI_GUILD_NOT_JOIN");
					GuildIcon.gameObject.SetActive(false);
				}
			}
			// Lit when the first occupying entry's guild number equals the player's guild number.
			obj_FlagLightIndicator.SetActive(castledata.guild_no == GlobalData.Instance.UserInfo.mGuildNo);
		}
		else
		{
			GuildIcon.gameObject.SetActive(false);
			GuildName.text = DataString.Get("UI_GUILD_NOT_JOIN");
			obj_FlagLightIndicator.SetActive(false);
		}

		if (search.my_occupy_castle_list.Count == 0)
		{
			obj_PlayerOccupiedIndicator.SetActive(false);
		}
		else
		{
			// Lit when this castle's number appears in the player's own occupied castle list.
			obj_PlayerOccupiedIndicator.SetActive(search.my_occupy_castle_list.Find(a => a.castle_info_no == mGuildCastleData.castle_info_no) != null);
		}

	}

	private void OnCityInfo()
	{
		// Stored on the manager before the popup is built, so code reading CurrCastleInfo sees
		// this castle.
		cGuildStruggleManager.Instance.CurrCastleInfo = mGuildCastleData;

		var popup_prefab = LocalDefine.GetPopupPrefab("Popup_GuildStruggle_City_Info");
		var popup_obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_prefab);
		var popup = popup_obj.GetComponent<cUIGuildStruggleCityInfo>();
		popup.SetData(mGuildCastleData);
	}
}
