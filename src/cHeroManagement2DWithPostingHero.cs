/*
 * Drives a five-slot posting screen where the player places owned heroes, picks a leader and sorts
 * the owned list. SetData fills mPostingHeroList (one hero number per slot, -1 when empty) and
 * then builds the UI. Placement, removal and bulk changes edit that array and refresh the
 * thumbnails through mUIHeroPos2DItems. The comparers read a static callback that Awake points at
 * this instance's AccessGroupPlacement, so every sort needs Awake to have run first. OnCloseButton
 * hands the slot heroes and the leader number back through OnPostingHeroSettingCallback.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

//--------------------------------------------------------------
//	ヒーローマネージャー2d 配置ヒーローマネージャ用
//--------------------------------------------------------------
public class cHeroManagement2DWithPostingHero : cHeroManagement2D 
{
	#region [Enum,Delegate,Action,SubClass]
	/// <summary>
	/// Shared comparer. CompareImplBase orders heroes by tutorial rule, placement and status first,
	/// and the subclass key only breaks ties. For example, a placed hero with low STR still sorts
	/// ahead of an unplaced hero with high STR under CompareStr.
	/// </summary>
	public abstract class CompareBase : IComparer<cHeroInfo>
	{
		protected abstract int CompareImpl (cHeroInfo s1, cHeroInfo s2);
		
		protected CompareBase() { }
		
		public int Compare (cHeroInfo s1, cHeroInfo s2) {
			// A nonzero base result wins outright, so the subclass key only orders heroes that are
			// equal on every base rule.
			int result = CompareImplBase(s1, s2);
			if (result != 0)
			{
				return result;
			}
			return CompareImpl(s1, s2);
		}
		
		// 配置優先
		protected int battlePlacementCompare(cHeroInfo s1, cHeroInfo s2)
		{
			// Heroes placed in this group sort first: a placed s1 against an unplaced s2 gives -1.
			// Two placed heroes, or two unplaced heroes, give 0.
			if (gAccessGroupPlacementCallback(s1.hero_no))
			{
				if (gAccessGroupPlacementCallback(s2.hero_no))
				{
					return 0;
				}
				else
				{
					return -1;
				}
			}
			else
			{
				if (gAccessGroupPlacementCallback(s2.hero_no))
				{
					return 1;
				}
				else
				{
					return 0;
				}
			}
		}

		//---------------------------------------------
		protected int DefaultCompare (cHeroInfo s1, cHeroInfo s2)
		{
			return s1.hero_data.name.CompareTo(s2.hero_data.name);
		}

		// ヒーローの状態のチェック
		protected int HeroStatusCompare(cHeroInfo s1, cHeroInfo s2, cHeroInfo.EHeroStatus check_status)
		{
			// A hero in check_status gets a positive result against one that is not, which sends
			// heroes in that status after the others.
			if (s1.hero_status == check_status) {
				if(s2.hero_status == check_status){
					return 0;	// 同じ
				} else {
					return 1;	// しーる１のが上
				}
			} else {
				if(s2.hero_status == check_status){
					return -1;	// しーる２のが上
				} else {
					return 0;	// 同じ
				}
			}
		}

		//---------------------------------------------
		// ユーザーが意識した同士の比較	
		protected int CompareImplBase(cHeroInfo s1, cHeroInfo s2)
		{

			// The checks run in this order: tutorial rule, placement, Search, Posting, then Hire.
			// The first nonzero result decides.
			int result;

			// チュートリアル演出
			result = cTutorialCustomFucntions.TutorialHeroManagementCompare(s1, s2);
			if (result != 0)
				return result;

			// 配置
			result = battlePlacementCompare(s1, s2);
			if (result != 0)
				return result;

			// 探索
			result = HeroStatusCompare(s1, s2, cHeroInfo.EHeroStatus.Search);
			if (result != 0)
				return result;

			// 派遣
			result = HeroStatusCompare(s1, s2, cHeroInfo.EHeroStatus.Posting);
			if (result != 0)
				return result;

			// 雇用
			result = HeroStatusCompare(s1, s2, cHeroInfo.EHeroStatus.Hire);
			if (result != 0)
				return result;

			return 0;
		}
	}

	// 名前
	public class CompareNameAscending : CompareBase
	{
		protected override int CompareImpl (cHeroInfo s1, cHeroInfo s2) {
			return s1.hero_data.name.CompareTo(s2.hero_data.name);
		}
	}

	// 名前
	public class CompareNameDescending : CompareBase
	{
		protected override int CompareImpl (cHeroInfo s1, cHeroInfo s2) {
			return s2.hero_data.name.CompareTo(s1.hero_data.name);
		}
	}

	public class CompareStr : CompareBase
	{
		protected override int CompareImpl (cHeroInfo s1, cHeroInfo s2) {
			// STR ascending, after the base rules. CompareDef and CompareHp below follow the same
			// pattern with DEF and MAX_HP.
			return s1.status.STR.CompareTo(s2.status.STR);
		}
	}
	//---------------------------------------------
	public class CompareDef : CompareBase
	{
		protected override int CompareImpl (cHeroInfo s1, cHeroInfo s2) {
			return s1.status.DEF.CompareTo(s2.status.DEF);
		}
	}
	
	//---------------------------------------------
	public class CompareHp : CompareBase
	{
		protected override int CompareImpl (cHeroInfo s1, cHeroInfo s2) {
			return s1.status.MAX_HP.CompareTo(s2.status.MAX_HP);
		}
	}
	
	//---------------------------------------------
	public class CompareGradeAscending : CompareBase
	{
		protected override int CompareImpl (cHeroInfo s1, cHeroInfo s2) {
			return s1.hero_data.grade.CompareTo(s2.hero_data.grade);
		}
	}

	//---------------------------------------------
	public class CompareGradeDescending : CompareBase
	{
		protected override int CompareImpl (cHeroInfo s1, cHeroInfo s2) {
			return s2.hero_data.grade.CompareTo(s1.hero_data.grade);
		}
	}

	// レベル昇順
	public class CompareLevelAscending : CompareBase
	{
		protected override int CompareImpl (cHeroInfo s1, cHeroInfo s2) {
			return s1.LevelInfo.Level.CompareTo(s2.LevelInfo.Level);
		}
	}
	// レベル降順
	public class CompareLevelDescending : CompareBase
	{
		protected override int CompareImpl (cHeroInfo s1, cHeroInfo s2) {
			return s2.LevelInfo.Level.CompareTo(s1.LevelInfo.Level);
		}
	}
	
	//---------------------------------------------
	public class CompareNew : CompareBase
	{
		protected override int CompareImpl (cHeroInfo s1, cHeroInfo s2) {
			// The operands are swapped, so higher hero numbers come first.
			return s2.hero_no.CompareTo(s1.hero_no);
		}
	}
	
	/// <summary>
	/// Answers whether a hero number sits in a positive slot of the posting list, and lets the
	/// static comparers reach the live instance.
	/// </summary>
	public delegate bool AccessGroupPlacementDelegate(int hero_no);
	/// <summary>
	/// Receives one entry per slot (null for an empty slot) and the chosen leader's hero number.
	/// </summary>
	public delegate void OnPostingHeroSettingDelegate(cHeroInfo[] heros, int leader_hero_no);
	#endregion

	/// <summary>
	/// Align-type values handled by SortHeroList besides the numeric cases 1 to 8.
	/// </summary>
	protected const int _dALIGN_TYPE_NAME_ASCENDING = 9;	// 名前昇順
	protected const int _dALIGN_TYPE_NAME_DESCENDING = 10;	// 名前降順

	public OnPostingHeroSettingDelegate OnPostingHeroSettingCallback;

	// 配置済みのヒーローのリスト
	int[] mPostingHeroList;

	// 配置ヒーロー統括クラスへのコールバック
	public static AccessGroupPlacementDelegate gAccessGroupPlacementCallback;

	public cUISortMenu SortMenu;	// ソートメニュー

	public override void Awake ()
	{
		base.Awake();
		// Static, so the most recently awakened instance is the one every comparer consults.
		gAccessGroupPlacementCallback = AccessGroupPlacement;
	}

	public override void Start()
	{
		base.Start();
		// Each entry sorts with a fixed comparer and rebuilds the list directly; it does not go
		// through mAlignHerosType.
		cUISortMenu.tSortData[] menus = new[]{
			new cUISortMenu.tSortData(DataString.Get("UI_LABEL_HERO_NAME_ASCENDING"), SortMenuNameAscending),		//   1
			new cUISortMenu.tSortData(DataString.Get("UI_LABEL_HERO_NAME_DECENDING"), SortMenuNameDescending),		//   2
			new cUISortMenu.tSortData(DataString.Get("UI_LABEL_HERO_ALIGN_STR"), SortMenuStr),		//   3
			new cUISortMenu.tSortData(DataString.Get("UI_LABEL_HERO_ALIGN_DEF"), SortMenuDef),		//   4
			new cUISortMenu.tSortData(DataString.Get("UI_LABEL_HERO_ALIGN_HP"), SortMenuHp),		//   5
			new cUISortMenu.tSortData(DataString.Get("UI_LABEL_HERO_ALIGN_GRADE_ASCENDING"), SortMenuGradeAscending),		//   6
			new cUISortMenu.tSortData(DataString.Get("UI_LABEL_HERO_ALIGN_GRADE_DESCENDING"), SortMenuGradeDescending),		//   7
			new cUISortMenu.tSortData(DataString.Get("UI_LABEL_HERO_ALIGN_LEVEL_ASCENDING"), SortMenuLevelAscending),		//   8
			new cUISortMenu.tSortData(DataString.Get("UI_LABEL_HERO_ALIGN_LEVEL_DESCENDING"), SortMenuLevelDescending),		//   9
			new cUISortMenu.tSortData(DataString.Get("UI_LABEL_HERO_ALIGN_NEW"), SortMenuNew),		//   10
		};

		SortMenu.MakeMenu(menus, 0);
	}
	//------------------------------------------------------------------------------------------------
	// 呼ばれないように
	//------------------------------------------------------------------------------------------------
	public override void OnEnable ()
	{
	}

	//
	public void SetData(tNewLandPostingHeroInfo[] posting_hero_list, int leader_hero_no)
	{
		// リスト初期化
		mPostingHeroList = new int[mUIHeroPos2DItems.Length];
		// The list is sized to the number of slot widgets and cleared to -1 so that unfilled slots
		// read as empty.
		for (int i = 0; i < mPostingHeroList.Length; i++) {
			mPostingHeroList[i] = -1;
		}

		if (posting_hero_list != null)
		{
			// リスト
			for (int i = 0; i < posting_hero_list.Length; i++) {
				// Null entries are skipped. slot_no indexes the array directly and must be below
				// the slot count.
				if (posting_hero_list[i] == null)continue;
				int slot_no = posting_hero_list[i].slot_no;
				mPostingHeroList[slot_no] = posting_hero_list[i].hero_no;
			}
		}
		
		// The leader is stored before BuildUI because autoGetLeader inside it checks this value
		// against the slots.
		mLeaderHeroNo = leader_hero_no;

		BuildUI();
	}
	
	//-------------------------------
	public bool IsExistLeader(int hero_no)
	{
		// Zero and negative numbers, which include the -1 empty marker, never count as present.
		if (hero_no <= 0)return false;
		
		for (int i = 0; i < mPostingHeroList.Length; i++) 
		{
			if (mPostingHeroList[i] == hero_no)
			{
				return true;
			}
		}
		return false;
	}
	
	//------------------------------------------------------------------------------------------------
	protected override void BuildUI()
	{
		// 行動力消費
		mLbl_SwordSpend.text = "-" + GlobalData.Instance.NeedAP.ToString();
		// Both labels show the AP cost as a negative, e.g. a NeedAP of 10 shows "-10".
		mLbl_SwordSpendAni.text = "-" + GlobalData.Instance.NeedAP.ToString();

		mUserInfo = GlobalData.Instance.UserInfo;
		
		//とりあえずマックスを設定しておく
		mLblHeroSlotInfoCur.text = mUserInfo.mMercenaries.Count.ToString();
		mLblHeroSlotInfoMax.text = mUserInfo.mMaxHeroSlot.ToString();
		
		// リーダーがいない場合はリーダー自動設定
		autoGetLeader();
		// ヒーロー全体シート
		Init0();
		// 選択状態を初期化
		InitUI();

		// もしチェンジ中なら新規で設置したUIにチェンジアニメーションを準備する
		// 値はすでに引き受けられている
		for (int i = 0; i < mUIHeroPos2DItems.Length; i++) {
			// Each pass hides item i and re-shows the selected slot's sprite while a change is
			// pending. After the loop only that slot shows it.
			mUIHeroPos2DItems[i].mSprChangeShow.gameObject.SetActive(false);
			if(cHeroDetail.mbCompareChange){
				mUIHeroPos2DItems[cHeroDetail.mSelectPlacementIdx].mSprChangeShow.gameObject.SetActive(true);
			}
		}

		StartCoroutine(RestoreHeroDetail());
		EntTypeProcess();
	}

	//---------------------------------------
	protected override int AccessGroupLeaderHeroNo ()
	{
		return mLeaderHeroNo;
	}

	//---------------------------------------
	protected override void changeLeader (int hero_no){

		// Only the mark refreshes here. Callers that change leadership also refresh the skill info
		// themselves.
		mLeaderHeroNo = hero_no;

		refreshLeaderMark();
	}

	//------------------------------------------------------------------------------------------------
	// 統括の情報を元にリーダーマークを検証
	//------------------------------------------------------------------------------------------------
	protected override void refreshLeaderMark()
	{
		// Slot i's widget shows the leader mark when that slot holds mLeaderHeroNo. Several slots
		// cannot match unless one hero number sits in two slots.
		for (int i = 0; i < mPostingHeroList.Length; i++) {
			mUIHeroPos2DItems[i].SetLeader(mPostingHeroList[i] == mLeaderHeroNo);
		}
	}

	//------------------------------------------------------------------------------------------------
	protected override void autoGetLeader()
	{
		bool is_exist = false;
		int now_hero_no = mLeaderHeroNo;

		for (int i = 0; i < mPostingHeroList.Length; i++){
			if(mPostingHeroList[i] == now_hero_no){
				is_exist = true;
				break;
			}
		}
		// Re-picking happens only when the stored leader is absent from every slot, which includes
		// a stored value of 0 or -1.
		if(is_exist == false)
		{
			autoVerifyleader(0);
		}
	}

	//---------------------
	protected override void autoVerifyleader (int hero_no = 0)
	{
		int now_hero_no = mLeaderHeroNo;

		// The hero_no argument is ignored. The current leader is kept if it is placed; otherwise
		// the first slot holding a positive number becomes leader. With slots [-1,-999,14,...], 14
		// is chosen. If no slot is positive, the old value stays.
		bool is_exist = IsExistLeader(mLeaderHeroNo);
		if(is_exist == false){
			for(int i = 0; i < mPostingHeroList.Length; i++){
				if(mPostingHeroList[i] <= 0)continue;
				mLeaderHeroNo = mPostingHeroList[i];
				break;
			}
		}
		refreshLeaderMark();
	}

	//---------------------
	// 配置優先かどうか
	protected override bool AccessGroupPlacement (int hero_no)
	{
		for (int i = 0; i < mPostingHeroList.Length; i++) {
			// Empty and nonpositive slots are skipped, so -1 or -999 never count as placed.
			if(mPostingHeroList[i] <= 0)continue;
			if(mPostingHeroList[i] == hero_no){
				return true;
			}
		}
		return false;
	}
	
	//------------------------------------------------------------------------------------------------
	protected override void loadPlacementHeros()
	{
		int i = 0;
		for(i=0; i < mUIHeroPos2DItems.Length; i++){
			// Every widget is cleared, and its TweenPosition is stopped, before filling, so no
			// stale thumbnail or running tween remains.
			mUIHeroPos2DItems[i].setData(this, null, cHeroListFeedback.FEEDBACK_TYPE_HERO, false, false);

			TweenPosition tween = mUIHeroPos2DItems[i].GetComponent<TweenPosition>();
			if(tween != null){
				tween.enabled = false;
			}
		}
		
		for(i=0; i < mPostingHeroList.Length; i++){
			// The hero is looked up fresh from UserInfo by slot number, and its widget is snapped
			// back to OriginalLocalPosition.
			cHeroInfo datas = GlobalData.Instance.UserInfo.GetHero(mPostingHeroList[i]);
			mUIHeroPos2DItems[i].setData(this, datas, cHeroListFeedback.FEEDBACK_TYPE_HERO, false, false);
			(mUIHeroPos2DItems[i]).gameObject.transform.localPosition = mUIHeroPos2DItems[i].OriginalLocalPosition;
		}

		setTargettingPercent();
	}

	//------------------------------------------------------------------------------------------------
	protected override void swapHeroImmediately()
	{
		bool is_change = false;

		// 選択中のヒーローの情報が空なら全解除
		if (mSelectHeroInfo == null){
			// With nothing selected, the call only clears selection state.
			setHeroSelectState(0, false);
			return;
		}
		
		// 正常な選択状態か
		bool is_mode_ok = true;
		// 配置場所が配列範囲内か、選択したヒーローの情報があるか
		if (mSelectPlacementIndex < 0 || mSelectPlacementIndex > 4 || mSelectHeroInfo == null){
			is_mode_ok = false;
		}

		// The number currently in the target slot. If it was the leader, leadership moves to the
		// incoming hero before the slot is overwritten.
		int hero_no = mPostingHeroList[mSelectPlacementIndex];	// 交換対象のヒーロー
		if (is_mode_ok == false){
		}
		// 交換対象のヒーローが選択中のヒーローと違うなら変更
		else if (hero_no != mSelectHeroInfo.hero_no){
			// 変更するヒーロー
			if(hero_no == mLeaderHeroNo)
			{
				// リーダー変更
				changeLeader(mSelectHeroInfo.hero_no);
			}
			is_change = true;
		}
		else {
		}

		if (is_change)
		{
			// The thumbnail and the array entry are both written so the view and mPostingHeroList
			// agree. Leader validation then runs on the new contents.
			mUIHeroPos2DItems[mSelectPlacementIndex].setData(this, mSelectHeroInfo, cHeroListFeedback.FEEDBACK_TYPE_HERO, false, false);	// サムネイルセット
			mPostingHeroList[mSelectPlacementIndex] = mSelectHeroInfo.hero_no;
			initHeroList(true);
			autoVerifyleader(0);
			// 交換したヒーローの情報を表示
			initSkillInfo();
		}
		// 全解除
		setHeroSelectState(0, false);
	}

	//------------------------------------------------------------------------------------------------
	// ヒーローリストを構成
	//------------------------------------------------------------------------------------------------
	protected override void BuildHeroList()
	{
		// The scroll position is remembered across the rebuild. The first build, with no items
		// yet, starts at 0.
		float ss_ratio = mHeroChoiceItems == null ? 0 : mScrollViewMyHeros.ScrollRatio;
		var dummy_items = mScrollViewMyHeros.Init (mHeroList.Count, (item, index) =>
		{
			cHeroChoiceWithNewLand choice = item.Target.GetComponent<cHeroChoiceWithNewLand> ();
			cHeroInfo heroInfo = mHeroList[index];

			choice.setData (index, heroInfo, -1, false, this);
			choice.setMain (cHeroListFeedback.FEEDBACK_TYPE_HERO, this, ChoiceType);
			choice.updataChooseItem (mSelectHeroInfo);
			choice.SetCheck (IsHeroCheck(choice));

			// A hero can be picked only if it is already placed in this group or is Active. So
			// Search, Posting and Hire heroes outside the group are blocked.
			choice.IsSelectHeroItemPossibleCallback = (select_hero) =>
			{
				if (select_hero == null) {
					return false;
				}
				if (AccessGroupPlacement (select_hero.hero_no))
					return true;
				return select_hero.hero_status == cHeroInfo.EHeroStatus.Active;

			};
		});

		// The wrappers created by the scroll view are cached as cHeroChoice so other code can
		// reach the visible items.
		mHeroChoiceItems = new cHeroChoice[dummy_items.Count];
		for (int i = 0; i < dummy_items.Count; i++) {
			mHeroChoiceItems [i] = dummy_items [i].Target.GetComponent<cHeroChoice> ();
		}

		mScrollViewMyHeros.ScrollRatio = ss_ratio;
	}

	//------------------------------------------------------------------------------------------------
	// パーティから外す
	//------------------------------------------------------------------------------------------------
	public override void popHero(int type, int pos)
	{
		// Removal is blocked while leader-setting mode (type 1 with mbSetLeader) is active.
		if(mSetPlacementType == 1 && mbSetLeader){
			return;
		}

		if (mUIHeroPos2DItems[pos].mHero != null)
		{
			int heroCount = getHeroCount();

			// A slot is emptied only when more than one hero is placed and the tapped slot holds
			// the selected hero. Other cases show the "already in party" popup.
			if(heroCount > 1 && mSelectHeroInfo.hero_no == mUIHeroPos2DItems[pos].mHero.hero_no){
				// 古代種が1匹だけなら特殊処理
				if(heroCount == 2 && isClientHeroExist() && mSelectHeroInfo.hero_no != -999){
					// 演出するが、パーティは変えない
					float _dual=76f;
					// The dialog's max depth is raised when any popup is already open, so the
					// story draws above it.
					if(PopupBase.PopupCount > 0)
					{
						_dual = 87f;
					}
					UICamera.CameraSort ();
					cStoryDialogBox.SetMaxDepth(_dual);
					cStoryDialogData.cStoryGroupData data = cStoryDataLoader.LoadStoryGroup(1, 90001);
					cStoryDialogBox.showStory (data, true);
				}
				else
				{
					mUIHeroPos2DItems[pos].setData(this, null, cHeroListFeedback.FEEDBACK_TYPE_HERO, false, false);	// サムネイルセット
					// The slot goes back to the -1 empty marker, the selection is fully reset, and
					// IsChangeParty flags the party as edited.
					mPostingHeroList[pos] = -1;

					initSkillInfo();
					releaseSelectListItem();
					mSelectHeroInfo = null;
					setHeroSelectState(0, false);
					mSelectPlacementIndex = -1;
					
					// うちかた保存
					IsChangeParty = true;
				}

			}
			else {
				Popup.Show(DataString.Get("UI_LABEL_HERO_EXIST_PARTY_TITLE"), DataString.Get("UI_LABEL_HERO_EXIST_PARTY_PHRASE1"));
			}

		}
		// These run on every path that gets past the mode check, so the leader, list and targeting
		// stay current even when nothing was removed.
		autoVerifyleader();
		initHeroList(true);
		setTargettingPercent();
	}

	//------------------------------------------------------------------------------------------------
	/// <summary>
	/// リストの項目がクリックされたときに呼ばれる
	/// </summary>
	//------------------------------------------------------------------------------------------------
	public override void placementClick(int type, int pos)
	{
		// In leader-setting mode a tap offers to make that slot's hero leader. Otherwise the tap
		// selects, swaps or places heroes depending on what is already selected.
		int mCurrentPosting = pos;
		// 特定のモード
		if (mSetPlacementType == 1 && mbSetLeader)
		{
			// 空配置は処理なし
			if (mPostingHeroList[mCurrentPosting] <= 0)
			{
				return;
			}

			// 確認演出。古代種
			if(mPostingHeroList[mCurrentPosting] == -999){
				// 演出するが、リーダーは変えない
				float _dual=76f;
				if(PopupBase.PopupCount > 0)
				{
					_dual = 87f;
				}
				UICamera.CameraSort ();
				cStoryDialogBox.SetMaxDepth(_dual);
				cStoryDialogData.cStoryGroupData data = cStoryDataLoader.LoadStoryGroup(1, 90000);
				cStoryDialogBox.showStory (data, true);

				return;
			}
			// The slot index is recorded before the popup so the choice can be tied to this slot.
			mSelectPlacementIndex = mCurrentPosting;
			
			// 置き換える為、リーダーを変更するか選択するポップアップを出す
			GameObject prefab = LocalDefine.GetPopupPrefab("Popup_ChangeLeader");
			GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
			cUIChangeLeaderPopup ui = obj.GetComponent<cUIChangeLeaderPopup>();
			
			//現在のリーダーを取得
			int now_leader_hero_no = mLeaderHeroNo;
			cHeroInfo now_leader_hero = GlobalData.Instance.UserInfo.GetHero(now_leader_hero_no);
			cHeroInfo new_leader_hero = GlobalData.Instance.UserInfo.GetHero(mPostingHeroList[mCurrentPosting]);
			
			ui.SetData(now_leader_hero, new_leader_hero);
			// OK makes the slot's hero leader, leaves the mode, refreshes the leader-skill tooltip
			// and marks the party as changed. Cancel only leaves the mode and clears the
			// selection.
			ui.clickOk = delegate()
			{
				changeLeader(mPostingHeroList[mCurrentPosting]);
				// モードの解除
				mbSetLeader = false;
				setHeroSelectState(0, false);
				// スキル情報表示
				initSkillInfo();	//// リーダースキルのツールチップの再設定

				// うちかた保存
				IsChangeParty = true;

				ui.ClosePopup();
			};
			ui.clickCancel = delegate()
			{
				// モードの解除
				mbSetLeader = false;
				mSelectHeroInfo = null;
				setHeroSelectState(0, false);
				ui.ClosePopup();
			};
		}
		else
		{
			// 何も選択していない場合
			if (mSelectHeroInfo == null)
			{
				// 空き選択時は処理なし
				if (mUIHeroPos2DItems[mCurrentPosting].mHero == null)
				{
				}
				else
				{
					// パーティーにいるヒーローだった場合、所持雇用リストから探す
					bool _select = selectHeroList(mCurrentPosting);
					// A failed lookup triggers a scroll reset, a list rebuild and leader check,
					// and then the selection is tried once more.
					if(_select == false){
						// 存在しない場合は古代種なので再描画
						mScrollViewMyHeros.ScrollRatio = 0;
						initHeroList(true);
						autoGetLeader();
						selectHeroList(mCurrentPosting);
					}

				}
			}
			else
			{
				// 選択したヒーローは配置済みヒーロー内で交換する
				// 配置済みヒーローを別の配置済みヒーローが入った配置と交換する
				
				// 交換フラグ
				bool is_change = false;
				// 配置優先の入れ替え
				bool is_battle_change = false;
				
				// 交換先が空なら
				if (mUIHeroPos2DItems[mCurrentPosting].mHero == null)
				{
					// 所持から配置へ
					if (mSelectPlacementIndex == -1){
						// 所持から配置時の重複確認
						if (checkAlreadyPlacementCharactorNo(mSelectHeroInfo, true)){
							// Owned hero to an empty slot: allowed only if the duplicate-character
							// check passes. The slot then becomes the target for
							// swapHeroImmediately.
							is_change = true;
							mSelectPlacementIndex = mCurrentPosting;
						}
						else {
							setHeroSelectState(0, false);
						}
					}
					// -1以外？
					else
					{
						// 配置ごりごり指定なら
						if(AccessGroupPlacement(mSelectHeroInfo.hero_no))
						{
							// A hero already placed in this group is moved rather than copied,
							// through the slot swap below.
							is_battle_change = true;
						}
						// 配置から配置へ
						else if (checkAlreadyPlacementCharactorNo(mSelectHeroInfo, true)){
							is_change = true;
							mSelectPlacementIndex = mCurrentPosting;
						}
						else {
							setHeroSelectState(0, false);
						}
					}
				}
				else if (mSelectHeroInfo.hero_no == mUIHeroPos2DItems[mCurrentPosting].mHero.hero_no)
				{
					// Tapping the slot that holds the selected hero opens its details and changes
					// nothing.
					showHeroDetailPlacement(mCurrentPosting);
				}
				// 配置優先のヒーローなら
				else if (AccessGroupPlacement(mSelectHeroInfo.hero_no))
				{
					is_battle_change = true;
				}
				// 配置ヒーローと選択した所持ヒーローは同じキャラクター
				else if (mSelectHeroInfo.hero_data.character_no == mUIHeroPos2DItems[mCurrentPosting].mHero.hero_data.character_no)
				{
					// Same character number: the slot is replaced directly, without the duplicate
					// check, since the character stays the same.
					is_change = true;
					mSelectPlacementIndex = mCurrentPosting;
				}
				else
				{
					// 古代種とは置き換える。確認演出。
					if(cPlacementGroupManager.Instance.getCurrentLeaderHeroNo() == mUIHeroPos2DItems[mCurrentPosting].mHero.hero_no &&
					   mSelectHeroInfo.hero_no == -999){
						// 演出するが、リーダーは変えない
						float _dual=76f;
						if(PopupBase.PopupCount > 0)
						{
							_dual = 87f;
						}
						UICamera.CameraSort ();
						cStoryDialogBox.SetMaxDepth(_dual);
						cStoryDialogData.cStoryGroupData data = cStoryDataLoader.LoadStoryGroup(1, 90000);
						cStoryDialogBox.showStory (data, true);
						return;
					}

					// 所持から配置
					// 所持から配置時の重複確認
					if (checkAlreadyPlacementCharactorNo(mSelectHeroInfo, true)){
						is_change = true;
						mSelectPlacementIndex = mCurrentPosting;
					}
					else {
						setHeroSelectState(0, false);
					}
				}
				
				// Swaps the two slot numbers. For example, slots 0 and 3 holding 12 and -1, with
				// 12 selected from slot 0 and slot 3 tapped, end as -1 and 12, and the thumbnails
				// follow.
				if(is_battle_change)
				{
					// 入れ替え
					int wk_hero_no = mPostingHeroList[mSelectPlacementIndex];
					mPostingHeroList[mSelectPlacementIndex] = mPostingHeroList[mCurrentPosting];
					mPostingHeroList[mCurrentPosting] = wk_hero_no;
					
					// それを考慮した見た目の更新
					cHeroInfo chara = mUIHeroPos2DItems[mCurrentPosting].mHero;
					mUIHeroPos2DItems[mSelectPlacementIndex].setData(this, chara, cHeroListFeedback.FEEDBACK_TYPE_HERO, false, false);	// 入れ替え後に外すのを避けサムネだけセット
					mUIHeroPos2DItems[mCurrentPosting].setData(this, mSelectHeroInfo, cHeroListFeedback.FEEDBACK_TYPE_HERO, false, false);	// サムネイルセット
					
					// 後処理
					mSelectPlacementIndex = -1;
					releaseSelectListItem();
					mSelectHeroInfo = null;
					setHeroSelectState(0, false);
					SoundChangeHeroPlay();
					
					// うちかた保存
					IsChangeParty = true;
				}
				else if (is_change)
				{
					// 制限に合わない時はエラーにして交換しない
					bool result = true;
					// 無限試練の制限確認
					if (GlobalData.Instance.CoreType == ECoreType.InfiniteOrdeal){
						DataFormInfiniteOrdeal data_form_infinite_ordeal = GameData.Instance.mInfiniteOrdeal.Get(GlobalData.Instance.UserInfo.InfiniteOrdealInfo.current_stage_id);
						if (!LocalDefine.IsInfiniteOrdealRestrictionWithSingleHero(mSelectHeroInfo, data_form_infinite_ordeal.restriction, data_form_infinite_ordeal.restriction_count))
						{
							Popup.Show(DataString.Get("UI_TEXT_INFINITE_ORDEAL_RESTRICTION"));
							result = false;
						}
					}
					
					if (GlobalData.Instance.CoreType == ECoreType.InfiniteChallenge){
						// In Infinite Challenge a hero whose challenge HP is 0 or less cannot be
						// placed.
						if (mSelectHeroInfo.status.InfiniteChallengeHP <= 0){
							Popup.Show(DataString.Get("UI_TEXT_INFINITE_CHALLENGE_DEAD_HERO"));
							result = false;
						}
					}
					if (result){
						// 交換
						swapHeroImmediately();
						releaseSelectListItem();
						autoVerifyleader();
						mSelectHeroInfo = null;
						setHeroSelectState(0, false);
						mSelectPlacementIndex = -1;
						SoundChangeHeroPlay();
						
						// うちかた保存
						IsChangeParty = true;
					}
				}
				
				// ヒーローリストを更新
				initHeroList(true);
			}
		}
		// ターゲッティングの更新
		setTargettingPercent();
	}

	//------------------------------------------------------
	// ヒーロー変更命令
	public override void ChangeHeros (List<int> hero_no_list)
	{
		// The copy keeps the full request. Already-placed numbers are removed from hero_no_list
		// itself, so the caller's list is shortened too.
		List<int> hero_no_list_copy = new List<int>(hero_no_list);
		// すでに配置されているものは除外
		for (int i = 0; i < hero_no_list.Count; i++) 
		{
			for (int j = 0; j < 5; j++)
			{
				if (mPostingHeroList[j] == hero_no_list[i])
				{
					hero_no_list.RemoveAt(i--);
					break;
				}
			}
		}
		// 空きスロットが無くなる or リストが無くなるまで上から詰める
		for (int i = 0; i < 5 && hero_no_list.Count > 0; i++) 
		{
			if (mPostingHeroList [i] == -1) 
			{
				mPostingHeroList [i] = hero_no_list [0];
				hero_no_list.RemoveAt (0);
			}
		}
		// リーダーは残す
		for (int i = 0; i < 5 && hero_no_list.Count > 0; i++) 
		{
			if (mPostingHeroList [i] != mLeaderHeroNo && !hero_no_list_copy.Contains(mPostingHeroList[i])) 
			{
				mPostingHeroList [i] = hero_no_list [0];
				hero_no_list.RemoveAt (0);
			}
		}
		
		//-----------------------------------
		doGlobalCancel();
		
		loadPlacementHeros();
		initHeroList(true);
		autoGetLeader();
		
		initSkillInfo();
		
		// 所持ヒーローのスクロールリストのバー位置の復帰
		if (mScrollViewMyHeros != null)
		{
			mScrollViewMyHeros.ScrollRatio = 0f;	// 選択状態をリセットしない為、ここでスクロールバーを原点に
		}
	}

	//------------------------------------------------------
	// 閉じるボタン
	private void OnCloseButton()
	{
		// 一人もリーダーがいないとき
		if (mLeaderHeroNo <= 0){
			// Closing is refused until a positive leader number exists.
			Popup.Show(DataString.Get("POPUP_PLEASE_DESIGNATE_LEADER_HERO"), Popup.Type.OK);
			return;
		}
		
		if (OnPostingHeroSettingCallback != null)
		{
			// Built from the widgets' current heroes, so an empty slot passes null.
			cHeroInfo[] post_heros = new cHeroInfo[mUIHeroPos2DItems.Length];
			for (int i = 0; i < mUIHeroPos2DItems.Length; i++) {
				post_heros[i] = mUIHeroPos2DItems[i].mHero;
			}
			OnPostingHeroSettingCallback(post_heros, mLeaderHeroNo);
		}
	}
	
	//------------------------------------------------------
	// 選択を集約したオーバーライド
	protected override void SortHeroList()
	{
		// Maps the stored align type to a comparer. Values 9 and 10 pick name order, 1 to 8 pick
		// the stat, grade, level and new orders, and any other value falls back to name ascending.
		switch(mAlignHerosType)
		{
		case _dALIGN_TYPE_NAME_ASCENDING:
			mHeroList.Sort(new CompareNameAscending());
			break;
		case _dALIGN_TYPE_NAME_DESCENDING:
			mHeroList.Sort(new CompareNameDescending());
			break;
		case 1:
			mHeroList.Sort(new CompareStr());
			break;
		case 2:
			mHeroList.Sort(new CompareDef());
			break;
		case 3:
			mHeroList.Sort(new CompareHp());
			break;
		case 4:
			mHeroList.Sort(new CompareGradeAscending());
			break;
		case 5:
			mHeroList.Sort(new CompareGradeDescending());
			break;
		case 6:
			mHeroList.Sort(new CompareLevelAscending());
			break;
		case 7:
			mHeroList.Sort(new CompareLevelDescending());
			break;
		case 8:
			mHeroList.Sort(new CompareNew());
			break;
		default:
			mHeroList.Sort(new CompareNameAscending());
			break;
		}
	}
	//------------------------------------------------------
	// ソートメニュー
	//名前順　昇順
	private void SortMenuNameAscending(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		// Each menu handler below sorts with its fixed comparer and rebuilds the scroll list,
		// which keeps the scroll position.
		mHeroList.Sort(new CompareNameAscending());
		BuildHeroList();
	}
	//------------------------------------------------------
	// ソートメニュー
	//名前順　降順
	private void SortMenuNameDescending(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mHeroList.Sort(new CompareNameDescending());
		BuildHeroList();
	}
	//------------------------------------------------------
	// ソートメニュー
	//力
	private void SortMenuStr(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mHeroList.Sort(new CompareStr());
		BuildHeroList();
	}
	//------------------------------------------------------
	// ソートメニュー
	// 防御力
	private void SortMenuDef(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mHeroList.Sort(new CompareDef());
		BuildHeroList();
	}
	//------------------------------------------------------
	// ソートメニュー
	// ＨＰ
	private void SortMenuHp(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mHeroList.Sort(new CompareHp());
		BuildHeroList();
	}
	//------------------------------------------------------
	// ソートメニュー
	// グレード 昇順
	private void SortMenuGradeAscending(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mHeroList.Sort(new CompareGradeAscending());
		BuildHeroList();
	}
	//------------------------------------------------------
	// ソートメニュー
	// グレード降順
	private void SortMenuGradeDescending(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mHeroList.Sort(new CompareGradeDescending());
		BuildHeroList();
	}
	//------------------------------------------------------
	// ソートメニュー
	// レベル昇順
	private void SortMenuLevelAscending(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mHeroList.Sort(new CompareLevelAscending());
		BuildHeroList();
	}
	//------------------------------------------------------
	// ソートメニュー
	// レベル降順
	private void SortMenuLevelDescending(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mHeroList.Sort(new CompareLevelDescending());
		BuildHeroList();
	}
	//------------------------------------------------------
	// ソートメニュー
	// New
	private void SortMenuNew(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mHeroList.Sort(new CompareNew());
		BuildHeroList();
	}

}
