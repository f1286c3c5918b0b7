// Stand-in for the Tapjoy ads SDK: keeps the user values; never connects, and a placement never has content, so no event is ever raised
// but an offer's reward that a test itself raises.
namespace TapjoyUnity
{
	public static class Tapjoy
	{
		public delegate void OnConnectSuccessHandler();
		public delegate void OnConnectFailureHandler();
		public delegate void OnVideoStartHandler();
		public delegate void OnVideoErrorHandler(string errorMessage);
		public delegate void OnVideoCompleteHandler();
		public delegate void OnGetCurrencyBalanceResponseHandler(string currencyName, int balance);
		public delegate void OnEarnedCurrencyHandler(string currencyName, int amount);

		public static event OnConnectSuccessHandler OnConnectSuccess;
		public static event OnConnectFailureHandler OnConnectFailure;
		public static event OnVideoStartHandler OnVideoStart;
		public static event OnVideoErrorHandler OnVideoError;
		public static event OnVideoCompleteHandler OnVideoComplete;
		public static event OnGetCurrencyBalanceResponseHandler OnGetCurrencyBalanceResponse;
		public static event OnEarnedCurrencyHandler OnEarnedCurrency;

		static string sAppDataVersion;
		static string sUserID;
		static int sUserLevel;
		static int sUserFriendCount;

		public static bool IsConnected
		{
			get { return false; }
		}

		public static void Connect()
		{
		}

		public static void SetAppDataVersion(string version) { sAppDataVersion = version; }

		public static void SetUserID(string userID) { sUserID = userID; }

		public static void SetUserLevel(int level) { sUserLevel = level; }

		public static void SetUserFriendCount(int friendCount) { sUserFriendCount = friendCount; }

		/// <summary>
		/// The value is not kept here, unlike the other user values; the Tapjoy SDK records it for
		/// the user.
		/// </summary>
		public static void SetUserCohortVariable(int index, string value)
		{
		}

		/// <summary>
		/// Purchases and events are dropped here, while the Tapjoy SDK reports them to its servers.
		/// </summary>
		public static void TrackPurchase(string productId, string currencyCode, double productPrice, string campaignId)
		{
		}

		public static void TrackEvent(string category, string name, string parameter1, string parameter2, string value1name, long value1)
		{
		}
	}

	public class TJPlacement
	{
		public delegate void OnRequestSuccessHandler(TJPlacement placement);
		public delegate void OnRequestFailureHandler(TJPlacement placement, string error);
		public delegate void OnContentReadyHandler(TJPlacement placement);
		public delegate void OnContentShowHandler(TJPlacement placement);
		public delegate void OnContentDismissHandler(TJPlacement placement);
		public delegate void OnPurchaseRequestHandler(TJPlacement placement, TJActionRequest request, string productId);
		public delegate void OnRewardRequestHandler(TJPlacement placement, TJActionRequest request, string itemId, int quantity);

		public static event OnRequestSuccessHandler OnRequestSuccess;
		public static event OnRequestFailureHandler OnRequestFailure;
		public static event OnContentReadyHandler OnContentReady;
		public static event OnContentShowHandler OnContentShow;
		public static event OnContentDismissHandler OnContentDismiss;
		public static event OnPurchaseRequestHandler OnPurchaseRequest;
		public static event OnRewardRequestHandler OnRewardRequest;

		string mName;

		public static TJPlacement CreatePlacement(string name)
		{
			TJPlacement placement = new TJPlacement();
			placement.mName = name;
			return placement;
		}

		public string GetName() { return mName; }

		public bool IsContentAvailable() { return false; }

		public bool IsContentReady() { return false; }

		public void RequestContent()
		{
		}

		public void ShowContent()
		{
		}

		/// <summary>
		/// For tests only (nothing in the game or the player calls it): the reward of an offer the player completed, as the SDK
		/// raises it.
		/// </summary>
		public static void TestReward(string placementName, string itemId, int quantity)
		{
			if (OnRewardRequest != null) OnRewardRequest(CreatePlacement(placementName), new TJActionRequest(), itemId, quantity);
		}
	}

	public class TJActionRequest
	{
		/// <summary>
		/// Does nothing here; in the Tapjoy SDK it tells the SDK that the purchase or reward
		/// request has been handled.
		/// </summary>
		public void Completed()
		{
		}
	}
}
