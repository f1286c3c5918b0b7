/*
 * Sets up the upgrade screen. Awake builds the top currency bar. Start holds a screen lock for one
 * frame-drop wait before CreateFinished. setData hides the cHeroDetail preview and wires this
 * popup's list and upgrade panels into it. ClosePopup resets the panel, removes its actor, hides
 * the root, and restores the cHeroDetail view with its three cameras.
 */
using UnityEngine;

/*
 * Class: cPopupHeroDetailHeroUpgrade
 */
public class cPopupHeroDetailHeroUpgrade : cPopupHeroDetailBase
{
	// Public Member Variable --------------------------
	// Inspector에서 참조해야할 것들
	// Heroes 기능에 사용되는 두개의 Root GameObject(상단정보, 캐릭터 앞모습, 재료영웅 리스트)
	public GameObject mParentObj;
	public GameObject mTopAddInfo;
	public cUIHeroDetailHeroList mHeroDetailHeroListUpgrade;
	public cUIHeroDetailHeroUpgrade mHeroDetailHeroUpgrade;

	// Private Member - Variable --------------------------	
	private cHeroDetail mMain;

	public override void Awake()
	{
		GameObject goTopAdd = Util.makeTopAdd(mTopAddInfo, MoneyCostType.HONOR, true, true, MoneyCostType.AP);
		if(goTopAdd != null) {
			goTopAdd.transform.localScale = Vector3.one;
		} else {
			Popup.Show("TopAdd does not make Error!!");
		}
		mbUseDarkBG = false;	

		base.Awake();
	}

	public override void Start()
	{
		base.Start();

		ScreenLock.Instance.LockWithoutImg();
		LocalDefine.WaitFrameDrop(delegate()
		{
			ScreenLock.Instance.UnLock();
			CreateFinished();
		});
	}

	public void setData(cHeroDetail main, cHeroInfo hero, int type)
	{
		mMain = main;

		// main의 캐릭터 프리뷰 팝업을 끈다
		mMain.gameObject.SetActive(false);

		// 자신을 호출한 클래스(HeroList에서 사용하는 인스턴스를 넣어줌)
		main.mHeroDetailHeroList = mHeroDetailHeroListUpgrade;
		// The list goes into cHeroDetail's plain mHeroDetailHeroList field, while the panel goes
		// into mHeroDetailHeroUpgrade.
		main.mHeroDetailHeroUpgrade = mHeroDetailHeroUpgrade;

		mHeroDetailHeroListUpgrade.setData(main, this, hero, type, null);
		mHeroDetailHeroUpgrade.setData(hero, this, main);
	}

	/// <summary>
	/// mMain is not set here, so unless setData ran earlier, ClosePopup only resets the panel and
	/// hides the root.
	/// </summary>
	public void setData_NoneBase(int type)
	{
		mHeroDetailHeroUpgrade.setData_NoneBase(this);
	}

	public override void ClosePopup()
	{
		mHeroDetailHeroUpgrade.doReset();
		mHeroDetailHeroUpgrade.removeActor();
		mParentObj.SetActive(false);

		if(mMain != null)
		{
			mMain.gameObject.SetActive(true);
			mMain.mHeroPersCamera.gameObject.SetActive(true);
			mMain.mBGCamera.gameObject.SetActive(true);
			// Besides the view and background cameras, the effect camera is switched back on here
			// as well.
			mMain.mEffect2Camera.gameObject.SetActive(true);

			mMain.showHeroDetailInfo(false);
			mMain.UpdateUI();
		}

		base.ClosePopup();
	}
}
