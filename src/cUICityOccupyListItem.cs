using UnityEngine;

/// <summary>
/// Row for a castle the guild holds, showing its icon, name, points, grade text and buff bonus.
/// </summary>
public class cUICityOccupyListItem : cUIScrollListBase
{
	// 랭크 아이콘
	public UISprite Icon;

	// 길드 성벽의 등급에 따라 다른텍스트..
	public GameObject[] CityGradeText;

	// 공성지 이름
	public UILabel Name;

	// 점령 포인트
	public UILabel OccupyPoint;

	// 성벽 버프아이콘
	public UISprite BuffIcon;

	// 성벽 버프 퍼센트
	public UILabel BuffPercent;

	private tGuildStruggleInfo.tOccupyCastleData mCastleData = null;

	// 세팅
	public void SetData( tGuildStruggleInfo.tOccupyCastleData castle_data )
	{
		mCastleData = castle_data;

		BuildUI();
	}

	private void BuildUI()
	{
		// 이 길드 성벽 정보...
		DataFormGuildCastleInfo castle_info = GameData.Instance.mGuildCastleInfo.Get( mCastleData.castle_info_no );

		// Unknown castle info leaves the row untouched.
		if( castle_info == null )
		{
			return;
		}

		Icon.spriteName = castle_info.castle_icon;

		Name.text = castle_info.castle_name;

		OccupyPoint.text = mCastleData.occupy_point.ToString( "#,##0" );

		for( int i=0; i<CityGradeText.Length; i++ )
		{
			// grade_type starts at 1, so grade 1 enables entry 0; a grade outside the array hides
			// every entry.
			CityGradeText[i].SetActive( i == castle_info.grade_type - 1 );
		}

		// 버프 아이템
		DataFormItem item_info = GameData.Instance.mItems.Get( castle_info.buff_item_info_no );

		// Without buff item data the icon and percent keep their previous values.
		if( item_info == null )
		{
			return;
		}

		// 100을 빼서 퍼센트를 구한다..
		int percent = Mathf.Max( 0, item_info.hp - 100 );

		BuffIcon.spriteName = item_info.icon;
		BuffPercent.text = LocalDefine.GetConcatString( "+", percent, "%" );
	}
}
