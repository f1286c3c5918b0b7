/*
 * Holds shared game constants, the shop data parsed from server JSON, and the reward records kept
 * between battle and result screens. Each nested data class is filled by its own Build or GetItem
 * call from a LitJson object. Countdown properties compare a stored unix time against cTime when
 * read, so their values shrink as time passes without a rebuild. Static collections (the shop
 * table, the public, battle and per-enemy reward lists, the mission-field clear reward and the
 * special-field list) live for the whole process. Their contents stay until the matching clear,
 * remove or init call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System;

//! メタデータ管理クラス
public class MetaData
{
	//デバッグモード
	public const bool DEBUG_MODE = false;
	//おおよそのスクリーン幅とスクリーンの高さ
	public const int SCREEN_WIDTH = 800;
	public const int SCREEN_HEIGHT = 450;
	public const int UISCREEN_HEIGHT = 720;
	public const int UISCREEN_WIDTH = 1280;
	//ロケーションの最大値
	public const int MAX_LOCATION = 6;
	//AI戦のチーム開放に必要なレベル
	public const int AI_MODE_LV_LIMIT = 5;
	//名誉アイテムの情報番号
	public const int HONOR_ITEM_INFONO = 10601;
	//傭兵カードの情報番号
	public const int HERO_CARD_ITEM_INFONO = 60001;
	//公会お金の情報番号
	public const int GUILD_SHOP_MONEY_INFONO = 60002;
	//マイレージの情報番号
	public const int MILEAGE_INFO_NO = 10352;
	public const int RED_BALL_ITEM_INFO_NO = 50006;
	public const int OKSAE_POINT_INFO_NO = 60005;
	//傭兵雇用の名誉ポイント
	public const int MER_BUY_COST_HONOR = 30;
	//復活に必要なコスト
	public const int MER_REVIVAL_GOLD_COST = 25;
	public const int MER_REVIVAL_TIME_COST = 6;

	public const int HERO_SKILL_POTION_ITEM_INFO_NO = 50006;
	public const int HERO_EXP_POTION_ITEM_INFO_NO = 50007;

	public const int STRENGTHEN_STONE_PIECE_FIRE = 70001;
	public const int STRENGTHEN_STONE_PIECE_WATER = 70002;
	public const int STRENGTHEN_STONE_PIECE_EARTH = 70003;
	public const int STRENGTHEN_STONE_PIECE_DARK = 70004;

	public const int STRENGTHEN_STONE_FIRE = 70005;
	public const int STRENGTHEN_STONE_WATER = 70006;
	public const int STRENGTHEN_STONE_EARTH = 70007;
	public const int STRENGTHEN_STONE_DARK = 70008;

	//プラットフォーム
	public const int FLATFORM = 1;//iOS:1, Android:2

	//報酬の種類
	public const int _dPUBLIC_REWARD_TYPE_ITEM = 0;
	/// <summary>
	/// Type codes passed to getPublicReward and GetBattleReward: with the item code those methods
	/// match only cBattleRewardItem entries, and with this hero code only cBattleRewardHero
	/// entries.
	/// </summary>
	public const int _dPUBLIC_REWARD_TYPE_HERO = 1;

	/// <summary>
	/// One purchasable product as sent by the server; instances are created by GetItem and stored
	/// per shop type in NetShopItemDB.
	/// </summary>
	public class cNetShopItemInfo
	{
		public int sort_no;				//商品番号
		public string	product_code;	//商品ID
		public string name;				//商品名
		public int product_type;		//商品タイプ
		public int target_no;			//商品ターゲット
		public int amount;				//商品合計受取数
		public int money_type;			//商品通貨タイプ
		public int prime_cost;			//商品価格
		public int sale_cost;			//商品販売価格
		public int bonus;				//商品ボーナス
		public int bonus_star;			//商品ボーナス(Star)
		public string adjust_code;

		/// <summary>
		/// Reads each field straight from the JSON object, so every key other than bonus_star and
		/// adjust_code must be present with a value of the cast type. The two optional keys are
		/// checked first. A missing bonus_star becomes 0, and a missing adjust_code leaves the
		/// field at its default null.
		/// </summary>
		public static cNetShopItemInfo GetItem(LitJson.JsonData jsonData)
		{
			cNetShopItemInfo tmpItem = new cNetShopItemInfo();

			tmpItem.sort_no = (int)jsonData["sort_no"];
			tmpItem.product_code = (string)jsonData["product_code"];
			tmpItem.name = (string)jsonData["name"];
			tmpItem.product_type = (int)jsonData["product_type"];
			tmpItem.target_no = (int)jsonData["target_no"];
			tmpItem.amount = (int)jsonData["amount"];
			tmpItem.money_type = (int)jsonData["money_type"];
			tmpItem.prime_cost = (int)jsonData["prime_cost"];
			tmpItem.sale_cost = (int)jsonData["sale_cost"];
			tmpItem.bonus = (int)jsonData["bonus"];
			// JsonData is cast to IDictionary so Contains can test for the key without reading it.
			if (((IDictionary)jsonData).Contains("bonus_star"))
			{
				tmpItem.bonus_star = (int)jsonData["bonus_star"];
			}
			else
			{
				tmpItem.bonus_star  = 0;
			}
			if (((IDictionary)jsonData).Contains("adjust_code"))
			{
				tmpItem.adjust_code  = (string)jsonData["adjust_code"];
			}

			return tmpItem;
		}
	}

	/// <summary>
	/// Maps a shop type to its product list; GetNetShopDB and GetNetShopInfo read it, and nothing
	/// in the shown code adds to it.
	/// </summary>
	public static Dictionary<int, List<cNetShopItemInfo>> NetShopItemDB = new Dictionary<int, List<cNetShopItemInfo>>();

	public static int starMerLareGachaSale = 0;
	public static int starMerLareGachaPrime = 0;
	public static int starMerLareGachaContinueSale = 0;
	public static int starMerLareGachaContinuePrime = 0;
	public static int starMerSlotExtendSale = 0;
	public static int starMerSlotExtendPrime = 0;
	public static int starSpecialSkillSlotExtendSale = 0;
	public static int starSpecialSkillSlotExtendPrime = 0;
	public static int starBattleItemSlotExtendSale = 0;
	public static int starBattleItemSlotExtendPrime = 0;
	public static int starFriendSlotExtendSale = 0;
	public static int starFriendSlotExtendPrime = 0;
	public static int starMerReivalCostSale = 0;
	public static int starMerReivalCostPrime = 0;
	public static int apChargeSale = 0;
	public static int apChargePrime = 0;
	public static int specialFieldOpenSale = 0;
	public static int specialFieldOpenPrime = 0;

	/// <summary>
	/// Returns the stored list itself, not a copy, so changes made by a caller show up for every
	/// later reader; an unknown shop type gives null.
	/// </summary>
	public static List<cNetShopItemInfo> GetNetShopDB(int shopType)
	{
		if (NetShopItemDB.ContainsKey(shopType) == false)
		{
			return null;
		}

		return NetShopItemDB[shopType];
	}

	/// <summary>
	/// Looks up one product by shop type and sort number. It gives null when the type has no list
	/// or when no entry has that sort number.
	/// </summary>
	public static cNetShopItemInfo GetNetShopInfo(int shopType, int sort_no)
	{
		List<cNetShopItemInfo> list = GetNetShopDB (shopType);
		if (list == null)
		{
			return null;
		}

		// A linear scan that returns the first match, so if two entries share a sort_no the later
		// one can never be found here.
		for(int i = 0; i < list.Count; ++i)
		{
			if(list[i].sort_no == sort_no)
			{
				return list[i];
			}
		}
		return null;
	}

	/// <summary>
	/// One shop listing as built from server JSON, with derived properties for price, sale window,
	/// purchase limits and limit reset. Buy counts change locally through AddBuyCount.
	/// </summary>
	public class tShopListData
	{
		public enum EShopGroup
		{
			Summon = 1, 		// 召喚系
			Star = 2, 			// スター系
			Ap = 3,				// AP系
			Gold = 4,			// ゴールド系
			Special = 5,		// スペシャル系
			Dragon = 10,		// ドラゴン系
			LordPackage = 101,	// 領主専用商品系
			Mileage = 201,		// マイレージ系
		}

		public int shop_item_info_no;
		public int shop_group_no;
		public int sort_no;
		public string name;
		public string description;
		public string icon;
		public int money_type;
		public int item_info_no;
		public int prime_cost;
		public int sale_cost;
		public int straight_discount;
		public string product_code;
		public string is_promotion;
		public string is_sale_date;
		public int step_no;
		public int step_time_limit;
		public int sale_start_time_unix;
		public int sale_end_time_unix;
		public int provide_bonus_percent;
		public int provide_item_info_no;
		public int provide_item_cnt;
		public int provide_item_insert_type;
		public int vip_bonus_percent;
		public int buy_count_limit;
		public int buy_count;
		public int next_limit_reset_unix;
		public int client_buy_type;
		public int buy_count_limit_reset_type;
		public int buy_count_limit_reset_value;
		public int local_reset_unix_time;
		public string adjust_code;

		/// <summary>
		/// リセットがあるか
		/// </summary>
		public bool is_have_reset_time
		{
			// A reset type of 0 means the purchase limit never resets; any other value makes
			// remain_reset_seconds meaningful.
			get { return buy_count_limit_reset_type != 0; }
		}

		/// <summary>
		/// リセットまでの残り時間
		/// </summary>
		public int remain_reset_seconds
		{
			get
			{
				// Not clamped, unlike the sale-window properties. Once the reset time has passed
				// this goes negative, e.g. reset at 5000 and now at 5030 gives -30.
				return local_reset_unix_time - cTime.Now_Unix;
			}
		}

		/// <summary>
		/// ダイレクト割引を適用した販売価格計算
		/// </summary>
		public int straight_sale_cost
		{
			// Price after the flat discount, e.g. sale_cost 1000 with straight_discount 200 gives
			// 800; there is no lower bound, so a discount larger than the price gives a negative
			// value.
			get { return sale_cost - this.straight_discount; }
		}

		/// <summary>
		/// ショップ開始までの残り時間
		/// なければ０
		/// </summary>
		public int remain_start_shop_seconds
		{
			// Clamped at 0, so a sale that has already started reads 0 rather than a negative
			// count; remain_end_shop_seconds below works the same way.
			get { return Math.Max(0, sale_start_time_unix - cTime.ToTimestamp()); }
		}

		/// <summary>
		/// ショップ終了までの残り時間
		/// なければ０
		/// </summary>
		public int remain_end_shop_seconds
		{
			get { return Math.Max(0, sale_end_time_unix - cTime.ToTimestamp()); }
		}

		/// <summary>
		/// 購入可能か
		/// </summary>
		public bool is_possible_buy
		{
			// A limit of 0 means unlimited, so it returns true before buy_count is looked at.
			// Otherwise buying stays possible while buy_count is below the limit. For example,
			// limit 3 with 2 bought is true, and with 3 bought it is false.
			get
			{
				// 購入リミットなしの商品(=0)は常に購入可能
				if (this.buy_count_limit == 0)
				{
					return true;
				}

				// 購入した数がリミットに満たない限り購入可能
				if (this.buy_count < this.buy_count_limit)
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// 残り購入可能回数
		/// </summary>
		public int remain_buy_count
		{
			// For an unlimited item (limit 0) this gives Max(0, 0 - buy_count), which is 0.
			// Callers therefore need buy_count_limit or is_possible_buy to tell "none left" from
			// "no limit". Example: limit 5, bought 2 gives 3.
			get { return Math.Max(0, buy_count_limit - buy_count); }
		}

		/// <summary>
		/// 構築
		/// </summary>
		/// <param name="data"></param>
		public void Build(JsonData data)
		{
			// Every key read without a check is required. step_no, step_time_limit and adjust_code
			// are optional and keep their earlier values when absent. After all fields are set,
			// local_reset_unix_time is computed from the reset type and value, so a rebuild is
			// needed to move the reset point after it has passed.
			this.shop_item_info_no = (int)data["shop_item_info_no"];
			this.shop_group_no = (int)data["shop_group_no"];
			this.sort_no = (int)data["sort_no"];
			this.name = (string)data["name"];
			this.description = (string)data["description"];
			this.icon = (string)data["icon"];
			this.money_type = (int)data["money_type"];
			this.item_info_no = (int)data["item_info_no"];
			this.prime_cost = (int)data["prime_cost"];
			this.sale_cost = (int)data["sale_cost"];
			this.straight_discount = (int)data["straight_discount"];
			this.product_code = (string)data["product_code"];
			this.is_promotion = (string)data["is_promotion"];
			this.is_sale_date = (string)data["is_sale_date"];
			this.sale_start_time_unix = (int)data["sale_start_time_unix"];
			this.sale_end_time_unix = (int)data["sale_end_time_unix"];
			this.provide_bonus_percent = (int)data["provide_bonus_percent"];
			this.provide_item_info_no = (int)data["provide_item_info_no"];
			this.provide_item_cnt = (int)data["provide_item_cnt"];
			this.provide_item_insert_type = (int)data["provide_item_insert_type"];
			this.vip_bonus_percent = (int)data["vip_bonus_percent"];
			this.buy_count_limit = (int)data["buy_count_limit"];
			this.buy_count = (int)data["buy_count"];
			this.next_limit_reset_unix = (int)data["next_limit_reset_unix"];
			this.client_buy_type = (int)data["client_buy_type"];
			this.buy_count_limit_reset_type = (int)data["buy_count_limit_reset_type"];
			this.buy_count_limit_reset_value = (int)data["buy_count_limit_reset_value"];

			// ContainKey and the IDictionary Contains test used for adjust_code both check for a
			// key before reading it.
			if (data.ContainKey("step_no"))
			{
				this.step_no = (int)data["step_no"];
			}

			// 制限時間
			if (data.ContainKey("step_time_limit"))
			{
				this.step_time_limit = (int)data["step_time_limit"];
			}

			if (((IDictionary)data).Contains("adjust_code"))
			{
				this.adjust_code  = (string)data["adjust_code"];
			}

			// ローカルリセット時間を求める
			this.local_reset_unix_time = cTime.GetShopResetUnixTime(this.buy_count_limit_reset_type, this.buy_count_limit_reset_value);
		}

		public bool IsHotTimeShop()
		{
			// Group numbers from 90000 to 99999 inclusive count as hot-time shops; for example
			// 90000 and 99999 return true, and 89999 and 100000 return false.
			if (shop_group_no >= 90000 && shop_group_no <= 99999 )
			{
				return true;
			}

			return false;
		}

		public void AddBuyCount(int add_buy_count)
		{
			// Changes only the local count, with no clamp against buy_count_limit; the next Build
			// overwrites it with the server value. is_possible_buy and remain_buy_count read the
			// new count at once.
			this.buy_count += add_buy_count;
		}
	}

	// グループ内商品クリア時のネクストステップデータ
	public class tShopBuyNextStep
	{
		/// <summary>
		/// Next-step data used once every product in a group is bought; buy_limit_time_unix is the
		/// absolute deadline for the follow-up product.
		/// </summary>
		public int shop_group_no;
		public int last_shop_item_info_no;
		public int buy_limit_time_unix;

		/// <summary>
		/// グループ内商品のクリア後商品購入リミットまでの時間
		/// </summary>
		public int remain_buy_limit_seconds
		{
			// Clamped at 0 with Mathf.Max, e.g. deadline 2000 and now 1900 gives 100, and any time
			// past the deadline gives 0.
			get { return Mathf.Max(0, buy_limit_time_unix - cTime.Now_Unix); }
		}

		/// <summary>
		/// クリア後商品が購入可能か
		/// </summary>
		public bool is_possible_buy_next_item
		{
			// True only while the deadline is still ahead; it becomes false at the exact deadline
			// second, because 0 is not greater than 0.
			get { return remain_buy_limit_seconds > 0; }
		}

		/// <summary>
		/// 構築
		/// </summary>
		/// <param name="data"></param>
		public void Build(JsonData data)
		{
			// All three keys are required; the deadline is stored as an absolute unix time, so no
			// build timestamp is kept here.
			this.shop_group_no = (int)data["shop_group_no"];
			this.last_shop_item_info_no = (int)data["last_shop_item_info_no"];
			this.buy_limit_time_unix = (int)data["buy_limit_time_unix"];
		}
	}

	/// <summary>
	/// Adds a bought flag on top of a normal shop listing. The inherited Build does not touch
	/// is_already_buy, so the flag keeps its value across rebuilds until UpdateAlreadyBuy sets it.
	/// </summary>
	public class tLordGrowthPackageData : tShopListData
	{
		/// <summary>
		/// 既に購入済みかどうか
		/// </summary>
		public bool is_already_buy;

		/// <summary>
		/// 領主成長支援パッケージデータ更新
		/// </summary>
		/// <param name="is_already_buy"></param>
		public void UpdateAlreadyBuy(bool is_already_buy)
		{
			this.is_already_buy = is_already_buy;
		}
	}

	/// <summary>
	/// A monthly subscription product with five purchase-bonus pairs and three renewal-bonus pairs,
	/// each made of an item number and a count.
	/// </summary>
	public class tMonthlyShopData
	{
		public int monthly_cash_item_info_no;
		public string name;
		public string description;
		public string icon;
		public int money_type;
		public int prime_cost;
		public int sale_cost;
		public string product_code;
		/// ■転送品
		public int buy_bonus1;
		public int buy_bonus1_cnt;
		/// ■召喚石
		public int buy_bonus2;
		public int buy_bonus2_cnt;
		/// ☆光の石
		public int buy_bonus3;
		public int buy_bonus3_cnt;
		/// ■火石（青）
		public int buy_bonus4;
		public int buy_bonus4_cnt;
		/// ■さんかく豆
		public int buy_bonus5;
		public int buy_bonus5_cnt;

		public int period;	// 期間

		public int renewal_bonus_day;	//ボーナス

		public int renewal_bonus1;
		public int renewal_bonus1_cnt;

		public int renewal_bonus2;
		public int renewal_bonus2_cnt;

		public int renewal_bonus3;
		public int renewal_bonus3_cnt;

		public void Build(JsonData data)
		{
			this.monthly_cash_item_info_no = (int)data["monthly_cash_item_info_no"];
			this.name = (string)data["name"];
			this.description = (string)data["description"];
			if (data.ContainKey("icon"))
			{
				this.icon = (string)data["icon"];
			}
			// The currency type is fixed in code rather than read from the JSON, so any money_type
			// the server sends is ignored.
			this.money_type = 4;
			this.prime_cost = (int)data["prime_cost"];
			this.sale_cost = (int)data["sale_cost"];
			this.product_code = (string)data["product_code"];

			// Each bonus item number is required, but its count is optional and stays 0 (or its
			// earlier value on a rebuild) when the key is missing; the renewal bonuses below
			// follow the same rule.
			this.buy_bonus1 = (int)data["buy_bonus1"];
			if (data.ContainKey("buy_bonus1_cnt"))
			{
				this.buy_bonus1_cnt = (int)data["buy_bonus1_cnt"];
			}

			this.buy_bonus2 = (int)data["buy_bonus2"];
			if (data.ContainKey("buy_bonus2_cnt"))
			{
				this.buy_bonus2_cnt = (int)data["buy_bonus2_cnt"];
			}

			this.buy_bonus3 = (int)data["buy_bonus3"];
			if (data.ContainKey("buy_bonus3_cnt"))
			{
				this.buy_bonus3_cnt = (int)data["buy_bonus3_cnt"];
			}

			this.buy_bonus4 = (int)data["buy_bonus4"];
			if (data.ContainKey("buy_bonus4_cnt"))
			{
				this.buy_bonus4_cnt = (int)data["buy_bonus4_cnt"];
			}

			this.buy_bonus5 = (int)data["buy_bonus5"];
			if (data.ContainKey("buy_bonus5_cnt"))
			{
				this.buy_bonus5_cnt = (int)data["buy_bonus5_cnt"];
			}

			this.period = (int)data["period"];
			this.renewal_bonus_day = (int)data["renewal_bonus_day"];

			this.renewal_bonus1 = (int)data["renewal_bonus1"];
			if (data.ContainKey("renewal_bonus1_cnt"))
			{
				this.renewal_bonus1_cnt = (int)data["renewal_bonus1_cnt"];
			}

			this.renewal_bonus2 = (int)data["renewal_bonus2"];
			if (data.ContainKey("renewal_bonus2_cnt"))
			{
				this.renewal_bonus2_cnt = (int)data["renewal_bonus2_cnt"];
			}

			this.renewal_bonus3 = (int)data["renewal_bonus3"];
			if (data.ContainKey("renewal_bonus3_cnt"))
			{
				this.renewal_bonus3_cnt = (int)data["renewal_bonus3_cnt"];
			}
		}
	}

	/// <summary>
	/// One day's reward row for a monthly product, with up to five item numbers and counts. All ten
	/// keys plus sequence are required.
	/// </summary>
	public class tMonthlyShopItemDailyRewardData
	{
		public int sequence;
		public int reward1 = 0;
		public int reward2 = 0;
		public int reward3 = 0;
		public int reward4 = 0;
		public int reward5 = 0;
		public int rewardCount1 = 0;
		public int rewardCount2 = 0;
		public int rewardCount3 = 0;
		public int rewardCount4 = 0;
		public int rewardCount5 = 0;

		public void Build( JsonData data )
		{
			this.sequence = (int)data[ "sequence" ];
			this.reward1 = (int)data[ "reward1" ];
			this.reward2 = (int)data[ "reward2" ];
			this.reward3 = (int)data[ "reward3" ];
			this.reward4 = (int)data[ "reward4" ];
			this.reward5 = (int)data[ "reward5" ];
			// The JSON keys use the rewardN_cnt form, while the fields are named rewardCountN.
			this.rewardCount1 = ( int )data[ "reward1_cnt" ];
			this.rewardCount2 = ( int )data[ "reward2_cnt" ];
			this.rewardCount3 = ( int )data[ "reward3_cnt" ];
			this.rewardCount4 = ( int )data[ "reward4_cnt" ];
			this.rewardCount5 = ( int )data[ "reward5_cnt" ];
		}
	}

	/// <summary>
	/// 無料ガチャデータ
	/// </summary>
	public class tFreeTryShopData
	{
		// 商品情報番号
		public int shop_item_info_no;
		// 無料ガチャ所有時間(秒)
		public int free_try_second;
		// 残り無料ガチャ実行時間(秒)
		public int remain_try_second;
		// 構築時の時間
		private int save_unix_time;

		/// <summary>
		/// 無料ガチャ実行の残り時間
		/// </summary>
		public int remain_free_second
		{
			get
			{
				// The remaining time is measured from when Build ran. For example,
				// remain_try_second 600 saved at 1000 with now at 1300 gives 300; from time 1600
				// on it gives 0.
				int future_unix = this.remain_try_second + this.save_unix_time;
				return Mathf.Max(0, future_unix - cTime.Now_Unix);
			}
		}

		/// <summary>
		/// 無料ガチャ引き可能か
		/// </summary>
		public bool is_free_gacha
		{
			get
			{
				// Because remain_free_second is clamped at 0, this becomes true once the saved
				// countdown runs out and stays true until the next Build.
				if( this.remain_free_second <= 0 )
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// 構築
		/// </summary>
		/// <param name="data"></param>
		public void Build(JsonData data)
		{
			// Records the current unix time after the fields are read; remain_free_second depends
			// on that stamp, so building again restarts the countdown from the server's value.
			this.shop_item_info_no = (int)data["shop_item_info_no"];
			this.free_try_second = (int)data["free_try_second"];
			this.remain_try_second = (int)data["remain_try_second"];

			// 構築時の時間を保存
			this.save_unix_time = cTime.Now_Unix;
		}
	}

	/// <summary>
	/// 自分が購入した月額商品情報
	/// </summary>
	public class tMyMonthlyShopInfoData
	{
		public int monthly_cash_item_info_no;
		public int current_sequence;
		public int max_sequence;

		public int is_finish;

		/// <summary>
		/// Rebuilt from scratch on each Build, so entries from an earlier build never linger.
		/// </summary>
		public List<tRewardSequenceData> reward_sequence_list;

		public class tRewardSequenceData
		{
			public int sequence;
			public string status;

			public void Build(JsonData data)
			{
				this.sequence = (int)data["sequence"];
				this.status = (string)data["status"];
			}
		}

		/// <summary>
		/// 完了フラグが立っているか
		/// </summary>
		public bool is_progress
		{
			// Returns true exactly when is_finish equals 1.
			get { return this.is_finish == 1; }
		}

		/// <summary>
		/// 残りの日数
		/// 	購入当日を1日目とカウントする。
		/// </summary>
		public int remain_day
		{
			// Plain difference with no clamp, e.g. max_sequence 30 and current_sequence 1 gives
			// 29; if current passes max the result is negative.
			get { return this.max_sequence - this.current_sequence; }
		}

		/// <summary>
		/// 構築
		/// </summary>
		/// <param name="data"></param>
		public void Build(JsonData data)
		{
			this.monthly_cash_item_info_no = (int)data["monthly_cash_item_info_no"];
			this.current_sequence = (int)data["current_sequence"];
			this.max_sequence = (int)data["max_sequence"];
			// When the key is absent, is_finish keeps its previous value, which is 0 on a new
			// object.
			if (data.ContainKey("is_finish"))
			{
				this.is_finish = (int)data["is_finish"];
			}

			// 受取報酬情報
			this.reward_sequence_list = new List<tRewardSequenceData>();
			// reward_sequence_list is required and is read as an array; each element becomes one
			// tRewardSequenceData, in the same order.
			JsonData reward_sequence_list = data["reward_sequence_list"];
			for (int i = 0; i < reward_sequence_list.Count; i++)
			{
				tRewardSequenceData reward_sequence_data = new tRewardSequenceData();
				reward_sequence_data.Build(reward_sequence_list[i]);
				this.reward_sequence_list.Add(reward_sequence_data);
			}
		}
	}

	/// <summary>
	/// アクミュレートメニューリストデータ
	/// </summary>
	public class tAccumMileageData
	{
		/// <summary>
		/// 最大アクミュレートマイレージ数
		/// </summary>
		public const int MAX_ACCUM_MILEAGE = 65000;

		/// <summary>
		/// 累計マイレージ
		/// </summary>
		public int accum_mileage;
		/// <summary>
		/// 使用済みマイレージ
		/// </summary>
		public int usage_mileage;
		/// <summary>
		/// 最終利用時間
		/// </summary>
		public int last_use_time_unix;

		/// <summary>
		/// アクミュレートマイレージ報酬を受けとり可能か
		/// </summary>
		public bool is_possible_receive_gift
		{
			get
			{
				// True only once unused mileage (accumulated minus used) reaches
				// MAX_ACCUM_MILEAGE, e.g. 70000 accumulated with 4000 used gives 66000, which
				// returns true.
				if( this.remain_accum_mileage < MAX_ACCUM_MILEAGE )
				{
					return false;
				}
				return true;
			}

		}

		/// <summary>
		/// 残り累積マイレージ
		/// </summary>
		public int remain_accum_mileage
		{
			// Can go negative if usage_mileage exceeds accum_mileage, since there is no clamp.
			get { return this.accum_mileage - this.usage_mileage; }
		}

		// 構築
		public void Build(JsonData data)
		{
			this.accum_mileage = (int)data["accum_mileage"];
			this.usage_mileage = (int)data["usage_mileage"];
			// Only the last-use time is optional; the two mileage totals are required keys.
			if (data.ContainKey("last_use_time_unix"))
			{
				this.last_use_time_unix = (int)data["last_use_time_unix"];
			}
		}
	}

	//!< 報酬データ
	public class cBattleReward
	{
		/// <summary>
		/// Stored as an int where 1 means obtained; the IsObtain setter writes only 0 or 1.
		/// </summary>
		private int mIsObtain = 0;
		private int mWaveNo = 0;

		public bool IsObtain
		{
			get { return this.mIsObtain == 1; }
			set { this.mIsObtain = value ? 1 : 0; }
		}
		public int WaveNo
		{
			get { return this.mWaveNo; }
			set { this.mWaveNo = value; }
		}

		/**
		 * レアな報酬ならtrue.
		 */
		public virtual bool IsPremium
		{
			// The base reward is never premium; the item, hero and equip subclasses override this
			// with a grade threshold.
			get { return false; }
		}
	}

	/// <summary>
	/// アイテムの報酬データ
	/// </summary>
	public class cBattleRewardItem : cBattleReward
	{
		private int mItemNo = 0;
		private int mItemInfoNo = 0;
		private int mAddCount = 0;

		public int ItemNo
		{
			get { return this.mItemNo; }
			set { this.mItemNo = value; }
		}
		public int ItemInfoNo
		{
			get { return this.mItemInfoNo; }
			set { this.mItemInfoNo = value; }
		}
		public int AddCount
		{
			get { return this.mAddCount; }
			set { this.mAddCount = value; }
		}

		public bool IsGold
		{
			// Looks up the item definition by ItemInfoNo in GameData and compares its itemType to
			// the GOLD item type.
			get { return GameData.Instance.mItems.Get(this.ItemInfoNo).itemType == (int)cItemInfo.EItemType.GOLD; }
		}

		/// <summary>
		/// アイテムのグレードが3以上ならtrue.
		/// </summary>
		public override bool IsPremium
		{
			get
			{
				// An unknown ItemInfoNo gives null from the lookup and counts as not premium; a
				// grade of 3 or more counts as premium.
				var dataForm = GameData.Instance.mItems.Get(this.ItemInfoNo);
				return (dataForm != null) ? dataForm.grade >= 3 : false;
			}
		}
	}

	/// <summary>
	/// 傭兵の報酬データ
	/// </summary>
	public class cBattleRewardHero : cBattleReward
	{
		private int mHeroNo = 0;
		private int mHeroInfoNo = 0;
		private int mExp = 0;

		public bool IsFirstGet = false;

		public int HeroNo
		{
			get { return this.mHeroNo; }
			set { this.mHeroNo = value; }
		}
		public int HeroInfoNo
		{
			get { return this.mHeroInfoNo; }
			set { this.mHeroInfoNo = value; }
		}
		public int Exp
		{
			get { return this.mExp; }
			set { this.mExp = value; }
		}

		/// <summary>
		/// 傭兵のグレードが3以上ならtrue.
		/// </summary>
		public override bool IsPremium
		{
			get
			{
				// Same rule as items: the hero definition must exist and have a grade of at least
				// 3.
				var dataForm = cDataUtil.GetDataFormHero(this.HeroInfoNo);
				return (dataForm != null) ? dataForm.grade >= 3 : false;
			}
		}
	}

	/// <summary>
	/// 装備の報酬データ
	/// </summary>
	public class cBattleRewardEquip : cBattleReward
	{
		private int mEquipNo = 0;
		private int mEquipInfoNo = 0;
		private int mAddCount = 0;
		private int[] mExtraAdditiveInfoNo = cEquipInfo.INIT_EXTRA_ADDITIVE;

		public int EquipNo
		{
			get { return this.mEquipNo; }
			set { this.mEquipNo = value; }
		}

		public int EquipInfoNo
		{
			get { return this.mEquipInfoNo; }
			set { this.mEquipInfoNo = value; }
		}

		public int[] ExtraAdditiveInfoNo
		{
			get { return this.mExtraAdditiveInfoNo; }
			set { this.mExtraAdditiveInfoNo = value; }
		}

		public int AddCount
		{
			get { return this.mAddCount; }
			set { this.mAddCount = value; }
		}

		/// <summary>
		/// 装備のグレードが4以上ならtrue.
		/// </summary>
		public override bool IsPremium
		{
			get
			{
				// Equipment uses a higher bar than items and heroes: a grade of 4 or more, with a
				// missing definition treated as not premium.
				var dataForm = GameData.Instance.mEquip.Get(this.EquipInfoNo);
				return (dataForm != null) ? dataForm.mGrade >= 4 : false;
			}
		}
	}

	/// <summary>
	/// ミッションフィールド攻略成功時の獲得報酬データ.
	/// 
	/// ゴールド
	/// スター
	/// AP
	/// 名誉
	/// 捜索報酬（アイテム）
	/// 傭兵（＋傭兵の経験値）
	/// </summary>
	public class cMissionFieldClearReward
	{
		/// <summary>
		/// Bit positions in mFlag; each one is set when its matching amount is set above 0. For
		/// example, gold uses bit 0 (value 1) and the hero uses bit 5 (value 32).
		/// </summary>
		public const int _dGOLD		= 0;
		public const int _dSTAR		= 1;
		public const int _dAP		= 2;
		public const int _dHONOR	= 3;
		public const int _dSEARCH_BONUS	= 4;
		public const int _dHERO		= 5;

		/// <summary>
		/// A bit mask of which reward kinds have a positive amount; hasReward reads it to decide
		/// whether anything was earned.
		/// </summary>
		public int mFlag;
		public List<cItemInfo> mItemList;

		private int _mAddGold;
		public int AddGold
		{
			get
			{
				return _mAddGold;
			}
			set
			{
				// Setting a positive value sets this kind's bit, and setting 0 or a negative value
				// clears it. For example, AddGold = 100 then AddStar = 5 gives mFlag 3, and
				// AddGold = 0 afterwards leaves 2. The other counted setters work the same way.
				if(value > 0)
				{
					this.mFlag |= (1 << _dGOLD);
				}
				else
				{
					this.mFlag &= ~(1 << _dGOLD);
				}
				this._mAddGold = value;
			}
		}
		private int _mAddStar;
		public int AddStar
		{
			get
			{
				return _mAddStar;
			}
			set
			{
				if(value > 0)
				{
					this.mFlag |= (1 << _dSTAR);
				}
				else
				{
					this.mFlag &= ~(1 << _dSTAR);
				}
				this._mAddStar = value;
			}
		}
		private int _mAddAP;
		public int AddAP
		{
			get
			{
				return _mAddAP;
			}
			set
			{
				if(value > 0)
				{
					this.mFlag |= (1 << _dAP);
				}
				else
				{
					this.mFlag &= ~(1 << _dAP);
				}
				this._mAddAP = value;
			}
		}
		private int _mAddHonor;
		public int AddHonor
		{
			get
			{
				return _mAddHonor;
			}
			set
			{
				if(value > 0)
				{
					this.mFlag |= (1 << _dHONOR);
				}
				else
				{
					this.mFlag &= ~(1 << _dHONOR);
				}
				this._mAddHonor = value;
			}
		}
		private int _mSearchBonusItemCnt;
		public int SearchBonusItemCnt
		{
			get
			{
				return _mSearchBonusItemCnt;
			}
			set
			{
				if(value > 0)
				{
					this.mFlag |= (1 << _dSEARCH_BONUS);
				}
				else
				{
					this.mFlag &= ~(1 << _dSEARCH_BONUS);
				}
				this._mSearchBonusItemCnt = value;
			}
		}
		/// <summary>
		/// Has no flag bit, so an info number without a positive SearchBonusItemCnt does not make
		/// hasReward true.
		/// </summary>
		public int SearchBonusItemInfoNo
		{
			get;
			set;
		}

		private int _mAddHeroInfoNo;
		public int AddHeroInfoNo
		{
			get
			{
				return _mAddHeroInfoNo;
			}
			set
			{
				if(value > 0)
				{
					this.mFlag |= (1 << _dHERO);
				}
				else
				{
					this.mFlag &= ~(1 << _dHERO);
				}
				this._mAddHeroInfoNo = value;
			}
		}
		/// <summary>
		/// The hero number, level and exp carry no flag bits; only AddHeroInfoNo above 0 marks a
		/// hero reward.
		/// </summary>
		public int AddHeroNo
		{
			get;
			set;
		}
		public int AddHeroLevel
		{
			get;
			set;
		}
		public int AddHeroExp
		{
			get;
			set;
		}

		/// <summary>
		/// True when the item list has entries or any flag bit is set. A reward that only has info
		/// numbers, or only a non-empty SearchBonusItemInfoNo, still reads as empty.
		/// </summary>
		public bool hasReward
		{
			get
			{
				if(this.mItemList != null && this.mItemList.Count > 0)
				{
					return true;
				}

				if(this.mFlag > 0)
				{
					return true;
				}

				return false;
			}
		}

		public cMissionFieldClearReward()
		{
			// Starts from the same zeroed state that init restores.
			this.init();
		}

		/// <summary>
		/// Resets all amounts and flags to empty. Call it before filling the shared static instance
		/// again, because setDataItem and setDataHero only overwrite what they are given.
		/// </summary>
		public void init()
		{
			this.mFlag = 0;
			this.mItemList = null;

			this._mAddGold = 0;
			this._mAddStar = 0;
			this._mAddAP = 0;
			this._mAddHonor = 0;
			this._mSearchBonusItemCnt = 0;
			this.SearchBonusItemInfoNo = 0;

			this._mAddHeroInfoNo = 0;
			this.AddHeroNo = 0;
			this.AddHeroLevel = 0;
			this.AddHeroExp = 0;
		}

		/// <summary>
		/// Copies only the keys present in the JSON, so amounts from earlier calls stay unless init
		/// ran first. A null argument changes nothing.
		/// </summary>
		public void setDataItem(LitJson.JsonData first_clear_reward)
		{
			if(first_clear_reward == null)
			{
				return;
			}

			// Goes through the property setters rather than the backing fields, so each positive
			// amount also sets its bit in mFlag.
			if(((IDictionary)first_clear_reward).Contains("add_gold"))
			{
				this.AddGold = (int)first_clear_reward["add_gold"];
			}

			if(((IDictionary)first_clear_reward).Contains("add_star"))
			{
				this.AddStar = (int)first_clear_reward["add_star"];
			}

			if(((IDictionary)first_clear_reward).Contains("add_ap"))
			{
				this.AddAP = (int)first_clear_reward["add_ap"];
			}

			if(((IDictionary)first_clear_reward).Contains("add_honor"))
			{
				this.AddHonor = (int)first_clear_reward["add_honor"];
			}

			if(((IDictionary)first_clear_reward).Contains("search_bonus_item_cnt"))
			{
				this.SearchBonusItemCnt = (int)first_clear_reward["search_bonus_item_cnt"];
			}

			if(((IDictionary)first_clear_reward).Contains("search_bonus_item_info_no"))
			{
				this.SearchBonusItemInfoNo = (int)first_clear_reward["search_bonus_item_info_no"];
			}
		}

		/// <summary>
		/// A hero info number of 0 or less means no hero; the call returns without touching the
		/// earlier hero values or the hero bit.
		/// </summary>
		public void setDataHero(int hero_no, int hero_info_no, int hero_level, int hero_exp)
		{
			if(hero_info_no <= 0)
			{
				return;
			}

			this.AddHeroNo = hero_no;
			this.AddHeroInfoNo = hero_info_no;
			this.AddHeroLevel = hero_level;
			this.AddHeroExp = hero_exp;
		}
	}

	/// <summary>
	/// 共通の報酬情報
	/// </summary>
	private static List<cBattleReward> mPublicReward = new List<cBattleReward>();
	/// <summary>
	/// バトルの報酬情報
	/// </summary>
	private static List<cBattleReward> mBattleReward = new List<cBattleReward>();
	/// <summary>
	/// 敵毎の報酬情報
	/// </summary>
	private static Dictionary<int, cBattleReward> mEnemyRewardDict = new Dictionary<int, cBattleReward>();
	/// <summary>
	/// ミッションフィールド攻略報酬
	/// </summary>
	public static MetaData.cMissionFieldClearReward mMissionFieldClearReward = new MetaData.cMissionFieldClearReward();
	/// <summary>
	/// 特殊フィールド一覧
	/// </summary>
	public static List<cSpecialFieldDataInfo> SpecialFieldDataList = new List<cSpecialFieldDataInfo>();

	//! 共通報酬を追加する
	public static void addPublicReward(cBattleReward reward)
	{
		// Entries build up across calls until clearPublicReward runs; duplicates are kept.
		mPublicReward.Add(reward);
	}
	//! 共通報酬の一覧を取得する
	public static List<cBattleReward> getPublicRewards()
	{
		// Returns the live list, so changes a caller makes to it affect the stored rewards.
		return mPublicReward;
	}
	//! 共通報酬の一覧をクリアする
	public static void clearPublicReward()
	{
		mPublicReward.Clear();
	}
	//! 共通報酬を取得する
	public static cBattleReward getPublicReward(int type, int info_no)
	{
		// Returns the first entry whose subclass matches the type code and whose info number
		// equals info_no. Equipment rewards and unknown type codes never match, so both give null.
		for (int i = 0; i < mPublicReward.Count; i++)
		{
			if (type == MetaData._dPUBLIC_REWARD_TYPE_ITEM && mPublicReward[i] is cBattleRewardItem)
			{
				cBattleRewardItem tmp_reward = mPublicReward[i] as cBattleRewardItem;
				if (tmp_reward.ItemInfoNo == info_no) { return tmp_reward; }
			}
			else if (type == MetaData._dPUBLIC_REWARD_TYPE_HERO && mPublicReward[i] is cBattleRewardHero)
			{
				cBattleRewardHero tmp_reward = mPublicReward[i] as cBattleRewardHero;
				if (tmp_reward.HeroInfoNo == info_no) { return tmp_reward; }
			}
		}
		return null;
	}

	//! バトル報酬を登録する
	public static void AddBattleReward(cBattleReward reward)
	{
		mBattleReward.Add(reward);
	}
	//! バトル報酬の一覧を取得する
	public static List<cBattleReward> GetBattleRewards()
	{
		return mBattleReward;
	}
	//! バトル報酬の一覧をクリアする
	public static void ClearBattleReward()
	{
		mBattleReward.Clear();
	}
	//! バトル報酬を取得する
	public static cBattleReward GetBattleReward(int type, int info_no)
	{
		// Same search as getPublicReward, but over the battle reward list.
		for (int i = 0; i < mBattleReward.Count; i++)
		{
			if (type == MetaData._dPUBLIC_REWARD_TYPE_ITEM && mBattleReward[i] is cBattleRewardItem)
			{
				cBattleRewardItem tmp_reward = mBattleReward[i] as cBattleRewardItem;
				if (tmp_reward.ItemInfoNo == info_no) { return tmp_reward; }
			}
			else if (type == MetaData._dPUBLIC_REWARD_TYPE_HERO && mBattleReward[i] is cBattleRewardHero)
			{
				cBattleRewardHero tmp_reward = mBattleReward[i] as cBattleRewardHero;
				if (tmp_reward.HeroInfoNo == info_no) { return tmp_reward; }
			}
		}
		return null;
	}

	//! 敵の報酬を取得する
	public static cBattleReward GetEnemyReward(int enemy_no)
	{
		// Gives null for an enemy with no registered reward rather than throwing.
		if (mEnemyRewardDict.ContainsKey(enemy_no) == false) { return null; }
		return mEnemyRewardDict[enemy_no];
	}
	//! 敵の報酬を設定する
	public static void SetEnemyReward(int enemy_no, cBattleReward reward)
	{
		// Removing first lets an enemy's reward be replaced, because Dictionary.Add throws on a
		// key that already exists.
		RemoveEnemyReward(enemy_no);
		mEnemyRewardDict.Add(enemy_no, reward);
	}
	//! 敵の報酬を削除する
	public static void RemoveEnemyReward(int enemy_no)
	{
		if (mEnemyRewardDict.ContainsKey(enemy_no) == true) { mEnemyRewardDict.Remove(enemy_no); }
	}
	//! 敵の報酬を全て削除する
	public static void ClearEnemyReward()
	{
		mEnemyRewardDict.Clear();
	}

	/**
	 * 特殊フィールド一覧をセット.
	 */
	public static void SetSpecialFieldDataList(JsonData json_data)
	{
		// Replaces the whole list each time, so fields missing from the new JSON array disappear.
		SpecialFieldDataList.Clear();

		for (int i = 0; i < json_data.Count; ++i)
		{
			cSpecialFieldDataInfo data = new cSpecialFieldDataInfo();
			// An entry is added only when Build returns true; the shown Build always returns true,
			// so every array element is kept.
			if (data.Build(json_data[i]))
			{
				SpecialFieldDataList.Add(data);
			}
		}
	}

	/// <summary>
	/// 特殊フィールド情報
	/// </summary>
	public class cSpecialFieldDataInfo
	{
		public int field_info_no;	//!< 特殊フィールド番号
		public int field_type;		//!< 1=ボーナスフィールド, 2=出現フィールド
		public string name;			//!< 特殊フィールド名
		public string field_icon;	//!< アイコン名
		public int capture_rate;	//!< ペット捕獲率補正(+xx%)
		public int hunt_exp_rate;	//!< 狩猟経験値補正(+xx%)
		public int gold_rate;		//!< 獲得ゴールド補正(+xx%)

		/**
		 * コンストラクタ.
		 */
		public cSpecialFieldDataInfo()
		{
		}

		public bool Build(JsonData data)
		{
			this.field_info_no = Util.ParseInt(data["field_info_no"]);
			this.field_type = Util.ParseInt(data["field_type"]);
			this.name = (string)data["name"];
			this.field_icon = (string)data["field_icon"];
			// Server values are scaled by 100 before being stored, e.g. a capture_rate of 5 is
			// stored as 500.
			this.capture_rate = Util.ParseInt(data["capture_rate"]) * 100;	//!< +XX%
			this.hunt_exp_rate = Util.ParseInt(data["hunt_exp_rate"]) * 100;	//!< +XX%
			this.gold_rate = Util.ParseInt(data["gold_rate"]) * 100;	//!< +XX%
			return true;
		}
	}

	/// <summary>
	/// 傭兵の最大レベル到達報酬で使用
	/// </summary>
	public static List<HeroMaxLevelRewardInfo> mHeroMaxLevelRewardInfo = new List<HeroMaxLevelRewardInfo>();
	/// <summary>
	/// One reward for a hero reaching max level; Build maps the JSON key mercenary_info_no to
	/// hero_info_no.
	/// </summary>
	public class HeroMaxLevelRewardInfo
	{
		public int is_first_max_level_reach;
		public int hero_info_no;
		public int target_type;
		public int target_info_no;
		public int target_cnt;

		public void Build(JsonData data)
		{
			this.is_first_max_level_reach = Util.ParseInt(data["is_first_max_level_reach"]);
			// The hero number arrives under the mercenary_info_no key, not hero_info_no.
			this.hero_info_no = Util.ParseInt(data["mercenary_info_no"]);
			this.target_type = Util.ParseInt(data["target_type"]);
			this.target_info_no = Util.ParseInt(data["target_info_no"]);
			this.target_cnt = Util.ParseInt(data["target_cnt"]);
		}
	}

	/// <summary>
	/// 増加キャンペーン等クラスデータ
	/// </summary>
	public class tBoostData
	{
		/// <summary>
		/// Each of these three is null until a Build call whose JSON holds the matching key.
		/// </summary>
		public tBoostInfoData vip_boost;
		public tBoostInfoData guild_boost;
		public tBoostInfoData guild_castle_boost;

		public Dictionary<int, tItemBoostData> item_boost_list = new Dictionary<int, tItemBoostData>();

		public void Build(JsonData data)
		{
			// The item boost table is cleared and refilled only when the key is present. Without
			// it, the previous boosts stay as they were.
			if (data.ContainKey("item_boost_list"))
			{
				this.item_boost_list.Clear();
				JsonData boost_data_list = data["item_boost_list"];
				for (int i = 0; i < boost_data_list.Count; i++)
				{
					tItemBoostData boost_data = new tItemBoostData();
					boost_data.Build(boost_data_list[i]);

					// Keyed by boost_type, so boost types within one list must be distinct;
					// Dictionary.Add throws on a repeated key.
					this.item_boost_list.Add(boost_data.boost_type, boost_data);
				}
			}

			// A new object is made only when the key is present; otherwise the earlier vip, guild
			// or castle boost is kept, or stays null.
			if (data.ContainKey("vip_boost"))
			{
				// VIP増加を取得
				this.vip_boost = new tBoostInfoData();
				this.vip_boost.Build(data["vip_boost"]);
			}

			if (data.ContainKey("guild_boost"))
			{
				// 公会増加を取得
				this.guild_boost = new tBoostInfoData();
				this.guild_boost.Build(data["guild_boost"]);
			}

			// The castle boost is read from the JSON key guildCastleBoost, which is camelCase
			// unlike the other keys.
			if (data.ContainKey("guildCastleBoost"))
			{
				// 公会MAP増加を取得
				this.guild_castle_boost = new tBoostInfoData();
				this.guild_castle_boost.Build(data["guildCastleBoost"]);
			}
		}

		/// <summary>
		/// アイテムブースト情報を取得
		/// </summary>
		/// <param name="boost_type"></param>
		/// <returns></returns>
		public tItemBoostData GetItemBoostData(int boost_type)
		{
			// Gives null for a boost type that is not present.
			if (item_boost_list.ContainsKey(boost_type))
			{
				return item_boost_list[boost_type];
			}
			return null;
		}

		/// <summary>
		/// アイテムブースト情報を削除
		/// </summary>
		/// <param name="boost_type"></param>
		public void RemoveItemBoostData(int boost_type)
		{
			if (item_boost_list.ContainsKey(boost_type))
			{
				item_boost_list.Remove(boost_type);
			}
		}

		/// <summary>
		/// アイテムブースト情報を上書き
		/// </summary>
		/// <param name="data"></param>
		public void OverWriteItemBoostData(JsonData data)
		{
			// The boost type comes from the parsed data. Any existing entry of that type is
			// removed before Add, so an update replaces it instead of throwing.
			tItemBoostData add_data = new tItemBoostData();
			add_data.Build(data);

			if (item_boost_list.ContainsKey(add_data.boost_type))
			{
				item_boost_list.Remove(add_data.boost_type);
			}

			item_boost_list.Add(add_data.boost_type, add_data);
		}

		/// <summary>
		/// 公会MAPブーストを初期化
		/// </summary>
		public void ResetGuildCastleBoost()
		{
			// Replaces the castle boost with a fresh object whose gold, exp and drop are all 0,
			// instead of setting it to null.
			this.guild_castle_boost = new tBoostInfoData();
		}

		/// <summary>
		/// アイテムブーストデータ
		/// </summary>
		public class tItemBoostData
		{
			public int boost_type;
			public int boost_rate;
			public int boost_left_sec;

			// レベルによる縛りステータス
			public int start_level;	//!< レベルによって縛りがある場合　開始レベル
			public int end_level;	//!< レベルによって縛りがある場合　終了レベル

			/// <summary>
			/// The unix time at which Build ran; remain_boost_sec counts down from it.
			/// </summary>
			private int refresh_time;

			public int remain_boost_sec
			{
				// Not clamped. For example, 3600 seconds left, built at 1000, with now at 1600
				// gives 3000; after expiry the value goes negative.
				get { return boost_left_sec + this.refresh_time - cTime.Now_Unix; }
			}

			/// <summary>
			/// 現在のレベルに該当する増加か
			/// </summary>
			public bool is_current_level_boost
			{
				get 
				{
					// A start or end level of 0 or less means the boost has no level range, so it
					// never counts as a current-level boost; missing user or lord data also gives
					// false.
					if (start_level <= 0 || end_level <= 0) { return false; }
					if (GlobalData.Instance.UserInfo == null || GlobalData.Instance.UserInfo.LordInfo == null) { return false; }

					int current_level = GlobalData.Instance.UserInfo.LordInfo.Level;

					// Both ends are inclusive, e.g. range 10 to 20 matches levels 10 and 20 but
					// not 21.
					if (start_level <= current_level && current_level <= end_level) { return true; }
					else { return false; }
				}
			}

			public void Build(JsonData data)
			{
				this.boost_type = (int)data["boost_type"];
				this.boost_rate = (int)data["boost_rate"];
				this.boost_left_sec = (int)data["boost_left_sec"];
				if (data.ContainKey("start_level")) { start_level = (int)data["start_level"]; }
				if (data.ContainKey("end_level")) { end_level = (int)data["end_level"]; }

				// The build time is stored so remain_boost_sec can be worked out later without
				// asking the server again.
				this.refresh_time = cTime.Now_Unix;
			}
		}

		/// <summary>
		/// 増加データ
		/// </summary>
		public class tBoostInfoData
		{
			public int gold;
			public int exp;
			public int drop;

			public void Build(JsonData data)
			{
				// gold, exp and drop are all required keys.
				this.gold = (int)data["gold"];
				this.exp = (int)data["exp"];
				this.drop = (int)data["drop"];
			}
		}
	}

	/// <summary>
	/// おまかせ討伐獲得報酬データ
	/// </summary>
	public class tRaidRewardData
	{
		/// <summary>
		/// A raid reward entry with a count range. Build copies a reward table row, and
		/// BuildByItemInfoNo makes a fixed entry for a single item.
		/// </summary>
		public int reward_item_info_no;
		public int item_type_no;
		public int item_info_no;
		public int reward_info_no;
		public int choice_rate;
		public int min_count;
		public int max_count;

		public void Build(DataFormRewardItemInfo reward_data)
		{
			reward_item_info_no = reward_data.reward_item_info_no;
			item_type_no = reward_data.item_type_no;
			item_info_no = reward_data.item_info_no;
			reward_info_no = reward_data.reward_info_no;
			choice_rate = reward_data.choice_rate;
			// The table row has a single item count, so min_count and max_count both start equal
			// to it; UpdateMinCount and UpdateMaxCount can widen the range later.
			min_count = reward_data.item_cnt;
			max_count = reward_data.item_cnt;
		}

		/// <summary>
		/// アイテム情報から構築
		/// </summary>
		/// <param name="item_info_no"></param>
		/// <param name="item_cnt"></param>
		public void BuildByItemInfoNo(int item_info_no, int item_cnt)
		{
			// The reward number, table number and choice rate are set to -1, and item_type_no is
			// set to 1, because there is no table row behind this entry; both counts equal
			// item_cnt.
			this.reward_item_info_no = -1;
			this.item_type_no = 1;
			this.item_info_no = item_info_no;
			this.reward_info_no = -1;
			this.choice_rate = -1;
			this.min_count = item_cnt;
			this.max_count = item_cnt;
		}

		/// <summary>
		/// 最少個数更新
		/// </summary>
		/// <param name="count"></param>
		public void UpdateMinCount(int count)
		{
			// Sets the value directly, with no check against max_count, so callers must keep the
			// two in order themselves.
			min_count = count;
		}

		/// <summary>
		/// 最大個数更新
		/// </summary>
		/// <param name="count"></param>
		public void UpdateMaxCount(int count)
		{
			max_count = count;
		}
	}
}
