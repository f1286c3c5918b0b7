/*
 * Wraps an equipment form in a fresh cEquipInfo and shows it in the embedded info panel along with
 * its short description. Its buttons open the acquisition-info popup and the equipment evolution
 * popup for the same item.
 */
using UnityEngine;

public class cUIMonBookEquipItemPopup : PopupBase
{
    public cEquipInfo mEquip;
    public UILabel mDesc;

    public cUIMonBookEquipItemInfo mEquipItemInfo;

    public override void Awake()
    {
        base.Awake();
    }

    public void setData(DataFormEquip equip)
    {
        if( equip == null )
        {
            // A null form clears the panel and description but leaves mEquip as it was.
            mEquipItemInfo.setData( null );
            mDesc.text = string.Empty;

            return;
        }

        // A placeholder item: id -1, zeroed numeric fields, and the default socket and
        // extra-additive values.
        mEquip = new cEquipInfo( -1, equip, 0, 0, 0, 0, null, 0, 0, cEquipInfo.INIT_EMPEROR_SOCKET_ITEMS, cEquipInfo.INIT_EXTRA_ADDITIVE, true );
        mEquipItemInfo.setData( mEquip );
        mDesc.text = mEquip.getSimpleDesc();
    }

    void doClose()
    {
        ClosePopup();
    }
    
    void doHowToGet()
    {
        var popupPrefab = LocalDefine.GetPopupPrefab( "Popup_MonBookHeroGetInfo" );
        var popupObj = NGUITools.AddChild( UICamera.popupEventHandler.gameObject, popupPrefab );
        var popup = popupObj.GetComponent<cMonBookHeroGetInfoPopup>();
        popup.setDataWithEquipInfoNo( mEquip.form.mEquipInfoNo );
        popup.ShowDetailButton( false );
    }

    void OnEquipEvoInfo()
    {
        // A base recipe number of 0 or less means there is no evolution data, so a notice is shown
        // and nothing else opens.
        int EquipMakeInfoNo = GameData.Instance.mEquipRecipe.GetBaseEquipMakeInfoNo(mEquip.form.mEquipInfoNo);
        if (EquipMakeInfoNo <= 0)
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_EVOLUTION_NONE_DATA"));
            return;
        }
        var popupPrefab = LocalDefine.GetPopupPrefab("Popup_EquipEvolution");
        // Parented under NGUI's popup event handler, like the other sub-popups here.
        var popupObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupPrefab);
        var popup = popupObj.GetComponent<cUIEquipEvolution>();
        popup.SetData(mEquip.form.mEquipInfoNo);
    }
}
