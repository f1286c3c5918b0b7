/*
 * Collects material hero numbers for two fusion modes, two for normal and four for high, sends
 * them to the server and applies the server's reply to the local user data. The Add, Remove and
 * IsPossible methods fill the two lists. OnHeroFusionNormal or OnHeroFusionHigh checks that the
 * list is full and then calls the matching Query method, which locks the screen, sets
 * Protocol.OnFinish and sends the request with a Result handler. The Result handler updates gold
 * or stars and the skill-point item, removes the consumed heroes, adds the new hero and stores it
 * in mNewHero, mRefundRedballCount and mResultHeroNo, which the OnFinish handler then passes to
 * the caller. The Again queries resend the same materials plus mResultHeroNo, which only the
 * Result handlers set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class cHeroFusionController
{
	#region Const LocalData
	/// <summary>
	/// Number of heroes a normal fusion sends. OnHeroFusionNormal refuses fewer, and
	/// AddMaterialHeroNoByNormal keeps the list at or below this count by replacing a slot.
	/// </summary>
	const int MAX_MATERIAL_NORMAL = 2;
	/// <summary>
	/// High fusion needs exactly this many. Unlike the normal list, additions past this count are
	/// ignored rather than replacing a slot.
	/// </summary>
	const int MAX_MATERIAL_HIGH = 4;
	#endregion


	#region MemberVariable
	/// <summary>
	/// Normal fusion materials in selection order. Indexes 0 and 1 are sent to the server and
	/// removed from the user's heroes when the first fusion succeeds.
	/// </summary>
	List<int> mMaterialListByNormal = new List<int>();
	/// <summary>
	/// Hero number of the latest fusion result, written by every successful Result handler. The
	/// Again queries send it, and their handlers remove that hero locally before storing the new
	/// one.
	/// </summary>
	int mResultHeroNo = 0;
	List<int> mMaterialListByHigh = new List<int>();
	/// <summary>
	/// Hero created by the latest successful fusion, which the OnFinish handlers hand to the
	/// caller.
	/// </summary>
	cHeroInfo mNewHero;
	/// <summary>
	/// Refund count from the latest successful first-time fusion. The Again paths leave it
	/// unchanged and report 0 instead.
	/// </summary>
	int mRefundRedballCount = 0;
	
	#endregion

	#region .ctor
	public cHeroFusionController()
	{
	}
	#endregion

	public enum EResult
	{
		Success,
		NetworkFailed,
	}

	public delegate void HeroFusionDelegate( EResult result );

	/// <summary>
	/// Callback used by the query methods. On NetworkFailed the hero is null and the count is 0.
	/// </summary>
	public delegate void QueryValueDelegate ( EResult result, cHeroInfo new_hero, int refund_reball_cnt );
	#region Function
	/// <summary>
	/// A hero already selected is ignored. When both slots are full, the hero in slot 1 is dropped
	/// and the new one takes its place, so slot 0 stays fixed, e.g. [5, 8] plus 9 becomes [5, 9].
	/// </summary>
	public void AddMaterialHeroNoByNormal( int hero_no )
	{
		// 중복 확인
		if( mMaterialListByNormal.Contains( hero_no ) == true )
		{
			return;
		}

		// 최대 갯수 체크
		if( mMaterialListByNormal.Count >= MAX_MATERIAL_NORMAL )
		{
			mMaterialListByNormal.RemoveAt( 1 );
		}

		mMaterialListByNormal.Add( hero_no );
	}
	
	/// <summary>
	/// 히어로를 제외함.
	/// </summary>
	/// <param name="hero_no"></param>
	public void RemoveMaterialHeroNoByNormal( int hero_no )
	{
		// 체크.
		if( mMaterialListByNormal.Contains( hero_no ) == false )
		{
			return;
		}

		mMaterialListByNormal.Remove( hero_no );
	}
	/// <summary>
	/// 일반 소재 중 하나인가.
	/// </summary>
	/// <param name="hero_no"></param>
	/// <returns></returns>
	public bool IsContainMaterialByNormal( int hero_no )
	{
		return mMaterialListByNormal.Contains( hero_no );
	}
	/// <summary>
	/// 소재추가가 가능한 히어로 인가.
	/// </summary>
	/// <param name="hero_no"></param>
	/// <returns></returns>
	public bool IsPossibleAddMaterialHeroByNormal( int hero_no )
	{
		// 최대 갯수 체크
		// 일반은 2개.
		if( mMaterialListByNormal.Count >= MAX_MATERIAL_NORMAL )
		{
			return false;
		}

		// 중복체크.
		if( mMaterialListByNormal.Contains( hero_no ) == true )
		{
			return false;
		}

		return true;
	}

	public void ClearMaterialHeroNoByNormal()
	{
		mMaterialListByNormal.Clear();
	}

	/// <summary>
	/// Keeps only the first material, e.g. [5, 9] becomes [5]. The list must hold at least one
	/// hero, because on an empty list the count argument becomes -1 and RemoveRange throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public void ResetMaterailHeroByNormal()
	{
		mMaterialListByNormal.RemoveRange( 1, mMaterialListByNormal.Count - 1 );
	}
		
	/// <summary>
	/// Both the duplicate check and the four-hero limit come from IsPossibleAddMaterialHeroByHigh,
	/// so a full list silently ignores further heroes.
	/// </summary>
	public void AddMaterialHeroNoByHigh( int hero_no )
	{
		if( IsPossibleAddMaterialHeroByHigh(hero_no) == false )
		{
			return;
		}
		
		mMaterialListByHigh.Add( hero_no );
	}	
	
	/// <summary>
	/// 히어로를 제외함.
	/// </summary>
	/// <param name="hero_no"></param>
	public void RemoveMaterialHeroNoByHigh( int hero_no )
	{
		// 체크.
		if( mMaterialListByHigh.Contains( hero_no ) == false )
		{
			return;
		}

		mMaterialListByHigh.Remove( hero_no );
	}	
	/// <summary>
	/// 고급 재료 중 하나인가.
	/// </summary>
	/// <param name="hero_no"></param>
	/// <returns></returns>
	public bool IsContainMaterialByHigh( int hero_no )
	{
		return mMaterialListByHigh.Contains( hero_no );
	}
	
	/// <summary>
	/// 소재 추가가 가능한 히어로 인가.
	/// </summary>
	/// <param name="hero_no"></param>
	/// <returns></returns>
	public bool IsPossibleAddMaterialHeroByHigh( int hero_no )
	{	
		// 최대 갯수 체크
		// 고급은 4개.
		if( mMaterialListByHigh.Count >= MAX_MATERIAL_HIGH )
		{
			return false;
		}

		// 중복체크.
		if( mMaterialListByHigh.Contains( hero_no ) == true )
		{
			return false;
		}
		 return true;
	}
	
	public void ClearMaterialHeroNoByHigh()
	{
		mMaterialListByHigh.Clear();
	}
	
	/// <summary>
	/// Works like the normal reset, e.g. [a, b, c, d] becomes [a], and it also needs a non-empty
	/// list.
	/// </summary>
	public void ResetMaterailHeroByHigh()
	{
		mMaterialListByHigh.RemoveRange( 1, mMaterialListByHigh.Count - 1 );
	}

	
	
	/// <summary>
	/// Shows a notice and sends nothing when fewer than two materials are chosen, which also keeps
	/// the query's reads of indexes 0 and 1 in range.
	/// </summary>
	public void    OnHeroFusionNormal( QueryValueDelegate callback = null )
	{
		if( mMaterialListByNormal.Count < MAX_MATERIAL_NORMAL )
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_HERO_FUSION_HEROMAT_NULL") );
			return;
		}
		QueryHeroFusionNormal( callback );
	}
	
	/// <summary>
	/// Reads indexes 0 and 1 directly, so a caller that skips OnHeroFusionNormal must already have
	/// two heroes in the list.
	/// </summary>
	public void QueryHeroFusionNormal( QueryValueDelegate callback = null ) 
	{

		// The screen stays locked until the OnFinish handler below unlocks it.
		ScreenLock.Instance.LockNetwork();

		// Assigned before the request is sent. The lambda reads mNewHero and mRefundRedballCount
		// only when it runs, so it reports whatever ResultHeroFusionNormal stored before then.
		Protocol.OnFinish = ( is_success ) => 
		{
			ScreenLock.Instance.UnLock();

			if( is_success == true )
			{
				if( callback != null )
				{
					callback( cHeroFusionController.EResult.Success, mNewHero, mRefundRedballCount );
				}
			}
			else
			{
				if( callback != null )
				{
					callback( EResult.NetworkFailed, null, 0 );
				}
			}
		};

		Protocol.HeroFusionNormal( mMaterialListByNormal[0], mMaterialListByNormal[1], new tNetworkReceiver( this, ResultHeroFusionNormal, cNetworkManager.ERetryType.ForceRetry ) );
	}

	/// <summary>
	/// For any status other than 200, the materials and user data are left untouched and 0 goes to
	/// the queue callback, either at once for a global error or after the player presses OK on the
	/// error popup. On success it applies the reply and reports 1.
	/// </summary>
	void ResultHeroFusionNormal( tResult res, cNetworkManager.NextQueueDelegate next_step_callback )
	{
		var err_code = res.Status;
		if( err_code != 200 )
		{
			if( res.is_global_error == true )
			{
				next_step_callback( 0 );
			}
			else
			{
				Popup popup = Popup.ShowUpFader( DataString.Get( "NETWORK_ERROR_NOTICE" ), 
				                                DataString.GetNetErrMsg( res ),
				                                Popup.Type.OK );
				
				popup.clickOk = () => 
				{
					next_step_callback( 0 );
				};
				
			}
			return;
		}
		
		JsonData result_data = res.ResultJson;
		
		int mercenary_info_no = Util.ParseInt( result_data[ "mercenary_info_no" ] );
		int mercenary_no = Util.ParseInt( result_data[ "mercenary_no" ] );
		
		// The normal fusion reply carries the new gold total, while the high reply and both Again
		// replies carry a star total instead.
		GlobalData.Instance.UserInfo.mGold = Util.ParseInt( result_data[ "current_gold" ] );
		
		int refund_red_ball_cnt = Util.ParseInt( result_data[ "refund_red_ball_cnt" ] );
		int current_red_ball_cnt = Util.ParseInt( result_data[ "current_red_ball_cnt" ] );
		int red_ball_no = Util.ParseInt( result_data[ "red_ball_no" ] );
		// Recorded so that QueryHeroFusionNormalAgain can send this hero's number.
		mResultHeroNo = mercenary_no;
		
		if( GlobalData.Instance.UserInfo != null )
		{
			// The server sends the new total, not a delta, so an existing skill-point item is
			// overwritten. When the user has no such item and the total is 0, none is created.
			cItemInfo skillpoint = GlobalData.Instance.UserInfo.GetItemByItemType( cItemInfo.EItemType.SKILL_EXP_POINT );
			if( skillpoint == null ) // 없으면 아이템 넣어줌.
			{
				if( current_red_ball_cnt > 0 ) // 높은히어로 합성에서는 일반합성처럼 스킬포인트를 제물로 바쳐야 하는데,
				{ // 1개도 쓰질 않아서 환급해줄게 없음. 그럴 땐 환급해줄 개수가 0이라서 스킬포인트 아이템이 생성되지 않게되는데 이 경우 클라이언트에서는 GlobalData.Instance.UserInfo.AddItem를 호출해서 스킬포인트 아이템을 추가해줌.
					GlobalData.Instance.UserInfo.AddItem( red_ball_no, (int)cItemInfo.EItemType.SKILL_EXP_POINT, current_red_ball_cnt );
				}				
			}
			else
			{
				skillpoint.mCount = current_red_ball_cnt;
			}
		}
		
		// 기존의 히어로 삭제.
		GlobalData.Instance.UserInfo.RemoveHero(mMaterialListByNormal[0]);
		GlobalData.Instance.UserInfo.RemoveHero(mMaterialListByNormal[1]);
		
		// 새로운 히어로 추가.
		cHeroInfo new_hero =  GlobalData.Instance.UserInfo.AddNewHero( mercenary_no, mercenary_info_no);
		// Sets the new hero's next strengthen threshold from 0 and its data's strengthen rate and
		// grade. Every Result handler makes this same call for its new hero.
		new_hero.UpgradeLevelInfo.mNextStrengthenExp = GameData.Instance.mLevelUpExp.GetStrenthenExp( 0, new_hero.hero_data.strengthen_exp_rate, new_hero.hero_data.grade );
		mNewHero = new_hero;
		mRefundRedballCount = refund_red_ball_cnt;

		next_step_callback( 1 );
	}

	/// <summary>
	/// Repeats the normal fusion with the same two materials plus mResultHeroNo. On success the
	/// callback always receives 0 as the refund.
	/// </summary>
	public void    QueryHeroFusionNormalAgain( QueryValueDelegate callback = null )
	{
		ScreenLock.Instance.LockNetwork();
		
		Protocol.OnFinish = ( is_success ) => 
		{
			ScreenLock.Instance.UnLock();
			
			if( is_success == true )
			{
				if( callback != null )
				{
					callback( EResult.Success, mNewHero, 0 );
				}
			}
			else
			{
				if( callback != null )
				{
					callback( EResult.NetworkFailed, null, 0 );
				}			
			}
		};
		
		// mMaterialListByNormal must still hold the two materials from the first fusion, because
		// indexes 0 and 1 are read again here.
		Protocol.HeroFusionNormalAgain( mMaterialListByNormal[0], mMaterialListByNormal[1], mResultHeroNo, new tNetworkReceiver( this, ResultHeroFusionNormalAgain, cNetworkManager.ERetryType.ForceRetry ) );
	
	}
	
	/// <summary>
	/// Error handling matches ResultHeroFusionNormal. On success, only the previous result hero is
	/// replaced. The materials are not removed again, and no skill-point count is read.
	/// </summary>
	void ResultHeroFusionNormalAgain( tResult res,  cNetworkManager.NextQueueDelegate next_step_callback )
	{
		var err_code = res.Status;
		if( err_code != 200 )
		{
			if( res.is_global_error == true )
			{
				next_step_callback( 0 );
			}
			else
			{
				Popup popup = Popup.ShowUpFader( DataString.Get( "NETWORK_ERROR_NOTICE" ), 
				                                DataString.GetNetErrMsg( res ),
				                                Popup.Type.OK );
				
				popup.clickOk = () => 
				{
					next_step_callback( 0 );
				};
				
			}			
			return;
		}
		
		JsonData result_data = res.ResultJson;
		
		int mercenary_info_no = Util.ParseInt( result_data[ "mercenary_info_no" ] );
		int mercenary_no = Util.ParseInt( result_data[ "mercenary_no" ] );
		
		// This reply updates stars rather than gold.
		GlobalData.Instance.UserInfo.mStar = Util.ParseInt( result_data[ "current_star" ] );
		
		// Removes the hero stored by the previous round before mResultHeroNo is overwritten with
		// the new number.
		GlobalData.Instance.UserInfo.RemoveHero(mResultHeroNo);
		mResultHeroNo = mercenary_no;
		cHeroInfo new_hero = GlobalData.Instance.UserInfo.AddNewHero( mercenary_no, mercenary_info_no );
		new_hero.UpgradeLevelInfo.mNextStrengthenExp = GameData.Instance.mLevelUpExp.GetStrenthenExp( 0, new_hero.hero_data.strengthen_exp_rate, new_hero.hero_data.grade );	
		mNewHero = new_hero;

		next_step_callback( 1 );
	}
	
	/// <summary>
	/// Shows the notice and sends nothing until all four high materials are chosen.
	/// </summary>
	public void     OnHeroFusionHigh( QueryValueDelegate callback = null )
	{
		if( mMaterialListByHigh.Count < MAX_MATERIAL_HIGH )
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_HERO_FUSION_HEROMAT_NULL") );
			return;
		}
		QueryHeroFusionHigh( callback );
	}
	
	/// <summary>
	/// Reads indexes 0 to 3, so a direct call needs four materials in the list.
	/// </summary>
	public void QueryHeroFusionHigh( QueryValueDelegate callback = null ) 
	{		
		ScreenLock.Instance.LockNetwork();
		
		Protocol.OnFinish = ( is_success ) => 
		{
			ScreenLock.Instance.UnLock();
			
			if( is_success == true )
			{
				if( callback != null )
				{	
					callback( EResult.Success, mNewHero, mRefundRedballCount );
				}
			}
			else
			{
				if( callback != null )
				{
					callback( EResult.NetworkFailed, null, 0 );
				}
			}
		};
		
		Protocol.HeroFusionHigh( mMaterialListByHigh[0], mMaterialListByHigh[1], mMaterialListByHigh[2], mMaterialListByHigh[3], 
		                         new tNetworkReceiver( this, ResultHeroFusionHigh, cNetworkManager.ERetryType.ForceRetry ) );
	}

	/// <summary>
	/// Follows the same flow as ResultHeroFusionNormal, except that the reply updates stars instead
	/// of gold and all four material heroes are removed.
	/// </summary>
	void ResultHeroFusionHigh( tResult res,  cNetworkManager.NextQueueDelegate next_step_callback )
	{
		var err_code = res.Status;
		if( err_code != 200 )
		{
			if( res.is_global_error == true )
			{
				next_step_callback( 0 );
			}
			else
			{
				Popup popup = Popup.ShowUpFader( DataString.Get( "NETWORK_ERROR_NOTICE" ), 
				                                DataString.GetNetErrMsg( res ),
				                                Popup.Type.OK );
				
				popup.clickOk = () => 
				{
					next_step_callback( 0 );
				};
				
			}			
			return;
		}
		JsonData result_data = res.ResultJson;
		
		int mercenary_info_no = Util.ParseInt( result_data[ "mercenary_info_no" ] );
		int mercenary_no = Util.ParseInt( result_data[ "mercenary_no" ] );
		
		GlobalData.Instance.UserInfo.mStar = Util.ParseInt( result_data[ "current_star" ] );
		int refund_red_ball_cnt = Util.ParseInt( result_data[ "refund_red_ball_cnt" ] );
		int current_red_ball_cnt = Util.ParseInt( result_data[ "current_red_ball_cnt" ] );
		int red_ball_no = Util.ParseInt( result_data[ "red_ball_no" ] );
		// Recorded so that QueryHeroFusionHighAgain can send this hero's number.
		mResultHeroNo = mercenary_no;
		
		if( GlobalData.Instance.UserInfo != null )
		{
			// Uses the same skill-point rule as the normal handler: an existing count is
			// overwritten, and the item is created only for a positive total.
			cItemInfo skillpoint = GlobalData.Instance.UserInfo.GetItemByItemType( cItemInfo.EItemType.SKILL_EXP_POINT );
			if( skillpoint == null ) // 없으면 아이템 넣어줌.
			{
				if( current_red_ball_cnt > 0 ) // 높은히어로 합성에서는 일반합성처럼 스킬포인트를 제물로 바쳐야 하는데,
				{ // 1개도 쓰질 않아서 환급해줄게 없음. 그럴 땐 환급해줄 개수가 0이라서 스킬포인트 아이템이 생성되지 않게되는데 이 경우 클라이언트에서는 GlobalData.Instance.UserInfo.AddItem를 호출해서 스킬포인트 아이템을 추가해줌.
					GlobalData.Instance.UserInfo.AddItem( red_ball_no, (int)cItemInfo.EItemType.SKILL_EXP_POINT, current_red_ball_cnt );
				}				
			}
			else
			{
				skillpoint.mCount = current_red_ball_cnt;
			}
		}
		
		// 선택한 히어로 소비.
		GlobalData.Instance.UserInfo.RemoveHero(mMaterialListByHigh[0]);
		GlobalData.Instance.UserInfo.RemoveHero(mMaterialListByHigh[1]);
		GlobalData.Instance.UserInfo.RemoveHero(mMaterialListByHigh[2]);
		GlobalData.Instance.UserInfo.RemoveHero(mMaterialListByHigh[3]);

		
		// 새로운 히어로 추가.
		cHeroInfo new_hero =  GlobalData.Instance.UserInfo.AddNewHero( mercenary_no, mercenary_info_no);
		new_hero.UpgradeLevelInfo.mNextStrengthenExp = GameData.Instance.mLevelUpExp.GetStrenthenExp( 0, new_hero.hero_data.strengthen_exp_rate, new_hero.hero_data.grade );
		mNewHero = new_hero;
		mRefundRedballCount = refund_red_ball_cnt;
		
		next_step_callback( 1 );
	}
	
	
	/// <summary>
	/// Sends the same four materials and the latest result hero. On success the callback's refund
	/// is always 0.
	/// </summary>
	public void    QueryHeroFusionHighAgain( QueryValueDelegate callback = null )
	{
		ScreenLock.Instance.LockNetwork();
		
		Protocol.OnFinish = ( is_success ) => 
		{
			ScreenLock.Instance.UnLock();
			
			if( is_success == true )
			{
				if( callback != null )
				{
					callback( EResult.Success, mNewHero, 0 );
				}
			}
			else
			{
				if( callback != null )
				{
					callback( EResult.NetworkFailed, null, 0 );
				}
				
			}
		};
		
		Protocol.HeroFusionHighAgain( mMaterialListByHigh[0], mMaterialListByHigh[1], mMaterialListByHigh[2], mMaterialListByHigh[3], mResultHeroNo,
		                              new tNetworkReceiver( this, ResultHeroFusionHighAgain, cNetworkManager.ERetryType.ForceRetry ) );
		
		
		
	}
	
	/// <summary>
	/// Error handling matches the other handlers. On success, stars are updated and only the
	/// previous result hero is swapped for the new one.
	/// </summary>
	void ResultHeroFusionHighAgain( tResult res, cNetworkManager.NextQueueDelegate next_step_callback )
	{
		var err_code = res.Status;
		if( err_code != 200 )
		{
			if( res.is_global_error == true )
			{
				next_step_callback( 0 );
			}
			else
			{
				Popup popup = Popup.ShowUpFader( DataString.Get( "NETWORK_ERROR_NOTICE" ), 
				                                DataString.GetNetErrMsg( res ),
				                                Popup.Type.OK );
				
				popup.clickOk = () => 
				{
					next_step_callback( 0 );
				};
				
			}						
			return;
		}
		
		JsonData result_data = res.ResultJson;
		
		int mercenary_info_no = Util.ParseInt( result_data[ "mercenary_info_no" ] );
		int mercenary_no = Util.ParseInt( result_data[ "mercenary_no" ] );
		
		GlobalData.Instance.UserInfo.mStar = Util.ParseInt( result_data[ "current_star" ] );

		// Removes the previous result before adding its replacement. Each re-roll then updates
		// mResultHeroNo to the new result.
		GlobalData.Instance.UserInfo.RemoveHero(mResultHeroNo);
		mResultHeroNo = mercenary_no;
		
		cHeroInfo new_hero = GlobalData.Instance.UserInfo.AddNewHero( mercenary_no, mercenary_info_no );
		new_hero.UpgradeLevelInfo.mNextStrengthenExp = GameData.Instance.mLevelUpExp.GetStrenthenExp( 0, new_hero.hero_data.strengthen_exp_rate, new_hero.hero_data.grade );
		mNewHero = new_hero;
		
		next_step_callback( 1 );
	}
	#endregion
}
