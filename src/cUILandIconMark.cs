/*
 * Shows one land marker with its name and owner, its grade label and occupied or unoccupied
 * graphics. It then places the marker at a random point on a ring around its parent.
 */
using UnityEngine;



public class cUILandIconMark : MonoBehaviour {

	// UILabel
	public UILabel LandNameLabel;
	public UILabel LandClassNameLabel;

	// GameObject
	public GameObject OccupyLandObject;
	public GameObject UnoccupyLandObject;

	// 土地アイコンの表示
	public void SetData( int nIndex, string landName, int landType, bool isOccupy, string ownerName )
	{
		this.gameObject.SetActive( true );

		// 所有者名がある場合
		if( ownerName != null && ownerName.Length > 0 )
		{
			this.LandNameLabel.text = LocalDefine.GetConcatString( landName, "(", ownerName, ")" );
		}
		else
		{
			// An owner name that is null or empty still gets parentheses, which hold the localized
			// empty-land text instead.
			this.LandNameLabel.text = LocalDefine.GetConcatString( landName, "(", DataString.Get("UI_TEXT_NEWLAND_EMPTY"), ")" );
		}

		NewLandDefine.SetLandGradeLabel( this.LandClassNameLabel, landType );
		if( isOccupy )
		{
			OccupyLandObject.SetActive(true);
			UnoccupyLandObject.SetActive(false);
		}
		else
		{
			OccupyLandObject.SetActive(false);
			UnoccupyLandObject.SetActive(true);
		}

		Vector3 pos = Vector3.zero;

		// nIndex picks a quadrant: 1 gives negative x and y, 2 gives negative x and positive y,
		// and any other value gives positive x and y. Each component's magnitude stays within 0.2
		// to 1.0, which keeps the direction away from the axes.
		if( nIndex == 1 )
			pos = new Vector3( Random.RandomRange(-1.0f, -0.2f), Random.RandomRange(-1.0f, -0.2f), 0 );
		else if( nIndex == 2 )
			pos = new Vector3( Random.RandomRange(-1.0f, -0.2f), Random.RandomRange(0.2f, 1.0f), 0 );
		else
			pos = new Vector3( Random.RandomRange( 0.2f, 1.0f), Random.RandomRange(0.2f, 1.0f ), 0 );

		// Normalizing gives the direction unit length, so the following scale alone sets the
		// distance from the parent's origin, between 210 and 245 units.
		pos.Normalize();

		this.transform.localPosition = pos*Random.RandomRange( 210.0f, 245.0f );
	}
}
