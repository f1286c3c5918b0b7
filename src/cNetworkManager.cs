/*
 * Sends JSON requests to the game server one at a time and routes each reply to its receiver, with
 * separate paths for a chat server, an HTTPS server with a client certificate, and a tracking
 * endpoint. Request only enqueues. LateUpdate starts the next queued item while no request is
 * running. Each reply, failure or timeout is then funnelled through MakeResult. MakeResult picks a
 * branch: forced logout, tutorial popup, a batched-sequence split, the receiver's callback, or
 * retry handling by the receiver's ERetryType. DequeueAndRun then either starts the next queued
 * item or ends the chain, clearing the queue and firing the one-shot finish delegates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;

/// <summary>
/// Network 메니져
/// Title 관련이나 다른곳에서 한번쯤 체크할껏 가틍ㄴ경우 채택 아닐경우
/// 최대한 클럭에서 자원 할당만하고 UI에서 처리
/// </summary>
public class cNetworkManager : MonoBehaviour
{
	/// <summary>
	/// CMD = 60000, 로컬에서 만들어진 에러코드 관련
	/// 서버로 부터 받은 데이터는 200보다 큰 에러코드를 가짐
	/// 200 : 성공
	/// </summary>
	public const int ERROR_ENCRYPT_FAILED			= 60001; //암호화 실패
	public const int ERROR_DECRYPT_FAILED			= 60002; //암호화 해독 실패
	public const int ERROR_JSON_PARSE_FAILED		= 60003; //JSON 파싱 실패
	public const int ERROR_NO_RESPONSE				= 60004; //응답 실패

	public const int ERROR_NO_HANDLER = 300;	//처리 핸들러 없음
	public const int ERROR_DB = 500;			//DB 관련 에러
	public const int ERROR_PARAM = 600;			//파라메터 관련 에러
	public const int ERROR_SESSION = 700;		//세션 관련 에러
	public const int ERROR_SESSION_KEY_FAILED = 705;
	public const int ERROR_ALL_KICK = 710;
    public const int ERROR_INDIVIDUAL_KICK = 720;

    private static cNetworkManager gInstance;
	/// <summary>
	/// 접속 URL, SetUri() 호출하여 셋팅한다.
	/// </summary>
	private string mUri;

	/// <summary>
	/// 암호화 Key, SetEncryptKey() 호출하여 셋팅한다.
	/// </summary>
	private string mEncryptKey;

	/// <summary>
	/// 현재 요청중인가?
	/// </summary>
	private bool mIsRequest;

    /// <summary>
    /// Set by SessionOrKickError and cleared only by Init. While it is set, request, request_chat
    /// and request_ssl return before sending anything.
    /// </summary>
    private bool mIgnoreRequest;
	/// <summary>
	/// 현재 요청 시간을 기록 timeout시간 측정
	/// </summary>
	private float mRequestStartTime;

	/// <summary>
	/// Kept so that LateUpdate can build a timeout result for the request in flight without the
	/// HTTP callback.
	/// </summary>
	private string mLastInput;
	private tNetworkReceiver mLastHandler;

	/// <summary>
	/// 패킷을 분별 했는지에 대한.. flag // 해당 flag를 체크해서 UI멈춤 or Result실행
	/// - 같은 패킷이 두번 Result를 수행하는 경우
	///   LateUpdate() 에서 Timeout판정 할 때 예외가 발생할 수 있기 때문에
	/// </summary>
	private bool mIsPossibleMakeResult;

    /// <summary>
    /// GlobalErrorHandle switches on this value only for failures that are not defined errors.
    /// Successes and defined errors go straight to the receiver's callback.
    /// </summary>
    public enum ERetryType
	{
        AskRetry = 0, //다시 실행할껀지? Popup 처리 [Default]
        AskRetryOrLobby = 1, //다시 실행할껀지? Popup or 로비(merge pop) 처리
        ForceRetry = 2, //무조건 재시도 10번 후 타이틀로
        AutoRetry = 3,  //무조건 재시도 무한대 로딩 멈춤 다른건 절대 못함
        NoRetry = 4,  //재시도 하지 않는다 처리 핸들러로 결과만 돌려준다.
        UserDefined = 5
    }

	/// <summary>
	/// Raised on the main server path only: start just before the HTTP send, finish as soon as the
	/// completion callback runs, before the reply is checked.
	/// </summary>
	public static event RequestEventDelegate RequestStartEvent;

	public delegate void RequestFinishDelegate(bool is_success);
	public delegate void RequestEventDelegate();
	public static event RequestEventDelegate RequestFinishEvent;

	public delegate void NextQueueDelegate(int next_step);
	public delegate void ResultDelegate(tResult result, NextQueueDelegate next_step_callback);
	// 패킷이 전송되는 순간 board manager에 패킷 전송 시간 알려주는 delegate (패킷이 연달아 올 경우 X)
	public delegate void LastRequestDelegate(float time);
	public static event LastRequestDelegate LastRequestEvent;
	/// <summary>
	/// One-shot delegates. DequeueAndRun copies them, nulls the fields, then invokes the copies.
	/// This lets a handler register a new one for the next chain.
	/// </summary>
	public static RequestFinishDelegate OnFinish;
	public static RequestFinishDelegate OnNewDateFinish;

	private Queue<tRequestQueueItem> mRequestQueue = new Queue<tRequestQueueItem>();
	private List<cProtocolSequence> mListProtocolSeq = new List<cProtocolSequence>();

	// 한번에 보낸 여러 커맨드의 콜백을 분기시키기 위한 맵
	private Dictionary<int, ResultDelegate> mDicProtocolSeqCB = new Dictionary<int, ResultDelegate>();
	// 한 커맨드로 여러 콜백을 호출시킬때(macro 당 가챠) 커맨드가 중복되어 생기는 문제를 해결하기 위한 리스트
	private List<ResultDelegate> mProtocolResultList = new List<ResultDelegate>();

	public bool IsRequest { get { return mIsRequest; } }

	public int RequestQueueCount { get { return mRequestQueue.Count; } }

	/// <summary>
	/// Lazy singleton. It reuses a GameObject named "NetworkManager" if one exists, else creates
	/// it. DontDestroyOnLoad is applied only when the component had to be added here.
	/// </summary>
	public static cNetworkManager Instance
	{
		get
		{
			if (gInstance == null)
			{
				String sName = "NetworkManager";				
				GameObject tGameObject = GameObject.Find(sName);
				if (tGameObject == null)
				{					
					tGameObject = new GameObject(sName);					
				}
				
				gInstance = tGameObject.GetComponent<cNetworkManager>();

				// 없으면 컴포넌트를 특정객체에 붙인다.
				if (gInstance == null)
				{
					gInstance = tGameObject.AddComponent<cNetworkManager>();

					DontDestroyOnLoad(gInstance);
				}
			}
			
			return gInstance;
		}
	}

	// Use this for initialization
	void Awake()
	{
		mIsRequest = false;		
		mIsPossibleMakeResult = false;	
	}

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}

	// Update가 모두 끝난 시점에 UI 처리
	void LateUpdate()
	{
		//대기중인 자료가 있는지 체크
		if (mIsRequest == false && mRequestQueue.Count > 0)
		{
			// Only one item leaves the queue per frame, and only when mIsRequest is clear. Later
			// items are usually started by DequeueAndRun once the previous reply has been handled.
			tRequestQueueItem request_item = mRequestQueue.Dequeue();			
			request(request_item.Input, request_item.NetworkReceiver);
		}

		//요청 Timeout 체크		
		if (mIsRequest && mRequestStartTime + 15.0f + 1.0f < TimeHelper.realtimeSinceStartup)		
		{
			//Timeout 처리
			MakeResult(new tResult(ERROR_NO_RESPONSE, GetResultCmd(mLastInput), mLastInput, null, ((long)(mRequestStartTime + 1) * 1000) + 15000), mLastHandler);
		}
	}

	/// <summary>
	/// Resets flags, finish delegates and the queue, and lifts mIgnoreRequest. The protocol
	/// sequence list and callback maps are left as they are.
	/// </summary>
	public void Init()
	{
        mIgnoreRequest = false;
		mIsRequest = false;		
		mIsPossibleMakeResult = false;
        OnFinish = null;
		OnNewDateFinish = null;
		ClearQueue();
	}

	/// <summary>
	/// 서버로 부터 데이터를 받아 츨력할 URL 처리
	/// </summary>
	/// <param name="uri">Uri.</param>
	public void SetUri( string uri )
	{
		mUri = uri;
	}

	/// <summary>
	/// 대한민국, 일본, 북미에 따라서 Key가 달라지므로..
	/// Key 설정
	/// </summary>
	/// <param name="key">Key.</param>
	public void SetEncryptKey( string key )
	{
		mEncryptKey = key;
	}

	public string GetEncryptKey()
	{
		return mEncryptKey;
	}

	/// <summary>
	/// Result is in DateTime ticks of 100 ns. For example, a reply after 1.5 s gives 15,000,000.
	/// </summary>
	private long GetResponseTime( long request_time )
	{
		return DateTime.Now.Ticks - request_time;
	}

	/// <summary>
	/// 여러 프로토콜을 한번의 패킷에 합치기위해 시퀀스에 추가한다.
	/// 저장한 Json이 서버로 전달된다.
	/// </summary>
	/// <param name="cmd">Cmd.</param>
	/// <param name="json_string">Json string.</param>
	public void AddProtocolSequence(int cmd, String json_string, ResultDelegate receiver)
	{
		// Each call adds its payload to the batch, but the map keeps one receiver per cmd. If the
		// same cmd is added twice, both payloads are sent and only the last receiver is kept.
		cProtocolSequence sequence = new cProtocolSequence(cmd, json_string);
		mListProtocolSeq.Add(sequence);
		if (mDicProtocolSeqCB.ContainsKey(cmd))
			mDicProtocolSeqCB[cmd] = receiver;
		else
			mDicProtocolSeqCB.Add(cmd, receiver);
	}

	/// <summary>
	/// 한 커맨드로 여러번 콜백을 호출하고 싶은 경우 사용한다.
	/// (AddProtocolSequence & 동시사용은 보장하지 않음)
	/// </summary>
	/// <param name="cmd">Cmd.</param>
	/// <param name="json_string">Json string.</param>
	public void AddProtocolSequenceWithResultList(int cmd, String json_string, ResultDelegate receiver)
	{
		// Receivers are matched to reply entries by position. The i-th receiver added here gets
		// the i-th entry of the sequence reply.
		cProtocolSequence sequence = new cProtocolSequence(cmd, json_string);
		mListProtocolSeq.Add(sequence);
		
		mProtocolResultList.Add(receiver);
	}

	public void RequestProtocolSequence(tNetworkReceiver receiver)
	{
		// An empty batch sends nothing, and the receiver is never called.
		if (mListProtocolSeq.Count == 0)
			return;

		// CMD [70000]		
		JsonWriter writer = NetUtil.GetDefaultJsonWriter(ServerCmd.PROTOCOL_SEQUENCE);		
		writer.WritePropertyName("sequence");
		writer.WriteArrayStart();
		for (int i = 0; i < mListProtocolSeq.Count; i++)
		{			
			// Each stored JSON text is written as a string element of the "sequence" array, not as
			// a nested object.
			writer.Write(mListProtocolSeq[i].strJsonData);
		}		
		
		writer.WriteArrayEnd();
		writer.WriteObjectEnd();

		// Only the payload list is cleared here. The callback map and result list stay until
		// DispatchProtocolSequenceResut has used them.
		mListProtocolSeq.Clear();
		
		Request(writer.ToString(), receiver);
	}

	/// <summary>
	/// Network 통신 시작
	/// </summary>
	/// <param name="input">입력 정보.</param>
	/// <param name="receive_handler">처리 핸들러.</param>
	public void Request(string input, tNetworkReceiver receive_handler)
	{
		// Nothing is sent here. LateUpdate or DequeueAndRun picks the item up in order.
		mRequestQueue.Enqueue(new tRequestQueueItem(input, receive_handler));
	}

	private void request(string input, tNetworkReceiver receive_handler)
	{
		request(input, receive_handler, mUri, mEncryptKey);
	}

	private void request(string input, tNetworkReceiver receive_handler, string uri, string key)
	{
        // After a session or kick error, the call returns without touching mIsRequest or calling
        // the handler.
        if (mIgnoreRequest)
            return;

        mIsRequest = true;
		// Marks that exactly one result may now be produced for this attempt, whether it comes
		// from the reply, an error path or the timeout.
		mIsPossibleMakeResult = true;

		// LateUpdate reports a timeout once real time passes this value plus 16 s. For example,
		// with a start of 100.0 the first frame after 116.0 produces ERROR_NO_RESPONSE. Whichever
		// of timeout or reply arrives second is dropped by MakeResult.
		mRequestStartTime = TimeHelper.realtimeSinceStartup;
		mLastInput = input;
		mLastHandler = receive_handler;

		// Counted on every attempt, including Retry calls, because Retry reuses the same handler.
		// The ForceRetry and AutoRetry limits read this count.
		receive_handler.IncreaseTryCount();

		long request_time = DateTime.Now.Ticks;

		// The input is UTF-8 encoded, compressed and then encrypted. Any exception there becomes
		// ERROR_ENCRYPT_FAILED without sending.
		string request_string = string.Empty;
		try
		{
			// AES128으로 암호화한다.			
			request_string = Crypto.AES_encryptAutoKey(NetUtil.CompressSharpZipLib(Encoding.UTF8.GetBytes(input)));
		}
		catch (Exception)
		{
			MakeResult(new tResult(ERROR_ENCRYPT_FAILED, GetResultCmd(input), input, null, GetResponseTime(request_time)), receive_handler);
			return;
		}

		// Posts the encrypted text as UTF-8 bytes and completes asynchronously through the
		// delegate passed to Send.
		HTTP.Request www = new HTTP.Request("post", uri, Encoding.UTF8.GetBytes(request_string));		
		www.synchronous = false;
		if (RequestStartEvent != null)
			RequestStartEvent();

		www.Send(key, delegate (HTTP.Request request)	//complete
		{
			if (RequestFinishEvent != null)
				RequestFinishEvent();

			long response_time = GetResponseTime(request_time);

			// Checks run in order: transport timeout, then an empty or undecryptable body, then
			// JSON parsing. The first failing check produces its local error code and stops.
			if( request.state == HTTP.RequestState.Timeout)
			{
				MakeResult( new tResult( ERROR_NO_RESPONSE, GetResultCmd(input), input, null, response_time),receive_handler );
				return;
			}

			string respone_string = string.Empty;
			if (request.response != null)
			{
				respone_string = request.response.DecryptText;
			}
			if (string.IsNullOrEmpty(respone_string))
			{
				MakeResult(new tResult(ERROR_DECRYPT_FAILED, GetResultCmd(input), input, null, response_time), receive_handler);
				return;
			}


			int status = 0;
			int cmd = 0;
			JsonData json;

			//Json으로 파싱
			try
			{
				JsonData network_result = JsonMapper.ToObject(respone_string);
				status = (int)network_result["status"];
				cmd = (int)network_result["cmd"];
				// A reply with cmd 0 is given the expected reply cmd, the request cmd plus one.
				if (cmd == 0)
					cmd = GetResultCmd(input);

				if (network_result.Contains("data"))
				{
					json = network_result["data"];
				}
				else
				{
					// Missing "data" becomes an empty JSON object rather than null, so callbacks
					// can index it.
					json = new JsonData();
					json.SetJsonType(JsonType.Object);
				}
			}
			catch (Exception)
			{
				MakeResult(new tResult(ERROR_JSON_PARSE_FAILED, GetResultCmd(input), input, null, response_time), receive_handler);
				return;
			}
		
			MakeResult(new tResult(status, cmd, input, json, response_time),receive_handler );

			// Fires only for status 200 on the main server URI. It runs after MakeResult, so it
			// follows the receiver's handling.
			if (uri.CompareTo(mUri) == 0 && status == 200)
			{
				if (LastRequestEvent != null)
					LastRequestEvent(TimeHelper.realtimeSinceStartup);
			}
		});
	}

	/// <summary>
	/// chatting server networking process
	/// </summary>
	/// <param name="input"></param>
	/// <param name="receive_handler"></param>
	/// <param name="uri"></param>
	/// <param name="key"></param>
	private void request_chat(string input, tNetworkReceiver receive_handler, string uri, string key)
	{
        // Chat requests bypass the queue, the timeout and mIsRequest. Several can run at once.
        if (mIgnoreRequest)
            return;

        receive_handler.IncreaseTryCount();

        long request_time = DateTime.Now.Ticks;

        string request_string = string.Empty;

        try
        {
            // Encrypted with the explicit chat key and without compression, unlike the main path.
            request_string = Crypto.AES_encrypt(input , key);
        }
        catch (Exception)
        {
			MakeResult(new tResult(ERROR_ENCRYPT_FAILED, GetResultCmd(input), input, null, GetResponseTime(request_time)), receive_handler);
            return;
        }

        var www = new HTTP.Request("post", uri, System.Text.Encoding.UTF8.GetBytes(request_string));
        www.synchronous = false;
        www.Send(key, delegate (HTTP.Request request)	//complete
        {

            long response_time = GetResponseTime(request_time);
           
            // After sending, a timeout, empty body or parse failure is dropped silently. The
            // receiver is not called.
            if (request.state == HTTP.RequestState.Timeout)
            {
                return;
            }

            string respone_string = string.Empty;
            if (request.response != null)
            {
                respone_string = request.response.DecryptText;
            }
            if (string.IsNullOrEmpty(respone_string))
            {
                return;
            }

            int status = 0;
            int cmd = 0;
            JsonData json;
            //Json으로 파싱
            try
            {
                JsonData network_result = JsonMapper.ToObject(respone_string);
                status = (int)network_result["status"];
                cmd = (int)network_result["cmd"];

                if (network_result.Contains("data"))
                {
                    json = network_result["data"];
                }
                else
                {
                    json = new JsonData();
                    json.SetJsonType(JsonType.Object);
                }
            }
            catch (Exception)
            {
				return;
            }

            // The next-step delegate does nothing, so the chat reply never advances or ends the
            // request queue.
            if (receive_handler.ResultCallback != null)
                receive_handler.ResultCallback(new tResult(status, cmd, input, json, response_time), delegate (int next_step) { });
        });

    }

	/// <summary>
	/// The input must be JSON with an integer "cmd", or this throws. For example, a request cmd of
	/// 1000 gives 1001 as the expected reply cmd.
	/// </summary>
	private int GetResultCmd( string input )
	{ 
		JsonData json_input = JsonMapper.ToObject(input);
		return (int)json_input["cmd"] + 1;
	}

	/// <summary>
	/// Resends the same input directly, skipping the queue. request sets mIsPossibleMakeResult
	/// again, so the new attempt can produce its own result.
	/// </summary>
	private void Retry( tResult result, tNetworkReceiver receiver_handler )
	{
		request(result.Input, receiver_handler);
	}

	/// <summary>
	/// mIsPossibleMakeResult is cleared before anything else. A late HTTP reply after a timeout, or
	/// a second timeout frame, returns here.
	/// </summary>
	private void MakeResult( tResult result, tNetworkReceiver receiver_handler  )
	{
		// 이미 처리된 패킷에 대해서 Make Result가 호출 되면 무시
		if (mIsPossibleMakeResult == false)
			return;

		// 현재 처리하는 패킷임을 명시
		mIsPossibleMakeResult = false;

		// 서버 세션키가 잘못된 에러 // 강제 로그아웃
		if (result.Status == ERROR_SESSION || result.Status == ERROR_SESSION_KEY_FAILED ||
            result.Status == ERROR_ALL_KICK || result.Status == ERROR_INDIVIDUAL_KICK)
		{
			// Session and kick codes are checked first, regardless of the receiver's retry type or
			// callback.
			SessionOrKickError(result, receiver_handler);
			return;
		}
		else if (!result.is_success && cTutorialManager.Instance.IsTutorial())
		{
			// During the tutorial, a failure that is not a defined error always gets a yes/no
			// popup. Yes retries, and the cancel button calls a quit routine. The retry type is
			// ignored.
			if (result.is_defined_error)
				DispatchResult(result, receiver_handler);
			else
			{
                UIButtonMessage.IgnoreAllEvent = false;
                ScreenLock.Instance.UnLock();
                NetworkPopup netErrorPopup = NetworkPopup.GetNetworkPopup(NetworkPopup.EType.YesNo);

                netErrorPopup.SetData(result.CMD, result.Status, DataString.GetNetErrMsg(result), null, null);
                netErrorPopup.clickOk = () =>
                {
                    Retry(result, receiver_handler);
                };
                netErrorPopup.clickCancel = () =>
                {
                    TapjoyIntegration.Quit();
                };
			}
			return;
		}

		// Without a result handler the chain simply continues with step 1, even for a failure.
		if (receiver_handler.ResultHandler == null || receiver_handler.ResultHandler == (object)"null")
		{
			DequeueAndRun(1, receiver_handler);
		}
		else
		{
			// CMD [70001]
			if (result.CMD == 70001)
			{
				// Reply cmd 70001 marks a batched sequence reply. It is split per entry only on
				// success. A failed batch goes to the retry handling as a whole.
				if (result.is_success)
				{
					DispatchProtocolSequenceResut(result, receiver_handler);
				}
				else
				{
					GlobalErrorHandle(result, receiver_handler);
				}
			}
			else if (receiver_handler.ResultCallback == null)
			{
				// With a handler but no callback, success continues the chain (step 1) and failure
				// ends it (step 0).
				if (result.is_success)
				{
					DequeueAndRun(1, receiver_handler);
				}
				else
				{
					DequeueAndRun(0, receiver_handler);
				}
			}
			else
			{
				if (result.is_success)
				{
					// Defined errors reach the callback like successes. Only other failures go to
					// GlobalErrorHandle.
					DispatchResult(result, receiver_handler);
				}
				else if (result.is_defined_error)
				{
					// 해당 프로토콜은 특정 오류 상황에 대한 에러처리를 대응코드가 처리한다.
					DispatchResult(result, receiver_handler);

				}
				else
				{
					GlobalErrorHandle(result, receiver_handler);
				}
			}
		}
	}

	private bool IsExceptionProtocol( tResult result, tNetworkReceiver receiver_handler)
	{
		return false;
	}
	
	/// <summary>
	/// Splits a batched reply into per-command results and passes each to the receiver registered
	/// for it. It finishes by continuing the queue with step 1.
	/// </summary>
	private void DispatchProtocolSequenceResut( tResult result, tNetworkReceiver receiver_handler )
	{
		JsonData seq_array = result.ResultJson["sequence"];

		NextQueueDelegate next_callback = (next_step) => {

			// Only 0 acts here, ending the chain at once. Other values are ignored, and the
			// DequeueAndRun(1) after the loop still runs.
			if (next_step == 0)
			{
				DequeueAndRun(0, receiver_handler); //요청 실패했으므로 큐 이동 이후 처리 무시
			}
		};

		int cmd = 0;
		JsonData one;
		for (int i = 0; i < seq_array.Count; i++)
		{
			one = seq_array[i];
			// Position-based receivers take priority. For example, with 2 list receivers and 3
			// entries, entries 0 and 1 use the list and entry 2 is looked up in the map. An entry
			// with neither receiver is skipped.
			cmd = (int)one["cmd"];

			// 중복 커맨드를 대응하기 위한 list 기반 처리
			if (mProtocolResultList.Count > i)
			{
				JsonData data = null;
				if (one.Contains("data"))
					data = one["data"];

				tResult sequenced_result = new tResult((int)one["status"], cmd, result.Input, data, result.ResponseTime);
				mProtocolResultList[i](sequenced_result, next_callback);
			}
			// 중복커맨드를 허용하지 않는 dictionary 기반 처리
			else if (mDicProtocolSeqCB.ContainsKey(cmd - 1))
			{				
				JsonData data = null;
				if (one.Contains("data"))
					data = one["data"];
				
				tResult sequenced_result = new tResult((int)one["status"], cmd, result.Input, data, result.ResponseTime);
				// Entries carry the reply cmd, and the map is keyed by request cmd, hence the
				// minus one. For example, a reply with cmd 1001 calls the receiver added for 1000.
				mDicProtocolSeqCB[cmd - 1](sequenced_result, next_callback);

				// 콜백 실행이 끝났으므로 dictionary에서 삭제한다.
				mDicProtocolSeqCB.Remove(cmd - 1);
			}
		}

		// seq를 수행하기 위해 저장해놨던,,,list와 dic clear
		mProtocolResultList.Clear();
		// Both stores are emptied here, so a batch's leftover receivers do not carry into the next
		// batch.
		mDicProtocolSeqCB.Clear();

		//요청 성공했으므로 큐 이동 이후 처리 수행
		DequeueAndRun(1, receiver_handler);
	}

	/// <summary>
	/// The callback must invoke the delegate for the chain to move on. Protocol.AddResult runs only
	/// at that point, not when the callback is entered.
	/// </summary>
	private void DispatchResult( tResult result, tNetworkReceiver receiver_handler )
	{
		//ResultCallback이 next_step를 호출해야 해당 Result 처리에 대한 정리를 마무리하며
		//그에 대한 다음 절차를 진행할지 ection을 정한다.		
		receiver_handler.ResultCallback(result, delegate(int next_step)
		{
			Protocol.AddResult(result);

			DequeueAndRun(next_step, receiver_handler);
			
		});		
	}


	/// <summary>
	/// Step values are 1 to continue, 0 to end with failure, and -1 to stop while releasing the
	/// request flags. Other negatives stop and leave mIsRequest set.
	/// </summary>
	private void DequeueAndRun(int next_step, tNetworkReceiver receiver_handler)
	{
		// NoRetry일때는 종료조건이 안맞은 경우가 많아서 무조건 Queue를 실행시킨다.
		if (receiver_handler.RetryType == ERetryType.NoRetry)
		{
			// For NoRetry the next queued item runs whatever next_step is.
			if (mRequestQueue.Count > 0)
			{
				tRequestQueueItem request_item = mRequestQueue.Dequeue();
				request(request_item.Input, request_item.NetworkReceiver);	//다음 Request 수행
			}
			else
			{
				// End of chain: flags are cleared and the finish delegates get true only when
				// next_step is exactly 1.
				mIsRequest = false;
				mIsPossibleMakeResult = false;
				ClearQueue();

				//종료
				RequestFinishDelegate finish = OnFinish;
				RequestFinishDelegate new_date_finish = OnNewDateFinish;

				OnFinish = null;
				OnNewDateFinish = null;

				if (finish != null)
					finish(next_step == 1);

				if (new_date_finish != null)
					new_date_finish(next_step == 1);
			}
		}
		else
		{
			//종료
			if (next_step < 0)
			{
				// Only -1 clears the flags. For example, -2 leaves mIsRequest true, so LateUpdate
				// starts nothing until some later call clears it.
				if (next_step == -1)
				{
					mIsRequest = false;
					mIsPossibleMakeResult = false;
				}
			}
			else if (next_step > 0 && mRequestQueue.Count > 0)
			{
				// Any positive step continues when items are waiting.
				tRequestQueueItem request_item = mRequestQueue.Dequeue();
				request(request_item.Input, request_item.NetworkReceiver);	//다음 Request 수행
			}
			else
			{
				// A step of 0, or a positive step with an empty queue, ends here. For example,
				// step 2 with nothing queued calls finish(false).
				mIsRequest = false;
				mIsPossibleMakeResult = false;
				ClearQueue();

				//종료
				RequestFinishDelegate finish = OnFinish;
				RequestFinishDelegate new_date_finish = OnNewDateFinish;

                OnFinish = null;
				OnNewDateFinish = null;

				if (finish != null)
					finish(next_step == 1);

				if (new_date_finish != null)
					new_date_finish(next_step == 1);
			}
		}
	}

	private void ClearQueue()
	{
		mRequestQueue.Clear();
	}

	private void GlobalErrorHandle(tResult result, tNetworkReceiver receiver_handler)
	{
		// Every retry type falls through to the loading reset after the switch, whatever branch
		// ran.
		switch (receiver_handler.RetryType)
		{
			case ERetryType.AskRetry:
				GlobalErrorAskRetry(result, receiver_handler);
				break;

			case ERetryType.AskRetryOrLobby:
				GlobalErrorAskRetryOrGotoLobby(result, receiver_handler);
				break;

			case ERetryType.ForceRetry:
				// ForceRetry escalates: after the first attempt it retries silently, later
				// failures show an OK-only popup that retries, and at the handler's limit it sends
				// the player to the title.
				if (receiver_handler.IsMaxRetry())
				{
					GlobalErrorGoToTitle(result, receiver_handler);
				}
				else if (receiver_handler.TryCount <= 1)		//최초 시도시에 자동으로 처리
				{
					GlobalErrorAutoRetry(result, receiver_handler);
				}
				else
                {
					GlobalErrorForceRetry(result, receiver_handler);
				}
				break;

			case ERetryType.AutoRetry:
				// AutoRetry retries without any UI until the limit, then falls back to the yes/no
				// popup.
				if (receiver_handler.IsMaxRetry())
				{
					GlobalErrorAskRetry(result, receiver_handler);
				}
				else
				{
					GlobalErrorAutoRetry(result, receiver_handler);
				}
				break;

			case ERetryType.NoRetry:
				GlobalErrorNoRetry(result, receiver_handler);
				break;

			case ERetryType.UserDefined:
				GlobalErrorUserDefined(result, receiver_handler);
				break;
		}

		// 패킷 실패시 로딩 막힘현상 방지를 위해 실패하더라도 Loading 상태를 종료시킨다.
		cUIRootPopup.setEndNewLandLoadProcess();
	}

	/// <summary>
	/// Unlocks input and blocks all further requests. Nothing continues the queue here. Confirming
	/// the popup clears delegates and queue and logs out.
	/// </summary>
	private void SessionOrKickError(tResult result, tNetworkReceiver receiver_handler)
	{
		ScreenLock.Instance.UnLock();
		UIButtonMessage.IgnoreAllEvent = false;
		// Nothing is sent again until Init clears this flag.
		mIgnoreRequest = true;
		NetworkPopup serverErrorPopup = NetworkPopup.GetNetworkPopup(NetworkPopup.EType.OK);
		serverErrorPopup.SetData(result.CMD, result.Status, DataString.GetNetErrMsg(result), null, null);
		serverErrorPopup.clickOk = () =>
			{
				OnFinish = null;
				OnNewDateFinish = null;
				ClearQueue();
				cGameOption.DoLogOut(null, false);
			};
	}

	/// <summary>
	/// Yes re-locks the screen and resends. No hands the failed result to the receiver's callback,
	/// which then decides the next step.
	/// </summary>
	private void GlobalErrorAskRetry(tResult result, tNetworkReceiver receiver_handler)
	{
		ScreenLock.Instance.UnLock();
		NetworkPopup netErrorPopup = NetworkPopup.GetNetworkPopup(NetworkPopup.EType.YesNo);
		netErrorPopup.SetData(result.CMD, result.Status, DataString.GetNetErrMsg(result), null, null);
		netErrorPopup.clickOk = () =>
			 {
				 ScreenLock.Instance.LockNetwork();
				 Retry(result, receiver_handler);
			 };
		netErrorPopup.clickCancel = () =>
			 {
				 DispatchResult(result, receiver_handler);
			 };
	}

	/// <summary>
	/// Retry or return to the lobby. The lobby choice ends the chain with step 0 before changing
	/// scenes, so the finish delegates see false.
	/// </summary>
	private void GlobalErrorAskRetryOrGotoLobby(tResult result, tNetworkReceiver receiver_handler)
	{
		ScreenLock.Instance.UnLock();
		NetworkPopup netErrorPopup = NetworkPopup.GetNetworkPopup(NetworkPopup.EType.RetryOrLobby);

		netErrorPopup.SetData(result.CMD, result.Status, DataString.GetNetErrMsg(result), null, null);
		netErrorPopup.clickOk = () =>
			 {
				 ScreenLock.Instance.LockNetwork();
				 Retry(result, receiver_handler);
			 };
		netErrorPopup.clickCancel = () =>
			 {
				 UnityEngine.Object.Destroy(netErrorPopup.gameObject);
				 PopupBase.DestroyAllPopup();
				 DequeueAndRun(0, receiver_handler);
				 SceneLoaderBase.SetIsSendProtocol(false);
                 SceneChanger.LoadLevel("Lobby");
			 };
	}

	/// <summary>
	/// Only the OK press acts. It resets navigation, player, tutorial, stage, chat and popup state
	/// and disconnects the socket, then loads the title scene after a fade.
	/// </summary>
	private void GlobalErrorGoToTitle(tResult result, tNetworkReceiver receiver_handler)
	{
		ScreenLock.Instance.UnLock();

        string server_error_message = DataString.GetNetErrMsg(result) + '\n' + DataString.Get("UI_TEXT_GOTO_TITLE_DESC");
		NetworkPopup serverErrorPopup = NetworkPopup.GetNetworkPopup(NetworkPopup.EType.OK);

        serverErrorPopup.SetData(result.CMD, result.Status, server_error_message, DataString.Get("UI_TEXT_GOTO_TITLE"), null);
		serverErrorPopup.clickOk = delegate()
		{
            // 타이틀로 가면서 행해지는 것들을 모아 놓음
            cNavigationManager.Instance.InitLocalData();      // 네비게이션 로컬 조작 실패 방지
            GameInfo.Instance.Format();                       // 유저정보 습득실패시 serverid가 0으로 셋팅되는 문제 방지
            cUITutorial.ClearTutoPopup();                     // 넘어간/넘어가지 못한 튜토리얼인지 체크 초기화
            cNoticeNavigationManager.Instance.DestroyManager();// 공지 네비게이션 매지져 제거
            cBattleField.mBattleWorldNo = 0;                  
            cFieldData.mSelectStageNo = 0;
            cFieldData.mCurrentStageInfoNo = 10101;
            cFieldData.mHighestStageNo = 10101;


            cCustomPrefs.SetInt(PlayerPrefsString.GetActionTutorial(), 1); // 최초 플레이 시 해당 flag를 체크하여 튜토리얼을 진행한다.
			ATManager.getInstance().Format();				// AT 관련 정보 초기화

            cChatManager.Instance.Init();
            cChatManager.Instance.chat.NormalChat.ClearChatDataDictionary();
            cChatManager.Instance.chat.NormalChat.SetCurrentChatType(cChatManager.EChatType.NORMAL);
            PopupBase.DestroyAllPopup();

            SocketIOController.Instance.Disconnect();

            // Asset and sound loaders are unloaded inside the fade-out callback, just before the
            // title scene loads.
            cFader.Instance.StartCoroutine(
		                CoroutineManager.CoroutineWithCallback(cFader.Instance, cFader.ieFadeOut(0.1f),
			            () =>
			            {
                            cAtlasManager.Instance.UnloadAllLoader(true);
		                    ESoundManager.Instance.UnloadAllLoader();
		                    SceneChanger.LoadLevel("Title_New");
			            })
			        );
		};
	}

	/// <summary>
	/// Unlike GlobalErrorAskRetry this does not unlock the screen first and offers no cancel, so
	/// the only way on is to retry.
	/// </summary>
	private void GlobalErrorForceRetry(tResult result, tNetworkReceiver receiver_handler)
	{
		NetworkPopup netErrorPopup = NetworkPopup.GetNetworkPopup(NetworkPopup.EType.OK);
		netErrorPopup.SetData(result.CMD, result.Status, DataString.GetNetErrMsg(result), null, null);
		netErrorPopup.clickOk = () =>
			 {
				 ScreenLock.Instance.LockNetwork();
				 Retry(result, receiver_handler);
			 };
	}

	/// <summary>
	/// Resends immediately with no popup. The handler's try count rises each time.
	/// </summary>
	private void GlobalErrorAutoRetry(tResult result, tNetworkReceiver receiver_handler)
	{
		Retry(result, receiver_handler);
	}

	/// <summary>
	/// Hands the failure to the receiver's callback, which must call the next-step delegate to move
	/// the queue.
	/// </summary>
	private void GlobalErrorNoRetry(tResult result, tNetworkReceiver receiver_handler)
	{
		DispatchResult(result, receiver_handler);
	}

	private void GlobalErrorUserDefined(tResult result, tNetworkReceiver receiver_handler)
	{		
		DispatchResult(result, receiver_handler);
	}

	// Chat Network

	/// <summary>
	/// 채팅 서버 접속 URL
	/// </summary>
	private string mChatUri;
	/// <summary>
	/// 채팅 서버 암호화 Key
	/// </summary>
	private string mChatEncryptKey;
	public void SetChatUri(string uri)
	{
		mChatUri = uri;
	}
	public void SetChatEncryptKey(string key)
	{
		mChatEncryptKey = key;
	}
	public string GetChatEncryptKey()
	{
		return mChatEncryptKey;
	}
	/// <summary>
	/// Sends directly using the chat URI and key set through the setters above.
	/// </summary>
	public void RequestChat(string input, tNetworkReceiver receive_handler)
	{
		request_chat( input, receive_handler, mChatUri, mChatEncryptKey);
	}




// NewLand Network
private string hs_input;
/// <summary>
/// These fields hold the current HTTPS input and handler for its error and result paths. Both are
/// overwritten by each request_ssl call.
/// </summary>
private tNetworkReceiver hs_receive_handler;

/// <summary>
/// NewLand 서버 접속 URL
/// </summary>
private string mNewLandUri;

/// <summary>
/// NewLand 서버 암호화 Key
/// </summary>
private string mNewLandEncryptKey;
	public void SetNewLandUri(string uri)
	{
		mNewLandUri = uri;
	}
	public void SetNewLandEncryptKey(string key)
	{
		mNewLandEncryptKey = key;
	}

	/// <summary>
	/// Sends through the HTTPS path with the NewLand URI and key, bypassing the queue.
	/// </summary>
	public void RequestHttps(string input, tNetworkReceiver receive_handler)
	{
		request_ssl(input, receive_handler, mNewLandUri, mNewLandEncryptKey);
    }

    /// <summary>
    /// Sends synchronously with HttpWebRequest, so the calling thread waits for the full reply. It
    /// sets the same in-flight state as request, so LateUpdate's queue and timeout checks apply.
    /// All results report a response time of 0.
    /// </summary>
    public void request_ssl(string input, tNetworkReceiver receive_handler, string uri, string key)
    {
        if (mIgnoreRequest)
            return;

        // Same in-flight setup as request, so the one-result guard in MakeResult covers this path
        // too.
        mIsRequest = true;
        mIsPossibleMakeResult = true;

        mRequestStartTime = TimeHelper.realtimeSinceStartup;
        mLastInput = input;
        mLastHandler = receive_handler;

        receive_handler.IncreaseTryCount();

        long request_time = DateTime.Now.Ticks;

        string request_string = string.Empty;
        try
        {
            // AES128으로 암호화한다.
            request_string = Crypto.AES_encryptAutoKey(NetUtil.CompressSharpZipLib(Encoding.UTF8.GetBytes(input)));
        }
        catch (Exception)
        {
            MakeResult(new tResult(ERROR_ENCRYPT_FAILED, GetResultCmd(input), input, null, GetResponseTime(request_time)), receive_handler);
            return;
        }

		string respone_string;
		try
		{
            //웹 리퀘스트 하위 객체를 통한 인증서 실어 보내기.
            HttpWebRequest webrequest = (HttpWebRequest)WebRequest.Create(uri);

            // Saved before any network call so the catch blocks below can build their results.
            hs_input = input;
			hs_receive_handler = receive_handler;
            webrequest.ContentType = "application/json";
            webrequest.Method = "POST";
			// Loads the client certificate from a Resources text asset and attaches it to the
			// request.
			TextAsset cert = Resources.Load("Etc/cert") as TextAsset;
			X509Certificate2 clienntCert = new X509Certificate2(cert.bytes);
            webrequest.ClientCertificates.Add(clienntCert);

            // Assigned on ServicePointManager, so it applies to every later HTTPS connection in
            // the process. It accepts a server certificate only when there are no SSL policy
            // errors.
            ServicePointManager.ServerCertificateValidationCallback =
                (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
            
            byte[] postbytearray = Encoding.UTF8.GetBytes(request_string);
            Stream requeststream = webrequest.GetRequestStream();
            requeststream.Write(postbytearray, 0, postbytearray.Length);
            requeststream.Flush();
            requeststream.Close();


            // Blocks until the server answers. Network or HTTP failures throw into the general
            // catch and become ERROR_NO_RESPONSE.
            HttpWebResponse httpresponse = (HttpWebResponse)webrequest.GetResponse();
            string Result = "[]";
            using (StreamReader reader = new StreamReader(httpresponse.GetResponseStream()))
            {

                Result = reader.ReadToEnd();


                // An empty body is reported as ERROR_DECRYPT_FAILED, and the method returns from
                // inside the using block.
                if (string.IsNullOrEmpty(Result))
                {
                    MakeResult(new tResult(ERROR_DECRYPT_FAILED, GetResultCmd(hs_input), hs_input, null, 0), hs_receive_handler);
                    return;
                }

            }


            string lastStringFlag = string.Empty;
            //압축되었는지 체크
            if (Result.Length > 0)
            {
                lastStringFlag = Result.Substring(Result.Length - 1, 1);
            }
            string input_string = Result;
            // Only the default case exists, so every body is decrypted and then decompressed
            // whatever its last character.
            switch (lastStringFlag)
                {
                    default:
                    respone_string = Encoding.UTF8.GetString(NetUtil.DecompressSharpZipLib(Crypto.AES_decryptAutoKey(input_string)));
                    break;
            }
   


        }
        catch (System.Security.Cryptography.CryptographicException)
		{
            // Decryption faults are reported as ERROR_DECRYPT_FAILED. Any other exception in the
            // block, including decompression, falls to the general catch.
            MakeResult(new tResult(ERROR_DECRYPT_FAILED, GetResultCmd(hs_input), hs_input, null, 0), hs_receive_handler);
            return;
        }
        catch (Exception)
        {
            MakeResult(new tResult(ERROR_NO_RESPONSE, GetResultCmd(hs_input), hs_input, null, 0), hs_receive_handler);
            return;
        }

        //Json으로 파싱
        int status = 0;
        int cmd = 0;
        JsonData json;
        try
        {
			JsonData network_result = JsonMapper.ToObject(respone_string);
			status = (int)network_result["status"];
             cmd = (int)network_result["cmd"];
 	 		// Same fallback as the main path: cmd 0 becomes the request cmd plus one.
 	 		if (cmd == 0)
				cmd = GetResultCmd(hs_input);

			if (network_result.Contains("data"))
			{
                json = network_result["data"];
            }
            else
            {
                json = new JsonData();
                json.SetJsonType(JsonType.Object);

            }
        }
        catch (Exception)
        {
			MakeResult(new tResult(ERROR_JSON_PARSE_FAILED, GetResultCmd(hs_input), hs_input, null, 0),hs_receive_handler);
			return;
		}

		// Reaches MakeResult synchronously, before request_ssl returns to its caller.
		MakeResult(new tResult(status, cmd, hs_input, json, 0), hs_receive_handler);
	}


	/// <summary>
	/// Fire-and-forget post of the raw input, with no encryption and no key. The completion
	/// delegate ignores the reply, and no handler, queue or flag is touched.
	/// </summary>
	public void request_funnel(string input)
	{
		string uri = "http://tracking.example";
		var www = new HTTP.Request("post", uri, System.Text.Encoding.UTF8.GetBytes(input));
		www.synchronous = false;
		www.Send(null, delegate(HTTP.Request request)   //complete
		{
			return;
		});
	}
}
