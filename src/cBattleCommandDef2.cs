/*
 * A time-based defence command that targets the living heroes of the team opposite Data's. It
 * shows the defence center text, and only when IsSet is true it places a pooled text effect over
 * each targeted hero on the HUD, plays its "patience" animation, and completes the effects after
 * their longest lifetime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class cBattleCommandDef2 : cBattleCommandTimeBase 
{
	public cBattleCommandDef2( cBattleCoreBase core, cCommandDataLord data, bool is_set ) : base( core, data, is_set )
	{
	}

	public override void MakeHeroList()
	{
		// Opposite-side targeting: user-team data selects the enemy team. Data must not be null.
		cTeamInfo team = (Data.is_user_team ) ? mCore.EnemyTeam : mCore.UserTeam;
		List<cHeroInfo> list = team.GetHeroListWithAlive();
		mHeroList = list;
    }

	protected override cBattleCommandUserCommandBase GetRestoreCommand()
	{
        cCommandDataLord data = (Data as cCommandDataLord );
		// The restore command is the same type with is_set false, which makes its ShowHeroEffect
		// do nothing.
		return new cBattleCommandDef2( mCore, data, false );
	}

	public override IEnumerator ShowCenterText()
	{
		bool is_center_text_end = false;

		View.BattleUI.ShowCenterText( cUIBattleMain.ECenterTextKey.CommandDefence, 0.0f, delegate { is_center_text_end = true; } );
		while( is_center_text_end == false )
		{
			yield return null;
		}
	}

	public override IEnumerator ShowHeroEffect()
	{
		// An unset instance shows no hero effect at all.
		if( IsSet == false )
		{
			yield break;
		}

		cCommandDataLord data = (Data as cCommandDataLord );
		if (data != null && (data.form.text_effect_type & (int)LocalDefine.ECommandTextEffectType.Hero) == (int)LocalDefine.ECommandTextEffectType.Hero)
		{
			Camera main_camera = cBattleView.CurrentCamera;
			Camera hud_camera = View.BattleUI.HudUICamera;

			List<GameObject> eff_list = new List<GameObject>();

			float time = -1.0f;

			float scale = 0.0027777778f * hud_camera.orthographicSize;
			for( int i = 0; i < mHeroList.Count; ++i )
			{
				GameObject obj = cObjectPoolManager.Instance.Get( data.form.text_effect_name );

				if( obj == null )
				{
					continue;
				}

				cActor actor = cActorManager.Instance.GetActor( mHeroList[i] );
				Vector3 pos = actor.FreezeSpine.position;
				pos = main_camera.WorldToViewportPoint(pos);
				// Projects the hero's spine through the viewport from the battle camera into
				// HUD-camera world space.
				pos = hud_camera.ViewportToWorldPoint(pos);

				obj.transform.parent = null;
				obj.transform.position = pos;
				obj.transform.rotation = hud_camera.transform.rotation;
				obj.transform.localScale = new Vector3( scale, scale, scale );

				obj.SetActive( true );

				cEffectManager.SetEffectScale(obj);

				NGUITools.SetLayer(obj, hud_camera.gameObject.layer);

				// Plays the animation without timescale, so it runs even when game time is scaled.
				StartCoroutine( LocalDefine.PlayAnimationWithoutTimescale( obj, "patience", false ) );

				cPoolObject timer = obj.GetComponent<cPoolObject>();
				time = Mathf.Max( time, timer.LifeTime );

				eff_list.Add( obj );
			}

			// Waits for the longest pooled lifetime, or 1 s when none is positive, then completes
			// every spawned effect.
			yield return new WaitForSeconds( time <= 0.0f ? 1.0f : time );

			for( int i = 0; i < eff_list.Count; ++i )
			{
				cPoolObject timer = eff_list[i].GetComponent<cPoolObject>();
				timer.Complete();
			}
		}
    }
}
