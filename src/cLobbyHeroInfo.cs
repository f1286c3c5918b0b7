using UnityEngine;

/// <summary>
/// Display-only holder; assign the labels and sprites in the Inspector.
/// </summary>
public class cLobbyHeroInfo : MonoBehaviour {
	public UILabel	mLblLevel;
	public UILabel	mLblName;
	/// <summary>
	/// Six slots sized for star icons; serialized Inspector values replace this default.
	/// </summary>
	public UISprite[] mSprStars = new UISprite[6];
	public UISprite[] mSprSkills = new UISprite[2];

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
