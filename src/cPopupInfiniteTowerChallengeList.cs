/*
 * Lists the challenge stages between the user's start and add-max stage ids in a scroll view,
 * moves a background with the scroll position, and shows details for a selected stage. Each stage
 * row is attached as an observer to a shared cSubject. Selecting a row stores the selection,
 * notifies every attached row with the new id, plays an animation and tweens the scroll toward
 * that row. InitUI runs at start, on resume, and from the shop and detail-item close/reset
 * callbacks. Each run rebuilds the list from the global challenge info and refreshes the medal and
 * best-floor labels.
 */
using UnityEngine;
using System.Collections.Generic;

public class cPopupInfiniteTowerChallengeList : SceneManager
{
    /// <summary>
    /// The stage whose detail is shown. It is read by the row fill lambda, by OnMoveAnimationEvent
    /// and by the scroll ratio calculation.
    /// </summary>
    private int mSelectedStageID;

    public GameObject mTopInfoObject;

    public cUIInfiniteTowerChallengelDetailListItem[] DetailItems;
    public UIDraggablePanel2 StageListView;

    private cUIInfiniteListItemSubjectParam mSelectParam = new cUIInfiniteListItemSubjectParam();

    private cSubject mSubject = new cSubject();

    public UILabel InfiniteMedalCount;

	public GameObject BG;
	public UILabel MyBestFloor;

	/// <summary>
	/// These helpers wrap mSubject. BuildStageScrollView clears it before attaching the new rows,
	/// so rows from an earlier build stop receiving notices.
	/// </summary>
	public void AddObserver(IObserver observer)
	{ 
		mSubject.Attach(observer);
	}
	public void RemoveObserver(IObserver observer)
	{
		mSubject.Deatch(observer);
	}
	public void Notify(cSubjectParam param){
		mSubject.Notify(param);
	}
	public void ClearObserver()
	{
		mSubject.Clear();
	}

    public override void Start()
    {
        base.Start();
        Util.makeTopAdd(mTopInfoObject, MoneyCostType.HONOR, true, true, MoneyCostType.AP);

        tInfiniteChallengelInfo current = GlobalData.Instance.UserInfo.InfiniteChallengeInfo;
        
		InitUI();
        
        // Input stays locked until the frame-drop wait completes; then CreateFinished runs.
        ScreenLock.Instance.LockWithoutImg();
		LocalDefine.WaitFrameDrop(() =>
		{
			ScreenLock.Instance.UnLock();
			CreateFinished();
		});
        
    }

	public override void Update()
	{
		base.Update();
		// Runs every frame, so the background follows the scroll ratio, including while a tween is
		// moving it.
		OnMoveBG();
	}

	private void InitUI() {
		tInfiniteChallengelInfo current = GlobalData.Instance.UserInfo.InfiniteChallengeInfo;

		// DetailItem 갱신을 위해 예외 선처리
		mSelectedStageID = current.best_stage_id;

		// The selection is already the best stage here, so the rows and the initial scroll
		// position are built around it.
		BuildStageScrollView();

		// Called directly so the detail item shows the best stage right away. This also points the
		// item's reset callback back at InitUI.
		OnMoveAnimationEvent();

		int imedal = 0;
		cItemInfo ItemInfo = GlobalData.Instance.UserInfo.GetItemByItemType( cItemInfo.EItemType.CHALLENGE_SHOP_POINT );
		// If the user holds no item of that type, the count shown is 0.
		if(ItemInfo != null)
			imedal = ItemInfo.mCount;

		InfiniteMedalCount.text = imedal +" / "+ "80";
		MyBestFloor.text = DataString.Get ("UI_TEXT_UNDERGROUND") + " " + current.best_stage_id + DataString.Get("UI_DOOR_GATEWAY");

	}

	private void OnMoveBG(){

		float ratio = StageListView.ScrollRatio;
		// Ratio 0 gives -937, and ratio 0.5 gives -937 + 940.5 = 3.5. The clamp caps the offset,
		// so ratio 1 or above gives 944.
		float posY = -937 + Mathf.Clamp((ratio * 1881), 0, 1881);
		BG.transform.localPosition = new Vector3(1, posY, 0);
	}

    private void BuildUI() {
        BuildStageScrollView();
        BuildDetailItems(GlobalData.Instance.UserInfo.InfiniteChallengeInfo.current_stage_id);
    }

    /// <summary>
    /// The new id is stored first and then sent to every attached row, before the animation plays.
    /// </summary>
    private void BuildDetailItems(int stage_id) {
		int previousStageID = mSelectedStageID;
        mSelectedStageID = stage_id;
        
		Notify(mSelectParam.Set(stage_id));

		GetComponent<Animation>().Play("Infinity_Challenge");
    }

	public void OnMoveAnimationEvent(){
		// Only the second detail item receives the selected stage.
		DetailItems[1].SetData(mSelectedStageID);
		DetailItems[1].OnResetCallback = InitUI;
	}

    private void BuildStageScrollView() {
		ClearObserver();
        tInfiniteChallengelInfo current = GlobalData.Instance.UserInfo.InfiniteChallengeInfo;
		// OnMoveStageDoor rebuilds the same start/add-max range, so both methods compute ratios
		// over the same list.
		System.Collections.Generic.List<DataFormInfiniteChallenge> data_list = GameData.Instance.mInfiniteChallenge.ToListByStageId(current.start_stage_id, current.add_max_stage_id);

		System.Collections.Generic.List<UIListItem> items = StageListView.Init(data_list.Count, (UIListItem item, int index) =>
        {
			cUIInfiniteTowerChallengeInfoListItem list_item = item.Target.GetComponent<cUIInfiniteTowerChallengeInfoListItem>();
			list_item.SetData(data_list[index], mSelectedStageID);
        });

		for (int i = 0; i < items.Count; i++) {
			cUIInfiniteTowerChallengeInfoListItem item = items[i].Target.GetComponent<cUIInfiniteTowerChallengeInfoListItem>();
			item.OnSelectCallback = (int stage_id) => {
                BuildDetailItems(stage_id);		// 상세 갱신
				OnMoveStageDoor(stage_id);
			};
			AddObserver(item);
		}
        
        // The ratio is the selected stage's position in the list. For example, with start 1,
        // selection 5 and 9 stages, the ratio is (5 - 1) / 8 = 0.5.
        StageListView.ScrollRatio = (float)(mSelectedStageID - current.start_stage_id) / (data_list.Count - 1);
    }

    private void OnGotoMyBestFloor() {
        tInfiniteChallengelInfo current = GlobalData.Instance.UserInfo.InfiniteChallengeInfo;
        BuildDetailItems(current.best_stage_id);
		OnMoveStageDoor(current.best_stage_id);
    }

    private void OnMoveStageDoor(int stage_id) {
        tInfiniteChallengelInfo current = GlobalData.Instance.UserInfo.InfiniteChallengeInfo;
		System.Collections.Generic.List<DataFormInfiniteChallenge> data_list = GameData.Instance.mInfiniteChallenge.ToListByStageId(current.start_stage_id, current.add_max_stage_id);

		int last_index = data_list.Count - 1;
		float cur_ratio = StageListView.ScrollRatio;
		// The tween lasts one second per full ratio span. For example, moving from 0.2 to 0.7
		// takes 0.5 s.
		float target_ratio = (float)(stage_id - current.start_stage_id) / (data_list.Count - 1);

		float ratio = Mathf.Abs(cur_ratio - target_ratio);
		// iTween finds UpdateScrollRatio by its name string on every step, so the method name and
		// the string must match.
		iTween.ValueTo( gameObject, iTween.Hash( "from", cur_ratio, "to", target_ratio, "time", 1f * ratio, "easetype", iTween.EaseType.easeInOutCubic, "onupdate", "UpdateScrollRatio" ) );

    }

	private void UpdateScrollRatio(float v){
		StageListView.ScrollRatio = v;
	}

    private void doClose() 
	{
        // Clears the core type before returning to the lobby scene.
        GlobalData.Instance.CoreType = ECoreType.None;
		SceneChanger.LoadLevel("Lobby");
    }

	private void OnChallengeShop()
	{
        ScreenLock.Instance.LockNetwork();

        // The shop popup opens only when the trade shop info request reports success. Its close
        // callback reruns InitUI to refresh the medal count.
        Protocol.OnFinish = (bool is_success) => {
            ScreenLock.Instance.UnLock();
            if (is_success)
            {
			    GameObject shop_prefab = LocalDefine.GetPopupPrefab("Popup_Shop_Normal");
			    GameObject shop_obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, shop_prefab);
			    shop_obj.transform.localPosition = Vector3.zero;

			    cUINormalShop shop = shop_obj.GetComponent<cUINormalShop>();
			    shop.SetData(cUINormalShop.ETabType.ChallengeTower);
                shop.prevCloseCallback = InitUI;
            }
        };
		// OnFinish is assigned above, before this call starts the request.
		GlobalData.Instance.ShopData.GetNormalShopTradeShopInfos();
	}

	public override void onResume()
	{
		base.onResume();
		InitUI();
	}

}
