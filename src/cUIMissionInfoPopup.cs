/*
 * Fills a popup with a mission's type label, name and description from its table row. It also maps
 * each mission type to a localized string key.
 */
using UnityEngine;

public class cUIMissionInfoPopup : PopupBase
{
	public UILabel	MissionType;
	public UILabel	MissionTitle;
	public UILabel	MissionDescription;

	public void SetData(DataFormMission data)
	{
		this.MissionType.text	= GetMissionTypeString((DataFormMission.EMissionType)data.mission_type);
		this.MissionTitle.text	= data.mission_name;
		this.MissionDescription.text = data.mission_desc;
	}

	public static string GetMissionTypeString( DataFormMission.EMissionType type )
	{
		// Types not listed in the switch keep the normal key. CommandBlock, SkillBlock and Penalty
		// all share the penalty key.
		string idString = "UI_TEXT_MISSION_TYPE_NORMAL";

		switch( type )
		{
			case DataFormMission.EMissionType.Normal					: idString = "UI_TEXT_MISSION_TYPE_NORMAL"; break;
			case DataFormMission.EMissionType.TimeAttack				: idString = "UI_TEXT_MISSION_TYPE_TIMEATTACK"; break;
			case DataFormMission.EMissionType.Defence					: idString = "UI_TEXT_MISSION_TYPE_DEFENCE"; break;
			case DataFormMission.EMissionType.ProtectHero				: idString = "UI_TEXT_MISSION_TYPE_PROTECTHERO"; break;
			case DataFormMission.EMissionType.TargetKill				: idString = "UI_TEXT_MISSION_TYPE_TARGETKILL"; break;
			case DataFormMission.EMissionType.CommandBlock				: idString = "UI_TEXT_MISSION_TYPE_PANELTY"; break;
			case DataFormMission.EMissionType.SkillBlock				: idString = "UI_TEXT_MISSION_TYPE_PANELTY"; break;
			case DataFormMission.EMissionType.ObjectKill				: idString = "UI_TEXT_MISSION_TYPE_OBJECTKILL"; break;
			case DataFormMission.EMissionType.Penalty					: idString = "UI_TEXT_MISSION_TYPE_PANELTY"; break;
			case DataFormMission.EMissionType.DeathCounter				: idString = "UI_TEXT_MISSION_TYPE_DEATHCOUNTER"; break;
			case DataFormMission.EMissionType.HideAndSeek				: idString = "UI_TEXT_MISSION_TYPE_HIDEANDSEEK"; break;
			case DataFormMission.EMissionType.Overkill					: idString = "UI_TEXT_MISSION_TYPE_OVERKILL"; break;
		}

		return DataString.Get(idString);
	}
}
