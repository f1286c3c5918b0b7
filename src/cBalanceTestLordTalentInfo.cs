/*
 * Shows one talent of the balance-test talent tree: cBalanceTestTalentItem is a cell in the grid,
 * and cBalanceTestLordTalentInfo is the detail panel that a cell opens. Both read the
 * cTalentManager held by their owning cBalanceTestTalentUI, so setMain or SetData(main) must be
 * called before their other methods. A cell click picks the detail panel or the impossible panel
 * and moves the selection sprite onto the cell. The detail panel's upgrade button adds a point and
 * asks the owner to redraw every cell and counter.
 */
using UnityEngine;

public class cBalanceTestLordTalentInfo: MonoBehaviour
{
	public UILabel	Name;
	public UILabel 	CurrentLevel;
	public UISprite CurrentIcon;
	public UILabel 	CurrentDesc;
	public UILabel 	NextDesc;
	public UILabel 	MaxLevel;
	public UISprite MaxIcon;
	public UILabel 	MaxDesc;
	
	private int mTalentInfoNo;
	private cTalent mTalent;


	public cBalanceTestTalentUI mMain;
	
	public void setMain(cBalanceTestTalentUI main)
	{
		mMain = main;
	}
	
	public void SetData(int talent_info_no)
	{
		mTalentInfoNo = talent_info_no;
		
		// Texts come from mMain.TalentManager, the same list the grid shows and OnUpgradeButton
		// adds points to.
		cTalentManager CurrentTalentList = mMain.TalentManager;
		cTalent talent = CurrentTalentList.GetTalent(mTalentInfoNo);
		mTalent = talent;

		// 스킬정보가 없으면 반환합니다.
		if (null == mTalent)
		{
			return;
		}
		
		Name.text = mTalent.Name;
		
		// A talent at its cap uses the Max labels. Any other talent uses the current/next pair:
		// for example, 3 of 5 shows the texts for points 3 and 4.
		if (mTalent.CurrentPoint == mTalent.MaxPoint)
		{
			SetMaxData();
			SetMaxPoint();
		}
		else
		{
			SetNormalData();
			SetNormal();
		}
	}
	
	private void SetNormal()
	{
	}
	
	private void SetMaxPoint()
	{
	}
	
	private void SetNormalData()
	{
		int curpoint = mTalent.CurrentPoint;
		// This branch only runs when CurrentPoint differs from MaxPoint. The clamp therefore only
		// matters if CurrentPoint is above MaxPoint: for example, 6 of 5 shows 5 as next.
		int nextpoint = Mathf.Min(curpoint+1, mTalent.MaxPoint);

		// The string key gets its text from pairs of placeholder token and value, here the current
		// and maximum points.
		CurrentLevel.text 			= DataString.Get("UI_TALENT_POPUP_POINT", new object[]{"<>CURRENT<>", curpoint, "<>MAX<>", mTalent.MaxPoint});
		CurrentIcon.spriteName 		= mTalent.spriteName;
		
		CurrentDesc.text 	= cTalent.GetDesc(mTalent.form, curpoint);
		NextDesc.text 		= cTalent.GetDesc(mTalent.form, nextpoint);
	}
	
	private void SetMaxData()
	{
		int curpoint = mTalent.CurrentPoint;

		MaxLevel.text 		= DataString.Get("UI_TALENT_POPUP_POINT", new object[]{"<>CURRENT<>", curpoint, "<>MAX<>", mTalent.MaxPoint});
		MaxIcon.spriteName 	= mTalent.spriteName;
		MaxDesc.text 		= cTalent.GetDesc(mTalent.form, curpoint);
	}

	/// <summary>
	/// Adds one point to this talent through the shared manager, then redraws the owner's cells and
	/// point labels. This panel's own texts are only rebuilt by another SetData call.
	/// </summary>
	public void OnUpgradeButton()
	{
		// Point ++
		mMain.TalentManager.AddTalent(mTalentInfoNo, 1);
		
		// UI++
		mMain.UpdateData();
		mMain.UpdateText();
	}
	
}

public class cBalanceTestTalentItem : MonoBehaviour
{
	public UISprite mSprite;
	public UILabel mLabel;
	public UISprite mSprPath;

	/// <summary>
	/// Set by cBalanceTestTalentUI.Init to the cell's 1-based slot in mTalentItems. It is the
	/// talent id passed to GetTalent and IsPossible.
	/// </summary>
	public int mTalentInfoNo;
	
	private cBalanceTestTalentUI mMain;
	private DataFormTalent mTalentData;
		
	public void SetData(cBalanceTestTalentUI main)
	{
		mMain = main;
	}
	
	public void UpdateData()
	{
		cTalentManager CurrentTalentList = mMain.TalentManager;
		
		cTalent mTalent = CurrentTalentList.GetTalent(mTalentInfoNo);
		
		// If the manager has no talent for this number, the cell keeps whatever it showed before.
		if (null != mTalent )
		{
			mSprite.spriteName = mTalent.spriteName;
			
			mLabel.text = string.Format("{0}/{1}", mTalent.CurrentPoint, mTalent.MaxPoint);
			
			// Learnable talents are drawn white with their path sprite shown. Others are drawn
			// grey and their path is hidden.
			if (CurrentTalentList.IsPossible(mTalentInfoNo))
			{
				// 活性
				mSprite.color = Color.white;
				mSprPath.enabled = true;
			}
			else
			{
				// 無活性
				mSprite.color = new Color(0.247f, 0.247f, 0.247f);
				mSprPath.enabled = false;
			}
		}
	}

	public void OnTalentItemClick()
	{
		// Clicks before the owner is bound do nothing.
		if(mMain != null && mMain.mLordTalentInfo != null)
		{
			cTalentManager CurrentTalentList = mMain.TalentManager;
			
			if (CurrentTalentList.IsPossible(mTalentInfoNo))
			{
				mMain.mLordTalentInfo.gameObject.SetActive(true);
				mMain.mLordTalentInfoImpossible.gameObject.SetActive(false);
				mMain.mLordTalentInfo.SetData(mTalentInfoNo);
			}
			else
			{
				mMain.mLordTalentInfo.gameObject.SetActive(false);
				mMain.mLordTalentInfoImpossible.gameObject.SetActive(true);
				mMain.mLordTalentInfoImpossible.SetData(mTalentInfoNo);

			}
			// Reparents the shared selection sprite to this cell, and the zero local position
			// centres it there.
			mMain.mSprSelect.gameObject.transform.parent = gameObject.transform;
			mMain.mSprSelect.gameObject.transform.localPosition = Vector3.zero;
		}
	}
}
