using UnityEngine;


/// <summary>
/// 3D 지도 조각성 아이템
/// </summary>
public class cUI3DMapStruggleCastleItem : MonoBehaviour
{
	#region DATA

	/// <summary>
	/// DB Data
	/// </summary>
	DataFormGuildCastleInfo mGuildCastleForm	=	null;

	#endregion DATA

	#region METHOD
	/// <summary>
	/// 조각성 정보를 설정한다
	/// </summary>
	public void SetData( DataFormGuildCastleInfo castle_form )
	{
		// Stored only so that selecting the item can open the city info popup for this castle.
		mGuildCastleForm			=	castle_form;
	}

	/// <summary>
	/// UI 선택시
	/// </summary>
	void OnSelectItem()
	{
		// Opens the city info popup under the popup event handler, with its move-to-city button
		// hidden.
		GameObject	prefab			=	LocalDefine.GetPopupPrefab( "Popup_GuildStruggle_City_Info" );
		GameObject	obj				=	NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
		
		cUIGuildStruggleCityInfo	infoPopup	=	obj.GetComponent<cUIGuildStruggleCityInfo>();
		infoPopup.SetData(mGuildCastleForm);
		infoPopup.ShowMove2CityButton(false);
	}
	#endregion METHOD
}
