// Costumes: the player's costumes from the server, the hero chosen in the costume screen, package prices, and the costume requests (buy, wear, take off, enchant, show).
using System.Collections.Generic;
using LitJson;

public class cCostumeManager
{
	public enum EResult
	{
		SUCCESS = 0,
		NetworkFailed,
	}

	/// <summary>
	/// Original: the package price; Deduct: the price of its costumes already owned; Total: what is
	/// left to pay.
	/// </summary>
	public enum EPackageCost
	{
		Original,
		Deduct,
		Total,
	}

	public delegate void EResultDelegate(EResult result);

	private static cCostumeManager gInstance;

	private List<tCostumeData> mMyCostumeList = new List<tCostumeData>();
	private JsonData mTopSaleList;
	private JsonData mTopUpdateList;
	private cHeroInfo mSelectHero;

	public cCostumeEnchantController CostumeEnchant = new cCostumeEnchantController();

	public static cCostumeManager Instance
	{
		get
		{
			if (gInstance == null)
			{
				gInstance = new cCostumeManager();
			}
			return gInstance;
		}
	}

	#region select hero
	public cHeroInfo SelectHero { get { return mSelectHero; } }
	public bool IsSelectHero { get { return mSelectHero != null; } }

	/// <summary>
	/// The owned hero the costume screen dresses; null when the player has none of that hero.
	/// </summary>
	public void SetSelectHero(cHeroInfo hero)
	{
		mSelectHero = hero;
	}
	#endregion

	#region my costumes
	public void BuildMyCostumeList(JsonData data)
	{
		mMyCostumeList.Clear();
		if (!data.ContainKey("costume_list"))
			return;

		JsonData list = data["costume_list"];
		for (int i = 0; i < list.Count; ++i)
		{
			tCostumeData costume = new tCostumeData();
			costume.Build(list[i]);
			mMyCostumeList.Add(costume);
		}
	}

	public void BuildCostumeTopSaleList(JsonData data)
	{
		mTopSaleList = data;
	}

	public void BuildCostumeTopUpdateList(JsonData data)
	{
		mTopUpdateList = data;
	}

	public tCostumeData GetMyCostume(int costume_no)
	{
		return mMyCostumeList.Find(obj => obj.costume_no == costume_no);
	}

	public tCostumeData GetMyCostumeByInfoNo(int costume_info_no)
	{
		return mMyCostumeList.Find(obj => obj.costume_info_no == costume_info_no);
	}

	public bool IsHaveCostume(int costume_info_no)
	{
		return GetMyCostumeByInfoNo(costume_info_no) != null;
	}

	/// <summary>
	/// Costumes in a reply (one costume_info or a costume_list) replace or join mine.
	/// </summary>
	private void AddMyCostume(JsonData data)
	{
		if (data.ContainKey("costume_info"))
			AddMyCostumeOne(data["costume_info"]);

		if (data.ContainKey("costume_list"))
		{
			JsonData list = data["costume_list"];
			for (int i = 0; i < list.Count; ++i)
				AddMyCostumeOne(list[i]);
		}
	}

	private void AddMyCostumeOne(JsonData data)
	{
		tCostumeData costume = new tCostumeData();
		costume.Build(data);
		mMyCostumeList.RemoveAll(obj => obj.costume_no == costume.costume_no);
		mMyCostumeList.Add(costume);
	}

	/// <summary>
	/// Marks a hero's costume list item: one of the hero's costumes carries that tag.
	/// </summary>
	public bool IsShowMark(int character_no, DataCostume.ETagType tag_type)
	{
		List<DataFormCostume> list = GameData.Instance.mCostume.ToListByBaseHeroInfo(character_no);
		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i].costume_tag == (int)tag_type)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Banners of the costumes and packages that have one, at most costume_banner_count.
	/// </summary>
	public List<string> GetBannerNameList()
	{
		List<string> names = new List<string>();
		int max = cDataUtil.GetConstant("costume_banner_count");

		List<DataFormCostume> costumes = GameData.Instance.mCostume.ToList();
		for (int i = 0; i < costumes.Count; ++i)
		{
			if (IsBanner(costumes[i].banner_name) && !names.Contains(costumes[i].banner_name))
				names.Add(costumes[i].banner_name);
		}

		List<DataFormCostumePackage> packages = GameData.Instance.mCostumePackage.ToList();
		for (int i = 0; i < packages.Count; ++i)
		{
			if (IsBanner(packages[i].banner_name) && !names.Contains(packages[i].banner_name))
				names.Add(packages[i].banner_name);
		}

		if (names.Count > max)
			names.RemoveRange(max, names.Count - max);
		return names;
	}

	private bool IsBanner(string banner_name)
	{
		return !string.IsNullOrEmpty(banner_name) && banner_name != "0";
	}
	#endregion

	#region package
	/// <summary>
	/// Price of a package in its money slot cost_index; owned costumes of it are taken off.
	/// </summary>
	public int GetPackageCost(EPackageCost cost_type, int costume_package_info_no, int cost_index)
	{
		DataFormCostumePackage package = GameData.Instance.mCostumePackage.Get(costume_package_info_no);
		if (package == null || cost_index >= package.sale_cost.Length)
			return 0;

		int original = package.sale_cost[cost_index];
		if (cost_type == EPackageCost.Original)
			return original;

		int deduct = 0;
		List<DataFormCostumePackageItem> items = GameData.Instance.mCostumePackageItem.ToListByCostumePackageInfoNo(costume_package_info_no);
		for (int i = 0; i < items.Count; ++i)
		{
			if (!IsHaveCostume(items[i].costume_info_no))
				continue;

			DataFormCostume costume = GameData.Instance.mCostume.Get(items[i].costume_info_no);
			if (costume != null && cost_index < costume.sale_cost.Length)
				deduct += costume.sale_cost[cost_index];
		}

		if (cost_type == EPackageCost.Deduct)
			return deduct;

		return UnityEngine.Mathf.Max(0, original - deduct);
	}

	/// <summary>
	/// Some costume of the package is not owned yet.
	/// </summary>
	public bool IsPossibleBuyPackage(int costume_package_info_no)
	{
		List<DataFormCostumePackageItem> items = GameData.Instance.mCostumePackageItem.ToListByCostumePackageInfoNo(costume_package_info_no);
		for (int i = 0; i < items.Count; ++i)
		{
			if (!IsHaveCostume(items[i].costume_info_no))
				return true;
		}
		return false;
	}
	#endregion

	#region network
	private tNetworkReceiver Receiver(cNetworkManager.ResultDelegate handler)
	{
		return new tNetworkReceiver(this, handler, cNetworkManager.ERetryType.ForceRetry);
	}

	private void BeginQuery(EResultDelegate callback)
	{
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = delegate(bool is_success)
		{
			ScreenLock.Instance.UnLock();
			if (callback != null)
				callback(is_success ? EResult.SUCCESS : EResult.NetworkFailed);
		};
	}

	private bool CheckResult(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		if (res.Status == 200)
			return true;

		if (res.is_global_error)
		{
			next_step_callback(0);
			return false;
		}

		Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = delegate()
		{
			next_step_callback(0);
		};
		return false;
	}


	private void ResultBuy(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		if (!CheckResult(res, next_step_callback))
			return;

		Util.ApplyCurrency(res.ResultJson);
		AddMyCostume(res.ResultJson);
		next_step_callback(1);
	}

	public void QueryBuyCostume(int costume_info_no, EResultDelegate callback)
	{
		BeginQuery(callback);
		Protocol.BuyCostume(costume_info_no, Receiver(ResultBuy));
	}

	public void QueryBuyCostumePackage(int costume_package_info_no, EResultDelegate callback)
	{
		BeginQuery(callback);
		Protocol.BuyCostumePackage(costume_package_info_no, Receiver(ResultBuy));
	}

	/// <summary>
	/// Dresses the hero in my costume; its stats join the hero's.
	/// </summary>
	public void QuerySetCostume(int hero_no, int costume_no, EResultDelegate callback)
	{
		BeginQuery(callback);
		Protocol.SetCostume(hero_no, costume_no, Receiver(delegate(tResult res, cNetworkManager.NextQueueDelegate next)
		{
			if (!CheckResult(res, next))
				return;

			cHeroInfo hero = GlobalData.Instance.UserInfo.GetHero(hero_no);
			if (hero != null)
				hero.SetCostume(costume_no);
			next(1);
		}));
	}

	/// <summary>
	/// Takes the costume off the hero; the costume is free again.
	/// </summary>
	public void QueryUnSetCostume(int hero_no, EResultDelegate callback)
	{
		BeginQuery(callback);
		Protocol.UnSetCostume(hero_no, Receiver(delegate(tResult res, cNetworkManager.NextQueueDelegate next)
		{
			if (!CheckResult(res, next))
				return;

			cHeroInfo hero = GlobalData.Instance.UserInfo.GetHero(hero_no);
			if (hero != null)
			{
				tCostumeData costume = GetMyCostumeByInfoNo(hero.CostumeInfo.costume_info_no);
				hero.UnSetCostume();
				if (costume != null)
				{
					costume.UpdateUseHeroData(0);
					costume.UpdateStatus(tCostumeData.eStatus.Active);
				}
			}
			next(1);
		}));
	}

	/// <summary>
	/// Feeds an equipment to the costume; the reply's result tells whether the enchant took.
	/// </summary>
	public void QueryEnchantCostume(int costume_no, int material_equip_no, EResultDelegate callback)
	{
		BeginQuery(callback);
		Protocol.EnchantCostume(costume_no, material_equip_no, Receiver(delegate(tResult res, cNetworkManager.NextQueueDelegate next)
		{
			if (!CheckResult(res, next))
				return;

			JsonData json = res.ResultJson;
			Util.ApplyCurrency(json);
			GlobalData.Instance.UserInfo.RemoveEquip(material_equip_no);

			// A worn costume is taken off and put on again so the hero gets the new stats.
			tCostumeData costume = GetMyCostume(costume_no);
			cHeroInfo hero = costume == null ? null : GlobalData.Instance.UserInfo.GetHero(costume.use_mercenary_no);
			if (hero != null)
				hero.UnSetCostume();

			AddMyCostume(json);

			if (hero != null)
				hero.SetCostume(costume_no);
			next(1);
		}));
	}

	public void QuerySetCostumeVisible(int costume_no, bool is_visible, EResultDelegate callback)
	{
		BeginQuery(callback);
		Protocol.SetCostumeVisible(costume_no, is_visible, Receiver(delegate(tResult res, cNetworkManager.NextQueueDelegate next)
		{
			if (!CheckResult(res, next))
				return;

			tCostumeData costume = GetMyCostume(costume_no);
			if (costume != null)
				costume.is_visible = is_visible;
			next(1);
		}));
	}
	#endregion
}
