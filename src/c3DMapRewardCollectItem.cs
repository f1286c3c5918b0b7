/*
 * Shows one field-reward exchange entry: the reward's icon and grade, how many of the required
 * material the player holds against the needed amount, and a receive marker once enough is held.
 * SetData reads the exchange entry and the player's inventory. It must run before an exchange,
 * because it stores the atlases, the entry and the held material item. doExchangeFieldRewardItem
 * checks the material again, locks the screen and sends a trade request for one exchange.
 * ResultExchangeFieldRewardItem applies the server reply to the player's data, redraws the entry
 * through SetData, and opens a popup for the granted equipment, hero or item.
 */
using UnityEngine;

public class c3DMapRewardCollectItem : MonoBehaviour
{
	public UISprite mItemIcon;
	public UITexture mHeroIcon;
	public UILabel mCollectCnt;
	public UISprite mSprGrade;
	public GameObject mRewardReceive;

	/// <summary>
	/// Index 0 is used for plain item icons and index 1 for equipment icons, so the equipment
	/// branch needs at least two entries.
	/// </summary>
	UIAtlas[]	mAtlas;
	
	/// <summary>
	/// The player's held stack of the material item, or null when none is held; the exchange check
	/// and the result handler read it again.
	/// </summary>
	cItemInfo mItem;
	cExchangeItemInfoList.cExchangeItemInfo mExchangeItemInfo;
	
	public void SetData(UIAtlas[] in_atlas, cExchangeItemInfoList.cExchangeItemInfo exchange_item_info )
	{
		mAtlas	= in_atlas;
		mExchangeItemInfo = exchange_item_info;
		
		// This material data form is only used for the icon in the fallback branch, where the
		// entry shows the material itself.
		DataFormItem _dataFormItem = GameData.Instance.mItems.Get(mExchangeItemInfo.material_item_info_no);
		
		int _reward_item_need_cnt = mExchangeItemInfo.material_item_cnt;
		
		int _item_cnt = 0;
		
		mItem = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(mExchangeItemInfo.material_item_info_no);
		
		if (mItem != null)
		{
			_item_cnt = mItem.mCount;
		}
		
		bool _is_grade = false;
		// target_type 2 shows an equipment reward and 3 a hero reward; any other value falls
		// through to the material item icon. If the equipment or hero data form is missing, the
		// icons are left as they were.
		if (mExchangeItemInfo.target_type == 2)
		{
			DataFormEquip _dataFormEquip = GameData.Instance.mEquip.Get(mExchangeItemInfo.target_info_no);
			if (_dataFormEquip != null)
			{
				mItemIcon.gameObject.SetActive(true);
				mHeroIcon.gameObject.SetActive(false);
				
				mItemIcon.atlas = mAtlas[1];
				
				mItemIcon.spriteName = _dataFormEquip.mIcon;
				
				// Grade
				if (mSprGrade != null)
				{
					mSprGrade.gameObject.SetActive(true);
					mSprGrade.spriteName = cEquipInfo.GetIconGrade(_dataFormEquip.mGrade);
					mSprGrade.MakePixelPerfect();
					_is_grade = true;
				}
			}
		}
		else if (mExchangeItemInfo.target_type == 3)
		{
			DataFormHero _dataFormHero = GameData.Instance.mHeros.GetHero(mExchangeItemInfo.target_info_no);
			if (_dataFormHero != null)
			{
				mItemIcon.gameObject.SetActive(false);
				mHeroIcon.gameObject.SetActive(true);
				
				mHeroIcon.mainTexture = Util.getFaceTex(_dataFormHero.face);
				
				// Grade
				if (mSprGrade != null)
				{
					mSprGrade.gameObject.SetActive(true);
					mSprGrade.spriteName = cHeroInfo.GetIconGrade(_dataFormHero.grade);
					mSprGrade.MakePixelPerfect();
					_is_grade = true;
				}
			}
		}
		else
		{
			mItemIcon.gameObject.SetActive(true);
			mHeroIcon.gameObject.SetActive(false);
			
			mItemIcon.atlas = mAtlas[0];
			
			mItemIcon.spriteName = _dataFormItem.icon;
		}

		// The grade sprite is hidden unless an equipment or hero branch set it, so a reused entry
		// does not keep a stale grade.
		if (_is_grade == false && mSprGrade != null)
		{
			mSprGrade.gameObject.SetActive(false);	
		}
		
		// Holding 3 of a material that needs 5 shows "3/5"; with no stack held the count is 0,
		// giving "0/5".
		mCollectCnt.text = _item_cnt.ToString() + "/" + _reward_item_need_cnt.ToString();
		
		// With 5 held and 5 needed the receive marker shows, because the comparison is inclusive.
		mRewardReceive.SetActive(_item_cnt >= _reward_item_need_cnt);
	}
	
	void doExchangeFieldRewardItem()
	{
		// Checked again here because counts can change after SetData drew the entry.
		if (mItem == null || mItem.mCount < mExchangeItemInfo.material_item_cnt)
		{
			Popup.Show(DataString.Get("UI_LABEL_FIELD_REWARD_MAT_LACK_TITLE"), DataString.Get("UI_LABEL_FIELD_REWARD_MAT_LACK_PHRASE1"));
			return;
		}
		
	    // The screen stays locked until Protocol.OnFinish runs, whether the request succeeds or
	    // fails.
	    ScreenLock.Instance.LockNetwork();
        Protocol.OnFinish = (bool is_success) =>
        {
            ScreenLock.Instance.UnLock();
        };
		
		DataFormItemExchangeInfo _itemExchangeInfo = GameData.Instance.mItemExchangeInfo.Get(mExchangeItemInfo.item_exchange_info_no);
        // Requests a single exchange, using the exchange type from the matching item exchange data
        // form; ForceRetry is passed to the network receiver.
        Protocol.ExchangeItemTrade(_itemExchangeInfo.item_exchange_type, mExchangeItemInfo.item_exchange_info_no, 1, new tNetworkReceiver(this, ResultExchangeFieldRewardItem, cNetworkManager.ERetryType.ForceRetry));
	}
	
    private void ResultExchangeFieldRewardItem(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        // Any status other than 200 is handled as an error in the default branch.
        int http_state = res.Status;
        switch (http_state)
        {
            case 200:
                LitJson.JsonData json = res.ResultJson;

                // set new user data
                int _material_item_no = Util.ParseInt(json["material_item_no"]);
                int _material_item_cnt = Util.ParseInt(json["material_item_cnt"]);

                int _target_type = Util.ParseInt(json["target_type"]);
                int _target_no = Util.ParseInt(json["target_no"]);
                int _target_info_no = Util.ParseInt(json["target_info_no"]);
                int _target_cnt = Util.ParseInt(json["target_cnt"]);

                // Cloned so that writing the extra additive ids below does not change the shared
                // default array.
                int[] _equipReinforceEx4Ids = (int[])cEquipInfo.INIT_EXTRA_ADDITIVE.Clone();

                if (json.ContainKey("extra_additive_info_no1"))
                {
                    _equipReinforceEx4Ids[0] = Util.ParseInt(json["extra_additive_info_no1"]);                    
                }

                if (json.ContainKey("extra_additive_info_no2"))
                {
                    _equipReinforceEx4Ids[1] = Util.ParseInt(json["extra_additive_info_no2"]);                    
                }

                // The server's material_item_cnt is passed to AddItem for the held material stack.
                GlobalData.Instance.UserInfo.AddItem(mItem.mItemNo, mItem.mItemInfoNo, _material_item_cnt);

                // Redraws this entry from the updated inventory, so the count and receive marker
                // match the new material total.
                SetData(mAtlas, mExchangeItemInfo);

                if (_target_type == 2)
                {
                    DataFormEquip _dataFormEquip = GameData.Instance.mEquip.Get(_target_info_no);
                    if (_dataFormEquip != null)
                    {
                        GameObject _popup = LocalDefine.GetPopupPrefab("Popup_RoulleteEquip");
                        GameObject _popupObject = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, _popup);

                        cRoulleteEquip _popupRoullete = _popupObject.GetComponent<cRoulleteEquip>();
                        // The new equipment uses the server's target_no and target_cnt, the
                        // default socket arrays, and the extra additive ids read above.
                        cEquipInfo _equip = new cEquipInfo(_target_no, _dataFormEquip, 0, 0, 0, _target_cnt
							, cEquipInfo.INIT_SOCKET_ITEMS, 0, 0, cEquipInfo.INIT_EMPEROR_SOCKET_ITEMS, _equipReinforceEx4Ids );
						
                        GlobalData.Instance.UserInfo.AddEquip( _equip );
                        _popupRoullete.setDataFromProductEquip(_equip, false);
                        _popupRoullete.closedCallback = () =>
                        {
                        };
                    }
                }
                else if (_target_type == 3)
                {
                    DataFormHero _dataFormHero = cDataUtil.GetDataFormHero(_target_info_no);
                    if (_dataFormHero != null)
                    {
                        GameObject _popup = LocalDefine.GetPopupPrefab("Popup_RoulleteCharacter");
                        GameObject _popupObject = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, _popup);

                        cRoulleteCharacter RoulletHero = _popupObject.GetComponent<cRoulleteCharacter>();
                        RoulletHero.OnClickCallback = () =>
                        {
                            RoulletHero.ClosePopup();
                        };
                        // The hero is added to the player's data before the popup is filled.
                        GlobalData.Instance.UserInfo.AddNewHero(_target_no, _target_info_no);
                        RoulletHero.setData(_dataFormHero, true, 220, 2);
                        RoulletHero.closedCallback = () =>
                        {
                        };
                    }
                }
                else
                {
                    // new reward item
                    cItemInfo _newItem = new cItemInfo(_target_no, _target_info_no);
                    // The popup and inventory only receive the item when its data form exists.
                    _newItem.mCount = _target_cnt;

                    if(_newItem.mForm != null)
                    {
                        GameObject		_popup				= LocalDefine.GetPopupPrefab( "Popup_Reward_Get" );		
                        GameObject		_popupObject		= NGUITools.AddChild( UICamera.popupEventHandler.gameObject, _popup );

                        cUIPopupRewardItem	_popupReward		= _popupObject.GetComponent< cUIPopupRewardItem >();

                        GlobalData.Instance.UserInfo.AddItem( _newItem );
                        _popupReward.setData( DataString.Get("UI_TEXT_GAIN_INFO"), _newItem );
                    }
                }

                // Passing 1 reports success to the network queue; the error paths pass 0.
                next_step_callback.Invoke(1);
                break;
            default:
                // Global errors go straight to the queue with 0; other errors wait until the
                // player presses OK on the error popup.
                if (res.is_global_error)
                {
                    next_step_callback.Invoke(0);
                }
                else
                {
                    string network_error_desc = DataString.Get("NETWORK_ERROR_NOTICE");
                    string error_msg = DataString.GetNetErrMsg(res);
                    Popup popup = Popup.ShowUpFader(network_error_desc, error_msg, Popup.Type.OK);
                    popup.clickOk = delegate
                    {
                        next_step_callback.Invoke(0);
                    };
                }
                break;
        }
    }
}
