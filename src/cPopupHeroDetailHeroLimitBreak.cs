/*
 * Sets up the limit-break screen. Awake builds the top currency bar. setData registers this
 * popup's hero list and limit-break panels on the given cHeroDetail and initializes both.
 * ClosePopup hides this screen's root and brings back the cHeroDetail view and its two cameras.
 */
using UnityEngine;

/*
 * Class: cPopupHeroDetailHeroLimitBreak
 */
public class cPopupHeroDetailHeroLimitBreak : cPopupHeroDetailBase
{
	// Public Member Variable --------------------------
	// Inspector에서 참조해야할 것들
	// Heroes 기능에 사용되는 두개의 Root GameObject(상단정보, 캐릭터 앞모습, 재료영웅 리스트)
	public GameObject mParentObj;
	public GameObject mTopAddInfo;
	public cUIHeroDetailHeroList mHeroDetailHeroListLimitBreak;
	public cUIHeroDetailHeroLimitBreak mHeroDetailHeroLimitBreak;

	// Private Member - Variable --------------------------	
	private cHeroDetail mMain;

	public override void Awake()
	{
		// If the top bar cannot be built, an error popup is shown and startup continues without
		// it.
		GameObject goTopAdd = Util.makeTopAdd(mTopAddInfo, MoneyCostType.HONOR, true, true, MoneyCostType.AP);
		if(goTopAdd != null) {
			goTopAdd.transform.localScale = Vector3.one;
		} else {
			Popup.Show("TopAdd does not make Error!!");
		}
		mbUseDarkBG = false;	

		base.Awake();
	}

	public void setData(cHeroDetail main, cHeroInfo hero, int type)
	{
		mMain = main;

		// 자신을 호출한 클래스(HeroList에서 사용하는 인스턴스를 넣어줌)
		main.mHeroDetailHeroListLimitBreak = mHeroDetailHeroListLimitBreak;
		main.mHeroDetailHeroLimitBreak = mHeroDetailHeroLimitBreak;

		// The argument slot that the evolution screen fills with its evolution data gets null
		// here.
		mHeroDetailHeroListLimitBreak.setData(main, this, hero, type, null);
		mHeroDetailHeroLimitBreak.setData(main, hero, this);
	}

	public override void ClosePopup()
	{
		mParentObj.SetActive(false);

		if(mMain != null)
		{
			mMain.gameObject.SetActive(true);
			mMain.mHeroPersCamera.gameObject.SetActive(true);
			mMain.mBGCamera.gameObject.SetActive(true);

			mMain.showHeroDetailInfo(false);
			mMain.UpdateUI();
		}

		base.ClosePopup();
	}
}
