using UnityEngine;

/*
 * Class: cPopupHeroDetailEvolution
 */
public class cPopupHeroDetailEvolution : cPopupHeroDetailBase
{
	// Public Member Variable --------------------------
	// Inspector에서 참조해야할 것들
	// Heroes 기능에 사용되는 두개의 Root GameObject(상단정보, 캐릭터 앞모습, 재료영웅 리스트)
	public GameObject mParentObj;
	public GameObject mTopAddInfo;
	public cUIHeroDetailHeroList mHeroDetailHeroListEvolution;
	public cUIHeroDetailHeroEvolution mHeroDetailHeroEvolution;

	// Private Member - Variable --------------------------	
	private cHeroDetail mMain;
	private cHeroInfo mHero;
	private DataFormHeroEvo mHeroEvo;
	private int mType;
	private cPopupHeroDetailEvolutionPlay.showHeroDetailEvolutionDelegate mPlayCallback;

	/// <summary>
	/// Builds the currency bar before base.Awake, then holds the screen lock until a frame has
	/// passed so that input stays blocked while the popup finishes creating.
	/// </summary>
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

		ScreenLock.Instance.LockWithoutImg();
		LocalDefine.WaitFrameDrop(delegate()
		{
			ScreenLock.Instance.UnLock();
			CreateFinished();
		});
	}

	/// <summary>
	/// Keeps every argument so RefreshUI can replay this exact call. The caller's preview is hidden
	/// here and shown again in ClosePopup.
	/// </summary>
	public void setData(cHeroDetail main, cHeroInfo hero, int type, DataFormHeroEvo hero_evo = null, cPopupHeroDetailEvolutionPlay.showHeroDetailEvolutionDelegate callback = null)
	{
		mPlayCallback = callback;
		mMain = main;
		mHero = hero;
		mType = type;
		mHeroEvo = hero_evo;

		// main의 캐릭터 프리뷰 팝업을 끈다
		mMain.gameObject.SetActive(false);

		// 자신을 호출한 클래스(HeroList에서 사용하는 인스턴스를 넣어줌)
		main.mHeroDetailHeroListEvolution = mHeroDetailHeroListEvolution;
		main.mHeroDetailHeroEvolution = mHeroDetailHeroEvolution;

		mHeroDetailHeroListEvolution.setData(main, this, hero, type, hero_evo);
		mHeroDetailHeroEvolution.setData(hero, hero_evo, main, this, mPlayCallback);
	}

	public void setData_NoneBase(int type)
	{
		mHeroDetailHeroEvolution.setData_NoneBase(this);
	}

	public override void ClosePopup()
	{
		// Clears every material slot before the actor is removed, so a reopened popup does not
		// show the last material heroes.
		for (int i = 0; i < mHeroDetailHeroEvolution.mHeroMats.Length; i++)
		{
			mHeroDetailHeroEvolution.mHeroMats[i].setData(null);
		}

		mHeroDetailHeroEvolution.removeActor();
		mParentObj.SetActive(false);

		// mMain is set only by setData, so a popup opened through setData_NoneBase does not
		// restore the detail view.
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

	public override void RefreshUI()
	{
		base.RefreshUI();

		// 화면 회전을 했는데 InventoryInfo의 replaceCallback에 함수 호출 등록한 것들 호출하면서 error로 인해 crash된다.
		// 상황에 따라 아래 if 문 조건 추가 필요.
		if ((this == null) || (gameObject == null))
			return;

		// Rebuilds the panels from the stored arguments; without mMain the popup came from
		// setData_NoneBase, so that path is replayed instead.
		if (mMain == null)
		{
			setData_NoneBase(mType);
			return;
		}
		setData(mMain, mHero, mType, mHeroEvo, mPlayCallback);
	}
}
