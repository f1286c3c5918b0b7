/*
 * Shows one currency or point total in the lobby top bar, plus a timed tooltip for it. SetData
 * stores the type and reads the current value from the user info once, so the label only changes
 * when SetData is called again. doShowToolTip opens the tooltip for the stored type, and Update
 * closes every tooltip five seconds later.
 */
using UnityEngine;

public class cEachTopAddInfo : MonoBehaviour {
	public UISprite mIcon;
	public UILabel mCount;
	private MoneyCostType mType;
	/// <summary>
	/// Indexed by the numeric value of MoneyCostType in doShowToolTip, so there must be an entry
	/// for each type value that can be shown.
	/// </summary>
	public GameObject[] mToolTips = new GameObject[11];
	private float mShowTime;
	private bool mbShowToolTip = false;
	public GameObject mToolTipParent;
	
	public void SetData(MoneyCostType e_type)
	{
		mType = e_type;
		SetTypeUI(e_type);
	}
	
	void SetTypeUI(MoneyCostType e_type)
	{
		// Stays 0 when a lookup below finds nothing, so a missing item or guild shows 0.
		int count = 0;
		cUserInfo kUserInfo = GlobalData.Instance.UserInfo;
		switch(e_type)
		{
		case MoneyCostType.AP:
			mIcon.spriteName = "cs_lobby_icon_ap";
			mIcon.MakePixelPerfect();
			// AP is shown as current over maximum without comma formatting; for example, 30 and 50
			// give 30/50.
			mCount.text = kUserInfo.mAp + "/" + kUserInfo.mApMax;
			break;
			
		case MoneyCostType.STAR:
			mIcon.spriteName = "cs_lobby_icon_jewel"; 
			mIcon.MakePixelPerfect();
			count = kUserInfo.mStar;
			mCount.text = Util.getValueWithCommaToString( count );
			break;
			
		case MoneyCostType.GOLD:
			mIcon.spriteName = "cs_lobby_icon_money";
			mIcon.MakePixelPerfect();
			count = kUserInfo.mGold;
			mCount.text = Util.getValueWithCommaToString( count );
			break;
			
		case MoneyCostType.HONOR:
			mIcon.spriteName = "cs_lobby_icon_honor";
			mIcon.MakePixelPerfect();
			count = kUserInfo.mHonor;
			mCount.text = Util.getValueWithCommaToString( count );
			break;
			
		case MoneyCostType.PVP_SHOP_POINT:
			// The count comes from the held item with this info number; if it is not held, the
			// count stays 0.
			if (GlobalData.Instance.UserInfo.GetItemByItemInfoNo(60001) != null)
			count = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(60001).mCount;
			mIcon.spriteName = "cs_lobby_icon_6";
			mIcon.MakePixelPerfect();
			mCount.text = Util.getValueWithCommaToString( count );
			break;
			
		case MoneyCostType.GUILD_SHOP_POINT:
			if (GlobalData.Instance.UserInfo.GetItemByItemInfoNo(60002) != null)
			count = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(60002).mCount;
			mIcon.spriteName = "cs_lobby_icon_guild";
			mIcon.MakePixelPerfect();
			mCount.text = Util.getValueWithCommaToString( count );
			break;

		case MoneyCostType.GUILD_POINT:
			// Each link of the guild chain is checked, so a missing level shows 0 rather than
			// throwing.
			if( GlobalData.Instance != null )
			{
				if( GlobalData.Instance.GuildDataInfo != null )
				{
					if( GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo != null )
					{
						count = GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo.gp;
					}
				}
			}
			mIcon.spriteName = "";
			mIcon.MakePixelPerfect();
			mCount.text = Util.getValueWithCommaToString( count );
			break;
		}
	}

	void Update()
	{
		if( mbShowToolTip == true )
		{
			// Counts seconds since doShowToolTip reset the timer; at 5 seconds the flag is cleared
			// and counting stops until the next show.
			mShowTime += Time.deltaTime;
			if( mShowTime >= 5.0f )
			{
				mbShowToolTip = false;
				HideTooltipAll();
			}
		}
	}

	void doShowToolTip()
	{
		mShowTime = 0.0f;
		mbShowToolTip = true;
		mToolTips[(int)mType].SetActive(true);
	}

	void HideTooltipAll()
	{
		for( int i = 0 ; i < mToolTips.Length ; i++ )
		{
			mToolTips[i].SetActive(false);
		}
	}
}
