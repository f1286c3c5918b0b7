/*
 * Tracks the buff chosen in the infinite shop and the selected reward index. The buff type drives
 * both the gold price, read from a named constant, and the index sent to the server.
 */
using System;

public class tInfiniteShopInfo
{
	#region Enumeration Type
	public enum EType
	{
		None = 0,
		AtkUp = 1,
		DefUp = 2,
		HpUp = 3,
	}
	#endregion


	#region Field Values
	private EType mType = EType.None;
	/// <summary>
	/// Starts at 1 and changes only through SetSelectRewardIndex. Init does not reset it.
	/// </summary>
	private int mSelectRewardIndex = 1;
	#endregion


	#region Accessors
	public EType Type
	{
		get { return mType; }
		set { mType = value; }
	}

	public int SelectRewardIndex
	{
		get { return mSelectRewardIndex; }
	}

	public void SetSelectRewardIndex(int index)
	{
		mSelectRewardIndex = index;
	}

	public int NeedGold
	{
		get 
		{
			switch (Type)
			{
				case EType.AtkUp:	{ return cDataUtil.GetConstant("infinite_buff_price_atk"); }
				case EType.DefUp:	{ return cDataUtil.GetConstant("infinite_buff_price_def"); }
				case EType.HpUp:	{ return cDataUtil.GetConstant("infinite_buff_price_hp"); }
			}
			// None and any unlisted value cost 0 gold.
			return 0;
		}
	}
	#endregion


	#region Public Methods
	public void Init()
	{
		Type = EType.None;
	}

	public int GetServerItemIndex()
	{
		// The enum values are the server indices, so AtkUp sends 1 and None sends 0.
		return (int)Type;
	}
	#endregion
}
