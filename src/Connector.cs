/*
 * Sends encrypted requests to a game server and routes the decrypted replies or errors back to a
 * GameObject through Unity's SendMessage. Callers set Key and the URLs on the shared
 * Connector.Instance, then call Query or Query4BossRaid. These start the Query coroutine, which
 * AES-encrypts the input with Crypto, posts it with WWW, decrypts the reply into a Result and
 * checks its status. A failure becomes a NetErrorResult, which MakeErrorResult either hands to a
 * new NetErrorManager for popups and retries or sends to the receiver's errorMethod.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Security.Cryptography;

public class Connector : MonoBehaviour
{
	public delegate void LastQueryDelegate(float time);
	public static event LastQueryDelegate LastQueryEvent;

	private static Connector _instance;

	/// <summary>
	/// Finds the GameObject named Connector on first use, or creates it. When it is created,
	/// AddComponent runs Awake at once while _instance is still null, so the new object is kept
	/// across scene loads.
	/// </summary>
	public static Connector Instance
	{
		get
		{
			if (_instance == null)
			{
				var obj = GameObject.Find("Connector");
				if (obj == null)
				{
					obj = new GameObject("Connector");
					_instance = obj.AddComponent<Connector>();
				}
				else
				{
					_instance = obj.GetComponent<Connector>();
				}
			}

			return _instance;
		}
	}

	/// <summary>
	/// Destroys the cached component and any Connector component on the named object, then clears
	/// _instance so a later access does not return a destroyed object.
	/// </summary>
	private void OnApplicationQuit()
	{
		if (_instance != null)
		{
			GameObject.Destroy(_instance);
		}

		_instance = null;

		var obj = GameObject.Find("Connector");
		
		if(obj != null)
		{
			var con = obj.GetComponent<Connector>();
			
			if(con != null)
			{
				GameObject.Destroy(con);
			}
		}
	}

	/// <summary>
	/// Awake never sets _instance; only the getter does. A Connector added while one is already
	/// cached removes just its own component and leaves its GameObject in place.
	/// </summary>
	private void Awake()
	{
		if (_instance == null)
		{
			GameObject.DontDestroyOnLoad(this.gameObject);
		}
		else
		{
			GameObject.Destroy(this);
		}
	}


	public const int _TARGET_TYPE_DEV = 0;
	public const int _TARGET_TYPE_QA = 1;
	public const int _TARGET_TYPE_TETRIS = 2;
	public const int _TARGET_TYPE_OBSARA = 3;
	public const int _TARGET_TYPE_CBT = 4;
	public const int _TARGET_TYPE_FGT = 5;
	public const int _TARGET_TYPE_LIVE = 6;

	/// <summary>
	/// Indexed by the _TARGET_TYPE_ constants, so _TARGET_TYPE[_TARGET_TYPE_QA] is QA; mTargetType
	/// holds one such index and starts at Dev.
	/// </summary>
	public static string[] _TARGET_TYPE = { "Dev", "QA", "Tetris", "QQ", "CBT", "FGT", "LIVE"};

	public static string TargetGameURL = string.Empty;
	public static string TargetRaidURL = string.Empty;
    public static string TargetChatURL = string.Empty;
	public static int mTargetType = (int)_TARGET_TYPE_DEV;
	
	string _url = "";
	string _url4BossRaid = "";
	/// <summary>
	/// Used for both encrypting requests and decrypting replies. Its UTF-8 bytes become the AES key
	/// directly, so it must encode to a valid AES key length or Crypto throws.
	/// </summary>
	string _key = "";

	static int queryCnt = 0;

	/// <summary>
	/// These setters are write-only and must be assigned before the first Query, because each
	/// request reads them when it starts.
	/// </summary>
	public string Url
	{
		set { _url = value; }
	}

	public string Url4BossRaid
	{
		set { _url4BossRaid = value; }
	}

	public string Key
	{
		set { _key = value; }
	}

	/// <summary>
	/// Passes no error method and automatic handling, so failures go through NetErrorManager. There
	/// the empty name becomes IGNORE and the screen is only unlocked, unless a session or kick
	/// status applies.
	/// </summary>
	public void Query(string input, GameObject receiver, string method)
	{
		this.StartCoroutine(Query(input, receiver, method, string.Empty, true, this._url));
	}

	public void Query(string input, GameObject receiver, string method, string errorMethod, bool autoError)
	{
		autoError = true;
		this.StartCoroutine(Query(input, receiver, method, errorMethod, autoError, this._url));
	}

	public void Query4BossRaid(string input, GameObject receiver, string method)
	{
		this.StartCoroutine(Query(input, receiver, method, string.Empty, true, this._url4BossRaid));
	}

	public void Query4BossRaid(string input, GameObject receiver, string method, string errorMethod, bool autoError)
	{
		this.StartCoroutine(Query(input, receiver, method, errorMethod, autoError, this._url4BossRaid));
	}

	/// <summary>
	/// Does the actual request; NetErrorManager starts it directly with the stored URL to resend a
	/// failed query.
	/// </summary>
	public IEnumerator Query(string input, GameObject receiver, string method, string errorMethod, bool autoError, string url)
	{
		queryCnt++;

		var data = string.Empty;
		try
		{
			data = Crypto.AES_encrypt(input, this._key);
		}
		catch (Exception e)
		{
			// An encryption failure is reported to the receiver under the fixed message name
			// connectorError, with the exception text.
			receiver.SendMessage("connectorError", e.Message);
		}

		// Ticks are 100-nanosecond units, so a reply that takes 0.25 s gives a delta of 2,500,000,
		// which is passed to Result.
		var start = DateTime.Now.Ticks;

		WWW www = new WWW(url, Encoding.UTF8.GetBytes(data));
		yield return www;

		var delta = DateTime.Now.Ticks - start;
		
		// ラグ中とかでreciverを消しちゃっている場合がある
		if (receiver != null && receiver.activeSelf)
		{
			// If the receiver was destroyed or deactivated during the wait, there is no callback
			// and no error popup; the request is only disposed.
			try
			{
				// A transport error reported by WWW becomes ERROR_UNKNOWN, carrying the WWW error
				// text.
				if (!string.IsNullOrEmpty(www.error))
				{
					MakeErrorResult(new NetErrorResult(input, NetErrorManager.ERROR_UNKNOWN, www.error, receiver, method, errorMethod, autoError, url));
				}
				else
				{
					data = Crypto.AES_decrypt(www.text, this._key);
					Result res = new Result(input, data, delta);
					// The decrypted reply must carry a status field; if decryption, parsing or
					// this cast throws, the catch below reports ERROR_UNKNOWN.
					int st = (int)res.output["status"];
					// Only statuses listed in CheckCommonError, currently 700, take the error path
					// here, and the NetErrorResult carries that status so NetErrorManager shows
					// the session popup.
					if (NetErrorManager.CheckCommonError(st))
					{
						MakeErrorResult(new NetErrorResult(input, st, "status error : " + st, receiver, method, errorMethod, autoError, url));
					}
					else
					{
						// Any other non-200 status unlocks the screen and is still delivered to
						// the receiver as a normal Result; on 200 the lock is left for the
						// receiver to release.
						if (st != 200)
						{
							ScreenLock.Instance.UnLock();
						}

						StartCoroutine(ReceiverSendMessage(receiver, method, res));
					}

					// Fires for every decrypted reply, whether its status is an error or not, but
					// not for transport errors or exceptions.
					if (LastQueryEvent != null)
					{
						LastQueryEvent(TimeHelper.realtimeSinceStartup);
					}
				}
			}
			catch (Exception e)
			{
				if(receiver != null)
				{
					MakeErrorResult(new NetErrorResult(input, NetErrorManager.ERROR_UNKNOWN, e.Message, receiver, method, errorMethod, autoError, url));
				}
			}
		}

		www.Dispose();
	}

	/// <summary>
	/// Delivers the Result at the end of the current frame rather than from inside the request
	/// coroutine.
	/// </summary>
	private IEnumerator ReceiverSendMessage(GameObject receiver, string method, Result res)
	{
		if(receiver == null)
		{
			yield break;
		}

		yield return new WaitForEndOfFrame();
		receiver.SendMessage(method, res);
	}

	private void HaveNotReceiverError()
	{
		ScreenLock.Instance.UnLock();

		var title = DataString.Get("UI_TITLE_ALERT");

		string message = DataString.Get("NETWORK_TEXT_UNKNOWN_ERROR");
		message += "\n" + DataString.Get("NETWORK_TEXT_GOTO_LOGO");
		var popup = Popup.Show(title, message, Popup.Type.OK);
		popup.clickOk = () => {cGameOption.DoLogOut(this, false);};
	}

	/// <summary>
	/// IGNORE_WITHOUT_LOCK returns before UnLock, so the screen stays locked and nothing is shown;
	/// every other case unlocks first.
	/// </summary>
	private void MakeErrorResult(NetErrorResult res)
	{
		if(res.errorMethod == NetErrorManager.IGNORE_WITHOUT_LOCK)
		{
			return;
		}

		ScreenLock.Instance.UnLock();

		// An empty error method becomes IGNORE, so the automatic path only unlocks, and the manual
		// path sends ShowMessageIgnore to the receiver.
		if (res.errorMethod == string.Empty)
		{
			res.errorMethod = NetErrorManager.IGNORE;
		}

		if (res.autoError)
		{
			// A fresh manager is created per error because it stores this result for its popup
			// callbacks; this Connector hosts its coroutines.
			var errMgr = new NetErrorManager();
			errMgr.ShowMessage(res, this);
		}
		else
		{
			// With automatic handling off, errorMethod names the receiver's own handler, which
			// receives the whole NetErrorResult.
			res.reciver.SendMessage(res.errorMethod, res);
		}
	}
}




/// <summary>
/// Holds the status and error text plus every argument of the failed Query, so Retry and RetryAuto
/// in NetErrorManager can resend the same request.
/// </summary>
public class NetErrorResult
{
	public string input;
	public int status;
	public string error;

	public GameObject reciver;
	public string method;
	public string errorMethod;

	public bool autoError;
	public string url;

	public NetErrorResult(
		string input_,
		int status_,
		string error_,
		GameObject reciver_,
		string method_,
		string errorMethod_,
		bool autoError_,
		string url_
		)
	{
		this.input = input_;
		this.status = status_;
		this.error = error_;

		this.reciver = reciver_;
		this.method = method_;
		this.errorMethod = errorMethod_;

		this.autoError = autoError_;
		this.url = url_;
	}
}


/// <summary>
/// Provides AES helpers using a 256-bit key, 128-bit blocks, CBC mode and zero padding; cipher text
/// crosses the string boundary as Base64.
/// </summary>
public class Crypto
{
	static string keyset = "abcdefghijklmnopqrstuvwxyz@))$!!)@=ABCDEFGHIJKLMNOPQRSTUVWXYZ@))$!!)@=";

	static readonly RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();

	// 暗号化
	public static string AES_encrypt(string Input, string key)
	{
		RijndaelManaged R128 = new RijndaelManaged();
		R128.KeySize = 256;
		R128.BlockSize = 128;
		R128.Mode = CipherMode.CBC;
		R128.Padding = PaddingMode.Zeros;
		R128.Key = System.Text.Encoding.UTF8.GetBytes(key);
		R128.IV = new byte[16];

		ICryptoTransform crypt = R128.CreateEncryptor(R128.Key, R128.IV);
		byte[] dest;
		using (var outStream = new MemoryStream())
		{
			using (var cipStream = new CryptoStream(outStream, crypt, CryptoStreamMode.Write))
			{
				byte[] bytes = System.Text.Encoding.UTF8.GetBytes(Input);
				cipStream.Write(bytes, 0, bytes.Length);
			}
			// This is read after the inner using has closed the CryptoStream, which flushes the
			// final padded block; reading any earlier would miss it.
			dest = outStream.ToArray();
		}

		string returnValue = System.Convert.ToBase64String(dest);

		return returnValue;
	}
	
	// 復号化
	public static string AES_decrypt(string Input, string key)
	{
		RijndaelManaged R128 = new RijndaelManaged();
		R128.KeySize = 256;
		R128.BlockSize = 128;
		R128.Mode = CipherMode.CBC;
		R128.Padding = PaddingMode.Zeros;
		R128.Key = System.Text.Encoding.UTF8.GetBytes(key);
		R128.IV = new byte[16];

		ICryptoTransform crypt = R128.CreateDecryptor();
		byte[] dest;

		using (var outStream = new MemoryStream())
		{
			using (var cipStream = new CryptoStream(outStream, crypt, CryptoStreamMode.Write))
			{
				byte[] bytes = System.Convert.FromBase64String(Input);
				cipStream.Write(bytes, 0, bytes.Length);
			}
			dest = outStream.ToArray();
		}

		// Zero padding can't be told apart from trailing NUL characters, so TrimEnd removes both.
		// For example, a 5-byte plaintext decrypts to 16 bytes and comes back as 5 characters.
		string returnValue = System.Text.Encoding.UTF8.GetString(dest).TrimEnd((char)0);

		return returnValue;
	}



	// 暗号化
	// Ver2 keyを毎回変えます。
	public static string AES_encryptAutoKey(byte[] Input)
	{
		// Builds a new 4-character key on each call and repeats it 8 times to reach 32 characters.
		// The pool holds single-byte characters, so that is 32 UTF-8 bytes, a 256-bit key.
		string key = MakeKey();
		StringBuilder sb = new StringBuilder();
		for(int i=0; i<8; i++)
		{
			sb.Append(key);
		}
		
		RijndaelManaged R128 = new RijndaelManaged();
		R128.KeySize = 256;
		R128.BlockSize = 128;
		R128.Mode = CipherMode.CBC;
		R128.Padding = PaddingMode.Zeros;
		R128.Key = System.Text.Encoding.UTF8.GetBytes(sb.ToString());
		R128.IV = new byte[16];

		ICryptoTransform crypt = R128.CreateEncryptor(R128.Key, R128.IV);
		byte[] dest;
		using (var outStream = new MemoryStream())
		{
			using (var cipStream = new CryptoStream(outStream, crypt, CryptoStreamMode.Write))
			{
				cipStream.Write(Input, 0, Input.Length);
			}
			dest = outStream.ToArray();
		}

		StringBuilder sb2 = new StringBuilder();

		// The output is the 4-character key followed by the Base64 cipher text, so key abcd gives
		// abcd plus the Base64 string; AES_decryptAutoKey splits at that point.
		sb2.Append(key);
		sb2.Append(System.Convert.ToBase64String(dest));
		
		return sb2.ToString();
	}
	
	// 復号化
	
	public static byte[] AES_decryptAutoKey(string inps)
	{
		// Input shorter than 4 characters makes Substring throw. The returned bytes keep their
		// zero padding, so their length is a multiple of 16.
		string key = inps.Substring(0,4);
		string decryptString = inps.Substring(4, inps.Length-4);
		
		StringBuilder sb = new StringBuilder();
		for(int i=0; i<8; i++)
		{
			sb.Append(key);
		}
		
		RijndaelManaged R128 = new RijndaelManaged();
		R128.KeySize = 256;
		R128.BlockSize = 128;
		R128.Mode = CipherMode.CBC;
		R128.Padding = PaddingMode.Zeros;
		R128.Key = System.Text.Encoding.UTF8.GetBytes(sb.ToString());
		R128.IV = new byte[16];

		ICryptoTransform crypt = R128.CreateDecryptor();
		byte[] dest;

		using (var outStream = new MemoryStream())
		{
			using (var cipStream = new CryptoStream(outStream, crypt, CryptoStreamMode.Write))
			{
				byte[] bytes = System.Convert.FromBase64String(decryptString);
				cipStream.Write(bytes, 0, bytes.Length);
			}
			dest = outStream.ToArray();
		}

		return dest;
	}

	/// <summary>
	/// Each of the 4 characters comes from a fresh 4-byte random value, reduced modulo keyColNum to
	/// pick a position in keyset.
	/// </summary>
	private static string MakeKey()
	{
		int keyColNum = keyset.Length - 1;
		StringBuilder sb = new StringBuilder();
		byte[] buf = new byte[4];
		for(int i=0; i<4; i++)
		{
			rng.GetBytes(buf);
			int num = (int)(BitConverter.ToUInt32(buf, 0) % (uint)keyColNum);
			sb.Append(keyset.Substring(num, 1));
		}
		return sb.ToString();
	}
}
