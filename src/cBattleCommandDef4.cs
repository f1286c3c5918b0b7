/*
 * A time-based defence command that targets the living heroes of Data's own team. It shows the
 * defence center text and, when the form's text-effect flags include Hero, overlays a pooled text
 * effect on each targeted hero. The effects are released after their longest lifetime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class cBattleCommandDef4 : cBattleCommandTimeBase 
{
	public cBattleCommandDef4( cBattleCoreBase core, cCommandDataLord data, bool is_set ) : base( core, data, is_set )
	{
	}

	public override void MakeHeroList()
	{
		// Data must not be null: user-team data selects the user team and anything else selects
		// the enemy team.
		cTeamInfo team = (Data.is_user_team ) ? mCore.UserTeam : mCore.EnemyTeam;
		mHeroList = team.GetHeroListWithAlive();
	}

	protected override cBattleCommandUserCommandBase GetRestoreCommand()
	{
		return new cBattleCommandAtk4( mCore, Data, false );
	}

	public override IEnumerator ShowCenterText()
	{
		// The center-text callback sets this flag, and the coroutine yields a frame at a time
		// until it does.
		bool is_center_text_end = false;

		View.BattleUI.ShowCenterText( cUIBattleMain.ECenterTextKey.CommandDefence, 0.0f, delegate { is_center_text_end = true; } );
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

			// The effect scale is tied to the HUD camera's orthographic size.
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
				// Maps the hero's spine position from the battle camera into HUD-camera world
				// space via viewport coordinates.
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

			// Waits for the longest pooled lifetime, or 1 s when no positive lifetime was found,
			// before completing each spawned effect.
			yield return new WaitForSeconds( time <= 0.0f ? 1.0f : time );

			for( int i = 0; i < eff_list.Count; ++i )
			{
				cPoolObject timer = eff_list[i].GetComponent<cPoolObject>();
				timer.Complete();
			}
		}
    }
}
