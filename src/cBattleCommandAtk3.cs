/*
 * Deals area damage to every living hero on the side opposite Data's team, or to the user team
 * when Data is null. RunImpl first plays a full-screen movie through show() outside simulated
 * battles. It then calls GetEffectName, which picks the effect and also sets mCurrentLevel, and
 * computes one damage roll from the form data or the custom value. That damage is applied in four
 * quarters by one of three paths: all at once in a simulated battle, timed against a particle
 * effect for levels 1 and 2, or through four staggered FireMeteor coroutines for higher levels.
 * SetCustomLevel and SetMovieType must be called before RunImpl to take effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class cBattleCommandAtk3 : cBattleCommandUserCommandBase
{
	/// <summary>
	/// Only consulted when custom damage is in use: Percent reads the custom value as a percentage
	/// of each target's MAX_HP, and Damage as flat hit points.
	/// </summary>
	public enum ECustomDamageType
	{
		Percent,
		Damage,
	}

	/// <summary>
	/// A nonzero value replaces the form's p_dmg as the damage source.
	/// </summary>
	int			mCustomDamage;
	ECustomDamageType	mCustomDamageType;
	/// <summary>
	/// Zero or negative falls back to level 1 in GetEffectName.
	/// </summary>
	int			mCustomLevel;
	/// <summary>
	/// Written by GetEffectName and read by RunImpl to choose between the particle path (levels 1
	/// and 2) and the meteor path (any other level).
	/// </summary>
	int			mCurrentLevel;

	public cBattleCommandAtk3( cBattleCoreBase core, cCommandDataLord data, int custom_damage = 0, ECustomDamageType custom_damage_type = ECustomDamageType.Damage ) : base( core, data )
	{
		mCustomDamage = custom_damage;
		mCustomDamageType = custom_damage_type;
		m_strMovieName = string.Empty;
	}

	public void SetCustomLevel( int level )
	{
		mCustomLevel = level;
	}

	string m_strMovieName = string.Empty;
	/// <summary>
	/// Values other than 1 to 3 leave the name unchanged; while it stays empty, show() picks the
	/// movie from the current command skill id.
	/// </summary>
	public void SetMovieType(int nType)
	{
		// 스킬 구입 화면에서 영상 리소스를 변경하기 위해 모션 타입값을 저장
		switch (nType)
		{
			case 1:
				m_strMovieName = "support_movie_01";
				break;
			case 2:
				m_strMovieName = "support_movie_02";
				break;
			case 3:
				m_strMovieName = "support_movie_03";
				break;
		}
	}

	string GetEffectName()
	{
		int level = 1;

		if( mCustomLevel > 0 )
		{
			level = mCustomLevel;
		}

		// The suffix is "_L" only for user-team data, so a null Data uses "_R".
		string side = "_R";
		if( Data != null )
		{
			if( Data.is_user_team )
			{
				side = "_L";
			}
			else
			{
				side = "_R";
			}
		}
		string[] names = { "mission_arrow_area", "mission_arrow_area_fire", "mission_firestone" };
		// The level is clamped into the table, so level 1 gives index 0, level 2 gives index 1,
		// and level 3 or above all give index 2. mCurrentLevel keeps the unclamped level, so level
		// 5 still takes the meteor path.
		int level_count = Mathf.Clamp( level - 1, 0, names.Length - 1 );
		string effect_name = names[level_count];
		mCurrentLevel = level;
		return effect_name + side;
	}

	public override void MakeHeroList()
	{
		// Targets the side opposite Data's team, and the user team when Data is null; RunImpl,
		// ShowHeroEffect and FireMeteor all resolve the team the same way.
		cTeamInfo team = (Data == null ) ? mCore.UserTeam : (Data.is_user_team ) ? mCore.EnemyTeam : mCore.UserTeam;
		mHeroList = team.GetHeroListWithAlive();
	}

	protected override IEnumerator RunImpl( FinishDelegate callback )
	{
		if (GlobalData.Instance.IsSimulateBattle == false)
		{
			yield return StartCoroutine(show());
		}

		string effect_name = GetEffectName();

		// With Data null the custom value is always used, even when it is zero.
		bool is_custom_dammage = ( mCustomDamage != 0 || Data == null );

		int damage_min;
		int damage_max;
		if( is_custom_dammage == false )
		{
			cCommandDataLord data = (object)Data as cCommandDataLord;
			damage_min = data.form.p_dmg;
			damage_max = data.form.p_dmg;
		}
		else
		{
			damage_min = mCustomDamage;
			damage_max = mCustomDamage;
		}

		// Minimum and maximum are equal on both paths.
		int rnd_dmg = cBattleRandom.MissionRandom( damage_min, damage_max );

		// Applies all four ticks immediately, with no effect object and no waiting.
		if (GlobalData.Instance.IsSimulateBattle)
		{
			int div = 4;
			for (int i = 0; i < div; i++)
			{
				List<cHeroInfo> list = GetHeroList();
				for (int iHero = 0; iHero < list.Count; iHero++)
				{
					// Each tick deals a quarter of the roll. For a roll of 100 that is 25 flat, or
					// with Percent it is 25% of MAX_HP, so 200 for an 800-HP hero. Four ticks then
					// add up to the whole value.
					float divDamage = (float)rnd_dmg / div;
					int dmg = (int)divDamage;
					if (is_custom_dammage && mCustomDamageType == ECustomDamageType.Percent)
					{
						dmg = (int)((list[iHero].status.MAX_HP * 0.01f) * divDamage);
					}
					// A target whose cAdditive90 check passes takes 0 for this tick; the check is
					// repeated on every tick.
					cAdditive90 additive90 = list[iHero].HeroAdditiveManager.GetAdditive<cAdditive90>();
					if (additive90 != null)
					{
						if (additive90.IsCommandCheck(list[iHero]) == true)
						{
							dmg = 0;
						}
					}
					list[iHero].DoDamage(dmg, false, false);
				}
			}
		}
		else if (mCurrentLevel == 1 || mCurrentLevel == 2)
		{
			GameObject effect = cEffectManager.InstantiateEffect( effect_name , true);
			cTeamInfo team = (Data == null) ? mCore.UserTeam : (Data.is_user_team) ? mCore.EnemyTeam : mCore.UserTeam;
			// The single effect is placed at formation slot (1,1) on the targeted side.
			effect.transform.position = (team.IsUserTeam) ? View.BattlePosition.GetAllyPosition(1, 1, team.FormationType) : View.BattlePosition.GetEnemyPosition(1, 1, team.FormationType);
			effect.transform.localScale = Vector3.one;

			cEffectManager.SetEffectScale(effect);

			yield return new WaitForSeconds(1.0f);

			ParticleSystem particle = effect.GetComponentInChildren<ParticleSystem>();

			if (GlobalData.Instance.IsUseSimulateData())
			{
				int div = 4;
				for (int i = 0; i < div; i++)
				{
					List<cHeroInfo> list = GetHeroList();
					for (int iHero = 0; iHero < list.Count; iHero++)
					{
						float divDamage = (float)rnd_dmg / div;
						int dmg = (int)divDamage;
						if (is_custom_dammage && mCustomDamageType == ECustomDamageType.Percent)
						{
							dmg = (int)((list[iHero].status.MAX_HP * 0.01f) * divDamage);
						}
						cAdditive90 additive90 = list[iHero].HeroAdditiveManager.GetAdditive<cAdditive90>();
						if (additive90 != null)
						{
							if (additive90.IsCommandCheck(list[iHero]) == true)
							{
								dmg = 0;
							}
						}
						list[iHero].DoDamage(dmg, false, false);
					}
				}
			}
			else
			{
				int div = 4;
				// Spreads the ticks across the particle's duration. One tick fires each time the
				// accumulated frame time passes a quarter of it, for up to four ticks in total.
				float div_time = particle.duration / div;
				float duration = 0;
				float one_time_duration = 0;

				while (duration < particle.duration)
				{
					duration += Time.deltaTime;
					one_time_duration += Time.deltaTime;

					// Uses a while loop so that one long frame can fire several overdue ticks in a
					// row.
					while (one_time_duration > div_time)
					{
						one_time_duration -= div_time;

						List<cHeroInfo> list = GetHeroList();

						for (int iHero = 0; iHero < list.Count; iHero++)
						{
							float divDamage = (float)rnd_dmg / div;
							int dmg = (int)divDamage;
							if (is_custom_dammage && mCustomDamageType == ECustomDamageType.Percent)
							{
								dmg = (int)((list[iHero].status.MAX_HP * 0.01f) * divDamage);
							}
							cAdditive90 additive90 = list[iHero].HeroAdditiveManager.GetAdditive<cAdditive90>();
							if (additive90 != null)
							{
								if (additive90.IsCommandCheck(list[iHero]) == true)
								{
									dmg = 0;
								}
							}
							list[iHero].DoDamage(dmg, false, false);
						}
					}

					yield return null;
				}
			}

			yield return new WaitForSeconds(1.0f);

			Object.Destroy(effect);
		}
		else
		{
			// Meteors start 0.4 s apart, at 0, 0.4, 0.8 and 1.2 s. The 1.5 s wait after the loop
			// lets the last meteor's damage land at about 1.87 s before DeadCheck runs at about
			// 3.1 s.
			int div = 4;
			float wait_time = 0.4f;
			for( int i = 0; i < div; ++i )
			{
				StartCoroutine( FireMeteor( effect_name, rnd_dmg, div, is_custom_dammage ) );
				yield return new WaitForSeconds(wait_time);
			}
			yield return new WaitForSeconds(1.5f);
		}

		// Runs only after every damage path has finished, then clears Data's state and notifies
		// the caller.
		DeadCheck();

		if( Data != null )
		{
			Data.state = cCommandDataBase.EState.None;
		}

		if( callback != null )
		{
			callback();
		}
	}

	/// <summary>
	/// Spawns one meteor at a random hero sequence slot from 0 to 4 on the targeted side. It deals
	/// one quarter of the damage to every hero in the list after 0.6666667 s, then waits out the
	/// rest of the effect's animator length before destroying the effect.
	/// </summary>
	IEnumerator FireMeteor( string effect_name, int rnd_dmg, int div, bool is_custom_dammage )
	{
		GameObject effect = cEffectManager.InstantiateEffect(effect_name, true);
		Point2D pos = LocalDefine.GetHeroPositionBySequence( cBattleRandom.Range( 0, 5 ) );
		cTeamInfo team = (Data == null) ? mCore.UserTeam : (Data.is_user_team) ? mCore.EnemyTeam : mCore.UserTeam;
		effect.transform.position = (team.IsUserTeam) ? View.BattlePosition.GetAllyPosition(pos.x, pos.y, team.FormationType) : View.BattlePosition.GetEnemyPosition(pos.x, pos.y, team.FormationType);
		effect.transform.localScale = Vector3.one;

		cEffectManager.SetEffectScale(effect);

		cAnimatorLength anim_length = effect.GetComponent<cAnimatorLength>();

		float wait_time = 0.6666667f;
		yield return new WaitForSeconds( wait_time );

		// The list is read only after the delay, so it reflects the heroes present when the meteor
		// lands.
		List<cHeroInfo> list = GetHeroList();
		for( int i = 0; i < list.Count; ++i )
		{
			float divDamage = (float)rnd_dmg / div;
			int dmg = (int)divDamage;
			if( is_custom_dammage && mCustomDamageType == ECustomDamageType.Percent )
			{
				dmg = (int)((list[i].status.MAX_HP*0.01f) * divDamage);
			}

			cAdditive90 additive90 = list[i].HeroAdditiveManager.GetAdditive<cAdditive90>();
			if( additive90 != null )
			{
				if( additive90.IsCommandCheck(list[i]) == true )
				{
					dmg = 0;
				}
			}
			
			list[i].DoDamage( dmg, false, false );
		}
		yield return new WaitForSeconds( anim_length.Length - wait_time );

		Object.Destroy(effect);
	}

	IEnumerator show()
	{
		// Waits for the fade-out to finish before the movie starts.
		float rt = cFader.FadeOut(false);
		yield return new WaitForSeconds(rt);

		yield return new WaitForEndOfFrame();

		cUserInfo user = GlobalData.Instance.UserInfo;
		int cmd_info_no = user.mCommandSkill[user.CommandSetNo][0];

		string obj_name;
		if (m_strMovieName.Length == 0)
		{
			obj_name = "support_movie_01";
			// With no movie set, command skill id 107 maps to movie 02, 111 maps to 03, and any
			// other id to 01. The id comes from the first slot of the current command set.
			switch (cmd_info_no)
			{
				case 107:
					obj_name = "support_movie_02";
					break;
				case 111:
					obj_name = "support_movie_03";
					break;
			}
		}
		else
		{
			obj_name = m_strMovieName;
		}

		GlobalData.Instance.IsShowPauseUIForApplicationPause = false;
		// Movies are expected as mp4 files under the download folder in persistentDataPath.
		string str_TargetName = Application.persistentDataPath + "/download/" + obj_name + ".mp4";
		Handheld.PlayFullScreenMovie(str_TargetName, Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFit);
		yield return new WaitForEndOfFrame();

		// Fades back in at once after the movie call returns.
		cFader.FadeInImmediate();
	}

	/// <summary>
	/// Polls each frame until the center-text callback sets the flag.
	/// </summary>
	public override IEnumerator ShowCenterText()
	{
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

			// Each hero's spine position is projected to the viewport by the battle camera and
			// back into world space by the HUD camera, so the pooled effect draws over the hero on
			// the HUD layer. Its scale follows the HUD camera's orthographic size.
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

			// Waits for the longest pooled lifetime, or 1 s when none is positive (including when
			// no object was obtained), then completes every effect.
			yield return new WaitForSeconds( time <= 0.0f ? 1.0f : time );

			for( int i = 0; i < eff_list.Count; ++i )
			{
				cPoolObject timer = eff_list[i].GetComponent<cPoolObject>();
				timer.Complete();
			}
		}
    }

	public override cBattleCommandHeroSelector.ESelectType GetHeroSelectorType()
	{
		cCommandDataLord data = (Data as cCommandDataLord );
		return (cBattleCommandHeroSelector.ESelectType)data.form.use_selector;
	}
}
