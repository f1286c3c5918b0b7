/*
 * Runs the plunder lobby screen. On Start it reads land, search, reclaim and ax-reward state from
 * the cNewLandManager singleton, fills the home land, the MyLand slots, the labels and the
 * sliders, and binds slot callbacks to methods here that open popups or send manager queries.
 * After entry a chain of popups runs in order: damage history, then home level-up, then ax reward
 * and retake checks, each step starting from the previous popup's close callback. Update animates
 * the ax counter every frame, and FixedUpdate refreshes timers and the loop sound twice per
 * second. m_oldAxCount and m_oldHomeLandLevel live on the manager, so they outlive this screen and
 * let the next visit animate the difference.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class cUIPlunderLobby : SceneManager
{
    public GameObject 	TopAddInfo;
	/// <summary>
	/// Taken from mTopAdd in Start and rebuilt in OnShowHomeLandDetailInfo; it is null when
	/// makeTopAdd returns null.
	/// </summary>
	private cTopAddInfo	mTopAddInfo;

	public cUIHomeLandInfo HomeLand;
	/// <summary>
	/// Indexed by land position. Positions below the unlocked land count hold real or empty slots,
	/// and the rest are set to the locked state in BuildMyLandSetData.
	/// </summary>
	public cUIMyLandInfo[] MyLand;
	public UISlider expSlider;

	public UILabel		RewardRemainTime;
	public UILabel		AxRewardLabel;
	public GameObject 	AxRewardWaitObject;
	public UILabel		AxRewardWaitLabel;
	public UISlider		AxRewardSlider;
	public UIButton		AxRewardButton;

	public UIButton		HotLandButton;

	public UILabel		RemainReclaimCnt;
	public cUIStrengthenStoneCountInfo	StrengthenStoneCountInfo;

	/// <summary>
	/// Length of the ax counter count-up animation in seconds.
	/// </summary>
	readonly float	m_fPlayUIActionTime = 0.5f;

	public GameObject OpenEye;
	public GameObject[] PlunderEffect;

	public GameObject[] NewIcon;

	public UILabel		SearchLabel;
	private GameObject	mTopAdd;
	/// <summary>
	/// Reclaim entries left after BuildMyLandSetData drops positions that already hold owned land;
	/// CheckReclaimSound scans it.
	/// </summary>
	private List<tNewLandReclaimLandInfo>	mReclaimList;
	/// <summary>
	/// Time elapsed in the ax count-up; UpdateAxState adds Time.deltaTime to it and clamps it at
	/// m_fPlayUIActionTime.
	/// </summary>
	private float		m_fCurrentUIActionTime;
	/// <summary>
	/// True from _cloud_in or _cloud_stay until _cloud_out. _cloud_out releases the screen lock
	/// only while it is true, and OnEnable uses it to decide whether to play the cloud out.
	/// </summary>
	public bool			mCloudLoading;
	/// <summary>
	/// Set while a plunder or event-area request is in progress; OnPlunder, OnEventArea and
	/// OnTvnEventArea return at once while it is true, which blocks repeated taps.
	/// </summary>
	private bool		m_bRequestPlunder;
	public GameObject	mCloudObject;
	public Animator		mCloudAni;

	/// <summary>
	/// The MyLand slots are attached in BuildMyLandSetData, and SetManagementType broadcasts to
	/// them through this subject.
	/// </summary>
	private cSubject mNotifier = new cSubject();

	public void AddObserver(IObserver observer){
		mNotifier.Attach(observer);
	}
	
	public void RemoveObserver(IObserver observer){
		mNotifier.Deatch(observer);
	}
	
	public void NotifyObserver(cSubjectParam param){
		mNotifier.Notify(param);
	}
	
	public void ClearObserver(){
		mNotifier.Clear();
	}

	/// <summary>
	/// Indexes into NewIcon; Plunder is 0 and Occupy is 1.
	/// </summary>
	private enum ENewIcon
	{
		Plunder,
		Occupy,
		Count
	}

    /// <summary>
    /// The three cloud methods schedule by method name through Invoke, so renaming the _cloud_
    /// methods breaks them without a compile error. _time is the delay in seconds.
    /// </summary>
    public void CloudIn(float _time)
    {
        Invoke("_cloud_in", _time);
    }
    public void CloudStay(float _time)
    {
        Invoke("_cloud_stay", _time);
    }
    public void CloudOut(float _time)
    {
        // Unity's overloaded equality reports a destroyed component as null, so nothing is
        // scheduled on a destroyed screen.
        if (this == null)
            return;


        Invoke("_cloud_out", _time);
    }
    void _cloud_in()
    {
		if( mCloudObject == null || mCloudAni == null)
			return;
		
		mCloudObject.SetActive(true);
		mCloudLoading = true;

		// match_cloud1, match_cloud2 and match_cloud3 are the in, stay and out animator states.
		mCloudAni.Play("match_cloud1");

    }
    void _cloud_stay()
    {
		if( mCloudAni == null )
			return;

		mCloudLoading = true;

        mCloudAni.Play("match_cloud2");
    }
    void _cloud_out()
    {
		if( mCloudAni == null )
			return;

		// The unlock is tied to mCloudLoading, which is cleared below, so a second _cloud_out call
		// does not unlock again.
		if( mCloudLoading )
			ScreenLock.Instance.UnLock();

        mCloudAni.Play("match_cloud3");
        mCloudLoading = false;
    }

	/// <summary>
	/// Stores the mode and pushes it to every attached observer, which includes the MyLand slots.
	/// </summary>
	private void SetManagementType(ManagementType type)
	{
		mManageType = type;
		NotifyObserver(new cNewLandManagementTypeParam(type));
	}

	/// <summary>
	/// Shows the remaining searches against the daily maximum, for example 3/5, after the localized
	/// prefix.
	/// </summary>
	public void UpdateNewSearchRemainCount()
	{
		SearchLabel.text	= LocalDefine.GetConcatString(DataString.Get("UI_TEXT_NEW_SEARCH"), " ", cNewLandManager.Instance.DataInfo.remain_search_cnt, "/", cNewLandManager.Instance.DataInfo.land_search_max_cnt);
	}
	
	//----------------------------------------
	// ui 조작
	//----------------------------------------
    public override void Start()
    {
		m_bRequestPlunder = false;

		cUIRootPopup.setEndNewLandLoadProcess();

        base.Start();

		AxRewardLabel.text = "0 / 10";

		// Zero means no level has been recorded. Seeding it with the current level keeps
		// CheckLevelUp from showing a level-up popup on the first visit.
		if (cNewLandManager.Instance.m_oldHomeLandLevel == 0)
		{
			cNewLandManager.Instance.m_oldHomeLandLevel = cNewLandManager.Instance.MyHomeLandInfo.home_land_level;
		}

		mTopAdd = Util.makeTopAdd(TopAddInfo, MoneyCostType.HONOR, true, true, MoneyCostType.AP);
		if (null != mTopAdd)
		{
			mTopAddInfo = mTopAdd.GetComponent<cTopAddInfo>();
		}

		// Format arguments are the remaining reclaim count, then the maximum.
		RemainReclaimCnt.text = string.Format(DataString.Get("UI_TEXT_RECLAIM_CNT"), cNewLandManager.Instance.NewLandMyInfo.remain_reclaim_cnt, cNewLandManager.Instance.NewLandMyInfo.max_reclaim_cnt);

		UpdateNewSearchRemainCount();

		// Also seeds m_oldAxCount when it is still -1, so SetAxOldState sees a baseline.
		BuildMyLandSetData();

		SetAxOldState();

		BuildStrengthenStoneCountInfoUI();

		// Runs after BuildMyLandSetData and sets positions again on every slot, locked ones
		// included, before binding callbacks.
		SetCallback();
		SetManagementType(ManagementType.Register);

		// Without OpenEye the screen stays locked only until the frame-drop wait ends. With it,
		// _WaitAnimation holds the lock for 4 seconds before CreateFinished.
		if( OpenEye == null)
		{
			ScreenLock.Instance.LockWithoutImg();
			LocalDefine.WaitFrameDrop(delegate(){
				ScreenLock.Instance.UnLock();
				CreateFinished();
			});
		}
		else
		{
			StartCoroutine(_WaitAnimation());		
		}

		// Registers this screen on the manager so other code can reach it through
		// m_uiPlunderLobby.
		cNewLandManager.Instance.m_uiPlunderLobby = this;

		StartCoroutine(DestroyLoadingObject());


		// The flag is used once: the detail popup opens and the flag is cleared.
		if( cNewLandManager.Instance.mIsShowDetailMenu)
		{
			OnShowHomeLandDetailInfo();
			cNewLandManager.Instance.mIsShowDetailMenu = false;
		}
		
		// When no loading progress is active the damage history check starts now. Otherwise
		// DestroyLoadingObject starts it after about one second, if loading is still in progress
		// then.
		if (!cUIRootPopup.isLoadingProgress())
		{
			ShowDamageHistory();
		}

		SetNewIcon();
    }

	void SetNewIcon()
	{
		// The tutorial scene leaves the new-content icons as they are.
		if (SceneChanger.CurrentScene != "NewLandLobby_New_Tuto")
		{
			NewIcon[(int)ENewIcon.Plunder].SetActive(cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.NewLand, 0));
			NewIcon[(int)ENewIcon.Occupy].SetActive(cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.NewLand, 1));
		}
	}
	/// <summary>
	/// Waits just under one second so the loading particles can finish, shows the damage history in
	/// the case Start skipped, then waits 0.8 s more before ending the loading progress.
	/// </summary>
	System.Collections.IEnumerator	DestroyLoadingObject()
	{
		// 1초 기다려야한다.
		cUIRootPopup.ParticleTryLoopFalse();
		yield return new WaitForSeconds(.99999994f);
		if (cUIRootPopup.isLoadingProgress())
		{
			ShowDamageHistory();
		}
		yield return new WaitForSeconds(.8f);
		cUIRootPopup.endLoadingProgress();
	}

	void ShowDamageHistory()
	{
		// Returning here during the tutorial also skips CheckLevelUp and the ax and retake checks,
		// since the chain starts below.
		if(cTutorialManager.Instance.IsTutorial())
		{
			return;
		}

		cNewLandManager.Instance.ResetHistoryData();	
		// History type 2 is only requested after type 1 succeeds, so both are loaded before the
		// damage time is compared. If type 1 fails, the rest of the chain does not run.
		cNewLandManager.Instance.QueryGetHistory(1, true, delegate (cNewLandManager.EResult result) 
		{
			if (result == cNewLandManager.EResult.Success)
			{
				cNewLandManager.Instance.QueryGetHistory(2, true, delegate (cNewLandManager.EResult result2) 
				{
					// The popup appears only when the newest damage report is newer than the
					// stored time and the damage list is non-empty. The stored time is updated at
					// once, so the same report is not shown on the next visit.
					int prevTime = cCustomPrefs.GetInt(PlayerPrefsString.GetRecentDamageReportTime(), 0);
					if (cNewLandManager.Instance.NewLandHistory.GetRecentDamageReportTime() > prevTime  && 
						cNewLandManager.Instance.GetDamageHistoryData() != null && 
						cNewLandManager.Instance.GetDamageHistoryData().Count != 0) 
					{
						cCustomPrefs.SetInt(PlayerPrefsString.GetRecentDamageReportTime(), cNewLandManager.Instance.NewLandHistory.GetRecentDamageReportTime(), true);
						GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Plunder_DamgeHistory");
						GameObject popup_ui = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
						cUIPopupNewLandDamageHistory ui = popup_ui.GetComponent<cUIPopupNewLandDamageHistory>();
						ui.SetHistoryListScroll();
						// Closing the damage popup continues the chain with CheckLevelUp; in the
						// else branch the chain continues at once.
						ui.closedCallback = CheckLevelUp;


						// Lights one effect per plunder history entry, up to five; see
						// ShowPlunderDamageEffect.
						ShowPlunderDamageEffect(cNewLandManager.Instance.NewLandHistory.GetPlunderHistoryData().Count);
					}
					else
					{
						CheckLevelUp();
					}
				});
			}
		});
	}

	/// <summary>
	/// Picks min(nCount, 5) distinct indices from 0 to 4 and activates those PlunderEffect objects
	/// while deactivating the rest. Example: nCount 2 might pick {3, 0}, lighting effects 0 and 3.
	/// Any PlunderEffect entry at index 5 or above is always deactivated.
	/// </summary>
	void ShowPlunderDamageEffect(int nCount)
	{
		List<int>	randomNumber = new List<int>();

		for (int i = 0; i < nCount; i++)
		{
			if (randomNumber.Count >= 5)
				break;

			if (randomNumber.Count != 0)
			{
				int check = 0;

				// Rejection sampling: it draws again until the index is new. This always ends
				// because at most five indices are taken and the integer RandomRange(0, 5) returns
				// 0 to 4.
				while(true)
				{
					check = Random.RandomRange(0, 5);

					if (!randomNumber.Contains(check))
					{
						randomNumber.Add(check);
						break;
					}
				}
			}
			else
			{
				randomNumber.Add(Random.RandomRange(0, 5));
			}
		}

		for ( int i = 0 ; i < PlunderEffect.Length ; i++)
		{
			if( randomNumber.Contains(i) )
			{
				PlunderEffect[i].SetActive(true);
			}
			else
			{
				PlunderEffect[i].SetActive(false);
			}
		}

		// Effects shown are cleared by AllHidePlunderEffect after 15 seconds; with zero count
		// nothing is scheduled.
		if (nCount != 0)
		{
			Invoke("AllHidePlunderEffect", 15.0f);
		}
	}

	void AllHidePlunderEffect()
	{
		for ( int i = 0 ; i < PlunderEffect.Length ; i++)
		{
			PlunderEffect[i].SetActive(false);
		}
	}

	void CheckAxRewardAndRetake()
	{
		// The ax count grew since last seen. Example: old 3, new 7 makes the popup show 4. The
		// popup's callback startAxAni sets mCheckStart, and UpdateAxState then counts the bar up
		// from 3 to 7.
		if (cNewLandManager.Instance.m_oldAxCount < cNewLandManager.Instance.DataInfo.ax_reward_cnt)
		{
			AxRewardWaitObject.SetActive(false);
			AxRewardSlider.gameObject.SetActive(true);

			GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Plunder_Ax");
			GameObject popup_ui = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
			cUINewlandAxReward ui = popup_ui.GetComponent<cUINewlandAxReward>();
			int		addAxCount = cNewLandManager.Instance.DataInfo.ax_reward_cnt - cNewLandManager.Instance.m_oldAxCount;
			ui.SetAxCount(addAxCount, startAxAni);
		}

		// Runs at once and does not wait for the ax popup to close.
		CheckRetakeLand();

	}

    /// <summary>
    /// For each unlocked position: no owned land and no reclaim entry, but occupy data stored on
    /// the device, means the land was taken back. The slot shows the retake state and the stored
    /// data is removed so it shows only once. An owned but expired land shows the taken-owner state
    /// instead.
    /// </summary>
    void CheckRetakeLand()
    {
		int occupptionLandCount = GameData.Instance.mHomeLandInfo.GetLandCount(cNewLandManager.Instance.MyHomeLandInfo.home_land_level);

		List<tNewLandInfo>					land_list = cNewLandManager.Instance.GetMyLandList();
		List<tNewLandReclaimLandInfo>		reclaim_land_list = cNewLandManager.Instance.MyInfo.GetReclaimLandList();
		
		bool	bExpire = false;

		for (int i = 0; i < occupptionLandCount; ++i)
		{
			tNewLandInfo landInfo = null;

			if (land_list != null)
			{
				landInfo = land_list.Find(obj => obj.land_position == i);
			}

			tNewLandReclaimLandInfo returnLandInfo = null;

			if( reclaim_land_list != null)
			{
				returnLandInfo = reclaim_land_list.Find(reclaimObj => reclaimObj.land_position == i);

			}

			if(landInfo == null && returnLandInfo == null && NewLandDefine.HasOccupyData(i) )
			{
				MyLand[i].SetRetake();

				NewLandDefine.RemoveOccupyData(i);
			}
			else if( landInfo != null && landInfo.isExpireLand)
			{
				MyLand[i].SetTakenOwner();
				bExpire = true;
			}
		}


		if( bExpire )
		{
			// Drops expired entries from MyInfo.land_list once they have been shown. The i-- keeps
			// the loop from skipping the element that moves into the removed slot.
			for ( int i = 0 ; i < cNewLandManager.Instance.MyInfo.land_list.Count ; i++)
			{
				if( cNewLandManager.Instance.MyInfo.land_list[i].isExpireLand )
				{
					cNewLandManager.Instance.MyInfo.land_list.RemoveAt(i);
					i--;
				}
			}
		}
    }

	void CheckLevelUp()
	{
		// A popup appears only when a level was recorded and the current level is higher. Closing
		// it continues with CheckAxRewardAndRetake; otherwise that step runs at once.
		if (cNewLandManager.Instance.m_oldHomeLandLevel != 0 && cNewLandManager.Instance.m_oldHomeLandLevel < cNewLandManager.Instance.MyHomeLandInfo.home_land_level)
		{

			GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Plunder_Main_Lv_Up");
			GameObject popup_ui = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
			cUIHomeLandLevelUP ui = popup_ui.GetComponent<cUIHomeLandLevelUP>();
			ui.SetData(cNewLandManager.Instance.m_oldHomeLandLevel);
			ui.closedCallback = CheckAxRewardAndRetake;
		}
		else
		{
			CheckAxRewardAndRetake();
		}

		// The recorded level is updated at once, before the popup closes, so the level-up shows
		// only once.
		cNewLandManager.Instance.m_oldHomeLandLevel = cNewLandManager.Instance.MyHomeLandInfo.home_land_level;
	}

	/// <summary>
	/// Holds a lock with no image for 4 seconds, then unlocks after a frame-drop wait and calls
	/// CreateFinished.
	/// </summary>
	IEnumerator _WaitAnimation()
	{
		ScreenLock.Instance.LockNothingImage();
		yield return new WaitForSeconds(4.0f);
		
		LocalDefine.WaitFrameDrop(delegate(){
			ScreenLock.Instance.UnLock();
			CreateFinished();
		});
	}
	
	public override void OnEnable()
	{
		base.OnEnable();

		// If the screen was disabled during the cloud transition, the out animation plays at once
		// so the lock is released; otherwise any cloud object is hidden.
		if (mCloudLoading)
		{
			CloudOut(0);
		}
		else if (mCloudObject != null)
		{
			mCloudObject.SetActive(false);
		}
		
		if (mTopAddInfo != null)
			mTopAddInfo.updateTopAdd();
	}
	

	protected void doHero()
	{
		cUIHeroManagement.MakeHeroManagement(cUIHeroManagementController.tHeroManagementGroupData.EType.Social, 0);
	}
	
	#region topmenu
	public void UpdataTopMenu()
	{
		mTopAddInfo.updateTopAdd();
	}
	#endregion

	/// <summary>
	/// 내땅의 데이타 입력
	/// </summary>
	void BuildMyLandSetData()
	{
		// Unity null check for a destroyed screen; this method also runs from query and popup
		// callbacks that may return after the screen is gone.
		if (this == null || gameObject == null)
		{
			return;
		}

		// The number of unlocked slots comes from the home land level. Slots below it are reset to
		// empty and the rest are locked; owned and reclaim data are then laid on top.
		int occupptionLandCount = GameData.Instance.mHomeLandInfo.GetLandCount(cNewLandManager.Instance.MyHomeLandInfo.home_land_level);

		for(int i=0; i<occupptionLandCount ; i++)
		{
			MyLand[i].SetLandPosition(i);
			MyLand[i].SetDataNone();

			AddObserver(MyLand[i]);
		}

		int lockLandCount = occupptionLandCount;

		for(int k= lockLandCount; k<MyLand.Length; k++)
		{
			MyLand[k].SetLandPosition(k);
			MyLand[k].SetDataLock();

			AddObserver(MyLand[k]);
		}


		// The tutorial scene keeps every unlocked slot empty.
		if (SceneChanger.CurrentScene == "NewLandLobby_New_Tuto")
		{
			return;
		}

		List<tNewLandInfo>					land_list = cNewLandManager.Instance.GetMyLandList();

		for (int i = 0 ; i < land_list.Count ; ++i)
		{
			// Expired lands are not drawn as owned; CheckRetakeLand gives those slots the
			// taken-owner state.
			if (land_list[i].isExpireLand)
			{
				continue;
			}
			MyLand[land_list[i].land_position].SetDataOwn(land_list[i]);
		}

		List<tNewLandReclaimLandInfo>		reclaim_land_list = cNewLandManager.Instance.MyInfo.GetReclaimLandList();

		// Walks backwards so RemoveAt does not shift entries not yet visited. It removes reclaim
		// entries at positions that appear in land_list, expired lands included, from the list
		// GetReclaimLandList returned.
		for (int i = (reclaim_land_list != null ? reclaim_land_list.Count : 0) - 1; i >= 0 ; --i)
		{
			if (land_list.Find(obj => obj.land_position == reclaim_land_list[i].land_position) != null)
			{
				reclaim_land_list.RemoveAt(i);
			}
		}

		mReclaimList = reclaim_land_list;

		if( reclaim_land_list != null )
		{
			for (int i = 0; i < reclaim_land_list.Count; ++i)
			{
				MyLand[reclaim_land_list[i].land_position].SetDataReclaim(reclaim_land_list[i]);
			}
		}

		if (expSlider != null)
		{
			cNewLandMyInfo		myInfo = cNewLandManager.Instance.NewLandMyInfo;

			int maxLevel = GameData.Instance.mHomeLandInfo.GetMaxLevel();
			// Experience within the current level. Example: level needs 100, next level needs 300,
			// points 200, so (200-100)/(300-100) = 0.5. At or above the max level the bar is full.
			if (myInfo.m_baseInfo.home_land_level >= maxLevel)
			{
				expSlider.value = 1.0f;
			}
			else
			{
				DataFormHomeLandInfo rtHomeLandInfo = GameData.Instance.mHomeLandInfo.Get(myInfo.m_baseInfo.home_land_level);
				DataFormHomeLandInfo rtNextHomeLandInfo = GameData.Instance.mHomeLandInfo.Get(myInfo.m_baseInfo.home_land_level + 1);

				if (rtHomeLandInfo != null && rtNextHomeLandInfo != null)
				{
					int 				totalExp = myInfo.level_up_point - rtHomeLandInfo.need_level_up_point;
					int 				maxExp = rtNextHomeLandInfo.need_level_up_point - rtHomeLandInfo.need_level_up_point;

    				expSlider.value = ((float)totalExp) / maxExp;
				}
			}
		}

		// -1 marks an unset baseline; it is seeded with the current count so no count-up plays.
		if (cNewLandManager.Instance.m_oldAxCount == -1)
		{
			cNewLandManager.Instance.m_oldAxCount = cNewLandManager.Instance.DataInfo.ax_reward_cnt;
		}
	}

	void startAxAni()
	{
		// Passed to the ax popup as its callback; it starts the count-up in UpdateAxState.
		mCheckStart = true;
	}

	void UpdateAxTime()
	{
		tNewLandDataInfo dataInfo = cNewLandManager.Instance.DataInfo;

		// Switches to the countdown view only when the button or slider is visible, so calling it
		// every frame afterwards only rewrites the timer text.
		if (AxRewardButton.gameObject.activeSelf || AxRewardSlider.gameObject.activeSelf)
		{
			AxRewardWaitObject.SetActive(true);
			AxRewardWaitLabel.gameObject.SetActive(true);
			AxRewardSlider.gameObject.SetActive(false);
			AxRewardButton.gameObject.SetActive(false);
		}
		
		AxRewardWaitLabel.text = UIUtil.GetTimeStringHHMMSS(cNewLandManager.Instance.DataInfo.ax_Reward_Left_Second);
	}
	
	/// <summary>
	/// Runs every frame from Update. With time left it shows the countdown. With none, it either
	/// plays the count-up started by startAxAni or redraws the static state through SetAxOldState.
	/// </summary>
	void UpdateAxState()
	{
		if (SceneChanger.CurrentScene == "NewLandLobby_New_Tuto")
		{
			return;
		}

		if (AxRewardWaitObject == null)
		{
			return;
		}

		if (cNewLandManager.Instance.DataInfo.ax_Reward_Left_Second > 0)
		{
			UpdateAxTime();
		}
		else
		{
			tNewLandDataInfo dataInfo = cNewLandManager.Instance.DataInfo;

			if (mCheckStart)
			{
				AxRewardWaitObject.SetActive(false);
				AxRewardSlider.gameObject.SetActive(true);


				if (m_fCurrentUIActionTime < m_fPlayUIActionTime)
				{
					m_fCurrentUIActionTime += Time.deltaTime;

					// Clamp so rate never exceeds 1 on the last frame. The bar must land exactly on
					// the new count.
					if (m_fCurrentUIActionTime > m_fPlayUIActionTime)
					{
						m_fCurrentUIActionTime = m_fPlayUIActionTime;
					}

					// rate runs from 0 to 1 over m_fPlayUIActionTime. Example: old count 3, new count
					// 7, after 0.25s of 0.5s rate is 0.5, so the label shows 3 + (int)2 = 5 and the
					// slider shows 5/max.
					float rate = m_fCurrentUIActionTime / m_fPlayUIActionTime;

					int totalValue	= cNewLandManager.Instance.DataInfo.ax_reward_cnt;
					int	deltaValue	= cNewLandManager.Instance.DataInfo.ax_reward_cnt - cNewLandManager.Instance.m_oldAxCount;
					int	maxValue	= cNewLandManager.Instance.DataInfo.ax_reward_max_cnt;

					float progressValue = deltaValue * rate;

					AxRewardLabel.text = LocalDefine.GetConcatString(cNewLandManager.Instance.m_oldAxCount + (int)progressValue, "/", maxValue);
					AxRewardSlider.value = (cNewLandManager.Instance.m_oldAxCount + progressValue) / maxValue;
				}
				else
				{
					// Last step of the count-up: it snaps to the exact count, shows the reward
					// button once the count reaches the max, and stores the count as the new
					// baseline for the next comparison.
					mCheckStart = false;
					
					AxRewardLabel.text = LocalDefine.GetConcatString(cNewLandManager.Instance.DataInfo.ax_reward_cnt, "/", dataInfo.ax_reward_max_cnt);
					AxRewardSlider.value = ((float)cNewLandManager.Instance.DataInfo.ax_reward_cnt) / dataInfo.ax_reward_max_cnt;

					if (dataInfo.ax_reward_cnt >= dataInfo.ax_reward_max_cnt)
					{
						AxRewardButton.gameObject.SetActive(true);
					}
					else
					{
						AxRewardButton.gameObject.SetActive(false);
					}

					cNewLandManager.Instance.m_oldAxCount = cNewLandManager.Instance.DataInfo.ax_reward_cnt;
				}
			}
			else
			{
				SetAxOldState();
			}
		}
	}

	/// <summary>
	/// Shows the reward button only when the max is positive and the count is at the max with no
	/// pending count-up. Example: max 10, count 10, old 10 shows the button; old 7 hides it until
	/// the animation ends.
	/// </summary>
	void SetAxOldState()
	{
		tNewLandDataInfo dataInfo = cNewLandManager.Instance.DataInfo;

		if (cNewLandManager.Instance.m_oldAxCount < 0)
		{
			cNewLandManager.Instance.m_oldAxCount = dataInfo.ax_reward_cnt;
		}

		if (dataInfo.ax_reward_max_cnt > 0 && cNewLandManager.Instance.m_oldAxCount == dataInfo.ax_reward_cnt && dataInfo.ax_reward_cnt == dataInfo.ax_reward_max_cnt)
		{
			AxRewardButton.gameObject.SetActive(true);
		}
		else
		{
			AxRewardButton.gameObject.SetActive(false);
		}

		// The countdown view is used here only when time is left and the count is negative.
		if (dataInfo.ax_Reward_Left_Second > 0 && dataInfo.ax_reward_cnt < 0)
		{
			UpdateAxTime();
		}
		else
		{
			AxRewardWaitObject.SetActive(false);
			AxRewardSlider.gameObject.SetActive(true);


			// While a count-up is still due, the bar holds the old count, so the later animation
			// starts from there instead of jumping.
			if (cNewLandManager.Instance.m_oldAxCount < dataInfo.ax_reward_cnt)
			{
				AxRewardLabel.text = LocalDefine.GetConcatString(cNewLandManager.Instance.m_oldAxCount, "/", dataInfo.ax_reward_max_cnt);
				AxRewardSlider.value = ((float)cNewLandManager.Instance.m_oldAxCount) / dataInfo.ax_reward_max_cnt;	
			}
			else
			{
				// A max of zero or less shows a fixed placeholder and avoids dividing by it.
				if (dataInfo.ax_reward_max_cnt <= 0)
				{
					AxRewardLabel.text = "0 / 10" ;
					AxRewardSlider.value = 0;	
				}
				else
				{
					AxRewardLabel.text = LocalDefine.GetConcatString(dataInfo.ax_reward_cnt, "/", dataInfo.ax_reward_max_cnt);
					AxRewardSlider.value = ((float)dataInfo.ax_reward_cnt) / dataInfo.ax_reward_max_cnt;	
				}
			}
		}
	}

   	void BuildStrengthenStoneCountInfoUI()
   	{
      	StrengthenStoneCountInfo.BuildUI();
   	}

	/// <summary>
	/// Binds every slot, locked ones included. The occupy callback opens the search-select popup
	/// through OnLandSearch.
	/// </summary>
	void SetCallback()
	{
		HomeLand.OnReceiveMiningCallback = ReceiveHomeLandMiningCallback;

		for (int i = 0; i < MyLand.Length; ++ i)
		{
			MyLand[i].SetLandPosition(i);
			MyLand[i].OnReceiveMiningCallback  	= ReceiveMiningCallback;
			MyLand[i].OnShowLandInfoCallback 	= ShowLandDetailCallback;
			MyLand[i].OnReclaimLandCallback		= ReclaimLandCallback;
			MyLand[i].OnSearchCallback			= NewSearchLandCallback;
			MyLand[i].OnOccupyCallback			= OnLandSearch;
		}
	}

	/// <summary>
	/// Records the found land's sequence and opens the register popup. On register, if the current
	/// position already holds land, the player must confirm losing it before the popup closes and
	/// ReigsterLand runs.
	/// </summary>
	void TemporaryLandCallback(tNewLandInfo land_info)
	{
		if (land_info == null)
		{
			return;
		}
		
		cNewLandManager.Instance.SetCurrentTemporaryLandSeq(land_info.land_seq);
		
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Plunder_Area_Register");
		GameObject popup_ui = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
		cUIPopupNewLandRegister ui = popup_ui.GetComponent<cUIPopupNewLandRegister>();
		ui.SetData(land_info);
		ui.OnRegisterCallback = delegate(tNewLandPostingHeroInfo[] posting_hero_list)
		{
			if (cNewLandManager.Instance.IsNullLandPosition(cNewLandManager.Instance.CurrLandPosition) == false)
			{
				Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_NEWLAND_ALERT_EXISTING_LAND_DESTROY"), Popup.Type.YESNO).clickOk = delegate
				{
					ui.ClosePopup();
					ReigsterLand();
				};
			}
			else
			{
				ui.ClosePopup();
				ReigsterLand();
			}
		};
	}

    //==========================
    //콜백
    //==========================
	void ReigsterLand()
	{
		// Register mode is broadcast while the query runs. Normal is set only after the land list
		// is fetched again and the slots are rebuilt; on any failure the mode stays Register.
		SetManagementType(ManagementType.Register);
		
		cNewLandManager.Instance.QueryRegisterLand(cNewLandManager.Instance.CurrLandPosition, delegate(cNewLandManager.EResult result)
		{
			if (result == cNewLandManager.EResult.Success)
			{
				cNewLandManager.Instance.QueryGetMyLandList(delegate(cNewLandManager.EResult result2)
				{
					if (result2 == cNewLandManager.EResult.Success)
					{
						SetManagementType(ManagementType.Normal);
						BuildMyLandSetData();
					}
				});
			}
		});
	}

	void NewSearchLandCallback()
	{
		// The GPS consent step applies outside the tutorial, or when tutorial 10227 is not yet
		// complete or 10305 is complete; other tutorial states go straight to NewSearchLand.
		if(!cTutorialManager.Instance.IsTutorial() || !cTutorialManager.Instance.IsCompleteTutorial(10227) || cTutorialManager.Instance.IsCompleteTutorial(10305))
		{
			if(!GlobalData.Instance.UserInfo.gpsAgree)
			{
				GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Terms_GPS");
				GameObject popup_ui = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
				cTermsGPS ui = popup_ui.GetComponent<cTermsGPS>();
				// Agreeing records consent with the server, then runs the normal search.
				ui.SetData(delegate
				{
					cNewLandManager.Instance.QueryGPSAgree(delegate(cNewLandManager.EResult result)
					{
						if (result == cNewLandManager.EResult.Success)
						{
							NewSearchLand();
						}
					});
				});
				// Declining still searches, but through QueryExplorerImpl with fixed coordinates,
				// using the same remaining-count and gold check as NewSearchLand.
				ui.clickCancel = delegate
				{
					bool isUseGold = false;
					int nRemainSearchCnt 	= cNewLandManager.Instance.DataInfo.land_search_max_cnt - cNewLandManager.Instance.DataInfo.today_land_search_cnt;
					if (nRemainSearchCnt <= 0)
					{
						int search_cost = cNewLandManager.Instance.DataInfo.added_land_search_cost;
						Popup popup = Popup.Show(DataString.Get("UI_TITLE_NOTICE"), 
							string.Format(DataString.Get("UI_TEXT_NEWLAND_NEW_SEARCH_IMPOSSIBLE_DESC2"), search_cost),
							Popup.Type.YESNO);
						popup.clickOk = delegate
						{
							if (GlobalData.Instance.UserInfo.mGold < search_cost)
							{
								LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.GOLD);
							}
							else
							{
								isUseGold = true;
								int lon = -758299;
								int lat = 1242753;
								cNewLandManager.Instance.QueryExplorerImpl(lon, lat, isUseGold, delegate (cNewLandManager.EResult result)
								{
									if (result == cNewLandManager.EResult.Success)
									{
										TemporaryLandCallback(cNewLandManager.Instance.GetCurrentTemporaryLand());
									}
								});
							}
						};
						popup.clickCancel = delegate
						{
						};
					}
					else
					{
						int lon = -758299;
						int lat = 1242753;
						cNewLandManager.Instance.QueryExplorerImpl(lon, lat, isUseGold, delegate (cNewLandManager.EResult result)
						{
							if (result == cNewLandManager.EResult.Success)
							{
								TemporaryLandCallback(cNewLandManager.Instance.GetCurrentTemporaryLand());
							}
						});
					}
				};
				// Returns so the search waits for the player's choice in the consent popup.
				return;
			}
		}
		NewSearchLand();
	}

	void NewSearchLand()
	{
		bool isUseGold = false;
		// Remaining free searches are the daily max minus today's count. At zero or below the
		// player is asked to pay added_land_search_cost in gold; too little gold opens the shop
		// instead.
		int nRemainSearchCnt 	= cNewLandManager.Instance.DataInfo.land_search_max_cnt - cNewLandManager.Instance.DataInfo.today_land_search_cnt;
		if (nRemainSearchCnt <= 0)
		{
			int search_cost = cNewLandManager.Instance.DataInfo.added_land_search_cost;
			Popup popup = Popup.Show(DataString.Get("UI_TITLE_NOTICE"), 
				string.Format(DataString.Get("UI_TEXT_NEWLAND_NEW_SEARCH_IMPOSSIBLE_DESC2"), search_cost),
				Popup.Type.YESNO);
			popup.clickOk = delegate
			{
				if (GlobalData.Instance.UserInfo.mGold < search_cost)
				{
					LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.GOLD);
				}
				else
				{
					isUseGold = true;
					SearchNewLand(isUseGold);
				}
			};
			popup.clickCancel = delegate
			{
			};
		}
		else
		{
			SearchNewLand(isUseGold);
		}
	}

	/// <summary>
	/// Opens the search animation popup. is_cancel is captured by the closures below, so a cancel
	/// during the query or map download stops the map effect and the register popup.
	/// </summary>
	void SearchNewLand(bool isUseGold)
	{
		cNewLandManager newland_manager = cNewLandManager.Instance;
		
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Plunder_Search_New");
		GameObject popup_ui = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
		cUIPopupNewLandExplorerEffect ui = popup_ui.GetComponent<cUIPopupNewLandExplorerEffect>();
		ui.StartGpsSearchAnimation();
		
		bool is_cancel = false;
		ui.clickCancel = delegate()
		{
			is_cancel = true;
		};

		// The tutorial skips GPS and uses QueryExplorerImpl with fixed coordinates, closing the
		// popup whatever the result.
		if(cTutorialManager.Instance.IsTutorial())
		{
			int lon = -758299;
			int lat = 1242753;
			newland_manager.QueryExplorerImpl(lon, lat, isUseGold, delegate (cNewLandManager.EResult explorer_result)
			{
				ui.ClosePopup();
				if (explorer_result == cNewLandManager.EResult.Success)
				{
					TemporaryLandCallback(newland_manager.GetCurrentTemporaryLand());
				}
			});
		}
		else
		{

			newland_manager.QueryExplorer(isUseGold, delegate (cNewLandManager.EResult result)
			{
				if (result == cNewLandManager.EResult.Success)
				{
					if (!is_cancel)
					{
						cGPSManager.tGPSResult gps = cGPSManager.Instance.LastGpsResult;
						// The map is downloaded around the last GPS fix. The register popup opens
						// from the effect popup's closedCallback, so it shows after the map
						// animation.
						cGPSManager.Instance.DownloadEffectMap(gps.gps_latitude, gps.gps_longitude, delegate (Texture2D[] download_tex)
						{
							if (!is_cancel)
							{
								ui.closedCallback = delegate()
								{
									TemporaryLandCallback(newland_manager.GetCurrentTemporaryLand());
								};
								
								ui.SetMapTexture(download_tex);
								ui.StartMapEffectAnimation();
							}
						});
					}
				}
				else
				{
					ui.ClosePopup();
					// Only disabled GPS and location failure get a message; disabled GPS opens the
					// device location settings when its message closes. Other failures just close
					// the popup.
					switch (result)
					{
					case cNewLandManager.EResult.DisabledGPS: 
						Popup.Show(DataString.Get("UI_TEXT_GPS_DISABLED")).closedCallback = delegate
						{
							Native.LocationSettings();
						};
						break;
						
					case cNewLandManager.EResult.LocationFoundFailed:
						Popup.Show(DataString.Get("UI_TEXT_GPS_LOCATION_FAILED"));
						break;
					}
				}
			});
		}
	}

	public void ReceiveHomeLandMiningCallback()
	{
		// On success the home reward timer is reset locally before the home land UI and the
		// currency bar are redrawn.
		cNewLandManager.Instance.QueryReceiveHomeLandReward(delegate (cNewLandManager.EResult result)
		{
			if (result == cNewLandManager.EResult.Success)
			{
				cNewLandManager.Instance.NewLandMyInfo.ResetHomeLandRewardMinutes();
				HomeLand.BuildUI();
				mTopAddInfo.updateTopAdd();
			}
		});
	}

	public void ReceiveMiningCallback(tNewLandInfo land_info)
	{
		if (land_info == null)
		{
			return;
		}
		// The reward is claimed by land sequence and type; on success the land's elapsed minutes
		// reset and all slots are rebuilt.
		cNewLandManager.Instance.QueryReceiveLandReward(land_info.land_seq, land_info.land_type, delegate (cNewLandManager.EResult result)
        {
            if (result == cNewLandManager.EResult.Success)
            {
				land_info.ResetRewardPastMinutes();
                BuildMyLandSetData();
				mTopAddInfo.updateTopAdd();
            }
        });
	}

	/// <summary>
	/// The detail popup can start a new search, discard a land or open occupy. On close the slots
	/// are rebuilt and retake states checked again, since the land may have changed.
	/// </summary>
	public void ShowLandDetailCallback(tNewLandInfo land_info, int land_position)
	{
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_LandDetailInfo_New");
		GameObject popup_ui = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
		cUIPopupLandDetailInfo ui = popup_ui.GetComponent<cUIPopupLandDetailInfo>();
		ui.SetData(land_info, land_position);
		ui.NewLandSearchCallback	= NewSearchLandCallback;
		ui.AfterDiscardCallback		= BuildMyLandSetData;
		ui.OccupyCallback			= OnLandSearch;
		ui.prevCloseCallback = delegate()
		{
			BuildMyLandSetData();
			CheckRetakeLand();
		};
	}

	public void ReclaimLandCallback(tNewLandReclaimLandInfo reclaim_info)
	{
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Message_Taunt");
		GameObject popup_ui = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
		cUIReclaimMessageInfo ui = popup_ui.GetComponent<cUIReclaimMessageInfo>();
		ui.SetData(reclaim_info);
		// Giving up the reclaim rebuilds the slots so the position shows its new state.
		ui.AfterGiveUpCallback = BuildMyLandSetData;
	}

	void OnHistory()
	{
		// Fetches type 1 history with false as the second argument, where ShowDamageHistory passes
		// true, then opens the history list.
		cNewLandManager.Instance.QueryGetHistory(1, false, delegate (cNewLandManager.EResult result) 
		{
			if (result == cNewLandManager.EResult.Success)
			{
				GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Plunder_History");
				GameObject popup_ui = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
				cUIPopupNewLandHistory ui = popup_ui.GetComponent<cUIPopupNewLandHistory>();
				ui.SetHistoryListScroll();
			}
		});
	}

	void OnInventory()
	{
		cNavigationManager.Instance.GotoNavigation(cGotoNavigationManager.ENavigationInfo.Inventory, new object[] {cItemInfo.EItemGroupType.STRENGTHEN_STONE} );
	}

	void OnNewSearchByNoneSelectLandPosition()
	{
		// -1 means no slot is chosen; the search result then has no target position.
		cNewLandManager.Instance.SetCurrentLandPostion(-1);
		NewSearchLandCallback();
	}

	void OnLandSearchByNoneSelectLandPosition()
	{
		// Does nothing below the occupy level; NewLandDefine.IsOccupyPossibleLevel decides.
		if (NewLandDefine.IsOccupyPossibleLevel() == false)
		{
			return;
		}
		cNewLandManager.Instance.SetCurrentLandPostion(-1);
		OnLandSearch();
	}

	void OnLandSearch()
	{
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Plunder_Search_Select");
		GameObject popup_ui = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
	}

	void OnPlunder()
	{
		// The tutorial opens the match popup without any server query.
		if(cTutorialManager.Instance.IsTutorial())
		{
			GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Plunder_Lobby_Match");
			GameObject popup_ui = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
			cUIPlunderTargetInfo ui = popup_ui.GetComponent<cUIPlunderTargetInfo>();
			ui.BuildUI(false);
		}
		else
		{
			// Outside the tutorial, plunder needs tutorial 10607 complete; otherwise a notice is
			// shown.
			if (!cTutorialManager.Instance.IsCompleteTutorial(10607))
			{
				Popup.Show(DataString.Get("UI_TITLE_NOTICE"), 
					DataString.Get("UI_TEXT_NEWLAND_PLUNDER_IMPOSSIBLE_DESC2"));
				return;
			}

			if (m_bRequestPlunder)
			{
				return;
			}

			m_bRequestPlunder = true;

			// Too little gold for the plunder search opens the shop, and the request flag clears
			// when the shop closes.
			if (GlobalData.Instance.UserInfo.mGold < cNewLandManager.Instance.DataInfo.search_cost_for_plunder_by_gold)
			{

				cPopupCharge popup = LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.GOLD);

				popup.prevCloseCallback = delegate()
				{
					m_bRequestPlunder = false;
				};

				return;
			}

			// The cloud comes in before the query, and the flag clears after the query whatever
			// the result.
			CloudIn(0f);

			cNewLandManager.Instance.SetBattleType(cNewLandManager.EBattleType.Plunder);
			cNewLandManager.Instance.QuerySearchForPlunder(delegate (cNewLandManager.EResult result)
			{
				if (result == cNewLandManager.EResult.Success)
				{
					GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Plunder_Lobby_Match");
					GameObject popup_ui = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
					cUIPlunderTargetInfo ui = popup_ui.GetComponent<cUIPlunderTargetInfo>();
					ui.BuildUI(false);
				}

				m_bRequestPlunder = false;
			});
		}
	}

	void OnShowHomeLandDetailInfo()
	{
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Plunder_Main_New");
		GameObject popup_ui = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
		cUIHomeLandDetailInfo ui = popup_ui.GetComponent<cUIHomeLandDetailInfo>();
		// When the detail popup closes, the slots, stone count and home land are redrawn. The
		// currency bar is destroyed and built again, and mTopAddInfo is set to null if that fails.
		ui.prevCloseCallback = delegate()
		{
			BuildMyLandSetData();
			BuildStrengthenStoneCountInfoUI();
			HomeLand.BuildUI();
			if (mTopAdd != null)
			{
				Destroy(mTopAdd);
			}
			
			mTopAdd = Util.makeTopAdd(TopAddInfo, MoneyCostType.HONOR, true, true, MoneyCostType.AP);
			mTopAddInfo = (null != mTopAdd) ? mTopAdd.GetComponent<cTopAddInfo>() : null;
		};
	}

	public void doBack()
	{
		if(cTutorialManager.Instance.IsTutorial())
		{
			// Back is ignored during tutorial step 1031.
			if (cTutorialManager.Instance.CurrentTutorial != null && cTutorialManager.Instance.CurrentTutorial.tutorial_no == 1031)
			{
				return;
			}
        }
        
		// Observers are cleared before the scene change so the slots are not notified after
		// leaving.
		ClearObserver();
		SceneChanger.LoadLevel("Lobby");
	}

	void UpdateRewardRemainTime()
	{
		if (RewardRemainTime == null)
		{
			return;
		}
		// Shows the claimable text once the elapsed seconds reach the reward period; otherwise it
		// shows the seconds left, formatted with colons.
		if (cNewLandManager.Instance.NewLandMyInfo.current_home_land_reward_sec >= cNewLandManager.Instance.NewLandMyInfo.home_land_reward_sec)
		{
			RewardRemainTime.text = DataString.Get("UI_LABEL_RECEIVE_REWARD_POSSIBLE");
		}
		else
		{
			int remain_sec = cNewLandManager.Instance.NewLandMyInfo.home_land_reward_sec - cNewLandManager.Instance.NewLandMyInfo.current_home_land_reward_sec;
			RewardRemainTime.text = Util.GetRemainTimeByColon(remain_sec);
		}
	}

	public override void Update()
	{
		base.Update();
		UpdateAxState();

	}

	/// <summary>
	/// Next Time.time at which FixedUpdate does its work; the step below limits that work to about
	/// twice per second whatever the physics rate.
	/// </summary>
	float mNextUpdateTime = 0;
	void FixedUpdate()
	{
		if (mNextUpdateTime < Time.time)
		{
			mNextUpdateTime = Time.time + 0.5f;

			UpdateRewardRemainTime();

			// The reclaim label is rewritten only when CheckResetReclaimInfo returns true.
			if(cNewLandManager.Instance.NewLandMyInfo.CheckResetReclaimInfo())
			{
				RemainReclaimCnt.text = string.Format(DataString.Get("UI_TEXT_RECLAIM_CNT"), cNewLandManager.Instance.NewLandMyInfo.remain_reclaim_cnt, cNewLandManager.Instance.NewLandMyInfo.max_reclaim_cnt);
			}

			CheckReclaimSound();
		}
	}

	/// <summary>
	/// Shows the hot-land button for hours in [start, end) and hides it outside, changing it only
	/// on a state change. Example: start 12, end 14 shows it at 13 and hides it at 14.
	/// </summary>
	void UpdateHotLandState()
	{
		System.DateTime nowTime = cTime.ToDateTime(cTime.Now_Unix);

		if ( HotLandButton.gameObject.activeSelf)
		{
			if (nowTime.Hour < cNewLandManager.Instance.HotLandListInfo.start_time_for_hot_land ||
				nowTime.Hour >= cNewLandManager.Instance.HotLandListInfo.end_time_for_hot_land)
			{
				HotLandButton.gameObject.SetActive(false);
			}
		}
		else
		{
			if (nowTime.Hour >= cNewLandManager.Instance.HotLandListInfo.start_time_for_hot_land &&
				nowTime.Hour < cNewLandManager.Instance.HotLandListInfo.end_time_for_hot_land)
			{
				HotLandButton.gameObject.SetActive(true);
			}
		}
	}

	void CheckReclaimSound()
	{
		if ( mReclaimList == null)
			return;

		bool bRemainReclaimSec = false;

		for ( int i = 0 ; i < mReclaimList.Count ; i++)
		{
			if( mReclaimList[i].reclaim_remain_sec > 0 )
			{
				bRemainReclaimSec = true;
				break;
			}
		}

		// While any reclaim timer is running, the loop sound plays, but it stops while a popup is
		// open. It starts again when the loop source has no clip.
		if( bRemainReclaimSec )
		{
			if( PopupBase.PopupCount > 0 )
			{
				ESoundManager.Instance.StopEffectLoopSound();
				return;
			}

			if( ESoundManager.Instance.EffectLoopSource.clip == null )
			{
				SoundPlayFireLand();
			}

		}
		else
		{
			if( ESoundManager.Instance.EffectLoopSource.clip != null )
			{
				ESoundManager.Instance.StopEffectLoopSound();
			}
		}
	}

	void OnGlobalReset()
	{
		// Returns the slots to Register mode through the observer broadcast.
		SetManagementType(ManagementType.Register);
	}

	#region OnReceiveAxReward
	void OnReceiveAxReward()
	{
		// On success only the currency bar is refreshed; the ax display follows through
		// UpdateAxState.
		cNewLandManager.Instance.QueryReceiveAxReward(
			delegate(cNewLandManager.EResult result)
			{
				if( result == cNewLandManager.EResult.Success )
				{
					UpdataTopMenu();
				}
			});
	}
	#endregion
	
	#region vangaurd sound

	void SoundPlayFireLand()
	{
		ESoundManager.Instance.Play(2143, false);
	}
	
	#endregion

	public enum ManagementType
	{
		Normal,
		Register,
	}

	/// <summary>
	/// Last management mode passed to SetManagementType.
	/// </summary>
	ManagementType mManageType;

	/// <summary>
	/// Set by startAxAni and cleared when the count-up finishes; while it is false, UpdateAxState
	/// redraws the static ax state.
	/// </summary>
	private bool mCheckStart = false;

#region cSubject

	void OnDisable()
	{
		// Stops the reclaim loop sound so it does not play on after the screen is disabled.
		ESoundManager.Instance.StopEffectLoopSound();
	}


	public override void onResume()
	{
		// Resume handling from the base scene is skipped during the tutorial.
		if(cTutorialManager.Instance.IsTutorial())
		{
			return;
		}

        base.onResume();
    }
#endregion

	void OnHotLandList()
	{
		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Plunder_Hot_Land");
		GameObject popup_ui = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
		cUIPopupNewLandHotList ui = popup_ui.GetComponent<cUIPopupNewLandHotList>();
		ui.SetHotLandListInfoScroll();
	}

	/// <summary>
	/// Players above NewLandDefine.LIMIT_LORD_LEVEL are refused, and the flag clears when the
	/// notice closes. Otherwise event type 1 info is fetched. At the try limit a notice is shown,
	/// below it the choice popup opens, and the flag is cleared on every result.
	/// </summary>
	void OnEventArea()
	{
		if (m_bRequestPlunder)
		{
			return;
		}

		m_bRequestPlunder = true;

		if (GlobalData.Instance.UserInfo.LordInfo.Level > NewLandDefine.LIMIT_LORD_LEVEL)
		{
			Popup popup = Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_EVENT_LEVEL_LIMIT"));
			popup.prevCloseCallback = delegate
			{
				m_bRequestPlunder = false;
			};
			return;
		}

		cNewLandManager.Instance.QueryNewLandGetEventPlunderInfo(1, delegate(cNewLandManager.EResult result)
		{
			if (result == cNewLandManager.EResult.Success)
			{
				if (cNewLandManager.Instance.EventPlunderInfo.m_tryCount >= NewLandDefine.MAX_EVENT_PLUNDER_COUNT)
				{
					Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_EVENT_AREA_MAX_LIMIT"));
					m_bRequestPlunder = false;
				}
				else
				{
					GameObject prefab = LocalDefine.GetPopupPrefab("Popup_ChoiceEvent");
					GameObject popup_ui = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);					
				}

				m_bRequestPlunder = false;
			}
			else
			{
				
				m_bRequestPlunder = false;
			}
		});
	}
	
	/// <summary>
	/// Same flow as OnEventArea for event type 2 with the society choice popup, without the lord
	/// level check.
	/// </summary>
	void OnTvnEventArea()
	{
		if (m_bRequestPlunder)
		{
			return;
		}

		m_bRequestPlunder = true;

		cNewLandManager.Instance.QueryNewLandGetEventPlunderInfo(2, delegate(cNewLandManager.EResult result)
        {
			if (result == cNewLandManager.EResult.Success)
			{
				if (cNewLandManager.Instance.EventPlunderInfo.m_tryCount >= NewLandDefine.MAX_EVENT_PLUNDER_COUNT)
				{
					Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_EVENT_AREA_MAX_LIMIT"));
					m_bRequestPlunder = false;
				}
				else
				{
					GameObject prefab = LocalDefine.GetPopupPrefab("Popup_ChoiceEvent_Society");
					GameObject popup_ui = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
				}

				m_bRequestPlunder = false;
			}
			else
			{
				m_bRequestPlunder = false;
			}
        });
	}
}
