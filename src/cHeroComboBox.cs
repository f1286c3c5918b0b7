/*
 * Shows a hero by its info number as a face and star sprite, with exactly one of the owned or
 * not-owned markers active depending on whether the user has that hero.
 */
using UnityEngine;

public class cHeroComboBox : MonoBehaviour
{
	public UITexture mFace;

	public UISprite mGrade;

	public GameObject mOwn;

	public GameObject mNothing;

	private DataFormHero mHeroData;

	public void setData(int hero_info_no)
	{
		this.mHeroData = cDataUtil.GetDataFormHero(hero_info_no);
		this.mFace.mainTexture = Util.getFaceTex(this.mHeroData, 0);
		this.mGrade.spriteName = "vocabu_herodetail_set_star_" + this.mHeroData.grade;
		this.mGrade.MakePixelPerfect();
		this.mOwn.SetActive(GlobalData.Instance.UserInfo.IsHaveHero(hero_info_no));
		this.mNothing.SetActive(!GlobalData.Instance.UserInfo.IsHaveHero(hero_info_no));
	}
}
