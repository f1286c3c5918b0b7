/*
 * Fills the home land level-up popup: the title shows the next level, the two level labels show
 * current and next, and each count label shows the lands allowed at that level.
 */
using UnityEngine;

public class cUIHomeLandLevelUP : PopupBase {
	// LABEL
	public UILabel TitleLabel;
	public UILabel CurrentLevel;
	public UILabel NextLevel;
	public UILabel CurrentLandCountLabel;
	public UILabel NextLandCountLabel;

	public void SetData( int currentLV )
	{
		this.TitleLabel.text = string.Format( DataString.Get("UI_TEXT_NEWLAND_LEVEL_UP_TITLE"), currentLV+1 );
		this.CurrentLevel.text = LocalDefine.GetConcatString( "Lv", currentLV );
		this.NextLevel.text = LocalDefine.GetConcatString( "Lv", currentLV+1 );

		// For currentLV 4, this reads the land counts for levels 4 and then 5.
		int landCount = GameData.Instance.mHomeLandInfo.GetLandCount( currentLV );
		this.CurrentLandCountLabel.text = LocalDefine.GetConcatString( DataString.Get("UI_LABEL_LAND_COUNT"), " ", landCount );

		landCount = GameData.Instance.mHomeLandInfo.GetLandCount( currentLV+1 );
		this.NextLandCountLabel.text = LocalDefine.GetConcatString( DataString.Get("UI_LABEL_LAND_COUNT"), " ", landCount );
	}

	/// <summary>
    /// 終了ボタンが押された時のイベント処理
    /// </summary>
	private void OnClose()
	{
		// Closing goes through the shared PopupBase close path.
		this.ClosePopup();
	}
}
