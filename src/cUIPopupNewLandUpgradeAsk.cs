/*
 * Confirmation popup for one land tower buff upgrade. SetData stores the buff type, current and
 * next level and cost. BuildUI then fills the title and buff names for the type, both level
 * labels, both buff percentages from the tower table, and the cost. The two buttons run the
 * clickOk and clickCancel the opener assigned.
 */
using UnityEngine;

public class cUIPopupNewLandUpgradeAsk : PopupBase
{
	public UILabel LevelName;
	public UILabel CurrentLevel;
	public UILabel NextLevel;
	public UILabel BuffName;
	public UILabel CurrentBuff;
	public UILabel NextBuff;
	public UILabel Cost;

	private DataLandTowerInfo.EType mType;
	private int mCurrentLevel;
	private int mNextLevel;
	private int mCost;

	public void SetData (DataLandTowerInfo.EType type, int current_level, int next_level, int cost)
	{
		mType = type;
		mCurrentLevel = current_level;
		mNextLevel = next_level;
		mCost = cost;

		BuildUI();
	}

	public void BuildUI ()
	{
		switch (mType)
		{
		case DataLandTowerInfo.EType.Attack:
			LevelName.text = DataString.Get("UI_TEXT_NEWLAND_UPGRADE_ATTACK");
			BuffName.text = DataString.Get("UI_TEXT_NEWLAND_BUFF_NAME_ATTACK");
			break;
		case DataLandTowerInfo.EType.Defense:
			LevelName.text = DataString.Get("UI_TEXT_NEWLAND_UPGRADE_DEFENCE");
			BuffName.text = DataString.Get("UI_TEXT_NEWLAND_BUFF_NAME_DEFENCE");
			break;
		case DataLandTowerInfo.EType.HP:
			LevelName.text = DataString.Get("UI_TEXT_NEWLAND_UPGRADE_HP");
			BuffName.text = DataString.Get("UI_TEXT_NEWLAND_BUFF_NAME_HP");
			break;
		}

		DataFormLandTowerInfo current = GameData.Instance.mLandTowerInfo.Get(mType, mCurrentLevel);
		DataFormLandTowerInfo next = GameData.Instance.mLandTowerInfo.Get(mType, mNextLevel);

		CurrentLevel.text = "Lv" + mCurrentLevel;
		NextLevel.text = "Lv" + mNextLevel;

		// When no row exists for the current level, such as level 0, the current buff shows as 0%.
		// next is read without a null check, so a row must exist for mNextLevel.
		CurrentBuff.text = string.Format(DataString.Get("UI_TEXT_PERCENT"), current == null ? 0 : (int)(current.land_strengthen_amount * 0.1f));
		NextBuff.text = string.Format(DataString.Get("UI_TEXT_PERCENT"), (int)(next.land_strengthen_amount * 0.1f));

		Cost.text = mCost.ToString();
	}

	private void OnUpgradeButton ()
	{
		if (clickOk != null)
		{
			clickOk();
			// Clearing clickOk makes further taps do nothing, so one popup sends at most one
			// upgrade query.
			clickOk = null;
		}
	}

	private void OnCancelButton ()
	{
		if (clickCancel != null)
		{
			clickCancel();
		}
	}
}
