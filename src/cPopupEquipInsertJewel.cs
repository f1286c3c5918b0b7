/*
 * Drives the jewel screen for one piece of equipment: it lists owned jewels of the current tab
 * (normal or emperor), lets the player pick one and insert it into a socket, remove a socketed
 * jewel for a dragon-orb cost, sort the list, and sell checked jewels. Row views created by the
 * scroll view call back into choiceJewel and the check methods, which keep the selected row and
 * the sell dictionary. Insert, discharge and sell each lock the screen and send a request; the
 * request state sits in mJewel and mSlotNo until the matching Result handler applies the server
 * reply. Each Result handler updates the equipment and inventory, redraws, and reports 1 or 0 to
 * the network queue callback. setData must run before the sell and check methods, because it
 * creates the check dictionary.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class cPopupEquipInsertJewel : PopupBase
{
	/// <summary>
	/// Selects both the source list in initScrollView and the socket kind sent to the server
	/// (Normal sends 0, Emperor sends 1).
	/// </summary>
	public enum EJewelType
	{
		Normal,
		Emperor,
	}

	const int	_dALIGN_TYPE_NONE			= 0;
	const int	_dALIGN_TYPE_NAME			= 1;
	const int	_dALIGN_TYPE_GRADE			= 2;
	/// <summary>
	/// String-table keys for the sort label, indexed by the _dALIGN_TYPE_ constants, so the order
	/// here must match 0, 1 and 2.
	/// </summary>
	private string[] mStrAligns = 
	{
		"UI_LABEL_ALIGN_NONE",															// 0 없음
		"UI_LABEL_ALIGN_NAME",															// 1 보석 이름
		"UI_LABEL_ALIGN_GRADE",															// 2 보석 등급
	};

	public GameObject mTopAddInfo;
	public UIDraggablePanel2	mScrollView = null;
	public cUIJewelSellCheckItemList mSellCheckItemBase = null;

	/// <summary>
	/// Jewels shown in the list, fetched again and re-sorted on each initScrollView call; row i of
	/// mUIItemJewelItemList shows entry i.
	/// </summary>
	List<cItemInfo> mItemJewelList;
	/// <summary>
	/// Entries are filled only by the scroll view's init callback, so the loops over this array
	/// skip null slots; it is null when the list is empty.
	/// </summary>
	cUIJewelListItem[]	mUIItemJewelItemList;
	[HideInInspector]
	public List<cItemInfo> mCheckItemJewelList = new List<cItemInfo>();				// 체크되있는 보석리스트
	/// <summary>
	/// Jewels checked for sale, keyed by item info number; each value's mCount is how many of that
	/// stack will be sold.
	/// </summary>
	[HideInInspector]
	public Dictionary<int, cUIJewelListItem>	mCheckJewelItemList = null;

	public cUIEquipJewelBase mEquipBase = null;
	
	// 클릭한 보석 아이템을 담는 변수
	cUIJewelListItem mChooseJewelListItem = null;
	
	public GameObject mAlignShow;
	public GameObject mAlignHide;
	public UILabel mLblAlignType;
	
	public GameObject mDescEmpty = null;

	bool		mbAlignMenuState				= false;
	bool		mbSelling						= false;
	public bool	IsSelling
	{
		get { return mbSelling; }
		set { mbSelling = value; }
	}

	/// <summary>
	/// Only NAME and GRADE reorder the list in sort(); NONE keeps the order the user info returns.
	/// </summary>
	int			mAlignType						= _dALIGN_TYPE_NONE;
	EJewelType	mJewelType						= EJewelType.Normal;

	void SetJewelType(EJewelType jewel_type)
	{
		mJewelType								= jewel_type;
	}

	/// <summary>
	/// The jewel and 1-based slot of the request in flight, kept here because the result handlers
	/// receive only the server reply.
	/// </summary>
	cItemInfo mJewel;
	int mSlotNo;

	public override void Awake()
	{
		// Set ahead of base.Awake(), so the base sees false when it runs.
		mbUseDarkBG								= false;
		
		base.Awake();
		
		GameObject go = Util.makeTopAdd(mTopAddInfo, MoneyCostType.HONOR, true, true, MoneyCostType.AP);
		if (go != null)
		{
			go.transform.localScale				= Vector3.one;
			go.GetComponent<cTopAddInfo>().SetOtherUI(MoneyCostType.DRAGON_ORB, false);
		}
		else
			Popup.Show( "TopAdd does not make Error!!" );
		
		// Starts with no equipment; setData later supplies the real item.
		updateEquipBase( null );
		
		mEquipBase.ActiveShowSlot( true );
	}
	
	public void setData(cEquipInfo equipinfo)
	{
		// A fresh dictionary on each call drops every sell check from an earlier item or refresh.
		mCheckJewelItemList						= new Dictionary<int, cUIJewelListItem>();
		updateEquipBase( equipinfo );
		initScrollView();

		ActiveEmptyMat( IsEmptyJewelMat() );
	}

	public void initScrollView()
	{
		// An unmatched tab value leaves the previous list in place.
		switch (mJewelType)
		{
		case EJewelType.Normal:				mItemJewelList						= GlobalData.Instance.UserInfo.GetItemJewel();																	break;
		case EJewelType.Emperor:			mItemJewelList						= GlobalData.Instance.UserInfo.GetItemListByItemType( cItemInfo.EItemType.EMPEROR_JEWEL );						break;
		}

		if (mItemJewelList.Count > 0)
		{
			sort();																											// 정렬
			mUIItemJewelItemList				= new cUIJewelListItem[ mItemJewelList.Count ];

			
			// The callback binds each row view to its jewel and records it, so later selection and
			// sell loops can reach the rows.
			mScrollView.Init(mItemJewelList.Count, (item, index) =>
			                 {
									cUIJewelListItem jewel_list_item				= item.Target.GetComponent<cUIJewelListItem>();
									jewel_list_item.setData( this, mItemJewelList[index] );
									mUIItemJewelItemList[index]						= jewel_list_item;
			});
			
			// Resets the scroll position to the start after each rebuild.
			mScrollView.ScrollRatio					= 0.0f;
		}
		else
		{
			// Clearing the array is what makes doSell show its notice instead of opening sell
			// mode.
			mUIItemJewelItemList					= null;
			mScrollView.RemoveAll();
		}
	}

	void ActiveEmptyMat(bool tf)
	{
		if ( mDescEmpty != null ) mDescEmpty.gameObject.SetActive(tf);
	}

	bool IsEmptyJewelMat()
	{
		List<cItemInfo> pItemInfos						= null;

		switch ( mJewelType )
		{
		case EJewelType.Normal:				pItemInfos									= GlobalData.Instance.UserInfo.GetItemJewel();				break;
		case EJewelType.Emperor:			pItemInfos									= GlobalData.Instance.UserInfo.GetItemListByItemType( cItemInfo.EItemType.EMPEROR_JEWEL );		break;
		}

		// A null list counts as empty, so the empty-state object is shown.
		if ( pItemInfos == null )										return true;
		return pItemInfos.Count <= 0;
	}
	
	/// <summary>
	/// 닫기 버튼 클릭
	/// </summary>
	public void doClose()
	{
		ClosePopup();
	}

	/// <summary>
	/// 보석 장착 팝업 열기
	/// </summary>
	public void doInsertSlot1()
	{
		doInsertSlot( 1 );
	}
	
	public void doInsertSlot2()
	{
		doInsertSlot( 2 );
	}

	void doInsertEmperorSlot()
	{
		InsertEmperorSlot();
	}
	
	void doDischargeSlot1()
	{
		doDischargeSlot( 1, EJewelType.Normal );
	}
	
	void doDischargeSlot2()
	{
		doDischargeSlot( 2, EJewelType.Normal );
	}

	void doDischargeEmperorSlot()
	{
		// Emperor equipment has one socket, so slot 1 is passed, which becomes index 0 in the
		// result handler.
		doDischargeSlot( 1, EJewelType.Emperor );
	}
	
	// 보석 장착
	void doInsertSlot( int idx )
	{
		cItemInfo  jewel								= mChooseJewelListItem.ItemInfo;

		// idx is 1-based; with mSocketItemCnt 1, a call for slot 2 returns here without a prompt.
		if ( jewel == null || mEquipBase.EquipInfo.mSocketItemCnt < idx )							return;						// 장착할 보석이 없거나, 보유 장착칸보다 많으면 return

		// Slot numbers map to array index idx-1; a stored 0 means the socket is empty.
		int prev_item_no								= mEquipBase.EquipInfo.mSocketItemInfoNo[idx-1];

		GameObject query;
		
		// An empty socket gets the plain equip prompt; an occupied one gets the change prompt,
		// which also receives the replaced jewel's form.
		if( prev_item_no == 0 )
			query										= LocalDefine.GetPopupPrefab( "Popup_equipJewel" );
		else
			query										= LocalDefine.GetPopupPrefab( "Popup_ChangeJewel" );

		GameObject go									= NGUITools.AddChild( UICamera.popupEventHandler.gameObject, query );
		cPopupAskInsertJewel popup						= go.GetComponent<cPopupAskInsertJewel>();
		DataFormItem pPrevData							= null;
		if ( prev_item_no != 0 )
			pPrevData									= GameData.Instance.mItems.Get( prev_item_no );

		popup.setData( pPrevData, jewel.mForm );

		// The jewel and slot are captured now, so the request uses them even if the selection
		// changes before OK is pressed.
		popup.clickOk									= ()=>{      insertJewel( jewel, idx, EJewelType.Normal );        };
	}

	void InsertEmperorSlot()
	{
		cItemInfo  jewel								= mChooseJewelListItem.ItemInfo;

		// Only checks that at least one emperor socket exists; the prompt always targets socket 1.
		if ( jewel == null || mEquipBase.EquipInfo.nEmperorSocketCnt < 1 )							return;						// 장착할 보석이 없거나, 보유 장착칸보다 많으면 return

		int prev_item_no								= mEquipBase.EquipInfo.nEmperorSocketItemInfoNo[0];

		GameObject query;
		
		if( prev_item_no == 0 )
			query										= LocalDefine.GetPopupPrefab( "Popup_equipJewel" );
		else
			query										= LocalDefine.GetPopupPrefab( "Popup_ChangeJewel" );

		GameObject go									= NGUITools.AddChild( UICamera.popupEventHandler.gameObject, query );
		cPopupAskInsertJewel popup						= go.GetComponent<cPopupAskInsertJewel>();
		DataFormItem pPrevData							= null;
		if ( prev_item_no != 0 )
			pPrevData									= GameData.Instance.mItems.Get( prev_item_no );

		popup.setData( pPrevData, jewel.mForm );

		popup.clickOk									= ()=>{      insertJewel( jewel, 1, EJewelType.Emperor );        };
	}

	void doDischargeSlot( int idx, EJewelType jewel_type )
	{
		GameObject query								= NGUITools.AddChild( UICamera.popupEventHandler.gameObject,LocalDefine.GetPopupPrefab("Popup_EquipDischargeJewel"));
		cPopupAskDischargeJewel popup					= query.GetComponent<cPopupAskDischargeJewel>();
		// Fixed cost checked against the local balance before the request; the server can still
		// refuse with status 405.
		int n_DragonOrbCost								= 30;
		
		popup.Init( n_DragonOrbCost );
		
		// The balance is read when OK is pressed, not when the prompt opens.
		popup.clickOk									= ()=> {																			// 보석 착탈시 필요한 용옥 보유 검사
			if (GlobalData.Instance.UserInfo.mDragonOrb		< n_DragonOrbCost )
			{
				Popup.Show( DataString.Get("UI_LABEL_EQUIP_DISCHARGE_JEWEL"), DataString.Get("UI_LABEL_DRAGONORB_INSUFFICIENT"), Popup.Type.OK );
			}
			else
			{
				RequestDischargeJewel( idx, jewel_type );
			}			
		};
	}

	void updateEquipBase(cEquipInfo item)
	{
		mEquipBase.setData( item );
	}
	
	/// <summary>
	/// 보석 버튼 클릭 시
	/// </summary>
	/// <param name="jewel_list_item"></param>
	public void choiceJewel(cUIJewelListItem jewel_list_item)
	{
		// 이전 선택한 보석을 지정한다
		mChooseJewelListItem									= jewel_list_item;

		mEquipBase.setInsertJewelButtonState( true );
		
		// UIScrollView 내에 아이템을 체크하면서 클릭한 보석 아이템 외에는 체크여부를 원상 복구 한다
		for (int i = 0; i < mUIItemJewelItemList.Length; i++)
		{
			if (mUIItemJewelItemList[i] == null)
				continue;

			// Marks only the clicked row as selected and clears the mark on every other created
			// row.
			mUIItemJewelItemList[i].setSelectObject( mUIItemJewelItemList[i] == jewel_list_item );
		}
	}

	void insertJewel(cItemInfo jewel, int slot_no, EJewelType jewel_type)
	{
		mJewel = jewel;
		mSlotNo = slot_no;
		// Server code for the socket kind: 0 for Normal, 1 for Emperor.
		int nType = ( jewel_type == EJewelType.Normal ) ? 0 : 1;

		ScreenLock.Instance.LockNetwork();
		
		// Runs on success or failure, so the screen lock taken above is always released.
		Protocol.OnFinish	= (is_success) =>
		{
			ScreenLock.Instance.UnLock();
			
			if (is_success == false)
				return;
		};
		Protocol.EquipInsertJewal(
			mEquipBase.EquipInfo.mEquipNo,
			slot_no,
			jewel.mItemNo,
			nType,
			new tNetworkReceiver( this, ResultInsertJewel, cNetworkManager.ERetryType.ForceRetry ) );
	}
	
	void RequestDischargeJewel(int slot_no, EJewelType jewel_type)
	{
		mSlotNo = slot_no;
		int nType = ( jewel_type == EJewelType.Normal ) ? 0 : 1;

		ScreenLock.Instance.LockNetwork();
		
		Protocol.OnFinish = (is_success) =>
		{
			ScreenLock.Instance.UnLock();
			
			if (is_success == false)
				return;
		};
		Protocol.EquipDischargeJewal(
			mEquipBase.EquipInfo.mEquipNo,
			slot_no,
			nType,
			new tNetworkReceiver( this, ResultDischargeJewel, cNetworkManager.ERetryType.ForceRetry ) );
	}
	
	/// <summary>
	/// 보석 장착 결과
	/// </summary>
	void ResultInsertJewel(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		
		switch ( status )
		{
		case 200:
			{
				// The socket kind here comes from mJewelType, the tab in effect when the reply
				// arrives, not from the nType that was sent.
				if ( mJewelType == EJewelType.Normal )
				{
					mEquipBase.EquipInfo.insertJewel( mSlotNo - 1, mJewel );
				}
				else if ( mJewelType == EJewelType.Emperor )
				{
					mEquipBase.EquipInfo.InsertEmperorJewel( mSlotNo - 1, mJewel );
				}
				
				// 보석을 착용했다면 소유 목록에서 해당 보석을 삭제 시킴
				GlobalData.Instance.UserInfo.RemoveItem(mJewel, 1);
				// One jewel is taken from the owned stack before mJewel is cleared.
				mJewel = null;
				
				// ui update..
				updateEquipBase( mEquipBase.EquipInfo );
				initScrollView();
				
				// 1 tells the network queue to continue; the failure branches below pass 0.
				next_step_callback.Invoke( 1 );
			}
			break;
		default:
			{
				// Global errors are shown elsewhere, so the queue is ended without a popup here.
				if (res.is_global_error)
				{ next_step_callback.Invoke( 0 ); break; }
				
				Popup.ShowUpFader( DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK ).clickOk	= ()=> { next_step_callback.Invoke( 0 ); };
			}
			break;
		}
	}

	void ResultDischargeJewel(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		
		switch ( status )
		{
		case 200:
			{
				int item_no = 0;
				
				if ( mJewelType == EJewelType.Normal )
				{
					// The socketed item number is read before dischargeJewel runs, so it is still
					// available to return the jewel to the inventory.
					item_no = mEquipBase.EquipInfo.mSocketItemInfoNo[ mSlotNo - 1 ];
					mEquipBase.EquipInfo.dischargeJewel( mSlotNo - 1 );
				}
				else if ( mJewelType == EJewelType.Emperor )
				{
					item_no = mEquipBase.EquipInfo.nEmperorSocketItemInfoNo[ mSlotNo - 1 ];
					mEquipBase.EquipInfo.DischargeEmperorJewel( mSlotNo - 1 );
				}

				// The server returns the new dragon-orb balance and the form id of the returned
				// jewel; one copy is added back under that form.
				GlobalData.Instance.UserInfo.mDragonOrb = (int)res.ResultJson["current_yongok"];
				int item_form_id = (int)res.ResultJson["update_item"]["item_no"];
				GlobalData.Instance.UserInfo.AddItemAddCount( item_form_id, item_no, 1 );

				// setData rebuilds the equipment view, the list and the empty state, and also
				// clears any sell checks.
				setData(mEquipBase.EquipInfo);

				next_step_callback.Invoke( 1 );
			}
			break;
		default:
			{
				if (res.is_global_error)
				{ next_step_callback.Invoke( 0 ); break; }

				// 403 and 404 share one discharge error message; 405 is the same shortage message
				// as the local check.
				switch ( status )
				{
				case 403:
				case 404:
					Popup.ShowUpFader( DataString.Get("NETWORK_ERROR_NOTICE"), DataString.Get("UI_LABEL_EQUIP_DISCHARGE_JEWEL_ERROR"), Popup.Type.OK ).clickOk	= ()=> { next_step_callback.Invoke( 0 ); };
					break;
				case 405:
					Popup.ShowUpFader( DataString.Get("UI_LABEL_EQUIP_DISCHARGE_JEWEL"), DataString.Get("UI_LABEL_DRAGONORB_INSUFFICIENT"), Popup.Type.OK ).clickOk	= ()=> { next_step_callback.Invoke( 0 ); };
					break;
				default:
					Popup.ShowUpFader( DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK ).clickOk	= ()=> { next_step_callback.Invoke( 0 ); };
					break;
				}
			}
			break;
		}
	}
	
	
	class CompareItemInfoName : IComparer<cItemInfo>
	{
		public int Compare(cItemInfo s1, cItemInfo s2)
		{
			return defaultCompare(s1, s2);
		}
	}
	
	class CompareItemInfoGrade : IComparer<cItemInfo>
	{
		public int Compare(cItemInfo s1, cItemInfo s2)
		{
			// Equal grades fall back to name order, so ties are stable by name.
			if ( s1.mForm.grade == s2.mForm.grade )			return defaultCompare( s1, s2 );

			// Higher grade sorts first: grades 5 and 3 give -1, so the grade 5 jewel comes before
			// the grade 3 one.
			return (s1.mForm.grade > s2.mForm.grade ) ? -1 : 1;
		}
	}
	
	public static int defaultCompare(cItemInfo s1, cItemInfo s2)
	{
		// String.Compare here is culture-sensitive and treats a null name as less than any other
		// string.
		return System.String.Compare(s1.mForm.name, s2.mForm.name);
	}
	
	
	void sort()
	{
		// Sorts mItemJewelList in place; initScrollView calls this just before building the rows.
		switch (mAlignType)
		{
		case _dALIGN_TYPE_NAME  :		mItemJewelList.Sort(new CompareItemInfoName());					break;
		case _dALIGN_TYPE_GRADE :		mItemJewelList.Sort(new CompareItemInfoGrade());				break;
		}
	}

	void doCancelAlignHeroMenu()
	{
		setAlignMenuState( false );
	}
	
	void doAlignMenu()
	{
		setAlignMenuState( !mbAlignMenuState );
	}
	
	void setAlignMenuState(bool bState)
	{
		mbAlignMenuState											= bState;
		
		mAlignShow.SetActive( mbAlignMenuState );
	}

	void setAlignType(int type)
	{
		mAlignType													= type;
		
		// type must be 0, 1 or 2, since it indexes mStrAligns directly.
		mLblAlignType.text											= DataString.Get(mStrAligns[mAlignType]);
		
		initScrollView();
	}
	
	void doAlignNAME()
	{
		setAlignMenuState( false );
		
		setAlignType(_dALIGN_TYPE_NAME);
	}
	
	void doAlignGRADE()
	{
		setAlignMenuState( false );
		
		setAlignType(_dALIGN_TYPE_GRADE);
	}
	void doSell()
	{
		if ( mUIItemJewelItemList != null && mUIItemJewelItemList.Length > 0 )
		{
			mEquipBase.gameObject.SetActive(false);
			// Slides the sell panel to local x 645 over one second; doCancelSell slides it back to
			// 0.
			iTween.MoveTo(mSellCheckItemBase.gameObject, iTween.Hash("x", 645f, "islocal", true, "time", 1.0f, "easetype", iTween.EaseType.easeOutExpo));
			for ( int i = 0 ; i < mUIItemJewelItemList.Length ; ++i )
			{
				if ( mUIItemJewelItemList[i] == null)							continue;
				
				mUIItemJewelItemList[i].mDeleteCheckBox.SetActive(true);
				mUIItemJewelItemList[i].mSprSelect.SetActive(false);
			}
		
			// A toggle, not a set, so each doSell must be followed by exactly one doCancelSell to
			// restore the button state.
			mEquipBase.isOpenSellCancelButton							= !mEquipBase.isOpenSellCancelButton;					// 판매 화면인지 여부
			
			mSellCheckItemBase.setData( this );
		}
		else
		{
			Popup.Show( DataString.Get("UI_TITLE_NOTICE"),DataString.Get("UI_LABEL_DONT_SELL_JEWEL") );
		}
	}

	// 선택 보석 비용
	int GetSellCost()
	{
		int nSellCost = 0;
		
		foreach ( KeyValuePair<int, cUIJewelListItem> pair in mCheckJewelItemList)
		{
			// Total gold is each checked stack's price times its count, e.g. 3 × 100 plus 1 × 50
			// gives 350.
			nSellCost += pair.Value.ItemInfo.mForm.sellGold * pair.Value.mCount;
		}

		return nSellCost;
	}

	// 보석 판매
	void doCheckItemSell()
	{
		Popup.Show( DataString.Get("UI_LABEL_EQUIP_JEWEL_SELL"), DataString.Get("UI_LABEL_ASK_JEWEL_SELL", "<>GOLD<>" , GetSellCost()), Popup.Type.YESNO).clickOk = ()=> {
			StartCoroutine( ieSellJewel() );
		};
	}




	#region Sell jewel Process

	IEnumerator ieSellJewel()
	{
		// Sells one checked stack per request and waits for IsSelling to clear before sending the
		// next, so only one sale is in flight.
		foreach ( KeyValuePair<int, cUIJewelListItem> pair in mCheckJewelItemList)
		{
			SellJewel( pair.Value.ItemInfo.mItemInfoNo, pair.Value.mCount );

			while ( IsSelling )
				yield return 0;
		}

		// After every stack has been tried, sell mode is closed and the list is rebuilt from the
		// updated inventory.
		doCancelSell();

		initScrollView();
	}

	void SellJewel( int item_info_no, int _count )
	{
		IsSelling			= true;

		ScreenLock.Instance.LockNetwork();
		
		Protocol.OnFinish	= (is_success) =>
		{
			ScreenLock.Instance.UnLock();
			
			if (is_success == false)
				return;
		};
		Protocol.SellItem(item_info_no, _count, new tNetworkReceiver( this, ResultSellJewel, cNetworkManager.ERetryType.ForceRetry ) );
	}

	void ResultSellJewel(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status											= res.Status;
		
		switch (status)
		{
		case 200:
			{
				// The reply holds the sold item number, the new gold total and the count still
				// owned.
				int item_no = (int)res.ResultJson["item_no"];

				cUserInfo userinfo = GlobalData.Instance.UserInfo;
				userinfo.mGold = (int)res.ResultJson["gold"];

				cItemInfo item = userinfo.GetItem( item_no );
				// Removes the difference between the local count and the server count, e.g. 5 held
				// locally with 2 left on the server removes 3.
				int nCount = item.mCount - (int)res.ResultJson["item_cnt"];

				userinfo.RemoveItem( item_no, nCount );

				IsSelling = false;

				next_step_callback.Invoke( 1 );
			}
			break;
		default:
			{
				// IsSelling is cleared only once the queue has been told, so the next sale is not
				// queued before the failed one ends the queue.
				if (res.is_global_error)
				{ next_step_callback.Invoke( 0 ); IsSelling = false; break; }
				
				Popup.ShowUpFader( DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK ).clickOk	= ()=> { next_step_callback.Invoke( 0 ); IsSelling = false; };
			}
			break;
		}
	}

	void doCancelSell()
	{
		mEquipBase.gameObject.SetActive( true );
		// Reverses doSell: shows the equipment panel and slides the sell panel back to x 0.
		iTween.MoveTo(mSellCheckItemBase.gameObject, iTween.Hash("x", 0, "islocal", true, "time", 1.0f, "easetype", iTween.EaseType.easeOutExpo));
		
		mEquipBase.isOpenSellCancelButton						= !mEquipBase.isOpenSellCancelButton;
		
		// With no rows, only the stored check lists and the sell panel are cleared.
		if (mUIItemJewelItemList == null)
		{
			if (mCheckJewelItemList != null) mCheckJewelItemList.Clear();
			mCheckItemJewelList.Clear();
			
			mSellCheckItemBase.RemoveSellList();
		}
		else
		{
			for (int i = 0; i < mUIItemJewelItemList.Length; i++)
			{
				if (mUIItemJewelItemList[i] == null)		continue;

				// Each row's pending count is zeroed and its label shows the full owned count
				// again.
				mUIItemJewelItemList[i].mCount						= 0;
				mUIItemJewelItemList[i].mLblCount.text				= (mUIItemJewelItemList[i].ItemInfo.mCount  - mUIItemJewelItemList[i].mCount).ToString();
				
				mCheckJewelItemList									= new Dictionary<int, cUIJewelListItem>();
				
				mSellCheckItemBase.UpdateSellCheckList();
				mSellCheckItemBase.initScrollView();
				
				//---------------------CheckImage---------------------//
                mUIItemJewelItemList[i].Check                       = false;
                mUIItemJewelItemList[i].mCheckBoxON.SetActive(false);                               //--체크 아닐때-//
                mUIItemJewelItemList[i].mCheckBoxOFF.SetActive(true);
				//------------------------------------------------------//
				
                mUIItemJewelItemList[i].mDeleteCheckBox.SetActive(false);
			}
		}
	}

	#endregion

	
	#region Tab Menu

	/// <summary>
	/// Switches to normal jewels, rebuilds the list and empty state, and shows the normal sockets.
	/// </summary>
	void OnTabNormal()
	{
		SetJewelType( EJewelType.Normal );

		initScrollView();
		ActiveEmptyMat( IsEmptyJewelMat() );

		mEquipBase.ActiveShowSlot( true );
		mEquipBase.updateSlotInfo();
	}

	void OnTabEmperor()
	{
		SetJewelType( EJewelType.Emperor );

		initScrollView();
		ActiveEmptyMat( IsEmptyJewelMat() );

		// The emperor tab hides the normal socket view.
		mEquipBase.ActiveShowSlot( false );
		mEquipBase.updateSlotInfo();
	}

	#endregion


	#region Jewel CheckItem (Seel Item or Jewel, Item or ...)

	/// <summary>
	/// 체크한 객체들을 위해 선언한 함수입니다.
	/// </summary>
	/// <param name="iteminfo_No">Iteminfo_ no.</param>
	/// <param name="jewel_item">Jewel item.</param>
	public cUIJewelListItem AddCheckJewel( int iteminfo_No, cUIJewelListItem jewel_item)
	{
		// Keyed by item info number, so a second check of the same stack raises its count instead
		// of adding an entry.
		if ( !mCheckJewelItemList.ContainsKey( iteminfo_No ) )
		{
			mCheckJewelItemList.Add( iteminfo_No, jewel_item );
		}
		 
		// The count is capped at the owned amount: with 3 owned, a fourth call leaves it at 3.
		if (mCheckJewelItemList[iteminfo_No].mCount < mCheckJewelItemList[iteminfo_No].ItemInfo.mCount)
		{
			mCheckJewelItemList[iteminfo_No].mCount++;
		}

		// Returns the argument, which may differ from the entry stored for this key.
		return jewel_item;
	}
	
	/// <summary>
	/// 체크한 갯수를 줄입니다.
	/// </summary>
	/// <param name="iteminfo_No">Iteminfo_ no.</param>
	public void CountDownCheckJewel( int iteminfo_No )
	{
		if ( mCheckJewelItemList.ContainsKey( iteminfo_No ) )
		{
			// No lower bound and the entry stays at zero; RemoveCheckJewel is what drops it.
			mCheckJewelItemList[iteminfo_No].mCount--;
		}
	}
	
	/// <summary>
	/// 체크한 갯수를 줄이며 체크표시를 없앱니다.
	/// </summary>
	/// <param name="iteminfo_No">Iteminfo_ no.</param>
	public void RemoveCheckJewel( int iteminfo_No )
	{
		if ( mCheckJewelItemList.ContainsKey( iteminfo_No ) )
		{
			// A null entry is skipped for the checkbox but is still removed below.
			if ( mCheckJewelItemList[iteminfo_No] != null )
			{
				mCheckJewelItemList[iteminfo_No].mCheckBoxON.SetActive( false );
			}

			mCheckJewelItemList.Remove( iteminfo_No );
		}
	}

	#endregion

}
