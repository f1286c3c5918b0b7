/*
 * Each frame, slides a marker along a horizontal gauge by elapsed battle time. It runs from MIN_DX
 * at time 0 to MAX_DX at MAX_TIME. It also sets the marker icon from a name pattern, falling back
 * to the flag icon.
 */
using UnityEngine;

public class cUIMissionDefenceGaugeInfo : MonoBehaviour 
{
	public GameObject MyBox;
	public UISprite MyBoxIcon;

	/// <summary>
	/// Replaced by SetLimitTime and measured in the same units as cBattleTimer.ElapseTime.
	/// </summary>
	private int MAX_TIME = 1000;
	public int MIN_DX = -220;
	public int MAX_DX = 220;
	public float BoxDY = 55.0f;

	public string IconDefine = "cs_mission_defence_{0}_icon";

	void Awake()
	{
	}

	// Use this for initialization
	void Start () 
	{
	}

	public void SetLimitTime( int time )
	{
		this.MAX_TIME = time;
	}
	public void SetIcon( string icon )
	{
		string DefaultIcon = "flag";

		string SetIcon = string.Format( this.IconDefine, icon );
		
		UISpriteData SetSprite = this.MyBoxIcon.atlas.GetSprite( SetIcon );

		// Example: icon "tower" looks up "cs_mission_defence_tower_icon", and if the atlas lacks
		// it, the flag sprite built from the same pattern is used instead.
		this.MyBoxIcon.spriteName = ( SetSprite == null) ? string.Format( this.IconDefine, DefaultIcon ) : SetIcon;

		this.MyBoxIcon.MakePixelPerfect();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Always moves immediately, so the tweened branch of SetPosition is not used from here.
		this.SetPosition( MyBox.transform, cBattleTimer.ElapseTime, true );
	}

	private void SetPosition( Transform trans, float time, bool immediately )
	{
		float minDx = this.MIN_DX;
		float maxDx = this.MAX_DX;

		float rangeDx = maxDx - minDx;
		// Example: elapsed 250 of 1000 gives rate 0.25 and dx = -220 + 440 * 0.25 = -110. Later
		// times clamp at 220.
		float rate = Mathf.Clamp01( time / this.MAX_TIME );
		float rateDx = rangeDx * rate;

		float dx = minDx + rateDx;

		Vector3 pos = new Vector3( dx, BoxDY, 0 );

		if( immediately )
		{
			trans.localPosition = pos;
		}
		else
		{
   			iTween.Stop( trans.gameObject );

			iTween.MoveTo( trans.gameObject, iTween.Hash( "position", pos ,"time", 0.5f , "islocal", true, "ignoretimescale", false ));
		}
		
	}
}
