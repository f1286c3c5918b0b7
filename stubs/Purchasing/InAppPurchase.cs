// Stand-in for the store purchase plug-in: keeps the app and user it is given; no payment is ever made, so every Buy answers cancelled.
using System;

namespace IAP
{
	public enum cResult
	{
		Cancel = -1,
		Success = 1,
		Success_Handled = 2,
	}
}

public class InAppPurchase
{
	static InAppPurchase sInstance;

	/// <summary>
	/// For tests only (nothing in the game or the player sets it): given the product code, returns the store's
	/// result JSON that Buy answers with, such as a paid one. While null, Buy answers cancelled.
	/// </summary>
	public static Func<string, string> TestStore;

	string mAppName;
	string mMarket;
	int mMode;
	string mUserNo;
	string mUserId;
	int mLevel;
	string mVipLevel;
	string mNick;

	public static InAppPurchase Instance
	{
		get
		{
			if (sInstance == null)
				sInstance = new InAppPurchase();
			return sInstance;
		}
	}

	public void Init(string appName, string market, int mode)
	{
		mAppName = appName;
		mMarket = market;
		mMode = mode;
	}

	/// <summary>
	/// Keeps the user and answers with the purchases that changed: none, as nothing is ever paid.
	/// </summary>
	public void SetUser(string userNo, string userId, int level, string vipLevel, string nick, Action<string> callback)
	{
		mUserNo = userNo;
		mUserId = userId;
		mLevel = level;
		mVipLevel = vipLevel;
		mNick = nick;
		callback("[]");
	}

	public void Buy(string productCode, Action<string> callback)
	{
		string json = TestStore != null ? TestStore(productCode) : "{\"result_code\":" + (int)IAP.cResult.Cancel + "}";
		callback(json);
	}
}
