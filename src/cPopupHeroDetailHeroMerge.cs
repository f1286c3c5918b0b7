/*
 * Sets up the merge screen. Awake builds the top currency bar. Start holds an image-less screen
 * lock until a frame-drop wait ends, then calls CreateFinished. setData hands this popup's list
 * and merge panels to the cHeroDetail and initializes them with the stored play callback.
 * ClosePopup hides the root and restores the cHeroDetail view and its cameras.
 */
using UnityEngine;

/*
 * Class: cPopupHeroDetailHeroMerge
 */
public class cPopupHeroDetailHeroMerge : cPopupHeroDetailBase
{
	// Public Member Variable --------------------------
	// Inspector에서 참조해야할 것들
	// Heroes 기능에 사용되는 두개의 Root GameObject(상단정보, 캐릭터 앞모습, 재료영웅 리스트)
	public GameObject mParentObj;
	public GameObject mTopAddInfo;
	public cUIHeroDetailHeroList mHeroDetailHeroListMerge;
	public cUIHeroDetailHeroMerge mHeroDetailHeroMerge;

	private cPopupHeroDetailHeroMergePlay.showHeroDetailHeroMergeDelegate mPlayCallback;

	public cHeroDetail mMain;

	public override void Awake()
	{
		GameObject goTopAdd = Util.makeTopAdd(mTopAddInfo, MoneyCostType.HONOR, true, true, MoneyCostType.AP);
		if (goTopAdd != null) 
			goTopAdd.transform.localScale = Vector3.one;
		else 
			Popup.Show("TopAdd does not make Error!!");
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

	public void setData(cHeroDetail main, cHeroInfo hero, int type, cPopupHeroDetailHeroMergePlay.showHeroDetailHeroMergeDelegate callback = null)
	{
		// Only a non-null callback replaces the stored one, so a later setData without a callback
		// keeps passing the earlier one to the merge panel.
		if(callback != null)
			mPlayCallback = callback;

		mMain = main;

		// 자신을 호출한 클래스(HeroList에서 사용하는 인스턴스를 넣어줌)
		main.mHeroDetailHeroListMerge = mHeroDetailHeroListMerge;
		main.mHeroDetailHeroMerge = mHeroDetailHeroMerge;

		mHeroDetailHeroListMerge.setData(main, this, hero, type, null);
		mHeroDetailHeroMerge.setData(hero, this, main, mPlayCallback);
	}

	/// <summary>
	/// mMain is not set here, so unless setData ran earlier, ClosePopup skips the cHeroDetail
	/// restore block.
	/// </summary>
	public void setData_NoneBase(int type)
	{
		mHeroDetailHeroMerge.setData_NoneBase(this);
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
