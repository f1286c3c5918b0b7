/*---------------------------------------------------------------------------------------*/
using UnityEngine;
/*---------------------------------------------------------------------------------------*/


/*---------------------------------------------------------------------------------------*/
public class cUIGuildStruggleCityInfoListItem : cUIScrollListBase
{
	public UILabel	lbl_Name;
	public UILabel	lbl_Level;
	public UITexture tex_Icon;
	public UILabel lbl_MemberCnt;
	public UILabel lbl_MasterName;

	/// <summary>
	/// Fills the row from a castle search entry. The member count and master name labels are
	/// optional and are skipped when not assigned, while the name, level and icon are always set.
	/// </summary>
	public void Set(tGuildStruggleSearch.tCastleDataBase data)
	{
		lbl_Name.text = data.guild_name;
		lbl_Level.text = "Lv." + data.guild_level;

		// Member Count
		if(lbl_MemberCnt != null)
		{
			// A count of 12 shows the localized member label, then "12 / 30"; zero or less shows a
			// dash.
			if(data.guild_member_cnt > 0)
			{
				lbl_MemberCnt.text = DataString.Get("UI_TEXT_GUILD_MEMBER") + " " + data.guild_member_cnt + " / " + 30;
			}
			else
			{
				lbl_MemberCnt.text = "-";
			}
		}
		if(lbl_MasterName != null)
		{
			lbl_MasterName.text = data.guild_master_nick_name;
		}
		tex_Icon.mainTexture = Util.getGuildSymbolTex(data.guild_icon);
	}
}
