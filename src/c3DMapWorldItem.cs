/*
 * Backs one world entry in a scroll list. setData takes the world's fields and collects every
 * field's stages, in sorted order, into the flat StageList that c3DMapStageInfoItem.setData
 * indexes. It also sets theme sprites, labels, and the hot-time, highlight and all-clear markers.
 * UpdateNewIcon picks a navigation key by field type, and doSelectItem forwards selection to
 * cBattleField.selectItem, shifting numbers in Hard mode. SetDifficultUI swaps the normal, hard
 * and locked-hard panels, and press and release are relayed through optional delegates.
 */
using System.Collections.Generic;
using UnityEngine;

public class c3DMapWorldItem : cUIScrollListBase
{
	public delegate void WorldItemDelegate();

	public c3DMapWorldItem.WorldItemDelegate PressCallback;

	public c3DMapWorldItem.WorldItemDelegate ReleaseCallback;

	public UILabel mLblStageNo;

	public UILabel mLblName;

	public UISprite mSprSelect;

	public UISprite mSprButtonBackground;

	public UISprite SprBackGround2;

	public UISprite SprBackGround3;

	public UISprite mSprAllClear;

	public GameObject NewIcon;

	public GameObject NormalUI;

	public GameObject HardUI;

	public GameObject HardLockUI;

	public GameObject mSprHotTimeObject;

	[HideInInspector]
	public int mFieldType;

	[HideInInspector]
	public int mFieldInfoNo;

	[HideInInspector]
	public int mWorldNo;

	/// <summary>
	/// Replaced by the caller's list in setData; mFieldInfoNo and the labels come from its first
	/// entry.
	/// </summary>
	private List<DataFormField> mFields = new List<DataFormField>();

	private List<DataFormStage> mStages;

	private cBattleField mMain;

	public List<DataFormField> FormList
	{
		get
		{
			return this.mFields;
		}
	}

	public List<DataFormStage> StageList
	{
		get
		{
			return this.mStages;
		}
	}

	/// <summary>
	/// list must hold at least one field, since entry 0 supplies the field number, world name and
	/// world number.
	/// </summary>
	public void setData(cBattleField main, int worldNo, List<DataFormField> list)
	{
		this.mMain = main;
		this.mFields = list;
		this.mFieldInfoNo = list[0].fieldInfoNo;
		this.mWorldNo = worldNo;
		if (this.mSprHotTimeObject != null)
		{
			bool active = GlobalData.Instance.mEventManager.CheckHotTimeField(this.mFieldInfoNo);
			this.mSprHotTimeObject.SetActive(active);
		}
		if (this.mSprButtonBackground != null)
		{
			int themeNo = worldNo;
			// Example: worldNo 3 gives the sprite name "cs_map_select_theme_3", and all three
			// background sprites use that same name.
			this.mSprButtonBackground.spriteName = LocalDefine.GetConcatString(new object[]
			{
				"cs_map_select_theme_",
				themeNo
			});
		}
		if (this.SprBackGround2 != null)
		{
			this.SprBackGround2.spriteName = LocalDefine.GetConcatString(new object[]
			{
				"cs_map_select_theme_",
				worldNo
			});
		}
		if (this.SprBackGround3 != null)
		{
			this.SprBackGround3.spriteName = LocalDefine.GetConcatString(new object[]
			{
				"cs_map_select_theme_",
				worldNo
			});
		}
		this.mStages = new List<DataFormStage>();
		for (int i = 0; i < list.Count; i++)
		{
			DataFormField dataFormField = this.mFields[i];
			// Overwritten on each pass, so mFieldType ends as the last field's type.
			this.mFieldType = dataFormField.fieldType;
			List<DataFormStage> stagesWithSort = GameData.Instance.mStages.GetStagesWithSort(dataFormField.fieldInfoNo);
			for (int j = 0; j < stagesWithSort.Count; j++)
			{
				this.mStages.Add(stagesWithSort[j]);
			}
		}
		if (this.mSprSelect != null)
		{
			this.mSprSelect.gameObject.SetActive(cFieldData.HighestWorldNo == this.mWorldNo);
		}
		if (this.mLblName != null)
		{
			this.mLblName.text = this.mFields[0].worldName;
		}
		if (this.mLblStageNo != null)
		{
			this.mLblStageNo.text = string.Format(DataString.Get("UI_TEXT_FIELD_OPEN_FIELD_NO"), this.mFields[0].worldNo);
		}
		// Clear state is read from the second-to-last collected stage, so mStages needs at least
		// two entries; with 10 stages it checks index 8.
		bool allClear = GlobalData.Instance.UserInfo.mField.isStageClear(this.mStages[this.mStages.Count - 2].stage_info_no);
		if (this.mSprAllClear != null)
		{
			this.mSprAllClear.gameObject.SetActive(allClear);
		}
		this.UpdateNewIcon();
	}

	/// <summary>
	/// The switch reads the type of the field at mFieldInfoNo, while the event-type key uses
	/// mFieldType from setData. Normal fields key on {0, field number}, event-like types on {1,
	/// type} and daily on {2}; any other type hides the icon.
	/// </summary>
	public void UpdateNewIcon()
	{
		if (this.NewIcon == null)
		{
			return;
		}
		DataFormField dataFormField = GameData.Instance.mField.Get(this.mFieldInfoNo);
		switch (dataFormField.fieldType)
		{
		case Types.FIELD_TYPE_NORMAL:
			this.NewIcon.SetActive(cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Mission, new int[]
			{
				0,
				this.mFieldInfoNo
			}));
			break;
		case Types.FIELD_TYPE_EVENT:
		case Types.FIELD_TYPE_UNLIMITE:
		case Types.FIELD_TYPE_EXTREME:
		case Types.FIELD_TYPE_ELITE:
		case Types.FIELD_TYPE_EVENT_EX:
			this.NewIcon.SetActive(cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Mission, new int[]
			{
				1,
				this.mFieldType
			}));
			break;
		case Types.FIELD_TYPE_DAILY:
			this.NewIcon.SetActive(cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Mission, new int[]
			{
				2
			}));
			break;
		default:
			this.NewIcon.SetActive(false);
			break;
		}
	}

	/// <summary>
	/// In Hard mode the world number gains 1000 and the field number gains 8; e.g. world 2, field
	/// 15 becomes 1002 and 23. UpdateNewIcon is passed along as the callback.
	/// </summary>
	private void doSelectItem()
	{
		int world_no = this.mWorldNo;
		int stage_info_no = this.mFieldInfoNo;
		if (this.mMain.DiffType == cBattleField.EDiffType.Hard)
		{
			world_no = this.mWorldNo + 1000;
			stage_info_no = this.mFieldInfoNo + 8;
		}
		this.mMain.selectItem(world_no, stage_info_no, new cBattleField.SelectDelegate(this.UpdateNewIcon));
	}

	/// <summary>
	/// Both press and release handlers do nothing when no delegate is assigned.
	/// </summary>
	private void OnPressItem()
	{
		if (this.PressCallback != null)
		{
			this.PressCallback();
		}
	}

	private void OnReleaseItem()
	{
		if (this.ReleaseCallback != null)
		{
			this.ReleaseCallback();
		}
	}

	/// <summary>
	/// In Hard mode, locked worlds show HardLockUI instead of HardUI; in Normal mode both hard
	/// panels are hidden.
	/// </summary>
	public void SetDifficultUI(cBattleField.EDiffType diff_type)
	{
		if (this.NormalUI != null)
		{
			this.NormalUI.SetActive(diff_type == cBattleField.EDiffType.Normal);
		}
		if (this.HardUI != null)
		{
			if (this.IsLockHardMode())
			{
				this.HardUI.SetActive(false);
				this.HardLockUI.SetActive(diff_type == cBattleField.EDiffType.Hard);
			}
			else
			{
				this.HardUI.SetActive(diff_type == cBattleField.EDiffType.Hard);
				this.HardLockUI.SetActive(false);
			}
		}
	}

	private bool IsLockHardMode()
	{
		// Example: world 6 is locked, world 5 is not.
		return this.mWorldNo > 5;
	}

	private void OnHardLock()
	{
	}
}
