/*
 * Item table row. Besides its stat and price fields, it fills an amount placeholder in its
 * description and casts its stored type number to the item type enum.
 */
#region using
using System;
#endregion

public class DataFormItem : IDataForm
{
	public int itemInfoNo;
	public int cashYN;
	public int item_group_type;
	public int itemType;
	public int battleType;
	public string name;
	public string desc;
	public string icon;
	public int primeGold;
	public int buyGold;
	public int sellGold;
	public int reqLevl;
	public int grade;
	public int sellYN;
	public int accrue;
	public int hp;
	public int sp;
	public int str;
	public int def;
	public int intel;
	public int dex;
	public int spd;
	public int rangeType;
	public int who;
	public int targetting;
	public int[] additive_info_no = null;
	public int exp;
	public int lp;
	public string eff;
	public string snd;
	public int exchnageCnt;
	public int jangumai_info_no;
	public int item_amount;
	public int reward_use_info;

	/// <summary>
	/// Multiplies item_amount by item_count and puts the product in place of every
	/// &lt;&gt;AMOUNT&lt;&gt; marker in desc. For example, amount 5 and count 3 give "15". desc
	/// must not be null, or Replace throws.
	/// </summary>
	public string GetItemDesc(int item_count = 1)
	{
		return desc.Replace("<>AMOUNT<>", (item_amount * item_count).ToString());
	}

	/// <summary>
	/// A plain cast: a number that matches no enum member still comes back as that raw value,
	/// without an error.
	/// </summary>
	public cItemInfo.EItemType GetItemType()
	{
		return (cItemInfo.EItemType)itemType;
	}
}
