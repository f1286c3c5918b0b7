/*
 * Sells a locked command for star, gold or honor. SetData stores the command form and fills the
 * currency icon, formatted price and description for its money_type. doBuyCommand checks the
 * user's balance, then chains BuyCommand and QueryGetCommandList. It calls clickOk and closes only
 * after both succeed. The buy result writes the server's remaining currency into the user info.
 * The list result rebuilds the user's command slots and owned command list. Cancelling calls
 * clickCancel instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class cPopupCommandLimitMoney : PopupBase {

	// 3 : 골드 / 2 : 스타 / 4 : 명예
	const int MTYPE_STAR = 2;
	const int MTYPE_GOLD = 3;
	const int MTYPE_HONOR = 4;


	public delegate void DelegateCommandLimit();
	private DelegateCommandLimit CommandBuyComplete;

	// Command 구입 후 커맨드 리스트 새로고침
	DelegateCommandLimit mGetCommandListCallback;

	public UISprite mIcon;
	public UILabel mName;
	public UILabel mDesc;

	public UISprite mMoneyIcon;
	public UILabel mPrice;
	public UILabel mMoneyDesc;

	// 현재 커맨드
	DataFormCommand mForm;

	public override void Start() {
		base.Start();

		StartCoroutine( PlayAnimation() );
	}

	//기본 팝업 정보 설정
	public void SetData( DataFormCommand form ) {
		mForm = form;

		mIcon.spriteName = form.icon;
		mName.text = form.command_name;
		mDesc.text = form.desc;

		SetMoneyType();
	}

	// 재화 종류별로 팝업 창 정보 설정
	private void SetMoneyType() {
		// A money_type other than 2, 3 or 4 matches no case and leaves the currency icon, price
		// and description unset here.
		switch( mForm.money_type ) {
			case MTYPE_STAR:
				mMoneyIcon.spriteName = "cs_hero_vs_request_jewel_icon";
				// "#,##0" adds group separators, e.g. 12500 becomes "12,500", and shows "0" for
				// zero.
				mPrice.text = mForm.prime_cost.ToString( "#,##0" );
				mMoneyDesc.text = LocalDefine.GetAppendJongsungCheckWord( DataString.Get( "UI_LABEL_STAR" ), EHangulJongsungChecker.Eul_Reul, DataString.Get( "UI_LABEL_COMMAND_MONEY_INFO" ) );
				break;
			case MTYPE_GOLD:
				mMoneyIcon.spriteName = "cs_hero_manager_command_money";
				mPrice.text = mForm.prime_cost.ToString( "#,##0" );
				mMoneyDesc.text = LocalDefine.GetAppendJongsungCheckWord( DataString.Get( "UI_LABEL_SHOP_GOLD" ), EHangulJongsungChecker.Eul_Reul, DataString.Get( "UI_LABEL_COMMAND_MONEY_INFO" ) );
				break;
			case MTYPE_HONOR:
				mMoneyIcon.spriteName = "Icon_44";
				mPrice.text = mForm.prime_cost.ToString( "#,##0" );
				mMoneyDesc.text = LocalDefine.GetAppendJongsungCheckWord( DataString.Get( "UI_LABEL_HONOR" ), EHangulJongsungChecker.Eul_Reul, DataString.Get( "UI_LABEL_COMMAND_MONEY_INFO" ) );
				break;

		}

	}

	public IEnumerator PlayAnimation() {
		// 일단 애니메이션 강제 지정. ( 현재 팝업이 특정 팝업 뿐이라 이렇게 함 )
		string anim_name = "popup_command_limit_money";

		GetComponent<Animation>().Play( anim_name );
		AnimationClip clip = GetComponent<Animation>().GetClip( anim_name );
		yield return new WaitForSeconds( clip.length );
	}

	// 재화가 커맨드 구입 비용보다 많으면 true 리턴
	bool IsPossibleCommandBuy() {
		// On too little currency it opens the matching charge popup or a lack-of-honor popup
		// before returning false; a money_type with no case returns true.
		cUserInfo ui = GlobalData.Instance.UserInfo;

		switch( mForm.money_type ) {
			case MTYPE_STAR:
				// A balance equal to the cost is enough, e.g. 100 stars against a cost of 100
				// passes.
				if( ui.mStar < mForm.prime_cost ) {
					LocalDefine.ShowPopupShopCharge( cPopupCharge.CHARGE_TYPE.STAR, false );
					return false;
				}
				break;
			case MTYPE_GOLD:
				if( ui.mGold < mForm.prime_cost ) {
					LocalDefine.ShowPopupShopCharge( cPopupCharge.CHARGE_TYPE.GOLD, false );
					return false;
				}
				break;
			case MTYPE_HONOR:
				if( ui.mHonor < mForm.prime_cost ) {
					Popup.Show( DataString.Get( "UI_LABEL_LACK_HONOR" ), DataString.Get( "UI_LABEL_SHOP_GOTCHA_DONTBUY_PHRASE2" ) );
					return false;
				}
				break;
		}

		return true;
	}

	// 커맨드 구입
	void doBuyCommand() {

		//재화에 맞지 않게 구입 비용이 큰경우
		if( IsPossibleCommandBuy() == false ) {
			return;
		}

		// The list is refreshed only after the purchase succeeds; if either request fails, the
		// popup stays open.
		BuyCommand(delegate {
			QueryGetCommandList(delegate {
				if( clickOk != null ) {
					clickOk();
				}
				ClosePopup();
			});
		});
	}




	void doClose() {
		if( clickCancel != null ) {
			clickCancel();
		}
		ClosePopup();
	}


	void BuyCommand( DelegateCommandLimit callback = null ) {
		ScreenLock.Instance.LockNetwork();
		// OnFinish is replaced on each request, so QueryGetCommandList, started from this
		// callback, installs its own handler.
		Protocol.OnFinish = delegate(bool is_success) {
			ScreenLock.Instance.UnLock();
			if( is_success ) {
				if( callback != null ) {
					callback();
				}
			}
		};

		Protocol.BuyCommand( mForm.command_info_no, new tNetworkReceiver( this, ResultBuyCommand ) );
	}

	void ResultBuyCommand( tResult res, cNetworkManager.NextQueueDelegate next_step_callback ) {
		switch( res.Status ) {
			case 200:
				JsonData result = res.ResultJson;

				SetBuyCommand( result );
				next_step_callback( 1 );
				break;
			default:
				if( res.is_global_error ) {
					next_step_callback( 0 );
				}
				else {
					Popup.ShowUpFader( DataString.Get( "NETWORK_ERROR_NOTICE" ), DataString.GetNetErrMsg( res ), Popup.Type.OK ).clickOk = delegate() {
						next_step_callback( 0 );
					};
				}
				break;
		}
	}

	// 구매한 재화(명예 / 금화 / 보석) 만큼 업데이트 시켜줌
	void SetBuyCommand( JsonData data ) {
		cUserInfo my = GlobalData.Instance.UserInfo;

		int money_type = 0;
		int currentMoney;

		int itemNo = -1;

		// The reply's money_type, not mForm's, decides which balance currentGoods replaces.
		money_type = Util.ParseInt( data["money_type"] );
		currentMoney = Util.ParseInt( data["currentGoods"] );

		// Honor needs the item number from honor_no; without it the honor case returns and nothing
		// is updated.
		if( data.Contains( "honor_no" ) ) {
			// 통합재화 처리 예외
			itemNo = Util.ParseInt( data["honor_no"] );
		}

		switch( money_type ) {
			case 2:     // 스타
				my.mStar = currentMoney;
				break;
			case 3:     // 골드
				my.mGold = currentMoney;
				break;
			case 4:     // 명예
				if( itemNo == -1 ) { return; }
				// Passes the item number from honor_no and the server's current amount to AddItem.
				my.AddItem( itemNo, 10601, currentMoney );
				break;

		}


	}
	// Command 구입 후 커맨드 리스트 새로고침
	public void QueryGetCommandList( DelegateCommandLimit callback = null ) {
		ScreenLock.Instance.LockNetwork();

		Protocol.OnFinish = delegate(bool is_success) {
			ScreenLock.Instance.UnLock();
			if( is_success ) {
				if( callback != null ) {
					callback();
				}
			}
		};

		Protocol.GetCommandList( new tNetworkReceiver( this, ResultGetCommandList ) );
	}

	void ResultGetCommandList( tResult res, cNetworkManager.NextQueueDelegate next_step_callback ) {
		ScreenLock.Instance.UnLock();

		switch( res.Status ) {
			case 200: {
					// 최초의 추천 커맨드 리스트 받기(1레벨)
					JsonData command_list = res.ResultJson["command_list"];

					cUserInfo ui = GlobalData.Instance.UserInfo;

					// Each entry's sort_no selects a row of mCommandSkill, and its three slot
					// values overwrite indexes 0 to 2.
					for( int i = 0; i < command_list.Count; i++ ) {
						int sort_no = Util.ParseInt( command_list[i]["sort_no"] );
						ui.mCommandSkill[sort_no][0] = Util.ParseInt( command_list[i]["command_slot1"] );
						ui.mCommandSkill[sort_no][1] = Util.ParseInt( command_list[i]["command_slot2"] );
						ui.mCommandSkill[sort_no][2] = Util.ParseInt( command_list[i]["command_slot3"] );
					}

					// 기본적으로 무료 구입 가능한 커맨드(레벨에 따라) 및 유료 구입된 커맨드 리스트 수신
					JsonData paid_list = res.ResultJson["paid_command_list"];

					//기본 리스트 재정의
					List<DataFormCommand> forms = GameData.Instance.mCommand.ToList();
					// Free commands whose open_level is at or below the lord's level are added,
					// e.g. a level-5 lord gets every money_type 0 command up to open_level 5.
					for( int i = 0; i < forms.Count; i++ ) {
						DataFormCommand form = forms[i];
						if( form.open_level <= ui.LordInfo.Level && form.money_type == 0 ) {
							GameData.Instance.mCommand.Add_HaveList( form );
						}
					}
					// 유료로 받은 Comand List 추가
					for( int i = 0; i < paid_list.Count; i++ ) {
						int command_info_no = Util.ParseInt( paid_list[i]["command_info_no"] );
						DataFormCommand form = GameData.Instance.mCommand.Get( command_info_no );
						GameData.Instance.mCommand.Add_HaveList( form );
					}

					next_step_callback( 1 );
				}
				break;
			default:
				if( res.is_global_error ) {
					next_step_callback( 0 );
				}
				else {
					Popup.ShowUpFader( DataString.Get( "NETWORK_ERROR_NOTICE" ), DataString.GetNetErrMsg( res ), Popup.Type.OK ).clickOk = delegate() {
						next_step_callback( 0 );
					};
				}
				break;
		}

	}





}
