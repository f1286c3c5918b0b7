/// <summary>
/// Converts 36-column item_info rows into DataFormItem entries of DataItem, finding each column
/// through eItemType and skipping rows whose status is "D".
/// </summary>
public class DBReaderItem : DBReader<DataItem>
{
	public DBReaderItem(DataItem data) : base(data) { }

    public override string file_name { get { return "item_info"; } }

	protected override bool MakeData(string[] arr)
	{
		if (arr.Length != 36)
		{
			ShowLengthError(arr);
			return false;
		}

        // The status test precedes all parsing, so a "D" row returns true without being added,
        // even if its other cells are malformed.
        string status = arr[(int)(eItemType.STATUS)];
        if (status == "D") return true;

		DataFormItem form = new DataFormItem();
		form.itemInfoNo			= int.Parse(arr[(int)(eItemType.ITEM_INFO_NO)]);
		form.cashYN				= int.Parse(arr[(int)(eItemType.CASH_YN)]);
        form.item_group_type    = int.Parse(arr[(int)(eItemType.ITEM_GROUP_TYPE)]);
		form.itemType			= int.Parse(arr[(int)(eItemType.ITEM_TYPE)]);
		form.battleType			= int.Parse(arr[(int)(eItemType.BATTLE_TYPE)]);
		// Name, description, icon, effect and sound are stored as raw text. Every other field goes
		// through int.Parse and throws on blank or decimal text.
		form.name				= arr[(int)(eItemType.ITEM_NAME)];
		form.desc				= arr[(int)(eItemType.ITEM_DESC)];
		form.icon				= arr[(int)(eItemType.ICON)];
		form.primeGold			= int.Parse(arr[(int)(eItemType.PRIME_GOLD)]);
		form.buyGold			= int.Parse(arr[(int)(eItemType.BUY_GOLD)]);
		form.sellGold			= int.Parse(arr[(int)(eItemType.SELL_GOLD)]);
		form.reqLevl			= int.Parse(arr[(int)(eItemType.REQ_LEVEL)]);
		form.grade				= int.Parse(arr[(int)(eItemType.GRADE)]);
		form.sellYN				= int.Parse(arr[(int)(eItemType.SELL_YN)]);
		form.accrue				= int.Parse(arr[(int)(eItemType.ACCRUE)]);
		form.exp				= int.Parse(arr[(int)(eItemType.EXP)]);
		form.hp					= int.Parse(arr[(int)(eItemType.HP)]);
		form.sp					= int.Parse(arr[(int)(eItemType.SP)]);
		form.str				= int.Parse(arr[(int)(eItemType.STR)]);
		form.def				= int.Parse(arr[(int)(eItemType.DEF)]);
		form.intel				= int.Parse(arr[(int)(eItemType.INTEL)]);
		form.dex				= int.Parse(arr[(int)(eItemType.DEX)]);
		form.spd				= int.Parse(arr[(int)(eItemType.SPD)]);
		form.rangeType			= int.Parse(arr[(int)(eItemType.RANGE_TYPE)]);
		form.who				= int.Parse(arr[(int)(eItemType.WHO)]);
		form.targetting			= int.Parse(arr[(int)(eItemType.TARGETTING)]);
		// The three additive numbers come from positions ADDITIVE_INFO_NO_1 through
		// ADDITIVE_INFO_NO_3, and subtracting the first position maps them to indices 0, 1 and 2.
		// Those enum values must stay adjacent and exactly three apart in span for the three-slot
		// array to fit.
		form.additive_info_no	= new int[3];
		for (int i = (int)eItemType.ADDITIVE_INFO_NO_1; i <= (int)eItemType.ADDITIVE_INFO_NO_3; ++i)
		{
			form.additive_info_no[i - (int)eItemType.ADDITIVE_INFO_NO_1] = int.Parse(arr[i]);
		}
		form.eff				= arr[(int)(eItemType.EFFECT)];
		form.snd				= arr[(int)(eItemType.SOUND)];
		form.exchnageCnt		= int.Parse(arr[(int)(eItemType.EXCH)]);
		form.jangumai_info_no	= int.Parse(arr[(int)(eItemType.JANGUMAI)]);
        
        form.item_amount = int.Parse(arr[(int)(eItemType.ITEM_AMOUNT)]);
        form.reward_use_info = int.Parse(arr[(int)(eItemType.REWARD_USE_INFO)]);

        return mData.Add(form);
	}
}
