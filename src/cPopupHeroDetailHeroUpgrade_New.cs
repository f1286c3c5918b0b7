/*
 * Hosts the hero upgrade screen as a popup over a hero detail view. SetData hides the detail view,
 * hands it this popup's two panels and registers both panels as observers of the shared
 * HeroUpgrade state on cHeroDetailManager before feeding them the hero. setData_NoneBase registers
 * the same observers without a detail view. ClosePopup and OnDestroy both clear that observer
 * list, and closing also resets the upgrade state and brings back the detail view and its cameras.
 */
using UnityEngine;

public class cPopupHeroDetailHeroUpgrade_New : cPopupHeroDetailBase {

	public GameObject mParentObj;

	public GameObject mTopAddInfo;

	public cUIHeroDetailMaterialList mHeroDetailMaterialListUpgrade;
	public cUIHeroDetailHeroUpgrade_New mHeroDetailHeroUpgrade;

	public cHeroDetail mMain;

	public override void Awake()
	{
		// Builds the top currency bar for honor and AP; a null result is tolerated, and only a
		// returned object gets its scale reset to one.
		GameObject objTopAdd = Util.makeTopAdd(mTopAddInfo, MoneyCostType.HONOR, true, true, MoneyCostType.AP); 

		if(objTopAdd != null)
			objTopAdd.transform.localScale = Vector3.one;

		mbUseDarkBG = false;

		base.Awake();
	}

	public override void Start()
	{
		base.Start();

		// The screen stays locked until the delegate passed to WaitFrameDrop runs, so input cannot
		// reach the popup before CreateFinished.
		ScreenLock.Instance.LockWithoutImg();

		LocalDefine.WaitFrameDrop(
			delegate(){
			
				ScreenLock.Instance.UnLock();
	
				CreateFinished();

			}
		);
	}

	public void SetData(cHeroDetail main, cHeroInfo hero)
	{
		mMain = main;
		mMain.gameObject.SetActive(false);

		main.mHeroDetailMaterialListUpgrade = mHeroDetailMaterialListUpgrade;
		main.mHeroDetailHeroUpgrade_New = mHeroDetailHeroUpgrade;
		
		cHeroDetailManager.Instance.HeroUpgrade.AddObserver(mHeroDetailHeroUpgrade);
		cHeroDetailManager.Instance.HeroUpgrade.AddObserver(mHeroDetailMaterialListUpgrade);

		mHeroDetailMaterialListUpgrade.SetData(this, hero);
		mHeroDetailHeroUpgrade.SetData(hero, this, main);
	}

	/// <summary>
	/// Used without a detail view: mMain is not set here, so a null mMain makes ClosePopup skip
	/// restoring it, and only the upgrade panel receives data.
	/// </summary>
	public void setData_NoneBase()
	{
		cHeroDetailManager.Instance.HeroUpgrade.AddObserver(mHeroDetailHeroUpgrade);
		cHeroDetailManager.Instance.HeroUpgrade.AddObserver(mHeroDetailMaterialListUpgrade);
		mHeroDetailHeroUpgrade.setData_NoneBase(this);
	}

	public override void OnDestroy()
	{
		base.OnDestroy();

		cHeroDetailManager.Instance.HeroUpgrade.ClearObserver();
	}

	public override void ClosePopup()
	{
		// Upgrade state is reset and observers are cleared before the panels are torn down and the
		// detail view is shown again.
		cHeroDetailManager.Instance.HeroUpgrade.Reset();
		cHeroDetailManager.Instance.HeroUpgrade.ClearObserver();

		mHeroDetailHeroUpgrade.doReset();
		mHeroDetailHeroUpgrade.removeActor();

		mParentObj.SetActive(false);

		if(mMain != null)
		{

			mMain.gameObject.SetActive(true);
			mMain.mHeroPersCamera.gameObject.SetActive(true);
			mMain.mBGCamera.gameObject.SetActive(true);
			mMain.mEffect2Camera.gameObject.SetActive(true);
			mMain.showHeroDetailInfo(false);
			
			mMain.UpdateUI();
		}
		base.ClosePopup();
	}
	


}
