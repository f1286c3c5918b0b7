/*
 * Popup that lets the player pick one of the event plunder lands. On start it shows the try count
 * against the maximum and fills one title label per event land from the game data. Each select
 * handler stores the chosen land's event_home_land_info_no as the event type, closes this popup
 * and opens the plunder lobby match popup.
 */
using UnityEngine;
using static Protocol;

public class cUIChoiceEventPlunder : PopupBase
{
	public UILabel EventCount;

	public UILabel[] TitleText;

	void Start()
	{
		base.Start(); 

		EventCount.text = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_PLUNDER_EVENT_COUNT"),
		                                              cNewLandManager.Instance.EventPlunderInfo.TryCount,"/",cNewLandManager.Instance.EventPlunderInfo.m_maxCount);
		
		// TitleText needs at least as many labels as there are event lands, or the index runs out
		// of range.
		for(int i=0; i<cNewLandManager.Instance.EventPlunderInfo.m_listEventLandInfo.Count; i++)
		{
			cEventLandInfo eventLandInfo = cNewLandManager.Instance.EventPlunderInfo.m_listEventLandInfo[i];
			TitleText[i].text = GameData.Instance.mEventHomeLandInfo.Get(eventLandInfo.event_home_land_info_no).land_name;
		}
	}

	void OnSelect1()
	{
		// Entry 0 must exist in the event land list, just as OnSelect2 and OnSelect3 need entries
		// 1 and 2.
		int type = cNewLandManager.Instance.EventPlunderInfo.m_listEventLandInfo[0].event_home_land_info_no;
		cNewLandManager.Instance.EventPlunderInfo.SetEventType(type);
		ShowPlunderLobby();
	}

	void OnSelect2()
	{
		int type = cNewLandManager.Instance.EventPlunderInfo.m_listEventLandInfo[1].event_home_land_info_no;
		cNewLandManager.Instance.EventPlunderInfo.SetEventType(type);

		ShowPlunderLobby();
	}

	void OnSelect3()
	{
		int type = cNewLandManager.Instance.EventPlunderInfo.m_listEventLandInfo[2].event_home_land_info_no;
		cNewLandManager.Instance.EventPlunderInfo.SetEventType(type);

		ShowPlunderLobby();
	}

	void ShowPlunderLobby()
	{	
		ClosePopup();
		
		GameObject popup_object = LocalDefine.GetPopupPrefab("Popup_Plunder_Lobby_Match");
		GameObject ui_object = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_object);
		cUIPlunderTargetInfo ui = ui_object.GetComponent<cUIPlunderTargetInfo>();
		ui.BuildUI(true);
	}
	
}
