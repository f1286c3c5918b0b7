/*
 * Keeps a socket.io chat connection alive and turns incoming packets into observer notifications
 * on Unity's main thread. Connect asks SocketIOManager to open a socket and registers a "packet"
 * handler. That handler decrypts each payload and queues it under a lock, keeping at most 20.
 * Update moves that queue into a main-thread queue at most every half second. It answers connect
 * replies with the user number and passes every other command to observers through mSubject. When
 * auto-connect is on, Update reconnects once the socket is down and 30 seconds have passed since
 * the last connect or disconnect attempt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class SocketIOController : MonoBehaviour {
	public enum ESocketCmd
	{
		Connect = 1,
		Handshake,
		Chat,
		Noti,
		Disconnect = 99
	}
	
	public enum EState
	{
		Connecting = 0,
		Connected,
		Disconnecting,
		Disconnected
	}

	private static SocketIOController _instance;
	private bool mIsAutoConnect;
	private EState mState;

	/// <summary>
	/// Stamped by both Connect and Disconnect, so a manual disconnect also delays the next
	/// automatic reconnect by mAutoConnectTime.
	/// </summary>
	private float mLastConnectTryTime;
	private float mAutoConnectTime = 30.0f;
	private float mConnectingTimeout = 30.0f;
	private cSubject mSubject = new cSubject();
	/// <summary>
	/// Shared across notifications; doRoute locks it around Set and Notify.
	/// </summary>
	private cSocketReceiveParam mSocketReceiveParam = new cSocketReceiveParam();

	/// <summary>
	/// Filled by the packet handler and guarded by its own lock; mMainThreadQueue is used only from
	/// MessageRoute.
	/// </summary>
	private Queue<JsonData> mRecvQueue = new Queue<JsonData>();
	private Queue<JsonData> mMainThreadQueue = new Queue<JsonData>();
	private float mLastSocketQueueUpdate;
	
	private string mChatUri;
	
	/// <summary>
	/// Finds a GameObject named SocketIOController or creates one, adding the component if it is
	/// missing; Awake on the component also assigns _instance.
	/// </summary>
	public static SocketIOController Instance
	{
		get
		{
			if( _instance == null )
			{
				GameObject go = GameObject.Find("SocketIOController");
				if( go == null )
				{
					go = new GameObject("SocketIOController");
					_instance = go.AddComponent<SocketIOController>();
				}
				else
				{
					_instance = go.GetComponent<SocketIOController>();
					if( _instance == null )
					{
						_instance = go.AddComponent<SocketIOController>();
					}
				}
			}

			return _instance;
		}
	}
	
	public void AddObserver(IObserver observer)
	{
		mSubject.Attach(observer);
	}

	public void RemoveObserver(IObserver observer)
	{
		mSubject.Deatch(observer);
	}
	
	public void Notify(cSubjectParam param)
	{
		mSubject.Notify(param);
	}

	public bool IsAutoConnect
	{
		get
		{
			return mIsAutoConnect;
		}
	}
	
	public void SetAutoConnect(bool tf)
	{
		mIsAutoConnect = tf;
	}
	
	private bool IsAutoConnectTime()
	{
		if( TimeHelper.realtimeSinceStartup > mLastConnectTryTime + mAutoConnectTime )
		{
			return true;
		}
		
		return false;
	}
	
	private bool IsConnectingTimeout()
	{
		if( TimeHelper.realtimeSinceStartup > mLastConnectTryTime + mConnectingTimeout )
		{
			return true;
		}
		
		return false;
	}
	
	private bool IsSocketIODisconnected()
	{
		if(SocketIOManager.Instance.Socket == null)
		{
			return true;
		}

		return !SocketIOManager.Instance.Socket.IsConnected;
	}
	
	// Use this for initialization
	public void Awake()
	{
		_instance = this;
		mState = EState.Disconnected;
	}
	
	public void Start()
	{
		// SocketIOManager raises these static events when a client opens or closes, which keeps
		// mState in step with the socket.
		SocketIOManager.ConnectEvent += new System.EventHandler(this.SocketOpened);
		SocketIOManager.DisconnectEvent += new System.EventHandler(this.SocketClosed);
	}
	
	private void SocketOpened(object sender, System.EventArgs e)
	{
		mState = EState.Connected;
	}
	
    private void SocketClosed(object sender, System.EventArgs e)
    {
		mState = EState.Disconnected;
    }
	
	public void SetChatUri(string uri)
	{
		mChatUri = uri;
	}
	
	public void Connect()
	{
		// Stamped before connecting, so Update waits a full mAutoConnectTime before retrying: a
		// connect at 100 s allows the next try only after 130 s.
		mLastConnectTryTime = TimeHelper.realtimeSinceStartup;
		mState = EState.Connecting;
		SocketIOController.Instance.SetAutoConnect(true);
		SocketIOManager.Instance.Connect(mChatUri);
		// SocketIOManager.Connect assigns Socket before it returns, so the handler attaches to the
		// new socket, and each reconnect registers it afresh.
		SocketIOManager.Instance.Socket.On("packet", (SocketIOClient.Messages.IMessage data) =>
		{
			if(data != null)
			{
				// The first argument is a JSON string whose data field holds the AES-encrypted
				// body; the decrypted text is itself JSON that carries cmd.
				string str_json = (string)((object[])data.Json.args)[0];
				JsonData json_data = JsonMapper.ToObject(str_json);
				string encrypt_str = (string)json_data["data"];
				string decrypt_str = Crypto.AES_decrypt(encrypt_str, cNetworkManager.Instance.GetChatEncryptKey());
				JsonData proc_data = JsonMapper.ToObject(decrypt_str);
				
				lock (mRecvQueue)
				{
					// Drops the oldest packets so that at most 20 are kept: with 20 waiting, one
					// is removed before the new one is added.
					while (mRecvQueue.Count >= 20)
					{
						mRecvQueue.Dequeue();
					}
					mRecvQueue.Enqueue(proc_data);
				}
			}
		});
	}
	
	public void Disconnect()
	{
		mLastConnectTryTime = TimeHelper.realtimeSinceStartup;
		mState = EState.Disconnecting;
		if (SocketIOManager.Instance != null) {
			SocketIOManager.Instance.Disconnect();
		}
	}
	
	void Update()
	{
		MessageRoute();
		
		// Reconnects only when auto-connect is on, the manager reports no open socket, and
		// mAutoConnectTime has passed since the last attempt.
		if(IsAutoConnect)
		{
			if(IsSocketClosed())
			{
				if(IsAutoConnectTime())
				{
					//안전하게 끊긴 후 접속이 필요하니까 
					Connect();
				}
			}
		}
	}
	
	private bool IsSocketClosed()
	{
		if( SocketIOManager.Instance.IsConnected == false )
			return true;
	
		return false;
	}
	
	private void doDisconnect()
	{
		Disconnect();
		// Sets Disconnected directly instead of waiting for SocketClosed.
		mState = EState.Disconnected;
	}
	
	#region Recv Map Handler
	private void MessageRoute()
	{
		float t = TimeHelper.realtimeSinceStartup;
		// Limits routing to twice a second; in between, packets wait in mRecvQueue, so a burst of
		// more than 20 within half a second loses the oldest.
		if(t < mLastSocketQueueUpdate + 0.5f)
		{
			return;
		}
		mLastSocketQueueUpdate = t;

		// The lock is held only while items are moved, so routing and observer callbacks never
		// block the packet handler.
		lock(mRecvQueue)
		{
			while( mRecvQueue.Count > 0 )
			{
				mMainThreadQueue.Enqueue(mRecvQueue.Dequeue());
			}
		}

		while(mMainThreadQueue.Count > 0)
		{
			JsonData proc_data = mMainThreadQueue.Dequeue();
			doRoute(proc_data);
		}
	}

	void doRoute(JsonData json_data)
	{
		// cmd is read as an int. A value of 1 is the connect reply, and any other value, including
		// ones outside ESocketCmd, goes to observers.
		ESocketCmd es_cmd = (ESocketCmd)(int)json_data["cmd"];

		switch(es_cmd)
		{
		case ESocketCmd.Connect:
			mState = EState.Connected;
			resultConnect(json_data);
			break;
		default:
			lock(mSocketReceiveParam)
			{
				Notify(mSocketReceiveParam.Set(es_cmd, json_data));
			}
			break;
		}
	}
	
	private void resultConnect(JsonData json_data)
	{
		// Answers the connect reply with cmd 2 (Handshake) and the user's number; Emit then
		// encrypts this text and wraps it in a data field.
		JsonWriter writeer = new JsonWriter();
		writeer.WriteObjectStart();
		writeer.WritePropertyName("cmd"); writeer.Write( 2 );
		writeer.WritePropertyName( "data" );
		writeer.WriteObjectStart();
		writeer.WritePropertyName("user_no"); writeer.Write(	GlobalData.Instance.UserInfo.mUserNo);
		writeer.WriteObjectEnd();
		writeer.WriteObjectEnd();
		
		// "packet" <---- chat event
		SocketIOManager.Instance.Emit("packet", writeer.ToString() );
	}
	#endregion //Recv Map Handler
}
