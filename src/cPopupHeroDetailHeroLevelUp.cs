using UnityEngine;

/*
 * Class: cPopupHeroDetailHeroLevelUp
 */
public class cPopupHeroDetailHeroLevelUp : cPopupHeroDetailBase
{
	// Public Member Variable --------------------------
	// Inspector에서 참조해야할 것들
	// Heroes 기능에 사용되는 두개의 Root GameObject(상단정보, 캐릭터 앞모습, 재료영웅 리스트)
	public GameObject mParentObj;
	public GameObject mTopAddInfo;
	public cUIHeroLevelUpMaterialList mHeroLevelUpMaterialList;
	public cUIHeroDetailHeroLevelUp mHeroDetailHeroLevelUp;

	// Private Member - Variable --------------------------	
	private cHeroDetail mMain;
	
	/// <summary>
	/// The currency bar is built before base.Awake. Unlike the other detail popups, a failure here
	/// is not reported.
	/// </summary>
	public override void Awake()
	{
		GameObject goTopAdd = Util.makeTopAdd(mTopAddInfo, MoneyCostType.HONOR, true, true, MoneyCostType.AP);
		if(goTopAdd != null) {
			goTopAdd.transform.localScale = Vector3.one;
		}
		mbUseDarkBG = false;	

		base.Awake();
	}

	/// <summary>
	/// The screen lock is taken in Start and not in Awake, and is released a frame later when
	/// creation finishes.
	/// </summary>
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

	public void SetData(cHeroDetail main, cHeroInfo hero)
	{
		mMain = main;

		// main의 캐릭터 프리뷰 팝업을 끈다
		mMain.gameObject.SetActive(false);

		// 자신을 호출한 클래스(HeroList에서 사용하는 인스턴스를 넣어줌)
		main.mHeroLevelUpMaterialList = mHeroLevelUpMaterialList;
		main.mHeroDetailHeroLevelUp = mHeroDetailHeroLevelUp;

		// Observer 추가.
		cHeroDetailManager.Instance.HeroLevelUp.AddObserver(mHeroDetailHeroLevelUp);

		mHeroLevelUpMaterialList.SetData(hero);
		mHeroDetailHeroLevelUp.SetData(hero, this, main);
		// After a level-up the material list is rebuilt, re-sorted and redrawn, so heroes used up
		// as material drop out of it.
		mHeroDetailHeroLevelUp.AfterHeroLevelCallback = delegate(){
			mHeroLevelUpMaterialList.MakeList();
			mHeroLevelUpMaterialList.SortMenu.ReSortMenu();
			mHeroLevelUpMaterialList.MakeScrollView();
		};
	}

	public void SetData_NoneBase()
	{
		// Observer 추가.
		cHeroDetailManager.Instance.HeroLevelUp.AddObserver(mHeroDetailHeroLevelUp);
		mHeroDetailHeroLevelUp.setData_NoneBase(this);
	}

	public override void OnDestroy()
	{
		base.OnDestroy();

		// 생성되었던 객체는 Reset() 함수를 통해서 관리한다.
		cHeroDetailManager.Instance.HeroLevelUp.Reset();

		// Observer 리셋 해줌.
		cHeroDetailManager.Instance.HeroLevelUp.ClearObserver();
	}

	/// <summary>
	/// Resets the shared manager state before the view, so a later popup starts empty. OnDestroy
	/// repeats this in case the popup is destroyed without being closed.
	/// </summary>
	public override void ClosePopup()
	{
		// 팝업이 닫힐때 객체를 리셋한다.
		cHeroDetailManager.Instance.HeroLevelUp.Reset();

		// Observer 리셋 해줌.
		cHeroDetailManager.Instance.HeroLevelUp.ClearObserver();
		mHeroDetailHeroLevelUp.DoReset();

		mHeroDetailHeroLevelUp.RemoveActor();
		mParentObj.SetActive(false);

		if(mMain != null)
		{
			mMain.gameObject.SetActive(true);
			mMain.mHeroPersCamera.gameObject.SetActive(true);
			mMain.mBGCamera.gameObject.SetActive(true);
			// This popup also turns the effect camera back on, which the evolution and limit-break
			// popups do not.
			mMain.mEffect2Camera.gameObject.SetActive(true);

			mMain.showHeroDetailInfo(false);
			mMain.UpdateUI();
		}

		base.ClosePopup();
	}
}
