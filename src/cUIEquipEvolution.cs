using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Lists every evolution stage of one equipment line, plus a final row for the equipment the chain
/// ends in.
/// </summary>
public class cUIEquipEvolution : PopupBase
{
	public	UIDraggablePanel2			ScrollView;

	private	List<DataFormEquipRecipe>	mEquipEvoList;
	
	public	void	SetData(int equip_info_no)
	{
		int	recipe_info_no	=	GameData.Instance.mEquipRecipe.GetBaseEquipMakeInfoNo(equip_info_no);
		
		mEquipEvoList	=	GameData.Instance.mEquipRecipe.ToListByBaseEquipMakeInfoNo(recipe_info_no);
		
		MakeScrollView();
	}	
	
	private	void	MakeScrollView()
	{
		// One extra row past the recipes shows the last result; 3 recipes give 4 rows, none give none.
		int	count	=	mEquipEvoList.Count	>	0	?	mEquipEvoList.Count	+	1	:	0;
		
		ScrollView.Init( count, ( UIListItem item, int index )=>{
			cUIEquipEvolutionListItem	itembox	=	item.Target.GetComponent<cUIEquipEvolutionListItem>();
			
			if( index < mEquipEvoList.Count )
			{
				itembox.SetDataByBasic(mEquipEvoList[index]);
			}
			else
			{
				// The extra row reuses the last recipe and shows its reward; an empty recipe list
				// builds no rows, so it is never reached then.
				itembox.SetDataByLastEquip(mEquipEvoList[mEquipEvoList.Count - 1]);
			}
		});		
	}
	
}
