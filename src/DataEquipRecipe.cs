/*
 * Holds equipment-making recipes keyed by their make-info number and builds filtered views of them
 * for the crafting screens. Most views resolve each recipe's reward through
 * GameData.Instance.mRewardItemInfo, keep only recipes whose reward is a single equipment item,
 * and look that item up in GameData.Instance.mEquip to sort by weapon/armor type or by kind. The
 * other views filter on fields stored on the recipe itself: base equipment number or division
 * type. Because those views read other GameData tables, those tables must be loaded before any of
 * them is called.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataEquipRecipe :
	IZenreroData
{
	/// <summary>
	/// Public and replaced by Format, so a caller holding this reference keeps seeing the old
	/// entries after a reset.
	/// </summary>
	public Dictionary<int,DataFormEquipRecipe> list = new Dictionary<int,DataFormEquipRecipe>();

	public bool Add( DataFormEquipRecipe form )
	{
		// The first recipe registered for a number wins; a later one with the same number is
		// rejected and Add returns false.
		if( list.ContainsKey( form.equip_make_info_no ) )
			return false;
		list.Add( form.equip_make_info_no, form );
		return true;
	}

	public DataFormEquipRecipe Get( int equip_make_info_no )
	{
		// Returns null for an unknown number, so callers must check before use.
		if( !list.ContainsKey( equip_make_info_no ) )
			return null;
		return list[ equip_make_info_no ];
	}

	public void Format()
	{
		list = new Dictionary<int,DataFormEquipRecipe>();
	}

	public List<DataFormEquipRecipe> toList
	{
		get {
			// The capacity is preset to the full count because the result never holds more than
			// every recipe.
			List<DataFormEquipRecipe> retList = new List<DataFormEquipRecipe>( list.Count );
			foreach( KeyValuePair<int,DataFormEquipRecipe> pair in list )
				retList.Add( pair.Value );
			return retList;
		}
	}

	// 武器レシピのみのリスト
	public List<DataFormEquipRecipe> toWeaponList
	{
		get {
			List<DataFormEquipRecipe> retlist = new List<DataFormEquipRecipe>( list.Count );
			foreach( KeyValuePair<int,DataFormEquipRecipe> pair in list )
			{
				// A recipe counts as a weapon only if its reward info yields exactly one entry,
				// that entry is of equipment type, and the equipment's mType is 0. toArmorList
				// applies the same steps but requires mType 1.
				List<DataFormRewardItemInfo> formReward = GameData.Instance.mRewardItemInfo.GetWithRewardInfoNo( pair.Value.reward_info_no );
				if( formReward.Count != 1 )
					continue;
				if( formReward[0].item_type_no != Types.REWARD_TYPE_EQUIP )
					continue;
				DataFormEquip formEquip = GameData.Instance.mEquip.Get( formReward[0].item_info_no );
				if( formEquip.mType != 0 )
					continue;
				retlist.Add( pair.Value );
			}
			return retlist;
		}
	}

	// 防具レシピのみのリスト
	public List<DataFormEquipRecipe> toArmorList
	{
		get {
			List<DataFormEquipRecipe> retlist = new List<DataFormEquipRecipe>( list.Count );
			foreach( KeyValuePair<int,DataFormEquipRecipe> pair in list )
			{
				List<DataFormRewardItemInfo> formReward = GameData.Instance.mRewardItemInfo.GetWithRewardInfoNo( pair.Value.reward_info_no );
				if( formReward.Count != 1 )
					continue;
				if( formReward[0].item_type_no != Types.REWARD_TYPE_EQUIP )
					continue;
				DataFormEquip formEquip = GameData.Instance.mEquip.Get( formReward[0].item_info_no );
				if( formEquip.mType != 1 )
					continue;
				retlist.Add( pair.Value );
			}
			return retlist;
		}
	}

	// タイプ別に装備レシピを渡す
	public List<DataFormEquipRecipe> ToEquipRecipeListByKindType( DataFormEquip.EKindType kind_type  )
	{
		// はじめに持っているレシピを
		// 装備情報IDを引いて振り分けする
		List<DataFormEquipRecipe> retlist = new List<DataFormEquipRecipe>();

		// The same single-equipment-reward filter as toWeaponList, but the match is on the
		// equipment's KindType instead of mType.
		foreach( KeyValuePair<int, DataFormEquipRecipe> pair in list )
		{
			// DataEquipRecipeデータから
			List<DataFormRewardItemInfo> formRewardList = GameData.Instance.mRewardItemInfo.GetWithRewardInfoNo( pair.Value.reward_info_no );
			// 報酬が1件でないものは対象外
			if( formRewardList.Count != 1 )
				continue;
			if( formRewardList[0].item_type_no != Types.REWARD_TYPE_EQUIP ) // 2が装備の事です。
				continue;
			DataFormEquip formEquip = GameData.Instance.mEquip.Get( formRewardList[0].item_info_no );
			if( formEquip.KindType == kind_type )
				retlist.Add(pair.Value);
		}


		return retlist;
	}

	/// <summary>
	/// 武器・防具別のディクショナリを返す.
    /// 新武具の追加で、製作画面での表示を追加するシステム変更のためにハードコードする.
	/// </summary>

	public Dictionary<int, List<DataFormEquipRecipe>> ToEquipRecipeDicByKindType()
	{
		// Every key in kind_array starts with an empty list, so the caller gets an entry for each
		// listed kind even when no recipe has that kind.
		var retLists = new Dictionary<int,List<DataFormEquipRecipe>>();
  // 事前に分かっているkey部分リスト取得用
		var kind_array = new int [] {
            0, 1, 2, 3, 4, 5, 6,
            10, 11, 12, 13, 14, 15, 16,
            20, 21, 22, 23,
        };

		for(int i=0; i<kind_array.Length; ++i)
			retLists.Add(kind_array[i], new List<DataFormEquipRecipe>());

		foreach( KeyValuePair<int, DataFormEquipRecipe> pair in list )
		{
			// pairの値は一つなんだけど、リストになってるから強制的にに0番指定
			var formRewardList = GameData.Instance.mRewardItemInfo.GetWithRewardInfoNo( pair.Value.reward_info_no );
			// 報酬が1件でないものは対象外
			if( formRewardList.Count != 1 )
				continue;
			if( formRewardList[0].item_type_no != Types.REWARD_TYPE_EQUIP )
				continue;// 2が装備の事です。
			var formEquip = GameData.Instance.mEquip.Get( formRewardList[0].item_info_no );
			// The equipment's KindType, cast to int, must be one of the keys in kind_array; the
			// dictionary indexer throws KeyNotFoundException for any other value.
			retLists[(int)formEquip.KindType].Add(pair.Value);
		}
		return retLists;
	}

	/// <summary>
	/// ベース装備IDでレシピをサーチ
	/// </summary>
	/// <param name="base_equip_make_info_no"></param>
	/// <returns></returns>
	public List<DataFormEquipRecipe> ToListByBaseEquipMakeInfoNo( int base_equip_make_info_no ){

		var ret_list = new List<DataFormEquipRecipe>();

		// This is a plain field comparison with no reward lookup, so it works without the other
		// GameData tables.
		foreach( KeyValuePair<int, DataFormEquipRecipe> iter in list ){

			// レシピのベース装備IDと比較
			if(iter.Value.base_equip_make_info_no == base_equip_make_info_no){
				ret_list.Add(iter.Value);
			}
		}
		return ret_list;
	}


	/// <summary>
	/// 装備データの区分なし欄表示部分のリストを作る
	/// </summary>
	/// <param name="division_type">Division type.</param>
	public List<DataFormEquipRecipe> ToListByDivisionType( EDivisionType division_type ){
		List<DataFormEquipRecipe> ret_list = new List<DataFormEquipRecipe>();

		foreach(var iter in list ){

			//  DivisionType １は武器っぽい方
			if(iter.Value.division_type == (int)division_type){
				ret_list.Add(iter.Value);
			}
		}

		return ret_list;
	}

	/// <summary>
	/// 区分別、素材（強化石）のリストを作る
	/// </summary>
	/// <returns>The upgrade stone list.</returns>
	public List<DataFormEquipRecipe> GetUpgradeStoneList(){	
		List<DataFormEquipRecipe> ret_list = new List<DataFormEquipRecipe>();
		foreach (DataFormEquipRecipe data in list.Values) {
			// The stored int is cast to the enum. Only values 4, 5 and 6 (FragmentOfSun,
			// StoneOfMoon, AccessoryMaterial) add the recipe; every other value falls out of the
			// switch.
			switch( (EDivisionType)data.division_type ) {
			case EDivisionType.FragmentOfSun:	// 太陽の欠片
			case EDivisionType.StoneOfMoon:		// 月の欠片
				// アクセサリ強化用
			case EDivisionType.AccessoryMaterial:
				ret_list.Add( data );
				break;
			}
		}
		
		return ret_list;
	}


	/// <summary>
	/// 区分分けの列挙型
	/// </summary>
	public enum EDivisionType{
      /// <summary>
      /// The values run 0 to 6 in declaration order and match the int division_type stored on each
      /// recipe.
      /// </summary>
      Weapon=0,
      Armor,
      Accessory,
      JewelStone,
      FragmentOfSun,
      StoneOfMoon,
      AccessoryMaterial,
   };

	/// <summary>
	/// 装備情報で持たれている、ベース装備IDの一番小さな値を検索
	/// </summary>
	/// <param name="equip_info_no">Equip info no.</param>
	public int GetBaseEquipMakeInfoNo(int equip_info_no){

		// The method returns 0 when no recipe matches. It returns the base number of the first
		// match found in the dictionary's enumeration order and stops there.
		int ret_num = 0;

		// レシピリスト検索
		foreach (var iter in list) {

			// base_equip_make_info_no = 0 の場合、次にいく
			if( iter.Value.base_equip_make_info_no <= 0 ){
				continue;
			}

			// その製作したものが、素材装備の場合
			if( iter.Value.material_1_info_no == equip_info_no ){
				ret_num = iter.Value.base_equip_make_info_no;

				break;
			}

			// 報酬情報を取得
			List<DataFormRewardItemInfo> formRewardList = GameData.Instance.mRewardItemInfo.GetWithRewardInfoNo( iter.Value.reward_info_no );	
			// Unlike the list views, this check needs only a non-empty reward list and reads its
			// first entry even when there are several.
			if(formRewardList.Count > 0)
			{
				// レシピが製作する報酬のタイプが装備以外の場合次にいく
				if( formRewardList[0].item_type_no!=Types.REWARD_TYPE_EQUIP ){// 2が装備の事
					continue;
				}

				// その製作したものが、素材装備の場合
				if( formRewardList[0].item_info_no == equip_info_no ){
					ret_num = iter.Value.base_equip_make_info_no;
					break;
				}
			}

		} // foreach

		return ret_num;
	}

}
