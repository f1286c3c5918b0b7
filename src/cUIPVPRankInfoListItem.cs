/*
 * Shows one PvP ranking entry with its rank, hero icon, nickname and level, and lets the player
 * visit that user. doVisit locks the screen and assigns OnFinish to unlock the screen and open the
 * visit popup on success. It then sends a visit request, whose reply ResultVisitFriend turns into
 * a cFriendInfo stored on cLobbyVisitFriend.
 */
using UnityEngine;

public class cUIPVPRankInfoListItem : cUIScrollListBase
{
	//順位表示
	public UILabel Rank;
	
	public UILabel Lv;
		
	//ランク1,2,3の画像
	public UISprite RankImg;
	
	//アイコン表示
    public UITexture Icon;
	
	//ニックネーム
	public UILabel Nickname;
	
	//他プレイヤー訪問ボタン
	public UIButton VisitButton;
	
	private cBattleRankInfoWithColosseum mInfo;
	private cFriendInfo	mFriendInfo;
	// アイコン取得用
	DataFormHero mHeroData;

	public void SetData(cBattleRankInfo info)
	{
		if(info == null)
			return;
		
		// The entry must actually be a cBattleRankInfoWithColosseum; a plain cBattleRankInfo makes
		// this cast throw InvalidCastException.
		mInfo = (cBattleRankInfoWithColosseum)info;
		SetRank( info.rank );
		
		DataFormHero dfh = cDataUtil.GetDataFormHero( info.leader_mercenary_info_no );
		if(dfh != null)
		{
			// The face texture also takes the leader's costume number into account.
			Icon.mainTexture = Util.getFaceTex(dfh, info.leader_costume_info_no);
		}
		
		Nickname.text = info.nickname;
		Lv.text = string.Format("LV.{0}", mInfo.hero_level);
		// Visiting is disabled on the player's own row.
		VisitButton.isEnabled = (info.user_no == GlobalData.Instance.UserInfo.mUserNo) ? false : true;
	}
	
	
	
	/// <summary>
	/// 順位を設定します
	/// </summary>
	/// <param name="rank"></param>
	private void SetRank( int rank )
	{
		// Ranks 1 to 3 show a sprite and hide the number; any other value, including 0, shows the
		// plain number.
		if( rank == 1 )
		{
			RankImg.gameObject.SetActive(true);
			RankImg.spriteName = "cs_hero_vs_racode_number_00";
			RankImg.MakePixelPerfect();
			Rank.gameObject.SetActive(false);
		}
		else if( rank == 2 )
		{
			RankImg.gameObject.SetActive(true);
			RankImg.spriteName = "cs_hero_vs_racode_number_01";
			RankImg.MakePixelPerfect();
			Rank.gameObject.SetActive(false);
		}
		else if( rank == 3 )
		{
			RankImg.gameObject.SetActive(true);
			RankImg.spriteName = "cs_hero_vs_racode_number_02";
			RankImg.MakePixelPerfect();
			Rank.gameObject.SetActive(false);
		}
		else
		{
			RankImg.gameObject.SetActive(false);
			Rank.gameObject.SetActive(true);
			Rank.text = rank.ToString();
		}
	}
	
	/// <summary>
	/// 他プレイヤーの訪問
	/// </summary>
	protected void doVisit()
	{
		// ユーザーのデータを取る
		int userNo = mInfo.user_no;
		ScreenLock.Instance.LockNetwork();
		// OnFinish is assigned before the request so that the lock taken above is released
		// whatever the outcome.
		Protocol.OnFinish = delegate(bool is_success)
		{
			ScreenLock.Instance.UnLock();
			if(is_success)
			{
				ShowVisitFriend();
			}
		};
		Protocol.VisitFriend(userNo, new tNetworkReceiver(this, new cNetworkManager.ResultDelegate(ResultVisitFriend),
			cNetworkManager.ERetryType.ForceRetry));
	}
	
	// 訪問データ取得後
	protected void ResultVisitFriend(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		// Any status other than 200 fails. Global errors report 0 at once; others show a popup and
		// report 0 only after OK is pressed.
		if(status != 200)
		{
			if(res.is_global_error)
			{
				next_step_callback(0);
				return;
			}

			Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res),
				Popup.Type.OK).clickOk = delegate()
				{
					next_step_callback(0);
				};
		}
		else
		{
			LitJson.JsonData  json = res.ResultJson;
			
			if( json == null )
			{
				next_step_callback(0);
				return;
			}
			// Each of these fields is cast directly from the reply; only guild_name is checked
			// first, and it stays empty when absent.
			int user_no = (int)json["user_no"];
			string name = (string)json["nick_name"];
			int hero_no = (int)json["hero_no"];
			int level = (int)json["level"];
			int leader_Mercenary_no = (int)json["leader_mercenary_no"];
			int leader_mercenary_info_no = (int)json["leader_mercenary_info_no"];
			int leader_mercenary_exp = (int)json["leader_mercenary_exp"];
			string guild_name = string.Empty;
			if(json.Contains("guild_name"))
			{
				guild_name = (string)json["guild_name"];
			}
			
			cFriendInfo friendInfo = new cFriendInfo();
			friendInfo.addFriend(user_no, name, string.Empty, hero_no, 0, level, 0, leader_Mercenary_no, leader_mercenary_info_no, leader_mercenary_exp,
				cFriendInfo.EFriendType.None, 0, 0);
			friendInfo.SetGuildName(guild_name);
			
			LitJson.JsonData  heroList = LocalDefine.getSimpleHeroListWithJsonData(json);
			int heroCount = heroList.Count;
			for(int i = 0; i < heroCount; i++)
			{
				cHeroInfo detailHero = LocalDefine.AddDetailHero(heroList[i], true);
				if(detailHero == null)
					continue;
				
				friendInfo.AddOldHero(detailHero);
				// The hero matching the leader number becomes LeaderHero; with no match,
				// LeaderHero is not set here.
				if(detailHero.hero_no == leader_Mercenary_no )
					friendInfo.LeaderHero = detailHero;
			}
			cLobbyVisitFriend.mFriendInfo = friendInfo;
			
			next_step_callback(1);
		}
	}
	
	/// <summary>
	/// 訪問フレンド表示
	/// </summary>
	private void ShowVisitFriend()
	{
		var visitFriendObject = LocalDefine.GetPopupPrefab("Popup_VisitFriend");
		
		// The lobby hero camera, when present, is turned off before the visit popup is created.
		if(cLobby.mRootHeroCamera != null)
			cLobby.mRootHeroCamera.gameObject.SetActive(false);
		
		GameObject visitFriendInstanceObject = (GameObject)GameObject.Instantiate(visitFriendObject);
		cLobbyVisitFriend popupVisitFriend = visitFriendInstanceObject.GetComponent<cLobbyVisitFriend>();
		popupVisitFriend.setData(cLobbyVisitFriend.VisitType.NORMAL);
		
		LocalDefine.WaitFrameDropWithTweenAutoTouchLock(visitFriendInstanceObject, popupVisitFriend
										, false, null);
	}
	 
}
