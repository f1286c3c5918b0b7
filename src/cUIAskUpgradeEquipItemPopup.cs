/*
 * Popup that shows one equipment item with its grade, enchant, stats and sell price, and sells it
 * when confirmed. SetData fills the labels and doSell sends a sell request for the stored item.
 * ResultSellEquipItem applies the server's reply to local data, and the Protocol.OnFinish handler
 * maps the outcome to clickOk or clickCancel.
 */
using UnityEngine;

public class cUIAskUpgradeEquipItemPopup : PopupBase 
{
    public cEquipInfo mEquip        = null;
    public UISprite   mIcon         = null;
    public UISprite   mGrade        = null;
    public UILabel    mAlert        = null;
    public UILabel    mName         = null;
    public UILabel    mDesc         = null;
    public UILabel    mMoney        = null;
    public UILabel    mEnchant      = null;

    cHeroDetail mMain = null;

    public override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// A null equip blanks the text labels and disables the grade sprite, leaving mEquip, the icon
    /// and the price as they were.
    /// </summary>
    public void SetData( cEquipInfo equip, cHeroDetail _heroDetail = null )
    {
        mMain = _heroDetail;

        if ( null == equip ) 
        {
            mGrade.enabled = false;
            mAlert.text    = string.Empty;
            mName.text     = string.Empty;
            mDesc.text     = string.Empty;
            mEnchant.text  = string.Empty;
            return;
        }

        mEquip = equip;

        mIcon.spriteName = equip.form.mIcon;
        mGrade.spriteName = equip.getIconGrade();
        mGrade.MakePixelPerfect();
        mAlert.text   = DataString.Get( "UI_LABEL_ASK_SELL", "<>ITEM<>", equip.getEnchantString() + " " + equip.getUIName() );
        mName.text    = equip.getUIName();
        mEnchant.text = equip.getEnchantString();

        // Weapons show STR and other equipment shows DEF, with the simple description appended on
        // a new line when the item has additives.
        string desc = null;

        if ( equip.isWeapon() )
        {
            desc = DataString.Get( "UI_LABEL_STR" ) + " + " + equip.STR;
        }
        else
        {
            desc = DataString.Get( "UI_LABEL_DEF" ) + " + " + equip.DEF;
        }

        if ( equip.hasAdditive() )
        {
            string EquipDesc = equip.getSimpleDesc();
            desc += "\n";
            desc += EquipDesc;
        }

        mDesc.text = desc;
        // Uses group separators, so 12345 shows "+12,345" under a culture whose group separator is
        // a comma.
        mMoney.text   = "+" + equip.GetSellCost().ToString("#,##0");
    }

    private void doCancel()
    {
        if ( clickCancel != null )
            clickCancel();
    }

    private void doSell()
    {
        sellEquipItem( mEquip.mEquipNo );
    }

    /// <summary>
    /// Sends a single-item sell request with the screen locked. The OnFinish handler unlocks the
    /// screen and calls clickOk on success or clickCancel otherwise.
    /// </summary>
    private void sellEquipItem(int equip_no)
    {
        int[] equip_nos = new int[] { equip_no };

        ScreenLock.Instance.LockNetwork();
        Protocol.OnFinish = (success) =>
                            {
                                ScreenLock.Instance.UnLock();
                                if ( success == true )
                                {
                                    if ( clickOk != null )
                                    {
                                        clickOk.Invoke();
                                    }
                                }
                                else
                                {
                                    if ( clickCancel != null )
                                    {
                                        clickCancel.Invoke();
                                    }
                                }
                            };
        Protocol.EquipSell( equip_nos, new tNetworkReceiver( this, ResultSellEquipItem, cNetworkManager.ERetryType.ForceRetry ) );
    }

    private void ResultSellEquipItem( tResult res, cNetworkManager.NextQueueDelegate next_step_callback )
    {
        ScreenLock.Instance.UnLock();
        int statusCode = res.Status;
        // Global errors report 0 at once; other errors report 0 only after the player closes the
        // error popup.
        if ( statusCode != 200 )
        {
            if ( res.is_global_error == true )
            {
                // global에서 처리 함
                next_step_callback( 0 );
                return;
            }

            
            Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK );
            popup.clickOk = () => 
            {
                next_step_callback( 0 );
            };
            return;
        }

        cUIRootPopup.checkAchieveAlert();

        cUserInfo u = GlobalData.Instance.UserInfo;
        // On success the item is removed locally, and gold is replaced by the server's
        // current_gold rather than increased by the displayed price.
        u.RemoveEquip( mEquip.mEquipNo );
        
        u.mGold = (int)res.ResultJson["current_gold"];
        
        next_step_callback( 1 );
        
        // Runs after the queue callback and refreshes the hero detail equip view when this popup
        // was given one.
        if ( mMain != null && 
             mMain.mHeroDetailEquip != null )
        {
            mMain.mHeroDetailEquip.AfterFireRefresh();
        }
    }
}
