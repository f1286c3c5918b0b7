/*
 * Shows one piece of equipment in a result popup: setData writes its name, a stat line, its grade
 * and icon sprites, and doClose closes the popup.
 */
using UnityEngine;

public class cPopupProductEquipResult : PopupBase
{
	public UILabel mName		=	null;	
	public UILabel mState		=	null;	
	public UISprite mEquipImg	=	null;
	public UISprite mGrade		=	null;
	
	public override void Awake()
	{
		base.Awake();
	}
	
	public void setData(cEquipInfo Equip_info)
	{
		mName.text		=	Equip_info.form.mName;
	
		string	sclass	=	string.Empty;
		
		// Weapons show only STR and all other equipment only DEF; an additive description, when
		// present, goes on a second line.
		if( Equip_info.isWeapon() == false )
		{
			sclass	+=	DataString.Get("UI_LABEL_DEF")	+	" + " + Equip_info.DEF;			
		}
		else
		{
			sclass	+=	DataString.Get("UI_LABEL_STR")	+	" + " + Equip_info.STR;
		}

		if (Equip_info.hasAdditive())
		{
			string additiveText = Equip_info.getSimpleDesc();
			sclass += "\n";
			sclass += additiveText;
		}
		
		mState.text		=	sclass;
		
		mEquipImg.spriteName	=	Equip_info.form.mIcon;
		mGrade.spriteName	=	Equip_info.getIconGrade3();
		mGrade.MakePixelPerfect();
	}
	
	public void doClose()
	{
		ClosePopup();
	}
}
