/*
 * One evolution-material slot: setData fills the face, grade star, battle-type icon and a fixed
 * small background from a hero form. A click opens that hero's acquisition info popup.
 */
using UnityEngine;

public class cUIMonBookHeroEvolutionButton : MonoBehaviour
{
	public UIImageButton mButton;
	public UISprite mSprBackGround;
	public UITexture mFace;
	public UISprite mStar;
	public UISprite mBattleType;
	public GameObject mAlpha;

	private DataFormHero mFormHero;

	public void setData(DataFormHero dfh)
	{
		if(null == dfh)
			Popup.Show("DataFormHero Data is null");

		this.mFormHero = dfh;

		this.mFace.mainTexture = Util.getFaceTex( dfh, 0 );

		mStar.spriteName = cHeroInfo.GetIconGrade(dfh.grade);
		this.mStar.MakePixelPerfect();
		this.mBattleType.spriteName = cHeroInfo.GetIconAttribute( dfh.battleType );

		string background_name = "bg_slot_small_00";
		if (this.mButton != null) {
			this.mButton.SetImages(background_name);
		}
		if (this.mSprBackGround != null) {
			this.mSprBackGround.spriteName = background_name;
		}

		// The overlay is shown when isHave4MonBook is false.
		this.mAlpha.SetActive(!dfh.isHave4MonBook);
	}

	private void OnHeroClick()
	{
		// 히어로 정보 팝업 호출.
		GameObject popup = LocalDefine.GetPopupPrefab("Popup_MonBookHeroGetInfo");
		// The popup is parented under NGUI's popup event handler and keyed by ReferenceHeroInfoNo
		// rather than heroInfoNo, with its detail button hidden.
		GameObject newPopup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup);
		cMonBookHeroGetInfoPopup monBookHeroGetInfoPopup = newPopup.GetComponent<cMonBookHeroGetInfoPopup>();
		monBookHeroGetInfoPopup.setDataWithHeroReferenceInfoNo(this.mFormHero.ReferenceHeroInfoNo);
		monBookHeroGetInfoPopup.ShowDetailButton(false);
	}
}
