/*
 * Drives one slot of the player's land grid, which shows one of four states: the player's own
 * land, a land awaiting reclaim, a locked slot, or an empty slot to register. Each SetData method
 * switches the same child objects and leaves at most one of the two data fields non-null, and
 * later methods read those nulls to tell which state is active. FixedUpdate first checks for land
 * expiry, then every half second refreshes the countdowns, reward glow, shield and hot land
 * display. Button handlers forward to the public delegates and store the slot's position in
 * cNewLandManager. The observer hook shows or hides the register button according to the
 * management mode.
 */
using UnityEngine;
using System.Collections;

public class cUIMyLandInfo : MonoBehaviour, IObserver
{
	// Delegate
	public delegate void NoneParameterDelegate();
	public delegate void MyLandDelegate( tNewLandInfo land_info );
	public delegate void LandPositionDelegate( int land_position );
	public delegate void LandInfoAndLandPositionDelegate( tNewLandInfo land_info, int land_position );
	public delegate void ReclaimInfoDelegate( tNewLandReclaimLandInfo reclaim_info );

	/// <summary>
    /// 占拠時コールバック
    /// </summary>
	public NoneParameterDelegate OnOccupyCallback			= null;
	/// <summary>
    /// 探索時コールバック
    /// </summary>
	public NoneParameterDelegate OnSearchCallback			= null;
	/// <summary>
    /// 報酬受取時コールバック
    /// </summary>
	public MyLandDelegate OnReceiveMiningCallback			= null;
	/// <summary>
    /// 土地登録時コールバック
    /// </summary>
	public LandPositionDelegate OnRegisterCallback			= null;
	/// <summary>
    /// 土地情報表示時コールバック
    /// </summary>
	public LandInfoAndLandPositionDelegate OnShowLandInfoCallback	= null;
	/// <summary>
    /// 奪還時コールバック
    /// </summary>
	public ReclaimInfoDelegate OnReclaimLandCallback = null;

	// UISprite
	public UISprite ResourceType = null;

	// UILabel
	public UILabel LandName = null;

	// GameObject
	// 報酬が取得可能な際に舞う
	public GameObject RewardParent = null;
	// 報酬アイコン
	public UISprite RewardIcon = null;
	// 報酬数
	public UILabel RewardCount = null;
	// UIの表示用
	// ロックされた土地
	public GameObject Lock  = null;
	// 土地を登録
	public GameObject Register = null;
	// 土地を探索
	public GameObject SearchOrOccupy = null;
	// 自分の土地
	public GameObject Own = null;
	// 奪還される土地
	public GameObject ReclaimParent = null;
	// 奪還までの残り時間
	public UILabel ReclaimRemainTime = null;
	// 土地解放条件
	public UILabel LimitInfo = null;
	// 護り状態
	public GameObject ShieldObject = null;
	// 自分の土地			アイコン
	public UISprite OwnLandImage = null;
	// 奪還される土地		アイコン
	public UISprite ReclaimLandImage = null;
	// 挑発メッセージ
	public UILabel ProvocationMessage = null;
	// ホットランド開始までの残り時間
	public UILabel HotLandReservTime = null;
	// ホットランド選択中表示
	public GameObject HotLandSelection = null;
	// Variable
	private tNewLandInfo					mLandInfoData;
	/// <summary>
	/// Set only by SetDataReclaim. SetDataOwn, SetDataLock and SetDataNone clear it, and
	/// SetReclaimRemainTime clears it through SetDataNone once the countdown ends.
	/// </summary>
	private tNewLandReclaimLandInfo			mReclaimLandInfoData;
	/// <summary>
	/// Mirrors Lock's active state through SetLock. UpdateManagementUI checks it so a locked slot
	/// does not get the register button.
	/// </summary>
	private bool							mIsLock;
	/// <summary>
	/// The next Time.time at which FixedUpdate runs its half-second refresh.
	/// </summary>
	private float							mNextUpdateTime = 0.0f;
	/// <summary>
	/// Zero-based slot index. SetDataLock treats the slot as available at the first level whose
	/// land count exceeds it, and the button handlers pass it to callbacks and store it in
	/// cNewLandManager.
	/// </summary>
	private int								mLandPosition;

	// Animator
	public Animator AddLandAnimator;

	public GameObject EffectOccupy = null;

	/// <summary>
	/// 占拠中FX
	/// </summary>
	public GameObject OccupyParent = null;
	/// <summary>
	/// 占拠中残り時間表示
	/// </summary>
	public UILabel OccupyRemainTime = null;

	public int LandPosition
	{
		get { return this.mLandPosition; }
	}

	/// <summary>
	/// 土地の位置を設定
	/// </summary>
	/// <param name="position"></param>
	public void SetLandPosition( int position )
	{
		this.mLandPosition = position;
	}

	/// <summary>
	/// Plays the add-land clip once. It locks the screen, plays a sound and enables the animator,
	/// then waits for the length of the layer 0 state reported right after enabling. Afterwards it
	/// disables the animator, hides the occupy effect and unlocks the screen.
	/// </summary>
	System.Collections.IEnumerator PlayAddLandAnimation()
	{
		// アニメーションが無い場合は抜ける
		if( this.AddLandAnimator == null )
		{
			// Leaving before the lock means no unlock is needed on this path.
			yield break;
		}

		// 画面操作をロックする
		ScreenLock.Instance.LockWithoutImg();

		// 土地追加生成音
		this.SoundPlayMakeLand();

		// enable 設定をオンにする
		this.AddLandAnimator.enabled = true;

		AnimatorStateInfo anim = this.AddLandAnimator.GetCurrentAnimatorStateInfo(0);
		yield return new WaitForSeconds( anim.length );
		
		// disable 設定をオンにする
		this.AddLandAnimator.enabled = false;

		// 土地追加FXを非アクティブに
		if( this.EffectOccupy != null )
		{
			this.EffectOccupy.SetActive( false );
		}

		// 画面操作のロックを解除する
		ScreenLock.Instance.UnLock();
	}

	// サウンド　土地追加作成
	private void SoundPlayMakeLand()
	{
		ESoundManager.Instance.Play( 2147, false );
	}

	/// <summary>
	/// Switches the slot to the player's own land and rebuilds every part of the display from data.
	/// The record's fields are read directly, so data must be non-null.
	/// </summary>
	public void SetDataOwn( tNewLandInfo data )
	{
		this.mLandInfoData      = data;
		this.mReclaimLandInfoData	= null;

		this.SetLock( false );
		this.RewardParent.SetActive( false );
		this.Own.SetActive( true );
		this.ReclaimParent.SetActive( false );
		this.SearchOrOccupy.SetActive( false );
		this.Register.SetActive( false );

		// 土地名
		this.LandName.text = this.mLandInfoData.land_name;
		this.ResourceType.gameObject.SetActive( true );

		float landNameWidth = this.LandName.width * 0.5f;
		// Places the resource icon 18 units to the left of half the name width, which is the
		// name's left edge when the label is centered. A name 100 units wide gives x = -68.
		this.ResourceType.transform.localPosition = new Vector3( -18.0f-landNameWidth, this.ResourceType.transform.localPosition.y, 0.0f );
		TweenPosition tween = this.ResourceType.GetComponent<TweenPosition>();
		// Setting both tween ends to the new x keeps the position tween from moving the icon away
		// from it along x.
		tween.from.x = this.ResourceType.transform.localPosition.x;
		tween.to.x = this.ResourceType.transform.localPosition.x;

		// 占拠中フラグがONの場合
		if( this.mLandInfoData.status == 10 )
		{
			this.OccupyParent.SetActive( true );
		}
		else
		{
			this.OccupyParent.SetActive( false );
		}

		// 土地追加アニメーション
		if( cNewLandManager.Instance.CurrRegistLandSeq != -1 && cNewLandManager.Instance.CurrRegistLandSeq == data.land_seq )
		{
			// Plays only for the land the manager just registered, matched by land_seq. Resetting
			// the manager's value to -1 makes the animation play only once.
			this.StartCoroutine( PlayAddLandAnimation() );
			cNewLandManager.Instance.SetCurrentRegistLandSeq( -1 );
		}

		// お護りオブジェクトのアクティブ切替
		if( this.mLandInfoData.remain_sec_protection >= 0 || this.mLandInfoData.isEventLandMark )
		{
			// The shield shows here from a protection remainder of 0 upward, but SetShieldInfo
			// hides it at 0 or less. A non-event land at exactly 0 therefore loses the shield on
			// the next refresh, while event landmarks keep it.
			this.ShieldObject.SetActive( true );
		}
		else
		{
			this.ShieldObject.SetActive( false );
		}


		// Set HotLandUI informations.
		this.SetHotLandUI();
		// Runs after SetHotLandUI, because it reads the m_emHotLandType that call sets.
		this.SetHotLandInfo();


		// BuildUI and SetResourceUI both read the mLandInfoData assigned above.
		this.BuildUI();
		this.SetResourceUI();
	}

	#region Set HotLand UI informations.
	private void SetHotLandUI()
	{
		// Without a hot land list, the type and visibility left by an earlier call stay as they
		// are.
		if( cNewLandManager.Instance.HotLandListInfo == null )
		{
			return;
		}

		var now_datetime      = cTime.ToDateTime( cTime.Now_Unix );
		var newland_manager = cNewLandManager.Instance;

		this.m_emHotLandType = HOT_LAND_TYPE.None;
		this.HotLandSelection.SetActive( false );
		this.HotLandReservTime.gameObject.SetActive( false );

		// m_emHotLandType is set only when the land is today's or tomorrow's hot land. Otherwise
		// it stays None and the hot land UI stays hidden.
		if( newland_manager.HotLandListInfo.IsTodayHotLand( this.mLandInfoData.land_seq ) )
        {
			this.m_emHotLandType = HOT_LAND_TYPE.Today;

			// Today's hot land compares the current hour with the window. Before the start hour it
			// shows the countdown, from start up to end it shows the selection marker, and from
			// the end hour on it shows neither. With start 20 and end 23, 19:xx counts down, 21:xx
			// shows the marker and 23:xx shows nothing.
			if( now_datetime.Hour < newland_manager.HotLandListInfo.start_time_for_hot_land )
			{
				this.HotLandSelection.SetActive( false );
				this.HotLandReservTime.gameObject.SetActive( true );
			}
			else if( now_datetime.Hour < newland_manager.HotLandListInfo.end_time_for_hot_land )
			{
				this.HotLandSelection.SetActive( true );
				this.HotLandReservTime.gameObject.SetActive( false );
			}
			else
			{
				this.HotLandSelection.SetActive( false );
				this.HotLandReservTime.gameObject.SetActive( false );
			}
        }
		else if( newland_manager.HotLandListInfo.IsTomorrowHotLand( this.mLandInfoData.land_seq ) )
		{
			this.m_emHotLandType = HOT_LAND_TYPE.Tomorrow;

			// Tomorrow's hot land shows its countdown only from today's start hour onward.
			if( now_datetime.Hour < newland_manager.HotLandListInfo.start_time_for_hot_land )
			{
				this.HotLandSelection.SetActive( false );
				this.HotLandReservTime.gameObject.SetActive( false );
			}
			else
			{
				this.HotLandSelection.SetActive( false );
				this.HotLandReservTime.gameObject.SetActive( true );
			}
		}
	}
	#endregion

	/// <summary>
	/// Switches the slot to a land awaiting reclaim. The icon placement matches SetDataOwn.
	/// </summary>
	public void SetDataReclaim( tNewLandReclaimLandInfo data )
	{
		this.mLandInfoData		= null;
		this.mReclaimLandInfoData	= data;

		this.SetLock( false );
		this.RewardParent.SetActive( false );
		if( this.OccupyParent != null )
		{
			this.OccupyParent.SetActive( false );
		}
		this.Own.SetActive( false );
		this.ReclaimParent.SetActive( true );
		this.SearchOrOccupy.SetActive( false );
		this.Register.SetActive( false );
		this.ShieldObject.SetActive( false );

		// 土地名
		this.LandName.text = this.mReclaimLandInfoData.land_name;
		this.ResourceType.gameObject.SetActive( true );

		float landNameWidth = this.LandName.width * 0.5f;
		this.ResourceType.transform.localPosition = new Vector3( -18.0f-landNameWidth, this.ResourceType.transform.localPosition.y, 0.0f );
		TweenPosition tween = this.ResourceType.GetComponent<TweenPosition>();
		tween.from.x = this.ResourceType.transform.localPosition.x;
		tween.to.x = this.ResourceType.transform.localPosition.x;

		// BuildUIByReclaim writes the countdown at once, so it appears before the first
		// half-second refresh.
		this.BuildUIByReclaim();
		this.SetResourceUIByReclaim();
	}


	////////////////////////////////
	///
	///		タップされた位置の土地がロックされている場合呼ばれる
	///
	///	@param void
	///	@return void
	////
	public void SetDataLock()
	{
		this.mLandInfoData		= null;
		this.mReclaimLandInfoData	= null;

		this.SetLock( true );
		this.RewardParent.SetActive( false );
		if( this.OccupyParent != null )
		{
			this.OccupyParent.SetActive( false );
		}
		this.Own.SetActive( false );
		this.ReclaimParent.SetActive( false );
		this.SearchOrOccupy.SetActive( false );
		this.Register.SetActive( false );
		this.ShieldObject.SetActive( false );


		// 購入できるようになる「ほーむらんど」レベルを探す
		int homeLandLv = cNewLandManager.Instance.MyHomeLandInfo.home_land_level;
		int maxLv      = GameData.Instance.mHomeLandInfo.GetMaxLevel();
		// Walks up from the current home land level to the first level whose land count exceeds
		// this slot's index. For slot 3, with 3 lands at level 2 and 5 at level 3, the text reads
		// "Lv 3". If no level up to the maximum qualifies, LimitInfo keeps whatever text it had.
		for( int lv = homeLandLv; lv <= maxLv ; lv++ )
		{
			// いずれかのレベルの所有可能土地数が、指定されている土地位置より大きいとき
			if( this.mLandPosition < GameData.Instance.mHomeLandInfo.GetLandCount(lv) )
			{
				// テキスト表示（「ほーむらんど」Lvはデータ数値に合わせる）
				this.LimitInfo.text = LocalDefine.GetConcatString( DataString.Get("UI_LABEL_HOMELAND"), " Lv", lv );

				// 探索中断
			    break;
			}
		}

		this.ResourceType.gameObject.SetActive( false );
		this.LandName.text = DataString.Get( "UI_LABEL_NEWLAND_LOCK_LAND" );
	}


	////////////////////////////////
	///
	///		土地が未登録の状態にする
	///
	///	@param void
	///	@return void
	////
	public void SetDataNone()
	{
		// Also reached when the reclaim countdown ends and when a land expires, so each of those
		// transitions also hides the hot land UI here.
		this.mLandInfoData        = null;
		this.mReclaimLandInfoData = null;

		this.SetLock( false );
		this.RewardParent.SetActive( false );
		if( this.OccupyParent != null )
		{
			this.OccupyParent.SetActive( false );
		}
		this.Own.SetActive( false );
		this.ReclaimParent.SetActive( false );
		this.SearchOrOccupy.SetActive( false );
		this.Register.SetActive( true );
		this.ShieldObject.SetActive( false );

		this.ResourceType.gameObject.SetActive( false );
		this.LandName.text = DataString.Get( "UI_LABEL_NEWLAND_NONE_LAND" );
		this.HotLandReservTime.gameObject.SetActive( false );
		this.HotLandSelection.SetActive( false );
	}

	private void BuildUI()
	{
		cNewLandManager.Instance.SetLandImageSprite( this.OwnLandImage, this.mLandInfoData.land_icon );
		this.SetRewardUI();
	}

	private void BuildUIByReclaim()
	{
		cNewLandManager.Instance.SetLandImageSprite( this.ReclaimLandImage, this.mReclaimLandInfoData.land_icon );
		this.ProvocationMessage.text = this.mReclaimLandInfoData.provocation_message;
		this.SetReclaimRemainTime();
	}


	private void SetResourceUI()
	{
		this.ResourceType.spriteName = cNewLandManager.Instance.GetResourceUIName(this.mLandInfoData);
		// Land type is treated as one-based here: type 1 activates ResourceObject[0].
		this.ResourceObject[(int)this.mLandInfoData.GetLandType()-1].SetActive(true);
	}

	private void SetResourceUIByReclaim()
	{
		if( this.mReclaimLandInfoData == null )
		{
			return;
		}

		string str;
		// Gold takes precedence: any per-minute gold yield picks the money icon before items are
		// checked. With neither yield, the sprite name is empty.
		if( this.mReclaimLandInfoData.mining_gold_cnt_by_min > 0 )
		{
			str = "cs_icon_money";
		}
		else if( this.mReclaimLandInfoData.mining_item_cnt_by_min > 0 )
		{
			// An item number not matched below falls through to cs_icon_mu.
			if( this.mReclaimLandInfoData.mining_item_info_no == 70001 )
			{
				str = "cs_icon_fire";
			}
			else if( this.mReclaimLandInfoData.mining_item_info_no == 70002 )
			{
				str = "cs_icon_water";
			}
			else if( this.mReclaimLandInfoData.mining_item_info_no == 70003 )
			{
				str = "cs_icon_green";
			}
			else
			{
				str = "cs_icon_mu";
			}
		}
		else
		{
			str = "";
		}
		this.ResourceType.spriteName = str;
	}

	private void SetRewardUI()
	{
		if( this.mLandInfoData == null )
		{
			return;
		}

		// ここでタイマーチェックを行い、報酬獲得可能になっている場合は光る
		if( this.mLandInfoData.pastRewardMinutes >= this.mLandInfoData.reward_minutes )
		{
			// A reward is due once elapsed minutes reach the interval, for example 60 of 60.
			// RewardParent changes only on a transition. If no reward info exists for
			// reward_info_no, it stays hidden and the lookup repeats on each refresh.
			if( ! this.RewardParent.activeSelf )
			{
				DataFormLandBonusRewardInfo rewardInfo = GameData.Instance.mLandBonusRewardInfo.Get(this.mLandInfoData.reward_info_no);

				if( rewardInfo != null )
				{
					this.RewardIcon.spriteName = rewardInfo.reward_icon;
					this.RewardParent.SetActive( true );
				}
				else
				{
					this.RewardParent.SetActive( false );
				}
			}
		}
		else if( this.RewardParent.activeSelf )
		{
			this.RewardParent.SetActive( false );
		}
	}

	/// <summary>
	/// 占拠中土地残り時間表示
	/// </summary>
	private void SetOccupyRemainTime()
	{
		if( this.mLandInfoData == null )
		{
			return;
		}

		// 状況をチェック
		if( this.mLandInfoData.status != 10 )
		{
			return;
		}

		// まだ処理中の場合抜ける
		if( this.mLandInfoData.remain_sec_occupy > 0 )
		{
			// While occupy time remains the label counts down. At zero or less, the occupy display
			// is hidden instead.
			this.OccupyRemainTime.text = Util.GetRemainTimeByColon( this.mLandInfoData.remain_sec_occupy );
		}
		else
		{
			// 非表示にする
			this.OccupyParent.SetActive( false );

			this.mLandInfoData.status = 10;
		}
	}

	private void SetReclaimRemainTime()
	{
		if( this.mReclaimLandInfoData == null )
		{
			return;
		}

		this.ReclaimRemainTime.text = Util.GetRemainTimeByColon( this.mReclaimLandInfoData.reclaim_remain_sec );

		// On expiry, the reclaim entry is dropped locally when it has a non-negative land_seq.
		// SetDataNone then clears mReclaimLandInfoData, so later refreshes return early.
		if( this.mReclaimLandInfoData.reclaim_remain_sec <= 0 )
		{
			// サーバにAPIを呼ぶのはやめて、クライアントで管理するように
			if( this.mReclaimLandInfoData.land_seq >= 0 )
			{
				cNewLandManager.Instance.MyInfo.RemoveReclaimLand( this.mReclaimLandInfoData.land_seq );
			}

			// 残り秒数が0になったら、奪還予定地は消す
			this.SetDataNone();
		}
	}

	/// <summary>
	/// お護りステータス情報更新
	/// </summary>
	private void SetShieldInfo()
	{
		if( this.mLandInfoData == null )
		{
			return;
		}

		// 護り状態チェック
		// イベント土地の場合はシールド状態を固定する
		if( this.mLandInfoData.isEventLandMark )
		{
			// Event landmarks keep the shield that SetDataOwn turned on.
			return;
		}

		// お護り中なのに護りオブジェクトが非アクティブになっている時
		if( this.ShieldObject.activeSelf == false && this.mLandInfoData.remain_sec_protection > 0 )
		{
			// Toggles only when the displayed shield disagrees with remain_sec_protection.
			this.ShieldObject.SetActive( true );
		}
		// お護りでないのにお護りオブジェクトがアクティブになっている時
		else if( this.ShieldObject.activeSelf == true && this.mLandInfoData.remain_sec_protection <= 0 )
		{
			this.ShieldObject.SetActive( false );
		}
	}

	private void FixedUpdate()
	{
		// An expired land is cleared, and the rest of this step is skipped because mLandInfoData
		// is now null.
		if( CheckExpireLand() )
		{
			return;
		}

	    // Time.time throttles the countdown and status refreshes to once every 0.5 seconds.
	    if( this.mNextUpdateTime < Time.time )
		{
			this.mNextUpdateTime = Time.time + 0.5f;
			this.SetRewardUI();
			this.SetReclaimRemainTime();
		    this.SetOccupyRemainTime();
			this.SetShieldInfo();

			// Set HotLandUI informations.
			this.SetHotLandInfo();
		}

		// Runs on each fixed step that passes the expiry check, outside the half-second throttle.
		UpdateExpireTime();
	}

	private void UpdateExpireTime()
	{
		// Only event landmarks show the expiry label, and other slots hide it. remainSec counts
		// the seconds until expire_end_time_unix. A non-zero day part shows the localized day text
		// followed by hours and minutes; otherwise it shows a colon-formatted remainder.
		if( mLandInfoData != null && mLandInfoData.isEventLandMark ) {
			if( ExpireTimeLabel.gameObject.active == false ) {
				ExpireTimeLabel.gameObject.SetActive( true );
			}

			int remainSec = mLandInfoData.expire_end_time_unix - cTime.Now_Unix;
			cTime.cInfo t = new cTime.cInfo( remainSec );
			if( t.day != 0 ) {
				this.ExpireTimeLabel.text = DataString.Get( "UI_TEXT_REMAIN_TIME_DAY", "<>TIME<>", t.day )
																	+ t.hour.ToString("00") + ":" + t.minute.ToString("00");
			}
			else {
				this.ExpireTimeLabel.text = Util.GetRemainTimeByColon( remainSec );
			}
		}
		else if( ExpireTimeLabel.gameObject.active == true ) {
			ExpireTimeLabel.gameObject.SetActive( false );
		}
	}

    private bool CheckExpireLand()
    {
        if( this.mLandInfoData == null )
        {
            return false;
        }

        // 無期限の土地
        if( this.mLandInfoData.expire_end_time_unix == 0 )
        {
            return false;
        }

        // 期限切れ
        if( this.mLandInfoData.isExpireLand )
        {
            // Expiry discards the land from MyInfo, shows the taken overlay and empties the slot.
            // Returning true tells FixedUpdate to stop for this step.
            cNewLandManager.Instance.MyInfo.DiscardLand( this.mLandInfoData.land_seq );
            SetTakenOwner();
            SetDataNone();
            return true;
        }

        return false;
    }

	/// <summary>
    ///
    /// 
	///
	/// @param void
    /// @return void
    /// 
    /// note:
    /// 土地を探すUI削除時にエラーが出るため
	/// この関数で強DELETEを行う
	/// エラーが出得る状態
	/// UIの非アクティブ->DELETE
	/// 上記の後に、行うとエラーを出力する関数がコールされる
	/// DELETE->IsFind土地検索終了
    ////
	#region LateUpdate
	private void LateUpdate()
	{
		// チュートリアル中は操作できないようにする
		if( cTutorialManager.Instance.IsTutorial() )
		{
			return;
		}

		// Runs only while the search/occupy choice is open.
		if(this.SearchOrOccupy.activeSelf == false)
		{
			return;
		}

		// Any left press anywhere schedules the choice to close after half a second. The
		// IsInvoking check keeps repeated presses from queuing more calls.
		if(Input.GetMouseButtonDown(0) == true)
		{
			if(this.IsInvoking("HideSearchOrOccupy") == false)
			{
				this.Invoke( "HideSearchOrOccupy", 0.5f );
			}
		}
	}

	private void HideSearchOrOccupy()
	{
		// The choice may already be closed by the time the delayed call runs, for example after
		// UpdateManagementUI hid it.
		if( this.SearchOrOccupy.activeSelf == false )
		{
			return;
		}

		this.Register.SetActive( true );
		this.SearchOrOccupy.SetActive( false );
	}
	#endregion

	/// <summary>
	/// ロック状態を設定
	/// </summary>
	/// <param name="is_lock"></param>
	private void SetLock( bool is_lock )
	{
		this.Lock.SetActive( is_lock );
		this.mIsLock = is_lock;
	}

	#region callback
	/// <summary>
	/// 土地情報を見る ボタンが押された時のイベント処理
	/// </summary>
	void OnShowLandInfo()
	{
	    // 情報表示用にコールバック関数を実行
		if( this.OnShowLandInfoCallback != null )
		{
			// On slots that are not own land, the callback receives null land data. The callback
			// runs before the position is stored in the manager.
			this.OnShowLandInfoCallback( this.mLandInfoData, this.LandPosition );
		}
		// 表示するために土地の位置を渡しておく
		cNewLandManager.Instance.SetCurrentLandPostion( this.LandPosition );
	}

	/// <summary>
	/// 土地を奪還ボタンが押された時のイベント処理
	/// </summary>
	private void OnReclaimLand()
	{
		// 情報表示用にコールバック関数を実行
		if( this.OnReclaimLandCallback != null )
		{
			this.OnReclaimLandCallback( this.mReclaimLandInfoData );
		}
	}

	/// <summary>
	/// 報酬を受け取る ボタンが押された時のイベント処理
	/// </summary>
	private void OnReceiveMining()
	{
	    if( this.OnReceiveMiningCallback != null )
		{
			this.OnReceiveMiningCallback( this.mLandInfoData );
		}
	}

    /// <summary>
    /// 土地を登録 ボタンが押された時のイベント処理
    /// </summary>
	private void OnRegister()
	{
		// Registering applies only to slots without own land data.
		if( this.mLandInfoData != null )
		{
			return;
		}

	    this.Register.SetActive( false );
	    this.SearchOrOccupy.SetActive( true );

		// Restarts every tweener under each child of the choice panel, so its entry animation
		// plays from the beginning each time the panel opens.
		for( int i = 0; i < this.SearchOrOccupy.transform.childCount; ++i )
	    {
			UITweener[] tweeners = this.SearchOrOccupy.transform.GetChild(i).GetComponentsInChildren<UITweener>();

			for( int j = 0 ; j < tweeners.Length ; j++ )
			{
				if( tweeners[j] == null )
				{
					continue;
				}

				tweeners[j].ResetToBeginning();
				tweeners[j].PlayForward();
			}
		}
	}

    /// <summary>
    /// 探索ボタンが押された時のイベント処理
    /// </summary>
	private void OnSearch()
	{
	    if( this.mLandInfoData != null )
		{
			return;
		}

		// 探索にコールバック関数を実行
		if( this.OnSearchCallback != null )
		{
			// The search callback runs before the slot position is stored in the manager.
			this.OnSearchCallback();
		}
		// 検索開始する時指定している土地の位置を渡しておく
		cNewLandManager.Instance.SetCurrentLandPostion( this.LandPosition );
	}

    /// <summary>
    /// 占拠ボタンが押された時のイベント処理
    /// </summary>
	private void OnOccupy()
	{
	    // Occupying applies only to slots without own land. The battle type and position are
	    // stored before the callback, so the callback can read them.
	    if( this.mLandInfoData != null )
		{
			return;
		}

		// ホームランドレベルチェック
		if( NewLandDefine.IsOccupyPossibleLevel() == false )
		{
			// レベルが足りないため処理を抜ける
			return;
		}

		// 占拠バトル
		cNewLandManager.Instance.SetBattleType(cNewLandManager.EBattleType.Occupy);
		// 占拠開始する時指定している土地の位置を渡しておく
		cNewLandManager.Instance.SetCurrentLandPostion( this.LandPosition );
		// 占拠にコールバック関数を実行
		if( OnOccupyCallback != null )
		{
			OnOccupyCallback();
		}
	}
	#endregion
	#region Set HotLand UI informations.
	private enum HOT_LAND_TYPE
    {
		None,
		Today,
		Tomorrow,
    }

	private HOT_LAND_TYPE m_emHotLandType = HOT_LAND_TYPE.None;

	/// <summary>
	/// Writes the countdown only for own lands that SetHotLandUI flagged as today's or tomorrow's
	/// hot land.
	/// </summary>
	private void SetHotLandInfo()
	{
		if ( this.mLandInfoData == null ) {
			return;
		}
		if ( this.m_emHotLandType == HOT_LAND_TYPE.None ) {
			return;
		}
		var now_datetime = cTime.ToDateTime( cTime.Now_Unix );
		// Counts down to today's start hour for today's hot land before it starts, otherwise to
		// tomorrow's start hour. Example: at 22:30 with a start hour of 20, it shows 21:30:00.
		var start_hour = cNewLandManager.Instance.HotLandListInfo.start_time_for_hot_land;
		var target_datetime = now_datetime.Date.AddDays( 1 ).AddHours( start_hour );
		if ( this.m_emHotLandType == HOT_LAND_TYPE.Today && now_datetime.Hour < start_hour ) {
			target_datetime = now_datetime.Date.AddHours( start_hour );
		}
		var remain_timespan = target_datetime - now_datetime;
		// The remaining time is truncated to whole seconds.
		this.HotLandReservTime.text = Util.GetRemainTimeByColon( (int)remain_timespan.TotalSeconds );
	}
	#endregion

	/// <summary>
	/// Indexed by land type minus one in SetResourceUI.
	/// </summary>
	public GameObject[] ResourceObject;

	// IObservder
	public void UpdateSubject( cSubjectParam param )
	{
		// Only management-type params are handled; other params are ignored.
		if ( param is cNewLandManagementTypeParam ) {
			this.UpdateManagementUI( param as cNewLandManagementTypeParam );
		}
	}

	private void UpdateManagementUI( cNewLandManagementTypeParam param )
	{
		switch( param.Type )
		{
		// Normal mode hides the register button on every slot.
		case cUIPlunderLobby.ManagementType.Normal:
			this.Register.SetActive( false );
			break;
		case cUIPlunderLobby.ManagementType.Register:
			// Register mode shows the button only on empty, unlocked slots and closes any open
			// search/occupy choice.
			if ( this.mLandInfoData == null && this.mReclaimLandInfoData == null && this.mIsLock == false ) {
				this.Register.SetActive( true );
				this.SearchOrOccupy.SetActive( false );
			}
			break;
		}
	}

	public GameObject RetakeObject;
	public UILabel RetakeLabel;

	public UILabel ExpireTimeLabel;

	// 土地をとってしまいました
	public void SetRetake()
	{
		// Shows the overlay with whatever text RetakeLabel already holds.
		this.RetakeObject.SetActive( true );
	}

	public void SetTakenOwner()
	{
		this.RetakeLabel.text = DataString.Get( "UI_LABEL_NEWLAND_TAKEN_OWNER" );
		this.RetakeObject.SetActive( true );
	}

	public void SetSeasonOwner()
	{
		this.RetakeLabel.text = DataString.Get( "UI_LABEL_NEWLAND_SEASON_LANDMARK" );
		this.RetakeObject.SetActive( true );
	}
}
