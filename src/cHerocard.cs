/*
 * Shows one hero: SetData stores the info and UpdateUI sets the face texture from hero data and
 * costume, the grade sprite at pixel-perfect size, and the name label.
 */
using UnityEngine;

public class cHeroCard : MonoBehaviour
{
	public UITexture mFace;
	public UISprite mGrade;
	public UILabel mName;
	
	
	private cHeroInfo mHeroInfo;
	
	
	public void SetData(cHeroInfo hero_info)
	{
		mHeroInfo = hero_info;
		UpdateUI();
	}
	
	private void UpdateUI()
	{
		mFace.mainTexture = Util.getFaceTex(mHeroInfo.hero_data, mHeroInfo.CostumeInfo.costume_info_no);
		mGrade.spriteName = mHeroInfo.getUIIconGrade();
		mGrade.MakePixelPerfect();
		mName.text = mHeroInfo.hero_data.name;
	}
}
