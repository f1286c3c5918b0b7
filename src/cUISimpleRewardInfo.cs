/*
 * Fills a small reward cell from a target type, an info number and a count. Type 1 looks up an
 * item, 2 equipment and 3 a hero.
 */
using UnityEngine;

public class cUISimpleRewardInfo : cUIScrollListBase 
{
	public UISprite mSprIcon;
	public UITexture mTexFace;
	public UISprite mSprGrade;
	public UILabel mLblCnt;

	public void setData(UIAtlas[] Atlas, int target_type, int target_info_no, int target_cnt, string str_grade = "star_")
	{
		string strIcon = string.Empty;
		int nCount = 0;
		int nGrade = 0;
		if(target_type == 1)
		{
			DataFormItem item = GameData.Instance.mItems.Get(target_info_no);
			if(item != null)
			{
				strIcon = item.icon;
				// Only items show a count, equal to target_cnt times item_amount. For example, 3 ×
				// 10 shows "x30", with commas added for large numbers.
				nCount = target_cnt * item.item_amount;
			}
			mSprIcon.gameObject.SetActive(true);
			mTexFace.gameObject.SetActive(false);
			mSprIcon.atlas = Atlas[0];
		}
		else if(target_type == 3)
		{
			mSprIcon.gameObject.SetActive(false);
			DataFormHero hero = GameData.Instance.mHeros.GetHero(target_info_no);
			mTexFace.gameObject.SetActive(hero != null);
			if(hero != null)
			{
				nCount = 0;
				nGrade = hero.grade;
				mTexFace.mainTexture = Util.getFaceTex(hero,0);
			}

		}
		else if(target_type == 2)
		{
			DataFormEquip equip = GameData.Instance.mEquip.Get(target_info_no);
			if(equip != null)
			{
				strIcon = equip.mIcon;
				nCount = 0;
				nGrade = equip.mGrade;
			}
			mSprIcon.gameObject.SetActive(true);
			mTexFace.gameObject.SetActive(false);
			mSprIcon.atlas = Atlas[1];
		}

		// With any other type, or a failed lookup, the sprite name is empty and the count label is
		// cleared.
		mSprIcon.spriteName = strIcon;
		if(mSprGrade != null)
		{
			mSprGrade.gameObject.SetActive(nGrade > 0);
			// The sprite name is the prefix followed by the grade, for example "star_" and 4 give
			// "star_4". Only a prefix other than the default resizes the sprite to pixel-perfect
			// size.
			mSprGrade.spriteName = str_grade + nGrade;
			if(str_grade != "star_") mSprGrade.MakePixelPerfect();
		}
		if(nCount == 0)
			mLblCnt.text = string.Empty;
		else 
			mLblCnt.text = "x" + Util.getValueWithCommaToString(nCount);
	}

}
