/*
 * Runs the talent tree popup of the balance test. It holds the cTalentManager being shown, which
 * cBalanceTestLobby.ShowTalent swaps in for a team, and draws it through three tabs of cells plus
 * point counters. Init must run first: it numbers the cells, collects and binds each tab's cells,
 * paints everything and opens the first offence talent. After that, UpdateData redraws the cells
 * and UpdateText redraws the remaining and per-group points. Tab changes, resets, upgrades and
 * purchases call one or both of them.
 */
using UnityEngine;

public class cBalanceTestTalentUI : MonoBehaviour
{
	// 残りポイント
	public UILabel mLblRemainPoint;
	
	// 攻撃ポイント
	public UILabel mLblOffencePoint;
	
	// 防御ポイント
	public UILabel mLblDefencePoint;
	
	// ユーティリティポイント
	public UILabel mLblUtilityPoint;
	
	public cLordTalentTabItem mTabOffence;
	public cLordTalentTabItem mTabDefence;
	public cLordTalentTabItem mTabUtility;
	
	// 天賦アイテムの親
	public GameObject OffenceParent;
	public GameObject DefenceParent;
	public GameObject UtilityParent;
	
	private cBalanceTestTalentItem[] mOffenceItems;
	private cBalanceTestTalentItem[] mDefenceItems;
	private cBalanceTestTalentItem[] mUtilityItems;
	
	/// <summary>
	/// Init writes i+1 into every slot, so all 33 entries must be assigned: for example, slot 0
	/// becomes talent 1 and slot 32 becomes talent 33.
	/// </summary>
	public cBalanceTestTalentItem[] mTalentItems = new cBalanceTestTalentItem[33];

	// Selectsprite
	public UISprite mSprSelect;

	public cBalanceTestLordTalentInfo mLordTalentInfo;		// 特性情報UI
	public cLordTalentInfoImpossible mLordTalentInfoImpossible;		// 特性情報Impossible
	
	private Point2D mUnselectedBtnSpriteSize = new Point2D(250, 92);
	private Point2D mSelectedBtnSpriteSize = new Point2D(290, 92);
	
	//=============================================================================
	// 天賦マネージャー
	// Talent
	private cTalentManager mTalentManager = new cTalentManager();

	/// <summary>
	/// Assigning a manager does not redraw anything. Callers follow it with UpdateData and
	/// UpdateText, as ShowTalent does.
	/// </summary>
	public cTalentManager TalentManager
	{
		get
		{
			return mTalentManager;
		}
		set
		{
			mTalentManager = value;
		}
	}

	void Awake()
	{
	}
	
	void Start()
	{
		// Start runs after the lobby's Awake has called Init, so the tab arrays already exist when
		// the offence tab is opened.
		OnOffenceButton();
	}
	
	void OnCloseButton()
	{
		gameObject.SetActive(false);
	}
	
	public void Init()
	{
		
		for (int i = 0; i < mTalentItems.Length; ++i)
		{
			mTalentItems[i].mTalentInfoNo = i+1;
		}
		
		// Passing true also collects cells under inactive parents, which matters because setTab
		// hides two of the three parents.
		mOffenceItems = OffenceParent.GetComponentsInChildren<cBalanceTestTalentItem>(true);
		mDefenceItems = DefenceParent.GetComponentsInChildren<cBalanceTestTalentItem>(true);
		mUtilityItems = UtilityParent.GetComponentsInChildren<cBalanceTestTalentItem>(true);
		
		for (int i = 0; i < mOffenceItems.Length; ++i)
		{
			mOffenceItems[i].SetData(this);
		}
		
		for (int i = 0; i < mDefenceItems.Length; ++i)
		{
			mDefenceItems[i].SetData(this);
		}
		for (int i = 0; i < mUtilityItems.Length; ++i)
		{
			mUtilityItems[i].SetData(this);
		}
		
		UpdateData();
		UpdateText();

		// This must precede the first click, since the detail panel's SetData reads its owner's
		// TalentManager.
		mLordTalentInfo.setMain(this);
		// Needs at least one offence cell. The same first-cell rule holds for each tab button
		// below.
		mOffenceItems[0].OnTalentItemClick();
	}
	
	private void Update()
	{
	}
	
	private void doBack()
	{
		SceneChanger.LoadLevelPrev();
	}
	
	public void UpdateData()
	{
		for (int i = 0; i < mOffenceItems.Length; ++i)
		{
			mOffenceItems[i].UpdateData();
		}
		for (int i = 0; i < mDefenceItems.Length; ++i)
		{
			mDefenceItems[i].UpdateData();
		}
		for (int i = 0; i < mUtilityItems.Length; ++i)
		{
			mUtilityItems[i].UpdateData();
		}
	}

	// UI++
	public void UpdateText()
	{
		mLblRemainPoint.text 	= mTalentManager.RemainPoint.ToString();
		
		// The group keys are "O", "D" and "U", each shown as current against maximum points.
		mLblOffencePoint.text 	= DataString.Get("UI_TALENT_POINT_VALUE", new object[]{
			"<>CURRENT<>", mTalentManager.GetGroupPoint("O"), "<>MAX<>", mTalentManager.GetGroupMaxPoint("O") });

		mLblDefencePoint.text 	= DataString.Get("UI_TALENT_POINT_VALUE", new object[]{
			"<>CURRENT<>", mTalentManager.GetGroupPoint("D"), "<>MAX<>", mTalentManager.GetGroupMaxPoint("D") });

		mLblUtilityPoint.text 	= DataString.Get("UI_TALENT_POINT_VALUE", new object[]{
			"<>CURRENT<>", mTalentManager.GetGroupPoint("U"), "<>MAX<>", mTalentManager.GetGroupMaxPoint("U") });
	}
	
	private void doInitTalentPoint()
	{
		// Resets the manager's points, then redraws cells and counters so they match.
		mTalentManager.Init();
		
		UpdateData();
		UpdateText();
	}
	
	/// <summary>
	/// The idx values 0, 1 and 2 mean offence, defence and utility. Only the matching tab is
	/// highlighted and only its parent stays active.
	/// </summary>
	private void setTab(int idx)
	{
		mTabOffence.setSelect(0, idx == 0);
		mTabDefence.setSelect(1, idx == 1);	
		mTabUtility.setSelect(2, idx == 2);
		
		OffenceParent.SetActive(idx == 0);
		DefenceParent.SetActive(idx == 1);
		UtilityParent.SetActive(idx == 2);
		
		UpdateData();
		UpdateText();
	}
	
	void OnOffenceButton()
	{
		setTab(0);
		// Selecting the tab's first cell keeps the detail panel in step with the visible tab.
		mOffenceItems[0].OnTalentItemClick();
	}
	
	void OnDefenceButton()
	{
		setTab(1);
		mDefenceItems[0].OnTalentItemClick();
	}
	
	void OnUtilityButton()
	{
		setTab(2);
		mUtilityItems[0].OnTalentItemClick();
	}
	
	void OnTalentBuy()
	{
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_TalentBuy");
		// The popup is created as a child of NGUI's popup event handler. When it reports OK, only
		// the point labels are refreshed, not the cells.
		GameObject go = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
		cPopupTalentBuy pu = go.GetComponent<cPopupTalentBuy>();
		pu.SetData(cPopupTalentBuy.EType.Normal);
		pu.clickOk = () =>
		{
			UpdateText();
		};
	}
}
