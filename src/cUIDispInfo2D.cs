using UnityEngine;

// 汎用用表示簡易ツールチップ
public class cUIDispInfo2D : MonoBehaviour {
	// 表示アイコンの画像
	public UIImageButton mImgButton;

	// サムネイル状態のセット
	// icon : アイコンの名の情報
	// desc : ツールチップで使う説明文
	public void setData(string icon, string desc)
	{
		// desc is ignored here, so this variant shows no tooltip text.
		mImgButton.SetImages(icon);
	}
}
