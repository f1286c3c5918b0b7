/*
 * Owns the fixed row of item slots. In Awake it gives each slot a reference back to this manager,
 * so slots can reach BattleUI. It also fills slots from an id array and finds a slot by item id.
 */
using UnityEngine;

public class cUIItemManager : MonoBehaviour
{
	public cUIBattleMain	BattleUI;
	public cUIItemBox[]		ItemBox;
	
	private void Awake()
	{
		for ( int i = 0; i < this.ItemBox.Length; ++i )
		{
			this.ItemBox[i].ItemManager = this;
		}
	}
	
	void Start () 
	{
	}
	
	void Update () 
	{
	}
	
	/// <summary>
	/// items[i] goes into slot i. More ids than slots throws IndexOutOfRangeException, and fewer
	/// ids leave the trailing slots unchanged.
	/// </summary>
	public void MakeItem(int[] items)
	{
		for ( int i = 0; i < items.Length; ++i )
		{
			this.ItemBox[i].SetItem(items[i]);
		}
	}
	
	/// <summary>
	/// Returns the first slot holding the id, or null. A slot never filled holds id 0, so searching
	/// for 0 finds it.
	/// </summary>
	public cUIItemBox GetItem(int itemInfoNo)
	{
		for ( int i = 0; i < this.ItemBox.Length; ++i )
		{
			if ( this.ItemBox[i].ItemInfoNo == itemInfoNo )
			{
				return this.ItemBox[i];
			}
		}
		
		return null;
	}
}
