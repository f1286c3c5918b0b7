/*
 * A time-based command that targets the living heroes of Data's own team. It shows the attack
 * center text and, when the form's text-effect flags include Hero, overlays a pooled text effect
 * on each targeted hero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class cBattleCommandAtk4 : cBattleCommandTimeBase 
{
	public cBattleCommandAtk4( cBattleCoreBase core, cCommandDataBase data, bool is_set ) : base( core, data, is_set )
	{
	}

	public override void MakeHeroList()
	{
		// Data must not be null here: user-team data selects the user team and anything else
		// selects the enemy team.
		cTeamInfo team = (Data.is_user_team ) ? mCore.UserTeam : mCore.EnemyTeam;
		mHeroList = team.GetHeroListWithAlive();
	}

	protected override cBattleCommandUserCommandBase GetRestoreCommand()
	{
        cCommandDataLord data = (Data as cCommandDataLord );
		// The restore command is a new instance built from the same data with is_set false.
		return new cBattleCommandAtk4( mCore, data, false );
	}

	public override IEnumerator ShowCenterText()
	{
		// The delegate passed to ShowCenterText sets this flag, and the loop yields each frame
		// until it is set.
		bool is_center_text_end = false;

		View.BattleUI.ShowCenterText( cUIBattleMain.ECenterTextKey.CommandAttack, 0.0f, delegate { is_center_text_end = true; } );
		while( is_center_text_end == false )
		{
			yield return null;
		}
	}

	public override IEnumerator ShowHeroEffect()
	{
		cCommandDataLord data = (Data as cCommandDataLord );
		if (data != null && (data.form.text_effect_type & (int)LocalDefine.ECommandTextEffectType.Hero) == (int)LocalDefine.ECommandTextEffectType.Hero)
		{
			Camera main_camera = cBattleView.CurrentCamera;
			Camera hud_camera = View.BattleUI.HudUICamera;

			List<GameObject> eff_list = new List<GameObject>();

			float time = -1.0f;

			// The scale follows the HUD camera's orthographic size, so the overlay keeps a
			// constant on-screen size.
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
				// Converts the hero's spine from battle-camera space to HUD-camera space through
				// viewport coordinates.
				pos = main_camera.WorldToViewportPoint(pos);
				pos = hud_camera.ViewportToWorldPoint(pos);

				obj.transform.parent = null;
				obj.transform.position = pos;
				obj.transform.rotation = hud_camera.transform.rotation;
				obj.transform.localScale = new Vector3( scale, scale, scale );

				obj.SetActive( true );

				cEffectManager.SetEffectScale(obj);

				NGUITools.SetLayer(obj, hud_camera.gameObject.layer);
				
				cPoolObject timer = obj.GetComponent<cPoolObject>();
				time = Mathf.Max( time, timer.LifeTime );

				eff_list.Add( obj );
			}

			// Waits for the longest pooled lifetime, or 1 s when none was positive or no pooled
			// object was found, then completes all of them.
			yield return new WaitForSeconds( time <= 0.0f ? 1.0f : time );

			for( int i = 0; i < eff_list.Count; ++i )
			{
				cPoolObject timer = eff_list[i].GetComponent<cPoolObject>();
				timer.Complete();
			}
		}
    }
}
