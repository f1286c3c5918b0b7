/*
 * Tab for one equipment kind: Start writes the kind's recipe count to every Count label with digit
 * grouping, and a touch passes KindType to TouchItemCallback when it is set.
 */
using UnityEngine;

public class cUIEquipProductTapItem : MonoBehaviour
{	
	public	delegate	void	EquipProductTapItemDelegate(DataFormEquip.EKindType kind_type);
	public	EquipProductTapItemDelegate	TouchItemCallback;

	public	DataFormEquip.EKindType	KindType;
	public	UILabel[]	Count;
		
	private	void	Start()
	{
		BuildUI();
	}
	
	private	void	BuildUI()
	{
		var EquipRecipelist		=	GameData.Instance.mEquipRecipe.ToEquipRecipeListByKindType(KindType);
		
		for( int i = 0 ; i < Count.Length ; ++i)
			Count[i].text	=	EquipRecipelist.Count.ToString("#,##0");
		
	}
	
	private	void	OnTouchItem()
	{		
		if( TouchItemCallback	!=	null )
			TouchItemCallback(KindType);
	}
}
