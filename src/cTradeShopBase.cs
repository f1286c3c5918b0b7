/*
 * Abstract base for trade shop popups with tabbed scroll views over lists of DataFormTradeShop.
 * MakeShopInfo must run before MakeScrollViews, because InitScrollView reads each tab's list
 * count; max must not exceed the scroll view array's length. Rows are bound through the abstract
 * SetUIShopListItem.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class cTradeShopBase : PopupBase
{    
	protected cUserInfo mUser;

    public UIDraggablePanel2[] mScrollViews;
    public UIButton[] mImgBtnTab;
    public UISprite[] mSprTabIcons;
    public UILabel[] mLblTab;
	// 여기에 붙으면 우측 상단 위치가 안맞으니 기존의 위치에 붙도록 만들어라.
  	public GameObject mTopInfoParentObject;
	// 탑 정보 
	protected cTopAddInfo mTopAddInfo;
	protected GameObject mTopAddObject;
	// 리스트
	protected List<DataFormTradeShop>[] mLists;
	protected int mTabState;

	//스파인
	public SkeletonAnimation SkShopAnimation;

	protected cNetShopListManager.ShoptListLoadComplete mDoNetCompCallback;

	/// <summary>
	/// Called for each visible row with the tab index and the row's index into mLists[type].
	/// </summary>
	protected abstract void SetUIShopListItem (UIListItem item, int type, int index);

  public override void Awake()
  {
    base.Awake();
  }

	public override void Start() {
		base.Start();
	}

	public virtual void setData(cNetShopListManager.ShoptListLoadComplete callback) {
		mDoNetCompCallback = callback;

		mUser = GlobalData.Instance.UserInfo;
	}

    //Local Spine TouchMe..
    void doTouchMe()
    {
		if (SkShopAnimation == null) {
			return;
		}

		int index = UnityEngine.Random.RandomRange(2162, 2172);
		ESoundManager.Instance.Play(index, false);
		int returnIndex = index - 2161;
		SkShopAnimation.AnimationName = "talk_" + returnIndex.ToString("D2");
		SkShopAnimation.state.Complete += OnComplete;
	}

	void OnComplete(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        SkShopAnimation.loop = true;
        SkShopAnimation.AnimationName = "idle";
    }

	/// <summary>
	/// Every tab gets an empty list, so no entry is ever null.
	/// </summary>
	protected virtual void MakeShopInfo(int max) {
		mLists = new List<DataFormTradeShop>[max];
		for (int i = 0; i < mLists.Length; ++i)
			mLists[i] = new List<DataFormTradeShop>();
    }

	protected virtual void MakeScrollViews(int max){
		for(int i = 0; i < max; ++i) {
			InitScrollView(i);
		}
	}

	void InitScrollView (int state) {
		mScrollViews[state].Init(mLists[state].Count, 
			delegate(UIListItem item, int index){ SetUIShopListItem(item, state, index); } 
		);
		// Every rebuild resets the view's scroll ratio to 0.
		mScrollViews[state].ScrollRatio = 0;
	}


	public virtual void doBack() {
		ClosePopup();
	}
}
