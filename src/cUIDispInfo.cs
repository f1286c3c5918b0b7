using UnityEngine;

// 汎用用表示簡易ツールチップ
public class cUIDispInfo : MonoBehaviour {
	// 表示アイコン
	public UISprite mSprIcon;

	// ツールチップ
	public GameObject mTooltip;
	public UILabel mLblTooltip;
	public bool mTooltipEnabled;

	// Use this for initialization
	void Awake()
	{
		// Tooltips stay off until setData gives them content, and they start hidden.
		mTooltipEnabled = false;
		doReleaseTooltip();
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void setData(string icon, string desc)
	{
		mSprIcon.spriteName = icon;
		mLblTooltip.text = desc;
		mTooltipEnabled = true;
	}
	
	//------------------------------------------
	// プッシュ
	private void doPressTooltip()
	{
		// Before setData is called, a press shows nothing.
		if(mTooltipEnabled){
			mTooltip.gameObject.SetActive(true);
		}
	}
	
	//------------------------------------------
	// リリース
	private void doReleaseTooltip()
	{
		mTooltip.gameObject.SetActive(false);
	}
}
