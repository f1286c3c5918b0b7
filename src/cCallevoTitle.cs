/*
 * Drives the title screen from startup to the lobby. Awake runs Init, which loads the string table
 * once, then DoTitleShow asks for terms agreement before GoAuthCheck loads the Patch scene
 * additively. The Patch scene calls back into GoPatch, which adds the patch UI and runs Patch_Mk2
 * to download and cache asset bundles, looping comic panels during large downloads. When patching
 * ends, the flow waits for or performs a Google Play sign-in, or goes straight to dataLoad, which
 * reloads game data and runs the title network step before showing the touch prompt. mMessage is
 * the shared progress label throughout, and GoLobby, GoLoginContinue and the SNS continue handlers
 * finish the flow.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
public class cCallevoTitle : cTitleBase
{
	public TextAsset Text;
	public GameObject UpdatePanel;
	public UILabel mMessage;
	public GameObject mTouchTheScreenBox;
	private cTitleNetwork mTitleNetwork;
	private cTitleAnimation mTitleAnimation;
	public GameObject mBtnGooglePlusObject;
    public GameObject mTitleBackgroundRoot;
    public GameObject mWebToonObject;
    public UILabel mLblTouchMessage;

    /// <summary>
    /// Caches each loaded comic prefab by name, so RunWebToon calls Resources.Load at most once per
    /// entry of mWTPrefabName.
    /// </summary>
    private Dictionary<string, GameObject> mDicWebToon = new Dictionary<string, GameObject>();
    /// <summary>
    /// Order in which RunWebToon cycles the panels; the index wraps modulo the array length, so the
    /// third entry is followed by the first.
    /// </summary>
    private string[] mWTPrefabName = new string[] { "loading_webtoon1", "loading_webtoon2", "loading_webtoon3" };

	private cPatchController mPatchController = null;
	/// <summary>
	/// Set by the patch steps when something had to be downloaded; dataLoad then reloads game data
	/// even if it was already loaded.
	/// </summary>
	private bool mIsPatch = false;

	/// <summary>
	/// Guards GoPatch so a second completion call from the Patch scene does not add a second patch
	/// UI; it is only ever set to true here.
	/// </summary>
	private bool mbGoPatch = false;
	private GameObject mPatchObj = null;

    /// <summary>
    /// The comic instance on screen now; RunWebToon destroys it before adding the next one, and
    /// OnDestroy destroys whatever is left.
    /// </summary>
    private GameObject mWebToonCur = null;

    void ReleaseReference()
    {
        Text = null;
        UpdatePanel = null;
        mMessage = null;
        mTouchTheScreenBox = null;
        mTitleNetwork = null;
        mTitleAnimation = null;
        mBtnGooglePlusObject = null;
        mLblTouchMessage = null;
    }

    /// <summary>
    /// Clears the held references, then destroys the live comic instance so it does not outlive the
    /// title screen.
    /// </summary>
    void OnDestroy()
    {
        ReleaseReference();

        if(mWebToonCur != null)
            Destroy(mWebToonCur);
    }

    public override void Awake()
	{
		base.Awake();
		Init();
	}

	/// <summary>
	/// Order matters: managers are initialized and the Google button and info panel are hidden
	/// before DoTitleShow, which may start GoAuthCheck at once.
	/// </summary>
	public void Init()
	{
		cNetworkManager.Instance.Init();
        cTutorialManager.Instance.Init();

        mBtnGooglePlusObject.SetActive(false);
		ShowInfoUI(false);

		GlobalData global_data = GlobalData.Instance;
        
		// Fills the string table from Text only on first entry, so the terms popup and other
		// popups can resolve their text; dataLoad repeats this load after patching.
		if(GameData.Instance.isLoaded == false)
		{
			GameData.Instance.Format();
			DBReaderString db_reader = new DBReaderString( GameData.Instance.mString );
			db_reader.Load(Text);
		}

		mTitleNetwork = GetComponent<cTitleNetwork>();
		// Socket auto-connect stays off while the title flow runs its own network steps.
		SocketIOController.Instance.SetAutoConnect(false);
		
		DoTitleShow();
	}
	public override void Start()
	{
		base.Start();
        ESoundManager.Instance.playEx(1, "Sound_BGM_Title", "ogg", ESoundManager.ESoundType.BGM);
    }

    public void ShowInfoUI(bool isShow)
	{
		UpdatePanel.SetActive(isShow);
	}

	/// <summary>
	/// Hands GoPatch to PatchManager.OnComplete before loading the Patch scene additively, so the
	/// title scene stays loaded and receives the callback.
	/// </summary>
	public void GoAuthCheck()
	{
		ShowInfoUI(false);
		mTouchTheScreenBox.SetActive(false);
        
        PatchManager.OnComplete = this.GoPatch;
        UnityEngine.SceneManagement.SceneManager.LoadScene("Patch", LoadSceneMode.Additive);
    }

	public void GoPatch()
	{
		if(mbGoPatch == true)
			return;
		mbGoPatch = true;

		GameObject obj = Resources.Load("UI/UIPatch") as GameObject;
		mPatchObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, obj);
		cUIPatchManager patch_manager = mPatchObj.GetComponent<cUIPatchManager>();
		// Registers the patch UI as a download observer; the completion callback removes it again.
		DowndLoadAssetBundle.Instance.AddObserver(patch_manager);
		
        mTitleBackgroundRoot.SetActive(true);
        mWebToonObject.SetActive(false);


		// Runs once patching is over or skipped: tears down the comic view and patch UI, marks all
		// bundles cached so later Patch_Mk2 calls complete at once, and picks the login path.
		patch_manager.OnComplete = () => {
            mTitleBackgroundRoot.SetActive(true);
            mWebToonObject.SetActive(false);

			// Destroying mWebToonObject immediately makes the checks in RunWebToon fail, which
			// ends the comic loop at its next step.
			DestroyImmediate(mWebToonObject);
            mWebToonObject = null;

            Destroy(mPatchObj);
            
            DowndLoadAssetBundle.Instance.RemoveObserver(patch_manager);
            mPatchObj = null;
            patch_manager = null;

			AssetBundleManager.Instance.IsCachedAllBundle = true;

			// With social login, a stored last user ID leads to an automatic sign-in; an empty one
			// shows the Google button and waits for the player.
			if (GlobalData.Instance.isSocialLogin)
			{
				string LastUser = cCustomPrefs.GetString(PlayerPrefsString.GetLastUserID(), string.Empty);
				if (string.IsNullOrEmpty(LastUser))
				{
                    showGoogleLogin();
			    }
			    else
			    {
                    doGoogleLogin();
				}
			}
			else
			{
                dataLoad();
            }

            Protocol.RequestFunnel(EFunnelType.FUNNEL_PATCH_FINISH);
        };

        Patch_Mk2(patch_manager);
    }

    #region PATCH_SCRIPT

    void Patch_Mk1(cUIPatchManager patch_manager)
    {
        mPatchController.Prepair(new string[] { "0" }, (int patch_count) => {
			if(patch_count == 0)
			{
                mIsPatch = false;

				patch_manager.OnComplete.Invoke();
            }
			else
			{
                mIsPatch = true;
                Protocol.RequestFunnel(EFunnelType.FUNNEL_PATCH_START);

                long size = mPatchController.PatchProgress.TotalSize;
				// Byte말고 다른 사이즈로 바꿔준다.
				LocalDefine.ESizeType sizeType	=	LocalDefine.GetSizeType(size);
			
				TextAsset PatchAsk= Resources.Load("Text/PatchAsk") as TextAsset;
				string patch_msg = string.Format(PatchAsk.text, LocalDefine.GetSize(size, sizeType), sizeType.ToString() );
				Popup p	=	Popup.Show(patch_msg, Popup.Type.OKCANCEL);
				p.clickOk	=	delegate()
				{
                    if (mPatchController.PatchProgress.TotalSize > 10485760L)
                    {
                        StartCoroutine(RunWebToon(Random.Range(1, 3), 0));
                    }
                    
                    mPatchController.StartPatch();//	-> 진행.
				};
				
				p.clickCancel = delegate() {
                    TapjoyIntegration.Quit();
                };
            }
        });
    }

	/// <summary>
	/// Does nothing but complete when bundles are already cached. Otherwise it readies the
	/// download; a positive size asks the player before downloading and then caching, and a zero
	/// size only caches. Every path that goes on ends in patch_manager.OnComplete.
	/// </summary>
	void Patch_Mk2(cUIPatchManager patch_manager)
	{
        if (AssetBundleManager.Instance.IsCachedAllBundle == false)
        {
            DowndLoadAssetBundle.Instance.ReadyDownloadAssetBundle(() => {

				long l_DownloadSize = DowndLoadAssetBundle.Instance.GetAllDownloadSize();
					
				if(l_DownloadSize > 0)
				{
					mIsPatch = true;
						
					// Byte말고 다른 사이즈로 바꿔준다.
					LocalDefine.ESizeType sizeType = LocalDefine.GetSizeType(l_DownloadSize);
					
					// PatchAsk is a format string: the first placeholder takes the converted size,
					// the second the unit name from GetSizeType.
					TextAsset kPatchAsk = Resources.Load("Text/PatchAsk") as TextAsset;
					string kPatchMsg = string.Format(kPatchAsk.text, LocalDefine.GetSize(l_DownloadSize, sizeType), sizeType.ToString() );

					Popup kPoup	= Popup.Show(kPatchMsg, Popup.Type.OKCANCEL);
					kPoup.clickOk = () => {
                        // Only downloads larger than 10485760 start the comic loop; integer
                        // Random.Range excludes its upper bound, so the first panel appears after
                        // 1 or 2 seconds.
                        if (l_DownloadSize > 10485760L)
                        {
                            StartCoroutine(RunWebToon(Random.Range(1, 3), 0));
                        }

                        DowndLoadAssetBundle.Instance.StartDownloadAllAsset(() => {
                            DowndLoadAssetBundle.Instance.StartCacheAllAsset(() => {
                                patch_manager.OnComplete.Invoke();
                            });
                        });
					};
					
					// Declining calls TapjoyIntegration.Quit, and OnComplete is not invoked.
					kPoup.clickCancel = () => {
                        TapjoyIntegration.Quit();
                    };
				}
				else
				{
                    DowndLoadAssetBundle.Instance.StartCacheAllAsset(() => {
                        patch_manager.OnComplete.Invoke();
                    });
				}
                
            });
        }
        else
        {
            patch_manager.OnComplete.Invoke();
        }
    }

    /// <summary>
    /// Shows the comic panels in a cycle. A positive delay waits, then swaps the title background
    /// for mWebToonObject. The panel at mWTIdx replaces the current one and stays for its first
    /// Spine animation's duration plus 3 seconds, or 15 seconds without skeleton data. The method
    /// then recurses with the next index while the container is active: index 2 is followed by (2 +
    /// 1) % 3 = 0.
    /// </summary>
    IEnumerator RunWebToon(int delay, int mWTIdx)
    {
        if(delay > 0)
        {
            yield return new WaitForSeconds(delay);

            // The title screen or container may be destroyed during the wait, for instance by the
            // patch completion callback; Unity's null check also catches destroyed objects.
            if (this == null || mTitleBackgroundRoot == null || mWebToonObject == null)
            {
                yield break;
            }

            mTitleBackgroundRoot.SetActive(false);
            mWebToonObject.SetActive(true);
        }

        string prefab_name = mWTPrefabName[mWTIdx];

        if (mWebToonCur != null)
            Destroy(mWebToonCur);

        if(mDicWebToon.ContainsKey(mWTPrefabName[mWTIdx]) == false)
        {
            GameObject pf = Resources.Load(LocalDefine.GetConcatString("UI/", prefab_name)) as GameObject;
            mDicWebToon.Add(prefab_name, pf);
        }
        
        mWebToonCur = NGUITools.AddChild(mWebToonObject, mDicWebToon[prefab_name]);

        SkeletonAnimation sa = mWebToonCur.GetComponentInChildren<SkeletonAnimation>();
        float ani_time = 15;    // default time

        if (sa != null)
        {
            Spine.SkeletonData sd = sa.skeletonDataAsset.GetSkeletonData(true);
            if (sd != null)
            {
                ani_time = sd.animations.Items[0].duration + 3;
            }
        }
        yield return new WaitForSeconds(ani_time);

        // The loop ends once the container is destroyed or hidden; each round nests a new
        // coroutine inside the previous one, and the outer ones finish when it does.
        if (mWebToonObject != null && mWebToonObject.activeInHierarchy == true)
        {
            mWTIdx = (mWTIdx + 1) % mWTPrefabName.Length;
            yield return StartCoroutine(RunWebToon(0, mWTIdx));
        }
    }

    #endregion

    #region DATA_LOAD_SCRIPT

    /// <summary>
    /// Shows the Google button and hides the info panel; the flow pauses here until a sign-in is
    /// started again.
    /// </summary>
    void showGoogleLogin()
	{
		mBtnGooglePlusObject.SetActive(true);
        ShowInfoUI(false);
    }

	/// <summary>
	/// Signs in through Google Play Games. On success the player ID is saved Base64-encoded as the
	/// last user ID and kept in mNUSCMD before dataLoad; on failure the Google button returns. The
	/// login message is set after Authenticate is called, so it shows while the callback is
	/// pending.
	/// </summary>
	void doGoogleLogin()
	{
		GlobalData.Instance.UserInfo.mEmail = string.Empty;
		mBtnGooglePlusObject.SetActive(false);

		GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = false;
		GooglePlayGames.PlayGamesPlatform.Activate();
		UnityEngine.Social.localUser.Authenticate((bool success) => 
		{
			if(success == true)
			{
				// Base64 of the UTF-8 bytes; for example an ID "ab" becomes "YWI=".
				string uid_encode = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(UnityEngine.Social.localUser.id));
				
				cCustomPrefs.SetString(PlayerPrefsString.GetLastUserID(), uid_encode, false );
				cCustomPrefs.Save_GlobalData();

				GlobalData.Instance.UserInfo.mNUSCMD = UnityEngine.Social.localUser.id;
				dataLoad();
			}
			else
			{
				showGoogleLogin();
			}
		});
		
		ShowInfoUI(true);
		mMessage.text = DataString.Get("UI_TEXT_LOGIN_ING");
	}

	void doGoLobby()
	{
		GoLobby();
	}

	/// <summary>
	/// Reuses loaded data only when nothing was patched. Otherwise it clears GameData, reloads the
	/// string table and loads game data asynchronously, with mMessage showing progress and
	/// OnLoadComplete moving on to DBLoadComplete.
	/// </summary>
	void dataLoad()
	{
		mTouchTheScreenBox.SetActive(false);

		if(GameData.Instance.isLoaded && mIsPatch == false)
		{
			DBLoadComplete();
		}
		else
		{
			GameData.Instance.Format();
			DBReaderString db_reader = new DBReaderString( GameData.Instance.mString );
			db_reader.Load(Text);
			
			ShowInfoUI(true);
			// Starts the progress text at 0 by replacing the <>PERCENT<> token.
			mMessage.text = DataString.Get("UI_TEXT_LOAD_GAME_DATA1", "<>PERCENT<>", 0);

			GameData.Instance.OnLoadComplete = delegate()
			{
				DBLoadComplete();
			};

			GameData.Instance.Load(mMessage);
		}
	}

	IEnumerator LoadCacheAsset()
	{
		List<PatchInfoBase> cacheList = mPatchController.CacheList;
		yield return ABManager.Instance.LoadCacheAsset(cacheList, mMessage);

		GameData.Instance.Load(mMessage);
	}

	void DBLoadComplete()
	{
		mTouchTheScreenBox.SetActive(false);
		mMessage.text = DataString.Get("UI_TEXT_UPDATE_NETWORK_DATA","<>PERCENT<>",0);
		
		startTitleNetwork();
	}

	/// <summary>
	/// Runs the title network step with mMessage as its label; when it finishes, the info panel
	/// hides and the touch prompt appears for the player to continue.
	/// </summary>
	void startTitleNetwork()
	{
		ShowInfoUI(true);
		mTitleNetwork.DoNetwork( () => {
			ShowInfoUI(false);
			mTouchTheScreenBox.SetActive(true);
				
		}, this, mMessage );
	}

    #endregion

	/// <summary>
	/// A stored terms flag of 1 skips the terms popup. Any other value, including the default 0,
	/// shows the popup, and 1 is stored only when the player presses OK.
	/// </summary>
	void DoTitleShow()
	{
		int termAgree	=	cCustomPrefs.GetInt(PlayerPrefsString.GetTermAgree(), 0);
		
		if(termAgree == 1)
		{
			GoAuthCheck();
		}
		else
		{
			GameObject obj = LocalDefine.GetPopupPrefab("Popup_Terms_New");
			GameObject o = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, obj);
			cTermsNew t = o.GetComponent<cTermsNew>();
			t.setData();
			t.clickOk	=	delegate()
			{
				cCustomPrefs.SetInt(PlayerPrefsString.GetTermAgree(), 1, false);
				GoAuthCheck();
			};
		}
	}

	/// <summary>
	/// Removes hero -999 once stage 10108 is cleared, and destroys the patch UI if it is still
	/// present.
	/// </summary>
	public void GoLobby()
	{
		if(GlobalData.Instance.UserInfo.mField.isStageClear(10108))
		{
			GlobalData.Instance.UserInfo.RemoveHero(-999);
		}
		if (mPatchObj != null)
		{
			Destroy(mPatchObj);
			mPatchObj = null;
		}

		mTouchTheScreenBox.SetActive(false);

		// With deep link state 1, doDeepLink is tried first and the lobby loads only if it returns
		// false; any other state loads the lobby. The state becomes 2 in every case.
		if(NativeHandler.mDeepLinkState == 1)
        {
            if(!NativeHandler.doDeepLink())
            {
                SceneChanger.LoadLevel("Lobby");
            }
        }
        else
        {
            SceneChanger.LoadLevel("Lobby");
        }

        NativeHandler.mDeepLinkState = 2;
        Native.ShowPromotionBanner();
	}
	
	/// <summary>
	/// Without social login the register step runs; with it, the existing account is continued on
	/// the server.
	/// </summary>
	public override void GoLoginContinue()
	{
		bool isSNS = GlobalData.Instance.isSocialLogin;

		if(isSNS == false)
		{
			GoRegister(); 
		}
		else
		{
			SNSContinue();
		}
	}
	
	/// <summary>
	/// Social login users go to the Register scene.
	/// </summary>
	public override void GoRegister()
	{
		ShowInfoUI(false);

		bool isSNS = GlobalData.Instance.isSocialLogin;
		
		if(isSNS == true)
		{
			SceneChanger.LoadLevel("Register");
		}
		else
		{
			// 아닐 경우는 이 스크립트 상에서 호출해줘야만 한다.
			LoadRegister( this );
		}
	}
	
	/// <summary>
	/// Locks the screen for the request; Protocol.OnFinish unlocks it whatever the outcome.
	/// </summary>
	void SNSContinue()
	{		
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = ( bool is_success) =>
		{
			ScreenLock.Instance.UnLock();
		};

		if(GlobalData.Instance.isSocialLogin)
        {
			Protocol.ContinueSNS( GlobalData.Instance.UserInfo.mNUSCMD, GlobalData.Instance.UserInfo.mNUSCMD, new tNetworkReceiver(this,ResultSNSContinue, cNetworkManager.ERetryType.ForceRetry) );
		}
		else
        {
			Protocol.ContinueSNS( GlobalData.Instance.UserInfo.mNUSCMD, "1234", new tNetworkReceiver(this,ResultSNSContinue, cNetworkManager.ERetryType.ForceRetry) );	
		}
	}

	/// <summary>
	/// A non-200 result shows a message chosen by status and reports 0 to the queue: 403 wrong
	/// password, 404 unknown ID, anything else a network error popup. Global errors skip the popup.
	/// On 200 the device_pw, the time and an optional pvp_user_min_level are stored before the
	/// method reports 1.
	/// </summary>
	void ResultSNSContinue(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int code = res.Status;

		if(code != 200)
		{
			if(res.is_global_error == true)
			{
				next_step_callback(0);
				return;
			}

			switch(code)
			{
			case 403:
				// 암호가 틀렸을 때
				Popup.Show(DataString.Get("POPUP_PASSWORD_INPUT_WRONG"));
				break;
				
			case 404: // db에 존재하지 않는 경우(not exist id)
				Popup.Show(DataString.Get("USER_NICK_INVAILD"));
				break;
				
			default:
				Popup p	=	Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
				p.clickOk	=	delegate()
				{
				};	
				break;
			}
			
			next_step_callback(0);
			return;
		}
		
		ShowInfoUI(false);

		// 데이타 지우기전 약관동의확인
		int terms_agree = cCustomPrefs.GetInt( PlayerPrefsString.GetTermAgree(), 0 );
		// The terms flag is read before DoLogOut and written back after it, so the player is not
		// asked to accept the terms again.
		cGameOption.DoLogOut(this, false);
		// 지웠던 약관동의값 복구
		cCustomPrefs.SetInt(PlayerPrefsString.GetTermAgree(), terms_agree, false);
		
		//로컬 디비기록
		string uid_encode = System.Convert.ToBase64String( System.Text.Encoding.UTF8.GetBytes(GlobalData.Instance.UserInfo.mNUSCMD) );
		cCustomPrefs.SetString(PlayerPrefsString.GetLastUserID(), uid_encode, false );
		cCustomPrefs.SetInt(PlayerPrefsString.GetDevicePw(), (int)res.ResultJson["device_pw"], false);

		GlobalData.Instance.UserInfo.mDevicePw = (int)res.ResultJson["device_pw"];

		GameInfo.Instance.serverTime = (int)res.ResultJson["time"];

		// 아레나 작업
		if(res.ResultJson.Contains("pvp_user_min_level"))
		{
			GlobalData.Instance.UserInfo.pvp_user_min_level = (int)res.ResultJson["pvp_user_min_level"];
		}

		next_step_callback(1);
	}
	
	/// <summary>
	/// Chat is turned off once the title screen has faded in.
	/// </summary>
	public override void OnFadeInFinished()
	{
		cChatManager.Instance.ActiveChat( false );
	}
}
