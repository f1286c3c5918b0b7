// Menu locks: a lock_menu_info row stays locked until every one of its conditions (lord level, stage, guild level, tutorial, VIP, day) is met.
using System;
using UnityEngine;

public class cLockMenuManager
{
	/// <summary>
	/// Condition kinds of lock_menu_info; 0 is an unused slot.
	/// </summary>
	public enum ECondition
	{
		None,
		LordLevel,
		StageClear,
		GuildLevel,
		TutorialClear,
		VipLevel,
		DayofWeek,
	}

	// Values are lock_menu_info numbers.
	public enum ELockMenu
	{
		MENU_GuildStruggle = 71,
		MENU_GuildBattleAttack = 69,
	}

	public enum EMenuLockType
	{
		MAKE_EQUIP = 10,
	}

	public enum EContents
	{
		EContents_Equipment = 10,
	}

	private static cLockMenuManager gInstance;

	public static cLockMenuManager Instance
	{
		get
		{
			if (gInstance == null)
			{
				gInstance = new cLockMenuManager();
			}
			return gInstance;
		}
	}

	/// <summary>
	/// A number with no row is never locked.
	/// </summary>
	public bool IsLock(int lock_menu_info_no)
	{
		DataFormLockMenu data = GameData.Instance.mLockMenuInfo.Get(lock_menu_info_no);
		if (data == null)
		{
			return false;
		}

		for (int i = 0; i < data.condition.Length; ++i)
		{
			if (data.condition[i] <= 0)
				continue;

			if (!IsConditionMet((ECondition)data.condition[i], data.value[i]))
				return true;
		}
		return false;
	}

	public bool IsLock(Enum lock_menu)
	{
		return IsLock(Convert.ToInt32(lock_menu));
	}

	/// <summary>
	/// A button is locked through the cLockMenuComponent on it; one without it is open.
	/// </summary>
	public bool IsLock(GameObject menu_object)
	{
		if (menu_object == null)
		{
			return false;
		}

		cLockMenuComponent comp = menu_object.GetComponent<cLockMenuComponent>();
		if (comp == null)
		{
			return false;
		}
		return IsLock(comp.info_no);
	}

	/// <summary>
	/// Brings every lock component of the open screens up to date.
	/// </summary>
	public void Run()
	{
		cLockMenuComponent[] comps = (cLockMenuComponent[])UnityEngine.Object.FindObjectsOfType(typeof(cLockMenuComponent));
		for (int i = 0; i < comps.Length; ++i)
		{
			comps[i].Refresh();
		}
	}

	private bool IsConditionMet(ECondition condition, int value)
	{
		cUserInfo user = GlobalData.Instance.UserInfo;
		switch (condition)
		{
			case ECondition.LordLevel:
				return user.LordInfo.Level >= value;
			case ECondition.StageClear:
				return user.mField.isStageClear(value);
			case ECondition.GuildLevel:
				return user.mGuildNo > 0 && user.mGuildLevel >= value;
			case ECondition.TutorialClear:
				return cTutorialManager.Instance.IsCompleteTutorial(value);
			case ECondition.VipLevel:
				return cVIPManager.Instance.GetMyVipLevel() >= value;
			case ECondition.DayofWeek:
				// 1: weekdays, 2: weekend.
				DayOfWeek day = cTime.ToDateTime(cTime.Now_Unix).DayOfWeek;
				bool weekend = day == DayOfWeek.Saturday || day == DayOfWeek.Sunday;
				return value == 2 ? weekend : !weekend;
		}
		return true;
	}
}
