/*
 * Shows the lord talent popup, where points are spent in three groups keyed "O", "D" and "U",
 * across three selectable sections. setData rebuilds everything from GlobalData's
 * cTalentSectionManager: it resets temporary additions, binds every talent item, refreshes labels
 * and selects a default talent on the offence tab. Section changes are applied locally right away,
 * but doBack sends them to the server only when they differ from the section held at open; on
 * failure it restores the original section. Extra points are bought through the buy popup or
 * BuyTalent. BuyTalent checks the limit and the star cost, then QueryBuyTalent sends the purchase,
 * and ResultTalentBuy applies the server's point and star totals.
 */
using UnityEngine;
using static MetaData;

public class cCallevoLordTalent : PopupBase
{
	/// <summary>
	/// One toggle per section; setData turns on only the toggle whose index equals
	/// m_nCurrTalentSection.
	/// </summary>
	public UIToggle[] SectionToggle = null;
	#region TopInfo
	public UILabel mLblRemainPoint = null;
	public UILabel mLblOffencePoint = null;
	public UILabel mLblDefencePoint = null;
	public UILabel mLblUtilityPoint = null;
	public cLordTalentTabItem mTabOffence = null;
	public cLordTalentTabItem mTabDefence = null;
	public cLordTalentTabItem mTabUtility = null;
	#endregion TopInfo
	#region Talent Info
	public GameObject OffenceParent = null;
	public GameObject DefenceParent = null;
	public GameObject UtilityParent = null;

	/// <summary>
	/// Filled by setData from the children of each group parent, inactive ones included.
	/// </summary>
	private cCallevoTalentItem[]	mOffenceItems; // 공격
	private cCallevoTalentItem[]	mDefenceItems; // 방어
	private cCallevoTalentItem[]	mUtilityItems; // 유틸
	#endregion Talent Info

	public UISprite mSprSelect = null;
	public GameObject UpArrow = null;
	public GameObject UpgradeEffect = null;

	public cLordTalentInfo mLordTalentInfo = null;
	public cLordTalentInfoImpossible mLordTalentInfoImpossible = null;
	public GameObject mNecessaryCondition;
	public GameObject mTopInfoObject;		// 다이아 골드 추가 버튼 있는 오브젝트
	public UILabel mBuyTalentCount = null;	// n / N 텍스트

	public GameObject ReSelectParent = null;
	public UILabel SelectTalentCount = null;

	/// <summary>
	/// Talent list of the current section; refetched by every setData, so it follows section
	/// switches.
	/// </summary>
	private cTalentManager mTalentManager;

	private Point2D mUnselectedBtnSpriteSize = new Point2D(250, 92);
	private Point2D mSelectedBtnSpriteSize = new Point2D(290, 92);

	/// <summary>
	/// Section at open time; doBack compares it with m_nCurrTalentSection and falls back to it when
	/// the server update fails.
	/// </summary>
	private int m_nOriginalTalentSection = 0;
	private int m_nCurrTalentSection = 0;
	/// <summary>
	/// Built as "talent." plus the next buy count padded to four digits; a BuyPoint of 4 gives
	/// "talent.0005".
	/// </summary>
	private string mProductCode;	// 구매 완료 시 보상 준 데이타 ID

	private ETapType mCurrTapType = ETapType.Offence;

	#region property
    private bool IsChangeSection { get { return (m_nOriginalTalentSection != m_nCurrTalentSection); } }

	#endregion property

	/// <summary>
	/// Values 0 to 2 match the idx passed to setTab and the tab order of mTabOffence, mTabDefence
	/// and mTabUtility.
	/// </summary>
	private enum ETapType
	{
		Offence = 0,
		Defence,
		Utility
	}

	/// <summary>
	/// Every one of the 33 slots must be assigned, since setData numbers them 1 to 33 without a
	/// null check.
	/// </summary>
	public cCallevoTalentItem[] mTalentItems = new cCallevoTalentItem[33];
	#region MonoBehaviour
	/// <summary>
	/// Both section fields start from the manager's current section, so IsChangeSection is false
	/// until the user picks another section.
	/// </summary>
	public void Init()
	{
		
		m_nOriginalTalentSection = (int)GlobalData.Instance.UserInfo.TalentSectionManager.CurrentSection;
		m_nCurrTalentSection = (int)GlobalData.Instance.UserInfo.TalentSectionManager.CurrentSection;

		setData();
	}

	public void setData()
	{
		cTalentSectionManager talent_manager = GlobalData.Instance.UserInfo.TalentSectionManager;
		// Temporary additions are reset on every rebuild, so switching sections or resetting
		// points drops unsaved choices.
		talent_manager.InitTempAddTalent();
		
        for ( int ii = 0; ii < SectionToggle.Length; ++ii ) {
			SectionToggle[ii].value = (ii == m_nCurrTalentSection);
		}
		
		for ( int ii = 0; ii < mTalentItems.Length; ++ii ) {
			mTalentItems[ii].mTalentInfoNo = ii + 1;
		}
		
		mTalentManager = GlobalData.Instance.UserInfo.TalentSectionManager.CurrentTalentList;
		
		// Passing true includes inactive children, needed because setTab keeps only one group
		// parent active.
		mOffenceItems = OffenceParent.GetComponentsInChildren<cCallevoTalentItem>(true);
		mDefenceItems = DefenceParent.GetComponentsInChildren<cCallevoTalentItem>(true);
		mUtilityItems = UtilityParent.GetComponentsInChildren<cCallevoTalentItem>(true);
		
		for ( int ii = 0; ii < mOffenceItems.Length; ++ii ) {
			mOffenceItems[ii].SetData(this);
		}
		
		for ( int ii = 0; ii < mDefenceItems.Length; ++ii ) {
			mDefenceItems[ii].SetData(this);
		}
		
		for (int ii = 0; ii < mUtilityItems.Length; ++ii ) {
			mUtilityItems[ii].SetData(this);
		}
		
		UpdateData();
		UpdateText();
		
		mLordTalentInfo.setMain(this);
		
		SetCallback();
		
		// After clicking the first offence item, OnOffenceButton moves the selection to offence
		// item 4, so each rebuild ends on the offence tab.
		mOffenceItems[0].OnTalentItemClick();
		OnOffenceButton();
		
		// Buy정보 초기화
		mBuyTalentCount.text = DataString.Get
								( 
									"UI_TEXT_BUY_TALENT_COUNT", 
									new object[] 
									{
										"<>CUR_CNT<>", GlobalData.Instance.UserInfo.TalentSectionManager.BuyPoint,
										"<>MAX_CNT<>", GlobalData.Instance.UserInfo.TalentSectionManager.BuyMaxPoint	
									}
								);
	}	
	
	public override void Awake()
	{
		// Set before base.Awake so the base class already sees it.
		mbUseAlpha = false;
		base.Awake();
	}
	
	public override void Start()
	{
		base.Start();
		
		Util.makeTopAdd(mTopInfoObject, MoneyCostType.HONOR, true, true, MoneyCostType.AP);
		
		// Input stays locked until a frame has passed, then CreateFinished runs.
		ScreenLock.Instance.LockWithoutImg();
		LocalDefine.WaitFrameDrop(() =>
		{
			ScreenLock.Instance.UnLock();
			CreateFinished();
		});
	}
	#endregion MonoBehaviour
	
	/// <summary>
	/// Upgrade success replays the effect; a completed save from either info panel refreshes the
	/// whole popup.
	/// </summary>
	private void SetCallback()
	{
		mLordTalentInfo.UpgradeSuccessCallback = ShowUpgradeEffect;
		mLordTalentInfo.SaveTalentCompleteCallback = RefreshUI;
		mLordTalentInfoImpossible.SaveTalentCompleteCallback = RefreshUI;
	}
	
	/// <summary>
	/// With no section change the popup just closes. In guild struggle the new section goes to the
	/// attack party locally, with no request. Otherwise it is sent for the current placement group
	/// and the popup stays open until the reply arrives.
	/// </summary>
	private void doBack()
	{
		// 임시 세션을 변경했을시에만 서버에 Update를 한다.
		if(IsChangeSection)
		{
			if(GlobalData.Instance.CoreType == ECoreType.GuildStruggle)
			{
				cGuildStruggleManager.Instance.MyAttackParty.UpdateTalentSection(m_nCurrTalentSection);
				GlobalData.Instance.UserInfo.TalentSectionManager.SetTalentSectionGuildStruggleAttackParty((cTalentSectionManager.ESectionType)m_nCurrTalentSection);

				ClosePopup();
				return;
			}
			else
			{
				cPlacementGroupManager.cGroupInfo group_info = cPlacementGroupManager.Instance.getCurrentGroupInfo();
				if (group_info == null) {
					// 예외 처리
					ClosePopup();
					return;
				}
					
				// 임시 세션을 변경했을시에만 서버에 Update를 한다.
				ScreenLock.Instance.LockNetwork();
				// OnFinish is set before the request so the reply finds it. Success applies the
				// section and closes; failure restores the original section and rebuilds the
				// popup.
				Protocol.OnFinish = ((is_success) => { 
					ScreenLock.Instance.UnLock();
					
					if(is_success) {
						GlobalData.Instance.UserInfo.TalentSectionManager.SetTalentSection((cTalentSectionManager.ESectionType)m_nCurrTalentSection);
						ClosePopup();
					}
					else
					{
						GlobalData.Instance.UserInfo.TalentSectionManager.SetTalentSection((cTalentSectionManager.ESectionType)m_nOriginalTalentSection);
						m_nCurrTalentSection = m_nOriginalTalentSection;
						setData();
					}
				});
				
				// ForceRetry is passed as the retry type, and the group's sort number identifies
				// which party gets the section.
				Protocol.SetPartyTalent(group_info.mSortNo, m_nCurrTalentSection, new tNetworkReceiver(this, ResultSetPartyTalent, cNetworkManager.ERetryType.ForceRetry));
			}
		}
		else
		{
			ClosePopup();
		}
	}

	/// <summary>
	/// Continues the queue with 1 on status 200 and with 0 otherwise. A non-global error first
	/// shows a message and waits for OK.
	/// </summary>
	private void ResultSetPartyTalent(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int rcode = res.Status;
		if (rcode != 200)
		{
			// Global Error Code
			if(res.is_global_error)
			{
				next_step_callback(0);
			}
			else
			{
				Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = (() => 
				{
					next_step_callback(0);
				});
			}
		}
		else
		{
			next_step_callback(1);
		}
	}

	/// <summary>
	/// User data is saved before every close, including the closes inside doBack.
	/// </summary>
	public override void ClosePopup()
	{
		cCustomPrefs.Save_UserData();

		base.ClosePopup();
	}

	/// <summary>
	/// Refreshes all three groups, hidden tabs included, so switching tabs shows current values.
	/// </summary>
	public void UpdateData()
	{
		for (int i = 0; i < mOffenceItems.Length; i++)
		{
			mOffenceItems[i].UpdateData();
		}

		for (int i = 0; i < mDefenceItems.Length; i++)
		{
			mDefenceItems[i].UpdateData();
		}

		for (int i = 0; i < mUtilityItems.Length; i++)
		{
			mUtilityItems[i].UpdateData();
		}
	}

	public void UpdateText()
	{
		cTalentSectionManager talent_manager = GlobalData.Instance.UserInfo.TalentSectionManager;
		mLblRemainPoint.text = talent_manager.CurrentTempRemainPoint.ToString();

		// Each group label adds committed points to temporary ones: 5 committed plus 2 temporary
		// offence points shows as 7, and the maximum is summed the same way.
		mLblOffencePoint.text = DataString.Get
								( 
									"UI_TALENT_POINT_VALUE",
									new object[]
									{
										"<>CURRENT<>", mTalentManager.GetGroupPoint("O") + talent_manager.CurrentTempAddTalent.GetGroupPoint("O"),
										"<>MAX<>", mTalentManager.GetGroupMaxPoint("O") + talent_manager.CurrentTempAddTalent.GetGroupMaxPoint("O")
									}
								);
		
		mLblDefencePoint.text = DataString.Get
								( 
									"UI_TALENT_POINT_VALUE",
									new object[]
									{
										"<>CURRENT<>", mTalentManager.GetGroupPoint("D") + talent_manager.CurrentTempAddTalent.GetGroupPoint("D"),
										"<>MAX<>", mTalentManager.GetGroupMaxPoint("D") + talent_manager.CurrentTempAddTalent.GetGroupMaxPoint("D")
									}
								);
		
		mLblUtilityPoint.text = DataString.Get
								( 
									"UI_TALENT_POINT_VALUE",
									new object[]
									{
										"<>CURRENT<>", mTalentManager.GetGroupPoint("U") + talent_manager.CurrentTempAddTalent.GetGroupPoint("U"),
										"<>MAX<>", mTalentManager.GetGroupMaxPoint("U") + talent_manager.CurrentTempAddTalent.GetGroupMaxPoint("U")
									}
								);
		
		// Buy정보 갱신
		mBuyTalentCount.text = DataString.Get
								( 
									"UI_TEXT_BUY_TALENT_COUNT", 
									new object[] 
									{
										"<>CUR_CNT<>", GlobalData.Instance.UserInfo.TalentSectionManager.BuyPoint,
										"<>MAX_CNT<>", GlobalData.Instance.UserInfo.TalentSectionManager.BuyMaxPoint	
									}
								);
		
		SelectTalentCount.text = DataString.Get
								( 
									"UI_TALENT_POPUP_SELECT_TALENT_COUNT",
									new object[]
									{
										"<>CNT<>", talent_manager.CurrentTempAddTalent.SubmitPoint		
									}
								);
		// The reselect area shows only while the manager reports reselect points.
		CheckActiveReselect();

	}

	private void CheckActiveReselect()
	{
		bool is_active = GlobalData.Instance.UserInfo.TalentSectionManager.IsReselectPoint;
		ReSelectParent.SetActive(is_active);
	}

	public void ShowUpgradeEffect()
	{
		// Turning it off first means an already active effect is enabled again and its enable
		// logic runs anew.
		UpgradeEffect.SetActive(false);
		UpgradeEffect.SetActive(true);
	}

	private void doInitTalentPoint()
	{
		// When TotalPoint equals RemainPoint no point has been spent, so there is nothing to
		// reset.
		if(GlobalData.Instance.UserInfo.TalentSectionManager.TotalPoint == mTalentManager.RemainPoint) 
		{ 
			Popup.Show(DataString.Get("UI_ALERT_CANNOT_TALENT_POINT_INITIALIZE")); 
			return;
		}
		
		GameObject init_popup = LocalDefine.GetPopupPrefab("Popup_TalentInit");
		var root = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, init_popup);
		root.SetActive(true);
		var popup = root.GetComponent<cPopupTalentInit>();
		popup.SetData(mTalentManager.SubmitPoint);
		// A confirmed reset rebuilds the whole popup from the manager.
		popup.clickOk = (() =>
		{
			setData();	
		});
	}

	/// <summary>
	/// idx must be 0, 1 or 2; only the matching group parent is active, and any running upgrade
	/// effect is hidden.
	/// </summary>
	private void setTab(int idx)
	{
		mCurrTapType = (ETapType)idx;
		mTabOffence.setSelect(0, (idx == 0));
		mTabDefence.setSelect(1, (idx == 1));
		mTabUtility.setSelect(2, (idx == 2));

		OffenceParent.SetActive(idx == 0);
		DefenceParent.SetActive(idx == 1);
		UtilityParent.SetActive(idx == 2);
		
		UpdateData();
		UpdateText();
		UpgradeEffect.SetActive(false);
	}

	public void SetActiveUpArrow(bool is_active)
	{
		UpArrow.SetActive(is_active);
	}

	private void OnOffenceButton()
	{
		setTab(0);
		// The default pick is item 4 for offence and defence but item 0 for utility, so these
		// groups need at least 5, 5 and 1 items.
		SelectTalent(mOffenceItems[4].gameObject, mOffenceItems[4].mTalentInfoNo);
	}

	private void OnDefenceButton()
	{
		setTab(1);
		SelectTalent(mDefenceItems[4].gameObject, mDefenceItems[4].mTalentInfoNo);
	}

	private void OnUtilityButton()
	{
		setTab(2);
		SelectTalent(mUtilityItems[0].gameObject, mUtilityItems[0].mTalentInfoNo);
	}

	/// <summary>
	/// Shows the upgrade panel when the talent can be upgraded, counting temporary points, and the
	/// impossible panel otherwise. That panel hides the necessary-condition block when the talent
	/// is at max level.
	/// </summary>
	private void SelectTalent(GameObject parent, int talent_info_no)
	{
		cTalentManager talent_manager = GlobalData.Instance.UserInfo.TalentSectionManager.CurrentTalentList;
		cTalentSectionManager section_manager = GlobalData.Instance.UserInfo.TalentSectionManager;
		
		// 추가 포인트를 고려하여 진행 가능 하면.
		if( section_manager.IsPossibleUpgrade(talent_info_no) ) {
			mLordTalentInfo.gameObject.SetActive(true);
			mLordTalentInfoImpossible.gameObject.SetActive(false);
			
			if(section_manager.IsPossibleUpgrade(talent_info_no)) {
				mLordTalentInfo.SetData(talent_info_no);
			}else{
				mLordTalentInfo.gameObject.SetActive(false);
				mLordTalentInfoImpossible.gameObject.SetActive(true);

				if(section_manager.IsMaxLevel(talent_info_no)) {
					mNecessaryCondition.SetActive(false);
				}else{
					mNecessaryCondition.SetActive(true);
				}
				
				mLordTalentInfoImpossible.SetData(talent_info_no);
			}
		}else{
			mLordTalentInfo.gameObject.SetActive(false);
			mLordTalentInfoImpossible.gameObject.SetActive(true);

			if(section_manager.IsMaxLevel(talent_info_no)) {
				mNecessaryCondition.SetActive(false);
			}else{
				mNecessaryCondition.SetActive(true);
			}
			
			mLordTalentInfoImpossible.SetData(talent_info_no);
		}
		
		// Reparenting the highlight to the clicked item and zeroing its local position places it
		// on that item.
		mSprSelect.gameObject.transform.parent = parent.transform;
		mSprSelect.gameObject.transform.localPosition = Vector3.zero;

		// 진행 가능여부를 고려하여 업 화살표 on/off
		SetActiveUpArrow(section_manager.IsPossibleUpgrade(talent_info_no));
	}

	// 구매 버튼
	private void OnTalentBuy()
	{
		cTalentSectionManager talentSectionManager = GlobalData.Instance.UserInfo.TalentSectionManager;
		int maxCanBuyPoint = talentSectionManager.BuyMaxPoint;		// 구매 가능한 최대 포인트 횟수
		int buyPoint = talentSectionManager.BuyPoint;		// 구매 했던 포인트 횟수
		
		// At the purchase limit only a notice is shown; otherwise the buy popup takes over, and
		// its OK refreshes the labels.
		if (buyPoint >= maxCanBuyPoint) {
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TALENT_POPUP_DONT_BUY"));
			return;
		}
		
		GameObject popupOb = LocalDefine.GetPopupPrefab("Popup_TalentBuy");
		var root = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupOb);
		cPopupTalentBuy popup = root.GetComponent< cPopupTalentBuy>();
		popup.SetData ( cPopupTalentBuy.EType.Normal );
		popup.clickOk = (() =>
		{
			UpdateText();
		});
	}
	
	
	// 구매 요청
	private void BuyTalent()
	{
		cTalentSectionManager talentSectionManager = GlobalData.Instance.UserInfo.TalentSectionManager;
		int maxCanBuyPoint = talentSectionManager.BuyMaxPoint;		// 구매 가능한 최대 포인트 횟
		
		// BuyTalent checks the limit again, then the star cost, before any request is sent.
		if (talentSectionManager.BuyPoint >= maxCanBuyPoint) {
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("POPUP_TEXT_MAX_BUY_TALENT"));
			return;
		}
		
		// 비용 체크
		if (GlobalData.Instance.UserInfo.mStar < GetBuyTalentCost())
		{
			// Stars below the cost open the star charge shop instead of buying.
			LocalDefine.ShowPopupShopCharge (cPopupCharge.CHARGE_TYPE.STAR, false);
			return;
		}
		
		// 체크가 다 끝났으면 이제 보냄
		QueryBuyTalent();
	}

	/// <summary>
	/// 재화 비용 리턴 / 구매 횟수에 맞춰 변경 할 수 있으므로 추후 필요에 따라 Parameter 추가 할 것
	/// </summary>
	/// <returns></returns>
	private int GetBuyTalentCost()
	{
		// The cost is the shop entry's sale_cost for the next buy count, or the max cost when the
		// entry is missing or not positive, capped at the max. With max 500: a sale cost of 300
		// gives 300, 800 gives 500, and no entry gives 500.
		int baseCost = cDataUtil.GetConstant("talent_base_price");		// 구매 비용 기본값
		int maxCost = cDataUtil.GetConstant("talent_max_price");		// 구매 비용 최대값

		int nCurBonusPoint = GlobalData.Instance.UserInfo.TalentSectionManager.BuyPoint;
		
		int nCost = 0;
		cNetShopItemInfo shopInfo = null;
		shopInfo = MetaData.GetNetShopInfo(112, nCurBonusPoint + 1);	// 구매 상점에 저장된(서버에서 내려준) 정보 가져오기
		if (shopInfo != null)
		{
			nCost = shopInfo.sale_cost;
		}
		
		if (nCost <= 0)
		{
			nCost = maxCost;
		}

		return Mathf.Min(maxCost, nCost);
	}
	
	// 재화비용 체크하고 구매요청 E
	private void QueryBuyTalent()
	{
		// The code uses BuyPoint + 1, the purchase about to happen, and is kept for the tracking
		// event in ResultTalentBuy.
		mProductCode = LocalDefine.GetConcatString("talent.", (GlobalData.Instance.UserInfo.TalentSectionManager.BuyPoint + 1).ToString("0000"));
		ScreenLock.Instance.LockNetwork();
		// On success a notice is shown and the labels refresh; only the screen lock is undone on
		// failure.
		Protocol.OnFinish = ((is_success) => { 
			ScreenLock.Instance.UnLock();
			
			if(is_success) {
				Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TALENT_POPUP_BUY_SUCCESS"));
				UpdateText();
			}
		});	
		Protocol.TalentPointBuy(mProductCode, new tNetworkReceiver(this, ResultTalentBuy, cNetworkManager.ERetryType.ForceRetry));
	}
	
	// 구매
	private void ResultTalentBuy(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		// On a non-global error the OK button runs clickCancel, closes this popup and continues
		// the queue with 1.
		int rcode = res.Status;
		
		if (rcode != 200)
		{
			// Global Error Code
			if(res.is_global_error)
			{
				next_step_callback(0);
			}
			else
			{
				Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = (() =>
				{
					if (clickCancel != null) clickCancel();
					ClosePopup();
					
					next_step_callback(1);
				});
			}
			return;
		}
		else
		{	
			LitJson.JsonData jsonData = res.ResultJson;
			
			// BuyPoint is replaced by the server value and TotalPoint grows by the difference: 3
			// before and 4 from the server adds one point.
			int beforePointCount = GlobalData.Instance.UserInfo.TalentSectionManager.BuyPoint;	
			
			// 포인트 설정
			GlobalData.Instance.UserInfo.TalentSectionManager.BuyPoint = (int)jsonData["talent_bonus_point"];
			
			// 구매한 포인트 차이만큼 소유포인트에 추가 함
			GlobalData.Instance.UserInfo.TalentSectionManager.TotalPoint += (GlobalData.Instance.UserInfo.TalentSectionManager.BuyPoint - beforePointCount);
			
			int iAfterUserStar = (int)jsonData["star"];
			// The star cost is taken from the server's new total: 1000 before and 700 after gives
			// 300, which is also sent to the tracking event.
			int payMoney = GlobalData.Instance.UserInfo.mStar - iAfterUserStar;
			
			// 비용 설정
			GlobalData.Instance.UserInfo.mStar = iAfterUserStar;
			
			if (clickOk != null) clickOk();
			
			TapjoyIntegration.TrackEvent ( "Economy", "Talent", "TalentBuy", mProductCode, "STAR", payMoney );
			
			next_step_callback(1);
		}
	}

	/// <summary>
	/// Refreshes items and labels, and also the upgrade info panel, which setData does not reset.
	/// </summary>
	public override void RefreshUI()
	{
		base.RefreshUI();
		
		UpdateData();
		UpdateText();
		
		mLordTalentInfo.RefreshUI();
	}

	/// <summary>
	/// The section changes locally first; setData then rebuilds the popup for that section's talent
	/// list.
	/// </summary>
	private void OnTalentSection1()
	{
		SetTalentSection(cTalentSectionManager.ESectionType.One);
		
		setData();
	}

	private void OnTalentSection2()
	{
		SetTalentSection(cTalentSectionManager.ESectionType.Two);
		
		setData();
	}

	private void OnTalentSection3()
	{
		SetTalentSection(cTalentSectionManager.ESectionType.Three);
		
        setData();
	}

    /// <summary>
    /// Only the local manager changes here; the server hears of it only through doBack.
    /// </summary>
    private void SetTalentSection(cTalentSectionManager.ESectionType section_type)
	{
		m_nCurrTalentSection = (int)section_type;
        GlobalData.Instance.UserInfo.TalentSectionManager.SetTalentSection((cTalentSectionManager.ESectionType)m_nCurrTalentSection);
	}

	private void OnReSetPoint()
	{
		// Clears temporary points only for the talent shown in the upgrade info panel.
		GlobalData.Instance.UserInfo.TalentSectionManager.ReSetTempPoint (mLordTalentInfo.TalentInfoNo);
		RefreshUI ();
	}

	private void OnAllReSetPoint()
	{
		string talent_kind = string.Empty;

		// Maps the current tab to its group key; an unmapped tab leaves the key empty, so no group
		// is reset.
		switch(mCurrTapType)
		{
		case ETapType.Offence:
			talent_kind = "O";
			break;
		case ETapType.Defence:
			talent_kind = "D";
			break;
		case ETapType.Utility:
			talent_kind = "U";
			break;
		default:
			break;
		}

		if(!string.IsNullOrEmpty(talent_kind))
		{
			GlobalData.Instance.UserInfo.TalentSectionManager.GroupResetTempPoint (talent_kind);
		}
		
		RefreshUI ();
	}
}
