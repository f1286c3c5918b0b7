/*
 * Fills a weapon-crafting confirmation popup from a raid weapon record and sends its confirm and
 * cancel buttons to the callbacks inherited from PopupBase before closing.
 */
using UnityEngine;

public class cUIAskWeaponMake : PopupBase
{
    public UISprite			WeaponIcon;
    public UILabel			WeaponName;
    public UILabel			AtkTitle;
    public UILabel			AtkStatus;

    public UILabel			GoldCost;

	private DataFormRaidWeapon  mData;		
    public void SetData(DataFormRaidWeapon data_form)
    {
		mData = data_form;
		
        DataFormItem item = GameData.Instance.mItems.Get(data_form.item_info_no);

        WeaponIcon.spriteName	= data_form.main_icon;
        if (item != null)
        {
            WeaponName.text     = item.name;
			
			// atk_up is read as a percentage bonus: 50 gives 1 + 50/100 = 1.5, shown as "x1.5"
			// plus the localized suffix. With no item row or an atk_up of zero, the attack labels
			// keep their previous text.
			if (data_form.atk_up > 0)
			{
				AtkTitle.text		= GetTypeStatusTitle(true);
				AtkStatus.text      = string.Format("x{0:f1}{1}", 1 + (data_form.atk_up/100f), DataString.Get("UI_TEXT_BAE"));
			}
        }

        // Cost uses thousands grouping, so 12345 becomes "12,345".
        GoldCost.text       = data_form.make_weapon_cost.ToString("#,##0");
    }
	/// <summary>
	/// Prefixes the attack or defense label with the element of mData.battle_type and a space. Any
	/// other type returns null, so SetData must run first.
	/// </summary>
	private string GetTypeStatusTitle(bool is_atk)
	{
		string type_name;
		if(is_atk) 
        {
			type_name = DataString.Get("UI_LABEL_WEAPON_INFO_ATK");
        }
        else
        {
			type_name = DataString.Get("UI_LABEL_WEAPON_INFO_DEF");
        }
		
        string name = null;
        switch (mData.battle_type)
        {
        case (int)cBattleType.EBattleType.Water:     
			name = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_BATTLE_TYPE_WATER"), " ", type_name);
			break;

        case (int)cBattleType.EBattleType.Wood:
			name = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_BATTLE_TYPE_WOOD"), " ", type_name); 
			break;
			
        case (int)cBattleType.EBattleType.Fire:
			name = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_BATTLE_TYPE_FIRE"), " ", type_name);
			break;
			
        case (int)cBattleType.EBattleType.Special:
			name = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_BATTLE_TYPE_SPECIAL"), " ", type_name);
			break;
        }

		return name;
	}
    private void doMake()
    {
        // Each callback is cleared after it fires, so it runs at most once.
        if (clickOk != null)
        {
            clickOk();
            clickOk = null;
        }

        ClosePopup();
    }

    private void doClose()
    {
        if (clickCancel != null)
        {
            clickCancel();
            clickCancel = null;
        }

        ClosePopup();
    }
}
