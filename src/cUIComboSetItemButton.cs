/*
 * Fills one hero icon in a combo set from hero form data: the face, grade star, attribute icon and
 * name, a cover when the player doesn't own the hero, and a named-hero mark. Selecting the icon
 * opens a detail popup for the stored hero.
 */
using UnityEngine;

public class cUIComboSetItemButton : MonoBehaviour
{
	public	UISprite		mSprBackGround;
	
	public	UITexture		mFace;
	public	UISprite		mStar;
	public	UISprite		mBattleType;
	public	UILabel			mLblName;
	
	public GameObject		mAlpha;
	public GameObject		mNamedHero;
	
	
	DataFormHero mFormHero;
	
	public void setData(DataFormHero dfh)
	{
		if( dfh == null )
		{
			Popup.Show("DataFormHero Data is null");
		}
		
		mFormHero = dfh;
		
		mFace.mainTexture = Util.getFaceTex(dfh.face);
		// The star sprite name is the prefix followed by the grade number, for example grade 3
		// gives "cs_vocabu_star_3".
		mStar.spriteName = LocalDefine.GetConcatString(new object[]{"cs_vocabu_star_", dfh.grade});
		mStar.MakePixelPerfect();
		
		string colorStr = "line_red";
		mBattleType.spriteName = cHeroInfo.GetIconAttribute(dfh.battleType);
		switch((cBattleType.EBattleType)dfh.battleType)
		{
			case cBattleType.EBattleType.Fire:
			colorStr = "line_red";
			break;
			
			case cBattleType.EBattleType.Wood:
			colorStr = "line_green";
			break;
			
			case cBattleType.EBattleType.Water:
			colorStr = "line_blue";
			break;
			
			case cBattleType.EBattleType.Special:
			colorStr = "line_violet";
			break;

			case cBattleType.EBattleType.Light:
			colorStr = "line_violet";
			break;
		}
		
		if(mLblName != null)
		{
			mLblName.text = dfh.name;
		}
		
		bool isUserHave = GlobalData.Instance.UserInfo.IsHaveHero( dfh.heroInfoNo );
		mAlpha.SetActive( !isUserHave );
		// The named mark shows only when mercenary_grade is exactly 1.
		mNamedHero.SetActive( dfh.mercenary_grade == 1 );
	}
	
	// モンブック詳細
	void doSelectItem()
	{
		// Instantiates the detail popup from its prefab and gives it the hero stored by the last
		// setData call.
		var obj = LocalDefine.GetPopupPrefab("Popup_MonBookDetail");
		GameObject inst = (GameObject)GameObject.Instantiate(obj);
		cUIMonBookDetail popup = inst.GetComponent<cUIMonBookDetail>();
		popup.setData(mFormHero);
	}
}
