/*
 * Runs the startup sequence as chained coroutines. It fetches the encrypted target info and
 * decrypts it to set up connection endpoints and version limits, then reads the server status to
 * handle maintenance, shows any update popup and finally sets COMPLETE. PatchManager polls mState
 * to follow progress. Failures set a negative state and show a popup whose OK quits the app. There
 * are also helpers that decompress and store a bundle, and properties that report download
 * progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;
using SevenZip;

public class Patcher : MonoBehaviour
{
	public const string _ROOT			= "http://download.game.example";	
	
	public static 	string					_dPROJNAME				= "/service";
	/// <summary>
	/// Built once during static initialization, so later changes to _dPROJNAME do not reach it.
	/// </summary>
	private static 	string					_CDN_ROOT				= _ROOT + _dPROJNAME + "/info";
	/// <summary>
	/// Filled from the "cdn" value of the target info and exposed through CDN_PATCH_URL.
	/// </summary>
	private static 	string					_CDN_PATCH_URL			= string.Empty;
	
	private const 	string					_QA_PACKAGE_BYPASS_IP	= "http://10.10.60.187:8184";
	private const 	string					IXVETOR_IP 				= "http://10.10.60.184:8184";
	/// <summary>
	/// Measured in seconds against summed Time.deltaTime.
	/// </summary>
	private const 	int						_dSERVER_TIME_OUT		= 300;
	private string 	cur_ver_code			= string.Empty;
    private string 	help_url				= "http://cafe.naver.com/examplecafe/10496";
	private string 	market_url				= string.Empty;
	private string 	ver_chk_msg				= string.Empty;

	public static string CDN_PATCH_URL { get { return _CDN_PATCH_URL; } }

	/// <summary>
	/// Polled every frame by PatchManager, which shows a label for each state.
	/// </summary>
	public PatchState				mState					= PatchState.STOP;
	private int						mCurrentCount			= 0;
	private long					mNowFileSize			= 0;
	private long					mTotalSize				= 0;
	private long					mCurrentDownloadSize	= 0;
	private long					mDownloadSize			= 0;
	
	private cServerCheck			mServerCheck				= null;
	
	private int agreePatch;
	
	/// <summary>
	/// These default to the local version code and are overwritten by parseLiveCDN when the JSON
	/// gives limits.
	/// </summary>
	private int cur_ver;
	private int min_ver;
	private int max_ver;
	
	private bool					is_show_update_popup	= false;
	private	bool					force_update			= false;

    /// <summary>
    /// Each error value is the negative of its step, and CHECK is implicitly 2 because it follows
    /// START = 1.
    /// </summary>
    public enum PatchState : int
    {
        STOP = 0,
        START,
        CHECK,
        CHECK_ERROR = -2,
        AUTH = 4,           			// 인증 서버에서 목표 주소 확인
        AUTH_ERROR = -4,
        SERVER_CHECK = 5,               // 운영 서버 상세 체크
        SERVER_CHECK_ERROR = -5,
        TARGET_INFO = 6,    			// 해당 주소에 있는 목표 정보 요청
        TARGET_INFO_ERROR = -6,
        CHECK_HACK = 7,
        CHECK_HACK_ERROR = -7,
        TARGET_INFO_ERROR_NO_SUPPORT = -8,
        COMPLETE = 99,
    }

	
	/// <summary>
	/// Float division never throws, so a zero total gives NaN or infinity. For example, 300 bytes
	/// of finished files plus 50 of the current file, out of a 1000-byte total, gives 0.35.
	/// </summary>
	public float TotalPercent { get { return (float)CurrentTotalDownloadSize / (float)TotalDownloadSize; } }
	public float CurrentPercent { get { return (float)CurrentDownloadSize / (float)CurrentFileSize; } }
	public int CurrentCount { get { return mCurrentCount; } }
	public long CurrentFileSize { get { return mNowFileSize; } }
	public long CurrentDownloadSize { get { return mCurrentDownloadSize; } }
	public long TotalDownloadSize { get { return mTotalSize; } }
	/// <summary>
	/// Bytes of finished files plus bytes received so far for the current file.
	/// </summary>
	public long CurrentTotalDownloadSize { get { return mDownloadSize + mCurrentDownloadSize; } }

	/// <summary>
	/// The name may contain subfolders, and saveBundle creates them.
	/// </summary>
	private static string getBundlePath(string name)
	{
		return Application.persistentDataPath + "/download/" + name;
	}

	/// <summary>
	/// Decompresses with SevenZipHelper and overwrites any existing file at the bundle path. Any
	/// exception during decompression or writing returns false instead of propagating.
	/// </summary>
	private bool saveBundle(byte[] compressed_contents, string name)
	{
    	try
        {
	        byte[] contents = SevenZipHelper.Decompress(compressed_contents);
	        string cache_path = getBundlePath(name);

			string dir = Path.GetDirectoryName(cache_path);
	        if (!Directory.Exists(dir))
				Directory.CreateDirectory(dir);
			FileStream fs = new FileStream(cache_path, FileMode.Create, FileAccess.Write, FileShare.Write);
			fs.Seek(0, SeekOrigin.Begin);
			fs.Write(contents, 0, contents.Length);
			fs.Flush();
        	fs.Close();
        }
        catch (System.Exception)
        {
        	return false;
        }
        return true;
	}
	
	/// <summary>
	/// Needs this component active on a GameObject, since it relies on StartCoroutine.
	/// </summary>
	public void StartPatch()
	{
		StartCoroutine(startPatch());
	}
	
	/// <summary>
	/// Stops early after a target-info or server-check error. Otherwise UpdateCheck always runs,
	/// and the hybrid event check follows it.
	/// </summary>
	IEnumerator startPatch()
	{
		yield return StartCoroutine(ieStartTargetInfo());
		if( mState == PatchState.TARGET_INFO_ERROR || mState == PatchState.TARGET_INFO_ERROR_NO_SUPPORT )
		{
			yield break;
		}
		
		yield return StartCoroutine(ServerCheck());
		if( mState == PatchState.SERVER_CHECK_ERROR )
		{
			yield break;
		}
		
		yield return StartCoroutine(UpdateCheck());
		
		cUIRootPopup.CheckHybridEvent();
	}
	
	private void checkNextStep()
	{
		mState = PatchState.COMPLETE;
	}
	
	// 테트리스 버젼 체크
	private void resultCheckTetris(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
     	if (status != 200)
        {
        	if( res.is_global_error == true )
			{
				next_step_callback(0);		// 통신에러 실패.
				return;
			}

        	Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
        	                                   DataString.GetNetErrMsg(res), Popup.Type.OK);
        	popup.clickOk = () =>
			{
            	checkVersion();     // 로컬 버젼
            	next_step_callback(0);   // 통신에러 실패.
	        };
	        return;
	    }

    	checkVersion();	// 로컬 버젼
    	next_step_callback(1);   // 통신 성공.
	}
	
	private void checkVersion()
	{
		mState = PatchState.COMPLETE;
	}

	/// <summary>
	/// Shows nothing and finishes at once when is_show_update_popup is false. The optional popup
	/// appears only when cur_ver &lt; max_ver, and its cancel lets the sequence go on to COMPLETE.
	/// </summary>
	IEnumerator UpdateCheck()
	{
		

		if (is_show_update_popup)
		{
			// 강제 업데이트
			if (force_update)
			{
				// Nothing in this branch clears clicked, so the coroutine stays here; the popup's
				// cancel quits the app.
				bool clicked = true;
				
				GameObject popup = (GameObject) LocalDefine.GetPopupPrefab("Popup_NoticeVersionCheck");
				GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup);
				cPopupVersionCheck ui = obj.GetComponent<cPopupVersionCheck>();
				ui.SetData(help_url, market_url, "Update", ver_chk_msg);
				ui.clickCancel = () =>
				{
					TapjoyIntegration.Quit();
				};
				while (clicked == true)
				{
					yield return null;
				}
			}
			else
			{
				// 최신 버전 체크
				if (cur_ver < max_ver)
				{
					bool clicked = true;
					
					GameObject popup = (GameObject) LocalDefine.GetPopupPrefab("Popup_NoticeVersionCheck");
					GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup);
					cPopupVersionCheck ui = obj.GetComponent<cPopupVersionCheck>();
					ui.SetData(help_url, market_url, "Update", ver_chk_msg);
					ui.clickCancel = () =>
					{
						clicked = false;
					};
					while (clicked == true)
					{
						yield return null;
					}
				}
			}
		}
		
		checkNextStep();
	}

	/// <summary>
	/// Requests target_enc.info, decrypts the text with key and passes it to parseLiveCDN. It then
	/// turns any error state that parsing set into an error popup.
	/// </summary>
	IEnumerator ieStartTargetInfo()
	{
		mState = PatchState.TARGET_INFO;
		
		float timeout = _dSERVER_TIME_OUT;
        float sum = 0.0f;

		string url_target_info = _CDN_ROOT + "/target_enc.info";
		string encryipt_text;
		// Non-null post data makes this a POST with a one-byte body, sent with the no-cache
		// headers.
		using (WWW www = new WWW(url_target_info, new byte[1], Util.getNoCacheHeaderForUnity5()))
		{
			yield return www;
			

			timeout = _dSERVER_TIME_OUT;
			sum = 0.0f;

			// The wait ends on completion, on an error, or after about 300 seconds of frame time.
			while (!www.isDone && string.IsNullOrEmpty(www.error) && sum < timeout)
			{
				sum += Time.deltaTime;
				yield return null;
			}
			if (www.error != null)
			{
				showConnectCDNErrorPopup(string.Empty);
				mState = PatchState.TARGET_INFO_ERROR;
				yield break;
			}
			// Read inside the using block because the WWW is disposed when the block ends.
			encryipt_text = www.text;
		}
		yield return StartCoroutine(parseLiveCDN(Crypto.AES_decrypt(encryipt_text, key)));
		
		if( mState == PatchState.TARGET_INFO_ERROR )
		{
			showServerErrorPopup("(code 200)");
			yield break;
		}
		if( mState == PatchState.TARGET_INFO_ERROR_NO_SUPPORT )
		{
			showServerErrorPopup("\n(This version is no more supported.)");
			yield break;
		}
    }

	/// <summary>
	/// Downloads server.info and fills mServerCheck from it. During maintenance it blocks here
	/// until a free pass is confirmed; if there is no free pass, the app quits.
	/// </summary>
	IEnumerator ServerCheck(){
		mState = PatchState.SERVER_CHECK;
		string url_server_check = _CDN_ROOT + "/server.info";
		string json_string;

		using (WWW www = new WWW(url_server_check, new byte[1], Util.getNoCacheHeaderForUnity5()))
		{
			yield return www;
			// 사이즈가 너무 작아서 크기에 대한 정보 시간동안 다운로드하지 않을 경우 시간 체크.
			float timeout = _dSERVER_TIME_OUT;
			float sum = 0.0f;

			while (!www.isDone && string.IsNullOrEmpty(www.error) && sum < timeout)
			{
				sum += Time.deltaTime;
				yield return null;
			}
			if (www.error != null)
			{
				showConnectCDNErrorPopup(string.Empty);
				mState = PatchState.SERVER_CHECK_ERROR;
				yield break;
			}
			json_string = www.text;
		}

		mServerCheck = new cServerCheck();
        try
        {
			JsonData server_check_json_data					= JsonMapper.ToObject(json_string);

			JsonData data = null;

			Connector.mTargetType = 6;	// 구글

			// The target type is assigned just above, so the nested section is the one read here.
			if (Connector.mTargetType == 6)	// 구글
			{
				data = server_check_json_data["Android"]["Google_KR"];
			}
			else
			{
				data = server_check_json_data;
			}

			// Keys the JSON omits keep the constructor's defaults of false and empty.
			if (((IDictionary)data).Contains ("maintenance") == true)
			{
				mServerCheck.maintenance		= (bool)data["maintenance"];
			}

			if (((IDictionary)data).Contains ("server_on") == true)
			{
				mServerCheck.server_on			= (bool)data["server_on"];
			}

			if (((IDictionary)data).Contains ("message") == true)
			{
				mServerCheck.message			= (string)data["message"];
			}
			
			if (((IDictionary)data).Contains ("link") == true)
			{
				mServerCheck.link				= (string)data["link"];
			}
		}
       	catch (System.Exception e)
       	{
			// Reached when the JSON is malformed or does not fit the expected shape.
			showServerErrorPopup("(code 100)");
			mState = PatchState.SERVER_CHECK_ERROR;
			yield break;
		}

		// Without maintenance this is false, so the wait loop at the end exits at once.
		bool bWaitNext = mServerCheck.maintenance;

		bool bFreePass = false;

		bool bClickOK = false;
		
		if (mServerCheck.maintenance == true)
		{
			Popup p = null;
			// With an empty link a plain popup is shown. Otherwise cancel opens the link and
			// leaves the popup open, so the user can still press OK.
			if (mServerCheck.link == string.Empty)
			{
				p			= Popup.Show(mServerCheck.message); 
			}
			else
			{
				p			= Popup.Show(mServerCheck.message, Popup.Type.OKLINK);
				p.closeAtCancel = false;
				p.clickCancel = () =>
				{
					Application.OpenURL(mServerCheck.link);
				};
			}
			
			p.clickOk	 		= () =>
			{
				// Ignores repeated taps while a free-pass request is pending; OnFinish resets the
				// flag.
				if( bClickOK == true )
					return;
				
				bClickOK = true;
				
				if( mServerCheck.server_on == true )
				{
					// Lets the game continue only when the request granted a free pass, and quits
					// otherwise.
					Protocol.OnFinish = ( bool is_success ) =>
					{
						bClickOK = false;
						
						if( bFreePass == true )
						{
							bWaitNext = false;
						}
						else
						{
							TapjoyIntegration.Quit();
						}
					};
					
					Protocol.ServerCheckFreePass(new tNetworkReceiver(this, (tResult res, cNetworkManager.NextQueueDelegate next_step_callback) =>
					{
						int status = res.Status;
				  		if (status != 200)
				     	{
				     		if( res.is_global_error == true )
							{
								next_step_callback(0);		// 통신에러 실패.
								return;
							}
							
				        	Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
				        	popup.clickOk = () =>
							{
				            	next_step_callback(0);   // 통신에러 실패.
					        };
					        return;
					    }
					    
					    // bFreePass is set only from a successful response, and only a value of 1
					    // grants the pass.
					    if ( ((IDictionary)res.ResultJson).Contains("free_pass") == true)
						{
								bFreePass				= (Util.ParseInt(res.ResultJson["free_pass"])  == 1);
						}
						
						next_step_callback(1);   // 통신 성공.
					}, cNetworkManager.ERetryType.ForceRetry));
					
				}
				else
				{
					TapjoyIntegration.Quit();
				}
			};
		}

		while (bWaitNext == true)
		{
			yield return null;
		}
	}
    
    /// <summary>
    /// Builds the decryption key for the target info again on every access.
    /// </summary>
    private string key
	{
		get
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append("AES_");
			sb.Append("KEY_");
			sb.Append("PLAC");
			sb.Append("EHOL");
			sb.Append("DER_");
			sb.Append("0000");
			sb.Append("0000");
			sb.Append("0000");
			return sb.ToString();
		}
	}

	/// <summary>
	/// Loads the message text from Resources, appends err_msg, and quits the app on OK.
	/// </summary>
	void showConnectCDNErrorPopup(string err_msg)
	{
		TextAsset textAsset = (TextAsset) Resources.Load("UI_Strings/connect_error_message");
		Popup popup = Popup.Show(LocalDefine.GetConcatString(textAsset.text, err_msg));
		popup.clickOk = () =>
		{
			// App quit
			TapjoyIntegration.Quit();
		};
	}
	
	void showAuthPopup()
	{
		TextAsset textAsset = (TextAsset) Resources.Load("UI_Strings/auth_message");
		Popup popup = Popup.Show(textAsset.text);
		popup.clickOk = () =>
		{
			// App quit
			TapjoyIntegration.Quit();
		};
	}

	/// <summary>
	/// The suffix, such as "(code 100)", tells which step failed.
	/// </summary>
	void showServerErrorPopup(string err_msg)
	{
		TextAsset textAsset = (TextAsset) Resources.Load("UI_Strings/server_check_message");
		Popup popup = Popup.Show(LocalDefine.GetConcatString(textAsset.text, err_msg));
		popup.clickOk = () =>
		{
			// App quit
			TapjoyIntegration.Quit();
		};
	}

	IEnumerator parseCDN(string json)
	{
		JsonData data = JsonMapper.ToObject(json);

		string ip			= string.Empty;
		string ip2			= string.Empty;
		string chat_ip		= string.Empty;
		string port_a		= string.Empty;
		string port_c		= string.Empty;
		string port_s		= string.Empty;
		
		if (((IDictionary)data).Contains ("cdn")) 		_CDN_PATCH_URL	= (string)data["cdn"];
		if (((IDictionary)data).Contains ("ip")) 		ip				= (string)data["ip"];
		if (((IDictionary)data).Contains ("ip2")) 		ip2				= (string)data["ip2"];
		else							ip2				= ip.Replace("http", "https");

		if (((IDictionary)data).Contains ("chat_ip")) 	chat_ip			= (string)data["chat_ip"];
		else							chat_ip			= ip;

		if (((IDictionary)data).Contains ("port_a")) 	port_a			= (string)data["port_a"];
		if (((IDictionary)data).Contains ("port_c")) 	port_c			= (string)data["port_c"];
		if (((IDictionary)data).Contains ("port_s")) 	port_s			= (string)data["port_s"];

		if (_CDN_PATCH_URL.Equals (string.Empty) || ip.Equals (string.Empty) || port_a.Equals (string.Empty) || port_c.Equals (string.Empty) || port_s.Equals (string.Empty) )
		{
			mState = PatchState.TARGET_INFO_ERROR;
			yield break;
		}

		string game_uri		= ip + ":" + port_a;
		if (Connector.mTargetType == 2)
		{
			// QA 망인 경우
			game_uri = _QA_PACKAGE_BYPASS_IP;
		}
		
		if (Connector.mTargetType == 3)
		{
			// 안진 망인 경우
			game_uri = IXVETOR_IP;
		}
		
		string chat_uri		= chat_ip + ":" + port_c;
		string newland_url	= ip2 + ":" + port_s;
		GameInfo.Instance.initConnector (game_uri, chat_uri, newland_url);
	}

	/// <summary>
	/// Sets the version limits and update flags from the platform section, then picks the entry for
	/// the running version, or entry "0" when there is none. Unlike parseCDN it does not require
	/// "cdn", so _CDN_PATCH_URL keeps its previous value when the key is absent.
	/// </summary>
	IEnumerator parseLiveCDN(string json)
	{
		JsonData info = JsonMapper.ToObject(json);

		string ip			= string.Empty;
		string ip2			= string.Empty;
		string chat_ip		= string.Empty;
		string port_a		= string.Empty;
		string port_c		= string.Empty;
		string port_s		= string.Empty;


		cur_ver	= GlobalData.VersionCode;
		cur_ver_code = cur_ver.ToString();
		min_ver	= cur_ver;
		max_ver	= cur_ver;

		JsonData data = null;

		JsonData target_info = null;

		data = info["Android"]["Google_KR"];

		if (((IDictionary)data).Contains("min_version")) min_ver	= Util.ParseInt(data["min_version"]);
		if (((IDictionary)data).Contains("max_version")) max_ver	= Util.ParseInt(data["max_version"]);

		if (((IDictionary)data).Contains("market_url")) market_url	= (string)data["market_url"];
		if (((IDictionary)data).Contains("help_url")) help_url		= (string)data["help_url"];

		if (((IDictionary)data).Contains("is_show_update_popup"))
		{
			is_show_update_popup = (bool)data["is_show_update_popup"];
		}
		else
		{
			// When the key is absent the popup is shown by default.
			is_show_update_popup = true;	// default는 팝업을 보여준다
		}

		if (((IDictionary)data).Contains("ver_chk_msg"))	ver_chk_msg	= (string)data["ver_chk_msg"];

		// For example, version 105 with min 100 and max 110 and a "105" entry is not forced, but
		// the optional popup still appears because 105 < 110. Version 99 would be forced.
		force_update = cur_ver < min_ver || !((IDictionary)data).Contains(cur_ver_code);
		if( data.ContainKey(cur_ver_code) )	// 1이 아니라 현재 버젼.
		{
			target_info = data[cur_ver_code];
		}
		else
		{
			// Falling back to "0" always shows the popup, and force_update is already true in this
			// case.
			is_show_update_popup = true;
			target_info = data["0"];
		}
		

		if (target_info == null)
		{
			mState = PatchState.TARGET_INFO_ERROR;
			yield break;
		}

		if (((IDictionary)target_info).Contains ("cdn")) 		_CDN_PATCH_URL	= (string)target_info["cdn"];
		if (((IDictionary)target_info).Contains ("ip")) 		ip				= (string)target_info["ip"];
		if (((IDictionary)target_info).Contains ("ip2")) 		ip2				= (string)target_info["ip2"];
		else									ip2				= ip.Replace("http", "https");

		if (((IDictionary)target_info).Contains ("chat_ip")) 	chat_ip			= (string)target_info["chat_ip"];
		else									chat_ip			= ip;

		if (((IDictionary)target_info).Contains ("port_a")) 	port_a			= (string)target_info["port_a"];
		if (((IDictionary)target_info).Contains ("port_c")) 	port_c			= (string)target_info["port_c"];
		if (((IDictionary)target_info).Contains ("port_s")) 	port_s			= (string)target_info["port_s"];

		if (ip.Equals (string.Empty) || port_a.Equals (string.Empty) || port_c.Equals (string.Empty) || port_s.Equals (string.Empty) )
		{
			mState = PatchState.TARGET_INFO_ERROR;
			yield break;
		}

		string game_uri		= ip + ":" + port_a;
		if (Connector.mTargetType == 2)
		{
			// QA 망인 경우
			game_uri = _QA_PACKAGE_BYPASS_IP;
		}
		
		if (Connector.mTargetType == 3)
		{
			// 안진 망인 경우
			game_uri = IXVETOR_IP;
		}
		
		string chat_uri		= chat_ip + ":" + port_c;
		string newland_url	= ip2 + ":" + port_s;
		GameInfo.Instance.initConnector (game_uri, chat_uri, newland_url);
	}
}
