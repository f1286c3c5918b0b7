/*
 * Confirmation popup that shows two items side by side before a jewel is inserted: the destination
 * goes in the dest panel and the source in the src panel, each with an icon, a name and a
 * description. OK runs clickOk when one is set and then closes; Cancel just closes. The lifecycle
 * overrides only forward to the base class.
 */
using System;
using UnityEngine;

public class cPopupAskInsertJewel : PopupBase
{
    [Serializable]
    public class cUIAskInsertJewelItemInfo
    {
        public UISprite mSprIcon;
        public UILabel mLblName;
        public UILabel mLblDesc;
    }

    public cPopupAskInsertJewel.cUIAskInsertJewelItemInfo dest;
    public cPopupAskInsertJewel.cUIAskInsertJewelItemInfo src;

    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();
    }

    public override void Update()
    {
        base.Update();
    }

    public void setData(DataFormItem form_dest, DataFormItem form_src)
    {
        setItem(0, form_dest);
        setItem(1, form_src);
    }

    private void setItem(int index, DataFormItem form)
    {
        // Index 0 selects the dest panel and any other index selects src. A null form or an
        // unassigned panel leaves that panel untouched.
        cPopupAskInsertJewel.cUIAskInsertJewelItemInfo itemPanel = (index != 0) ? this.src : this.dest;
        if (form != null && itemPanel != null)
        {
            itemPanel.mSprIcon.spriteName = form.icon;
            itemPanel.mLblName.text = form.name;
            itemPanel.mLblDesc.text = form.GetItemDesc(1);
        }
    }

    public void doOK()
    {
        if (this.clickOk != null)
        {
            this.clickOk();
        }
        base.ClosePopup();
    }

    public void doCancel()
    {
        base.ClosePopup();
    }
}
