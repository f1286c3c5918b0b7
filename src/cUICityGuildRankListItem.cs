/*
 * Shows one guild row in the guild-struggle ranking: level, name, optional master name, occupy
 * point, symbol and rank. The info button locks the screen, sets a finish handler that unlocks it
 * and loads the GuildInfo scene on success, and then requests the guild info for the stored
 * guild_no. ResultGuildInfo caches the parsed reply and moves the network queue on.
 */
using UnityEngine;
using System;

public class cUICityGuildRankListItem : cUIScrollListBase
{
	// 길드 레벨
	public UILabel GuildLevel;

	// 길드 이름
	public UILabel GuildName;

	// 마스터 닉네임
	public UILabel MasterName;

	// 길드 아이콘
	public UITexture GuildIcon;

	// 스프라이트로 순위를 표시할때
	public UISprite RankImg;

	// 숫자로 순위를 표시할때..
	public UILabel Rank;

	// 점령 포인트
	public UILabel OccupyPoint;

	/// <summary>
	/// Kept from SetData for the info request.
	/// </summary>
	private int mGuildNo = 0;

	// 세팅
	public void SetData( tGuildStruggleRank.tCastleRankData.tGuildData data )
	{
		mGuildNo = data.guild_no;

		int guild_level = data.guild_level;
		string guild_name = data.guild_name;
		string guild_master_nick_name = data.guild_master_nick_name;

		// 길드 레벨
		GuildLevel.text = LocalDefine.GetConcatString( "Lv.", guild_level );

		GuildName.text = guild_name;

		// 마스터는 옵션일 수 있으므로...
		if( MasterName != null )
		{
			MasterName.text = guild_master_nick_name;
		}

		// 점령포인트
		if( OccupyPoint != null )
		{
			// An occupy_point of 12345 shows as "12,345"; 0 or less hides the label.
			if( data.occupy_point > 0 )
			{
				OccupyPoint.gameObject.SetActive( true );
				OccupyPoint.text = data.occupy_point.ToString( "#,##0" );
			}
			else
			{
				OccupyPoint.gameObject.SetActive( false );
			}
		}

		// 길드
		GuildIcon.mainTexture = Util.getGuildSymbolTex( data.guild_icon );

		// 순위
		SetRank( data.struggle_rank );
	}

	// 순위표현
	private void SetRank( int rank )
	{
		// Ranks 1 to 3 use sprites, a negative rank shows "-", and every other value, 0 included,
		// is shown as a number.
		if( rank == 1 )
		{
			RankImg.gameObject.SetActive( true );
			RankImg.spriteName = "cs_hero_vs_racode_number_00";
			RankImg.MakePixelPerfect();

			Rank.gameObject.SetActive( false );
		}
		else if( rank == 2 )
		{
			RankImg.gameObject.SetActive( true );
			RankImg.spriteName = "cs_hero_vs_racode_number_01";
			RankImg.MakePixelPerfect();

			Rank.gameObject.SetActive( false );
		}
		else if( rank == 3 )
		{
			RankImg.gameObject.SetActive( true );
			RankImg.spriteName = "cs_hero_vs_racode_number_02";
			RankImg.MakePixelPerfect();

			Rank.gameObject.SetActive( false );
		}
		else if( rank < 0 )
		{
			RankImg.gameObject.SetActive( false );

			Rank.gameObject.SetActive( true );
			Rank.text = "-";
		}
		else
		{
			RankImg.gameObject.SetActive( false );

			Rank.gameObject.SetActive( true );
			Rank.text = rank.ToString();
		}
	}

	private void OnInfoButton()
	{
		// The finish handler is set before the request is sent; it always unlocks the screen and
		// changes scene only on success.
		ScreenLock.Instance.LockNetwork();

		Protocol.OnFinish = delegate( bool is_success )
		{
			ScreenLock.Instance.UnLock();

			if( is_success )
			{
				SceneChanger.LoadLevel( "GuildInfo" );
			}
		};

		Protocol.GuildInfo( mGuildNo, new tNetworkReceiver( this, this.ResultGuildInfo, cNetworkManager.ERetryType.ForceRetry ) );
    }

	private void ResultGuildInfo( tResult res, cNetworkManager.NextQueueDelegate next_step_callback )
	{
		int ret = res.Status;

		switch( ret )
		{
		case 200:
	        GuildInfo info = new GuildInfo();
	        info.Build( res.ResultJson );

			// When the viewed guild is the user's own, the cached my-guild data is refreshed from
			// the same reply as well.
			if( info.guild_no == GlobalData.Instance.UserInfo.mGuildNo )
			{
				GlobalData.Instance.GuildDataInfo.MyGuildInfo.Build( res.ResultJson );
				GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo = info;
			}

			GlobalData.Instance.GuildDataInfo.CurrentGuildDetailInfo = info;
			next_step_callback( 1 );
			break;
		default:
			// Global errors move the queue on with 0 at once; other errors wait until the user
			// dismisses the error popup.
			if( res.is_global_error )
			{
				next_step_callback( 0 );
			}
			else
			{
				Popup.ShowUpFader( DataString.Get( "NETWORK_ERROR_NOTICE" ), DataString.GetNetErrMsg( res ), Popup.Type.OK ).clickOk = delegate()
				{
					next_step_callback( 0 );
				};
			}
			break;
		}
	}
}
