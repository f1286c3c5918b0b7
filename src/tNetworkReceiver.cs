// Who asked for a request, the callback for its result and how cNetworkManager retries it.
public class tNetworkReceiver
{
	// ForceRetry / AutoRetry: 최초 시도 + 10회 재시도
	private const int MAX_RETRY_COUNT = 10;

	public object ResultHandler;
	public cNetworkManager.ResultDelegate ResultCallback;
	public cNetworkManager.ERetryType RetryType;

	private int mTryCount;
	public int TryCount { get { return mTryCount; } }

	// cUIGuildRanking passes a 4th argument (string.Empty); nothing reads it.
	public tNetworkReceiver(object owner, cNetworkManager.ResultDelegate callback, cNetworkManager.ERetryType retry_type = cNetworkManager.ERetryType.AskRetry, string description = "")
	{
		ResultHandler = owner;
		ResultCallback = callback;
		RetryType = retry_type;
	}

	public void IncreaseTryCount()
	{
		mTryCount++;
	}

	public bool IsMaxRetry()
	{
		return mTryCount > MAX_RETRY_COUNT;
	}
}
