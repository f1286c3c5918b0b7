/*
 * Implements the tag command, a hero change that brings in the core's Helper hero. It reports
 * priority 200 and allows attack reservation. After the change coroutine finishes, it sets a
 * 30-second tag cooldown, clears the command data's state and invokes the callback. The hero list,
 * the center text and the selector type all branch on whether Helper is null and whether it
 * IsFriend. With no Helper, the list stays empty and the selector type is None.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// タッグ発動
/// </summary>
public class cBattleCommandTag : cBattleCommandHeroChangeBase
{
	//========================================================
	// 構築、破棄
	//========================================================
	public cBattleCommandTag( cBattleCoreBase core, cCommandDataBase data ) : base( core, data )
	{
	}
	
	//========================================================
	// プロパティ
	//========================================================
	public override int Priority
	{
		get
		{
			return( 200 );
		}
	}
	
	//========================================================
	// 実行内容
	//========================================================
	// 自分のヒーローが出る
	public override bool IsUserHeroOut()
	{
		// The user's hero goes out only when a Helper exists and is not a friend.
		return( ( mCore.Helper != null ) && ( ! mCore.Helper.IsFriend ) );
	}
	
	// 攻撃予約が有効
	protected override bool IsUseAttack()
	{
		return( true );
	}
	
	// インになるヒーローを取得する
	protected override cHeroInfo GetInHero()
	{
		return( mCore.Helper );
	}
	
	// 処理
	protected override IEnumerator RunImpl( FinishDelegate callback )
	{
		// ヒーロー変更
		yield return( StartCoroutine( Change() ) );

		// クールタイム初期設定
		mCore.HelperTagRemainTime = 30f;
			
		// The cooldown is set before the state is reset, and the callback runs last, after the
		// change has completed.
		if( Data != null )
		{
			Data.state = cCommandDataBase.EState.None;
		}

		if( callback != null )
		{
			callback();
		}
	}
	
	//========================================================
	// メソッド
	//========================================================
	// ヒーローリスト生成
	public override void MakeHeroList()
	{
		if( mCore.Helper == null )
		{
			return;
		}
		
		// 自分のヒーロー
		if( mCore.Helper.IsFriend )
		{
			if( mCore.BattleController.HeroSelector.SelectedHero != null )
			{
				mHeroList.Add( mCore.BattleController.HeroSelector.SelectedHero );
			}
		}
		// 味方のヒーロー
		else
		{
			// With no command data, the enemy team is used; otherwise is_user_team picks the team.
			cTeamInfo team = ( Data == null ) ? mCore.EnemyTeam : ( Data.is_user_team ? mCore.UserTeam : mCore.EnemyTeam );
			
			List<cHeroInfo> heroList = team.GetHeroList();
			
			for( int i = 0; i < heroList.Count; ++i )
			{
				if( heroList[ i ].IsFriend && ( ! heroList[ i ].IsDead ) )
				{
					mHeroList.Add( heroList[ i ] );
					// Only the first living friend in list order is added, so at most one hero
					// joins the list.
					break;
				}
			}
		}
	}
	
	// 文字表示
	public override IEnumerator ShowCenterText()
	{
		// 入れ替えるヒーローが出てない場合は何もしない
		if( mCore.Helper == null )
		{
			yield break;
		}

		// 自分のヒーローの場合
		if( mCore.Helper.IsFriend )
		{
			bool    isEffectComplete = false;
			View.BattleUI.ShowCenterText( cUIBattleMain.ECenterTextKey.Tag , 0f , () =>
			{
				isEffectComplete = true;
			} );
			// Yields one frame at a time until the ShowCenterText completion callback sets the
			// flag.
			while( ! isEffectComplete )
			{
				yield return( 0 );
			}
		}
	}
	
	// ヒーローエフェクト表示
	public override IEnumerator ShowHeroEffect()
	{
		// エフェクトを出さない場合は何もしない
		yield return 0;
	}
	
	// ヒーロー選択の種類を取得
	public override cBattleCommandHeroSelector.ESelectType GetHeroSelectorType()
	{
		// 入れ替えるヒーローが出てない場合は何もしない
		if( mCore.Helper == null )
		{
			return( cBattleCommandHeroSelector.ESelectType.None );
		}
		
		// 現在の相手のサポートヒーローが自分の仲間の場合
		if( mCore.Helper.IsFriend )
		{
			return( cBattleCommandHeroSelector.ESelectType.UserTeam );
		}
		
		// A Helper that is not a friend also gives None, so no selection is offered.
		return( cBattleCommandHeroSelector.ESelectType.None );
	}
}
