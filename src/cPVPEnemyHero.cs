/*
 * Shows one enemy party member in a PVP list. SetData stores the entry, SetHeroData builds a
 * cHeroInfo from the hero table, and UpdateUI fills the icon, attribute, grade, level and
 * strengthen widgets, or hides them all for a null entry. SetHeroData must run before UpdateUI,
 * since UpdateUI reads mHeroInfo.
 */
using UnityEngine;
using LitJson;

public class cPVPEnemyHero : MonoBehaviour
{
	public UITexture mIcon;
	public UISprite mAttribute;
	public UISprite mGrade;
	public UILabel mStrengthen;
	public UILabel mLevel;

	public GameObject mMaxUpgradeOutline;

	private cColosseumEnemyList.cColosseumEnemyInfo.cEnemyInfoList mData;
	
	private cHeroInfo mHeroInfo;

	public void SetData(cColosseumEnemyList.cColosseumEnemyInfo.cEnemyInfoList data)
	{	
		if(data != null )
		{
			mData = data ;
		}
		else
		{
			mData = null;
		}

		SetHeroData();
		UpdateUI();
	}

	public void SetHeroData()
	{
		if(mData != null)
		{
			mHeroInfo = new cHeroInfo(-1, GameData.Instance.mHeros.GetHero(mData.mercenary_info_no));
		}
	}

	public void UpdateUI()
	{
		if(mData != null)
		{
			mIcon.gameObject.SetActive(true);
			mAttribute.gameObject.SetActive(true);
			mGrade.gameObject.SetActive(true);
			mLevel.gameObject.SetActive(true);
			
			mIcon.mainTexture = Util.getFaceTex(mHeroInfo.hero_data, mData.costume_info_no);
			mAttribute.spriteName = mHeroInfo.getIconBattleType3();
			mGrade.spriteName = mHeroInfo.getUIIconGrade();
			mGrade.MakePixelPerfect();
			
			mLevel.text = string.Format("LV.{0}", mData.level);
			
			// Strengthen of 0 or less hides the label; e.g. 3 shows "+3".
			if(mData.strengthen <= 0)
			{
				mStrengthen.gameObject.SetActive(false);
			}	
			else
			{
				mStrengthen.gameObject.SetActive(true);
				mStrengthen.text = LocalDefine.GetConcatString("+", mData.strengthen);
			}
				
			if(mMaxUpgradeOutline != null)
			{
				// The outline shows at strengthen 9 or above, e.g. 8 hides it and 9 shows it.
				if(mData.strengthen < 9)
				{
					mMaxUpgradeOutline.SetActive(false);
				}
				else
				{
					mMaxUpgradeOutline.SetActive(true);
				}
			}
		}
		else
		{
			mIcon.gameObject.SetActive(false);
			mAttribute.gameObject.SetActive(false);
			mGrade.gameObject.SetActive(false);
			mStrengthen.gameObject.SetActive(false);
			mLevel.gameObject.SetActive(false);

			if(mMaxUpgradeOutline != null)
			{
				mMaxUpgradeOutline.SetActive(false);
			}
		}
	}
}
