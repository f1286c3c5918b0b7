// Auto sell / auto register: the player's sell-lock lists (kept on the server), the choices of what to sell or feed, and the selling / registering itself.
using System;
using System.Collections.Generic;
using System.Text;
using LitJson;

public class cAutoSellAndRegisterManager
{
	/// <summary>
	/// Outcome handed to an EResultDelegate. BeginQuery turns the success flag that
	/// Protocol.OnFinish receives into Success, and anything else into NetworkFailed.
	/// </summary>
	public enum EResult
	{
		Success = 0,
		NetworkFailed,
	}

	/// <summary>
	/// Which hero list the hero screen shows, and so which heroes auto sell picks from.
	/// </summary>
	public enum EHeroSellType
	{
		Normal,
		Evolution,
	}

	public delegate void EResultDelegate(EResult result);

	// Heroes from this grade up are never sold automatically (selling them by hand asks first).
	const int HERO_AUTO_SELL_GRADE_LIMIT = 3;

	/// <summary>
	/// Created on the first read of Instance and kept from then on, so the lock lists and sell
	/// choices below last as long as the program runs.
	/// </summary>
	private static cAutoSellAndRegisterManager gInstance;

	/// <summary>
	/// Hero numbers the player locked against selling. The set ignores duplicates, and Add/Remove
	/// change only this local copy until QuerySetSaleLockList sends both sets to the server.
	/// </summary>
	private HashSet<int> mLockHeroNo = new HashSet<int>();
	private HashSet<int> mLockEquipNo = new HashSet<int>();

	/// <summary>
	/// An item is sold only when its grade, its form.mType and its form.mSpecial are each in one of
	/// these three sets, so an empty set stops all auto selling of equipment.
	/// </summary>
	private HashSet<int> mEquipSellGrade = new HashSet<int>();
	private HashSet<int> mEquipSellType = new HashSet<int>();
	private HashSet<int> mEquipSellSpecial = new HashSet<int>();
	/// <summary>
	/// Hero grades that SetAutoRegisterLevelUpMaterialHero may use as level-up material.
	/// </summary>
	private HashSet<int> mAutoRegisterHeroGrade = new HashSet<int>();
	private bool mIsOnlyLevelUpHeroPriority;
	private EHeroSellType mHeroSellType = EHeroSellType.Normal;

	public static cAutoSellAndRegisterManager Instance
	{
		get
		{
			if (gInstance == null)
			{
				gInstance = new cAutoSellAndRegisterManager();
			}
			return gInstance;
		}
	}

	#region sell lock
	public bool IsLockHero(int hero_no) { return mLockHeroNo.Contains(hero_no); }
	public void AddLockHeroNo(int hero_no) { mLockHeroNo.Add(hero_no); }
	public void RemoveLockHeroNo(int hero_no) { mLockHeroNo.Remove(hero_no); }

	public bool IsLockEquip(int equip_no) { return mLockEquipNo.Contains(equip_no); }
	public void AddLockEquipNo(int equip_no) { mLockEquipNo.Add(equip_no); }
	public void RemoveLockEquipNo(int equip_no) { mLockEquipNo.Remove(equip_no); }

	/// <summary>
	/// Saves both lock lists on the server (compressed JSON, as GetSaleLockList returns them).
	/// </summary>
	public void QuerySetSaleLockList(EResultDelegate callback)
	{
		// Builds an object of the form {"lock_hero_no_list":[...],"lock_equip_no_list":[...]}.
		// HashSet order is not defined, so the order of the arrays can change between calls.
		JsonWriter writer = new JsonWriter();
		writer.WriteObjectStart();
		writer.WritePropertyName("lock_hero_no_list");
		writer.WriteArrayStart();
		foreach (int hero_no in mLockHeroNo)
			writer.Write(hero_no);
		writer.WriteArrayEnd();
		writer.WritePropertyName("lock_equip_no_list");
		writer.WriteArrayStart();
		foreach (int equip_no in mLockEquipNo)
			writer.Write(equip_no);
		writer.WriteArrayEnd();
		writer.WriteObjectEnd();

		// The inverse of LocalDefine.DeCompressString: deflate, then base64.
		string lock_info = Convert.ToBase64String(NetUtil.CompressSharpZipLib(Encoding.UTF8.GetBytes(writer.ToString())));

		// BeginQuery must run before the request, so the screen is locked and Protocol.OnFinish
		// holds this call's callback when the request finishes.
		BeginQuery(callback);
		Protocol.SetSaleLockList(lock_info, new tNetworkReceiver(this, delegate(tResult res, cNetworkManager.NextQueueDelegate next)
		{
			// next(1) is reached only after a 200 status; every failure path in CheckResult calls
			// next(0) instead.
			if (CheckResult(res, next))
				next(1);
		}, cNetworkManager.ERetryType.ForceRetry));
	}
	#endregion

	#region choices
	public bool IsEquipSellByGrade(int grade) { return mEquipSellGrade.Contains(grade); }
	public void SetIsEquipSellByGrade(int grade, bool is_sell) { SetFlag(mEquipSellGrade, grade, is_sell); }

	public bool IsEquipSellByType(int equip_type) { return mEquipSellType.Contains(equip_type); }
	public void SetIsEquipSellByType(int equip_type, bool is_sell) { SetFlag(mEquipSellType, equip_type, is_sell); }

	public bool IsEquipSellBySpecial(int special) { return mEquipSellSpecial.Contains(special); }
	public void SetIsEquipSellBySpecial(int special, bool is_sell) { SetFlag(mEquipSellSpecial, special, is_sell); }

	public bool IsAutoRegisterHeroByGrade(int grade) { return mAutoRegisterHeroGrade.Contains(grade); }
	public void SetIsAutoRegisterHeroByGrade(int grade, bool is_register) { SetFlag(mAutoRegisterHeroGrade, grade, is_register); }

	public bool IsOnlyLevelUpHeroPriority { get { return mIsOnlyLevelUpHeroPriority; } }
	public void SetIsOnlyLevelUpHeroPriority(bool is_only) { mIsOnlyLevelUpHeroPriority = is_only; }

	public void SetHeroSellType(EHeroSellType sell_type) { mHeroSellType = sell_type; }

	/// <summary>
	/// Add and Remove on a HashSet do nothing when the value is already present or absent, so
	/// repeating a flag with the same value changes nothing.
	/// </summary>
	private void SetFlag(HashSet<int> set, int value, bool is_on)
	{
		if (is_on)
			set.Add(value);
		else
			set.Remove(value);
	}
	#endregion

	#region auto
	/// <summary>
	/// A hero that may be sold or fed: free (not posted, hired or exploring), in no party, not
	/// locked.
	/// </summary>
	private bool IsFreeHero(cHeroInfo hero)
	{
		// hero_no must be positive; the three checks after it use that number to look up activity,
		// the lock list and party placement.
		return hero.hero_no > 0
			&& !hero.IsNoneActive()
			&& !IsLockHero(hero.hero_no)
			&& !cPlacementGroupManager.Instance.isIncludeAnyGroupPlacement(hero.hero_no);
	}

	/// <summary>
	/// Sells every inventory equipment whose grade, kind and rarity are all chosen and that is not
	/// locked.
	/// </summary>
	public void OnAutoSellEquip(EResultDelegate callback)
	{
		List<int> sell_list = new List<int>();
		List<cEquipInfo> equips = GlobalData.Instance.UserInfo.GetEquipList();
		for (int i = 0; i < equips.Count; ++i)
		{
			cEquipInfo equip = equips[i];
			// Locked items are skipped before the choices are checked, so a lock wins even when
			// all three choices match.
			if (IsLockEquip(equip.mEquipNo))
				continue;
			// Example: with grades {1, 2}, types {Weapon} and specials {0} chosen, a grade 2
			// weapon of special 0 is sold, while a grade 2 armor or a grade 3 weapon is kept.
			if (IsEquipSellByGrade(equip.form.mGrade) && IsEquipSellByType(equip.form.mType) && IsEquipSellBySpecial(equip.form.mSpecial))
				sell_list.Add(equip.mEquipNo);
		}

		// With nothing to sell, the method shows a notice and returns before BeginQuery, so the
		// screen is never locked and the callback is never called.
		if (sell_list.Count == 0)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_DONT_SELL_ITEM"));
			return;
		}

		BeginQuery(callback);
		Protocol.EquipSell(sell_list.ToArray(), new tNetworkReceiver(this, delegate(tResult res, cNetworkManager.NextQueueDelegate next)
		{
			if (!CheckResult(res, next))
				return;

			cUserInfo user = GlobalData.Instance.UserInfo;
			// Items are removed locally only after the server reports success, and the gold total
			// is taken from the response rather than added up from sell prices.
			for (int i = 0; i < sell_list.Count; ++i)
				user.RemoveEquip(sell_list[i]);
			user.mGold = (int)res.ResultJson["current_gold"];
			next(1);
		}, cNetworkManager.ERetryType.ForceRetry));
	}

	/// <summary>
	/// Sells every free hero of the shown list (normal or evolution) below the grade limit.
	/// </summary>
	public void OnAutoSellHero(EResultDelegate callback)
	{
		List<int> sell_list = new List<int>();
		List<cHeroInfo> heroes = GlobalData.Instance.UserInfo.GetAllHeros();
		for (int i = 0; i < heroes.Count; ++i)
		{
			cHeroInfo hero = heroes[i];
			bool is_evolution = hero.OnlyType == DataHero.OnlyType.Evolution;
			// Keeps only the list the hero screen shows: with Normal selected, evolution heroes
			// are skipped; with Evolution selected, only evolution heroes remain.
			if (is_evolution != (mHeroSellType == EHeroSellType.Evolution))
				continue;
			// Grades 1 and 2 pass the strict less-than against the limit of 3; grade 3 and above
			// are always kept.
			if (IsFreeHero(hero) && hero.hero_data.grade < HERO_AUTO_SELL_GRADE_LIMIT)
				sell_list.Add(hero.hero_no);
		}

		if (sell_list.Count == 0)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_DONT_SELL_ITEM"));
			return;
		}

		BeginQuery(callback);
		Protocol.HeroSell(sell_list.ToArray(), new tNetworkReceiver(this, delegate(tResult res, cNetworkManager.NextQueueDelegate next)
		{
			if (!CheckResult(res, next))
				return;

			cUserInfo user = GlobalData.Instance.UserInfo;
			for (int i = 0; i < sell_list.Count; ++i)
				user.RemoveHero(sell_list[i]);
			user.mGold = Util.ParseInt(res.ResultJson["current_gold"]);
			next(1);
		}, cNetworkManager.ERetryType.ForceRetry));
	}

	/// <summary>
	/// Fills the level-up materials of target with free heroes of the chosen grades, level-up
	/// heroes first (only them when IsOnlyLevelUpHeroPriority).
	/// </summary>
	public void SetAutoRegisterLevelUpMaterialHero(cHeroInfo target)
	{
		// The materials go into the shared level-up controller of the hero detail screen, so that
		// controller must already be set up for target.
		cHeroLevelUpController level_up = cHeroDetailManager.Instance.HeroLevelUp;
		List<cHeroInfo> candidates = new List<cHeroInfo>();
		List<cHeroInfo> heroes = GlobalData.Instance.UserInfo.GetAllHeros();
		for (int i = 0; i < heroes.Count; ++i)
		{
			cHeroInfo hero = heroes[i];
			// The target itself is excluded, so it can never be fed to itself.
			if (hero.hero_no == target.hero_no || !IsFreeHero(hero) || !IsAutoRegisterHeroByGrade(hero.hero_data.grade))
				continue;
			if (mIsOnlyLevelUpHeroPriority && hero.OnlyType != DataHero.OnlyType.LevelUp)
				continue;
			candidates.Add(hero);
		}

		// Level-up heroes come first, then lower grades. For example, [grade 2 normal, grade 1
		// level-up, grade 1 normal] becomes [grade 1 level-up, grade 1 normal, grade 2 normal].
		// List.Sort is not stable, so heroes of the same type and grade may come in any order.
		candidates.Sort(delegate(cHeroInfo x, cHeroInfo y)
		{
			bool x_level_up = x.OnlyType == DataHero.OnlyType.LevelUp;
			bool y_level_up = y.OnlyType == DataHero.OnlyType.LevelUp;
			if (x_level_up != y_level_up)
				return x_level_up ? -1 : 1;
			return x.hero_data.grade.CompareTo(y.hero_data.grade);
		});

		for (int i = 0; i < candidates.Count; ++i)
		{
			// Stops at the first candidate the controller refuses instead of trying the ones after
			// it.
			if (!level_up.IsPossibleAddHeroMaterial(candidates[i]))
				break;
			level_up.AddHeroMaterial(candidates[i]);
		}
	}
	#endregion

	#region network
	private void BeginQuery(EResultDelegate callback)
	{
		// The screen stays locked until OnFinish runs. A null callback is allowed, and then only
		// the unlock happens.
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = delegate(bool is_success)
		{
			ScreenLock.Instance.UnLock();
			if (callback != null)
				callback(is_success ? EResult.Success : EResult.NetworkFailed);
		};
	}

	private bool CheckResult(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		// A 200 status is the only success; the caller must then call next itself.
		if (res.Status == 200)
			return true;

		// Global errors call next(0) at once, with no popup from here.
		if (res.is_global_error)
		{
			next_step_callback(0);
			return false;
		}

		// For any other error the queue waits until the player presses OK on the error popup, and
		// only then continues with next(0).
		Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = delegate()
		{
			next_step_callback(0);
		};
		return false;
	}
	#endregion
}
