/*
 * Cell for one attendance reward. SetData shows the reward as an item, equipment or hero icon, and
 * SetStampType overlays the stamp chosen by the attendance popup. The tooltip name is filled when
 * the reward is drawn, and OnToolTip and OffToolTip show and hide its panel.
 */
using UnityEngine;

public class cUIGuildDailyAttendanceRewardItem : MonoBehaviour 
{
	public enum EStampType
	{
		None,				// 출석 불가
		ShowAttendance,		// 출석 확인 창에 등장한 것이래서 도장 반복 애니메이션이 있음
		Attendance,			// 해당 날짜에 출석 했음
		Absence,			// 결석함
	}

	public GameObject HeroParent;
	public UITexture HeroIcon;
	public UISprite HeroGrade;
	public GameObject EquipParent;
	public UISprite EquipIcon;
	public UISprite EquipGrade;
	public GameObject ItemParent;
	public UISprite ItemIcon;
	public UILabel ItemCount;
	public GameObject ToolTipParent;
	public UILabel ToolTipName;

	public GameObject AttendanceStampAni;
	public GameObject AttendanceStamp;
	public GameObject AbsenceStamp;

	private tGuildAttendanceData.RewardData mRewardData;

	public void SetData(tGuildAttendanceData.RewardData reward_data)
	{
		mRewardData = reward_data;
		BuildUI();
	}

	private void BuildUI()
	{
		SetRewardUI();
	}
	
	private void SetRewardUI()
	{
		// All three reward panels are hidden first so only the one for target_type shows; a type
		// other than 1, 2 or 3 leaves the cell empty.
		HeroParent.SetActive(false);
		EquipParent.SetActive(false);
		ItemParent.SetActive(false);

		switch(mRewardData.target_type)
		{
			case 1:
			{
				DataFormItem item_data = GameData.Instance.mItems.Get(mRewardData.target_info_no);

				if(item_data != null)
				{
					ItemParent.SetActive(true);
					ItemIcon.spriteName = item_data.icon;
					// The shown amount is the item's unit amount times the reward count: 5 per
					// item with a count of 3 shows 15.
					ItemCount.text = (item_data.item_amount * mRewardData.target_cnt).ToString();
					ToolTipName.text = item_data.name;
				}
			}
			break;
			case 2:
			{
				// A temporary equipment object with id -1 is built from the table entry to read
				// its icon, grade and name.
				cEquipInfo equip = new cEquipInfo(-1, GameData.Instance.mEquip.Get(mRewardData.target_info_no), 0, 0, 0, 0, null, 0, 0, cEquipInfo.INIT_EMPEROR_SOCKET_ITEMS, cEquipInfo.INIT_EXTRA_ADDITIVE, true);

				if(equip != null)
				{
					EquipParent.SetActive(true);
					EquipIcon.spriteName = equip.getIcon();
					// A grade of 4 gives the sprite name Character_Star04.
					EquipGrade.spriteName = LocalDefine.GetConcatString("Character_Star0", equip.form.mGrade);
					EquipGrade.MakePixelPerfect();
					ToolTipName.text = equip.form.mName;
				}
			}
			break;
			case 3:
			{
				// A temporary hero object is built from the table entry to read its face, grade
				// icon and name; the face uses the hero's costume number.
				cHeroInfo hero = new cHeroInfo(-1, GameData.Instance.mHeros.GetHero(mRewardData.target_info_no));
				if(hero != null)
				{
					HeroParent.SetActive(true);
					HeroIcon.mainTexture = Util.getFaceTex(hero.hero_data, hero.CostumeInfo.costume_info_no);
					HeroGrade.spriteName = hero.getUIIconGrade();
					HeroGrade.MakePixelPerfect();
					ToolTipName.text = hero.hero_data.mRealName;
				}
			}
			break;
		}
	}

	public void SetStampType(EStampType stamp_type)
	{
		// Each type leaves at most one stamp object active, and None hides all three.
		switch(stamp_type)
		{
			case EStampType.None:
			{
				AttendanceStampAni.SetActive(false);
				AttendanceStamp.SetActive(false);
				AbsenceStamp.SetActive(false);
			}
			break;
			case EStampType.ShowAttendance:
			{
				AttendanceStampAni.SetActive(true);
				AttendanceStamp.SetActive(false);
				AbsenceStamp.SetActive(false);
			}
			break;
			case EStampType.Attendance:
			{
				AttendanceStampAni.SetActive(false);
				AttendanceStamp.SetActive(true);
				AbsenceStamp.SetActive(false);
			}
			break;
			case EStampType.Absence:
			{
				AttendanceStampAni.SetActive(false);
				AttendanceStamp.SetActive(false);
				AbsenceStamp.SetActive(true);
			}
			break;
		}
	}

	private void OnToolTip()
	{
		if(ToolTipParent != null)
		{
			ToolTipParent.SetActive(true);
		}
	}

	private void OffToolTip()
	{
		if(ToolTipParent != null)
		{
			ToolTipParent.SetActive(false);
		}
	}
}
