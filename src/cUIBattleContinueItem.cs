/*
 * Fills a reward row from an item reward, with the item's icon and name from game data plus the
 * added count.
 */
using UnityEngine;

public class cUIBattleContinueItem : cUIBattleContinueBase
{
	public UILabel Count;

	public override void SetData( MetaData.cBattleReward reward )
	{
		var data = (MetaData.cBattleRewardItem)reward;
		var item = GameData.Instance.mItems.Get( data.ItemInfoNo );
		SetIcon( item.icon );
		SetName( item.name );
		SetCount( data.AddCount );
	}

	public void SetCount( int count )
	{
		Count.text = count.ToString();
	}
}
