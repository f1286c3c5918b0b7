/*
 * Moves heroes for a stage event. PreLoad reads the move rows for the target number. Play stores
 * the battle view and runs MovePlay, which for each row waits start_delay, moves one hero, waits
 * finish_delay, and calls Finish after the last row. A row either teleports the actor and sets its
 * rotation, or runs it to the target over play_time and rotates it on arrival. A timed run is
 * handed to cGameObjectLinearMoveUpdater, so the next row may start before the actor arrives.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class cStageEventComponentMove : cStageEventComponent
{
	private cBattleView	mView;
	private List<DataFormStageMoveEvent>	mList;

	public cStageEventComponentMove(int target_no) : base(target_no) { }
	private List<DataFormStageMoveEvent> Load(int move_no)
	{
		DataStageMoveEvent data = new DataStageMoveEvent();
		IDBReader reader = new DBReaderStageMoveEvent(data);
		reader.Read(AssetBundleManager.Instance.GetAssetBundleOperation("db"));

		return data.ToList(move_no);
	}
	public override void Play()
	{
		cBattleView view = cBattleView.ViewInstance;
		if( view == null )
		{
			Finish();
			return;
		}

		mView = view;
		view.StartCoroutine( CoroutineManager.CoroutineWithCallback( view, MovePlay(mList), () => {
			Finish();
		} ) );
	}
	private IEnumerator MovePlay(List<DataFormStageMoveEvent> list)
	{
		DataFormStageMoveEvent data = null;

		for( int i = 0; i < list.Count; i++ )
		{
			data = list[i];
			
			if( data.start_delay > 0 )
			{
				yield return new WaitForSeconds( data.start_delay / 1000f );
			}
			
			Move(data);
			
			if( data.finish_delay > 0 )
			{
				yield return new WaitForSeconds(data.finish_delay / 1000f);
			}
		}
	}
	/// <summary>
	/// Skips the row quietly when no active hero matches form.hero or the hero has no actor. In
	/// both the instant and the timed case the actor turns to face the target before moving.
	/// </summary>
	private void Move(DataFormStageMoveEvent form)
	{
		cHeroInfo hero = GetCommander(form.hero);
		if( hero == null || ! hero.Active)
		{
			return;
		}

		cActor actor = cActorManager.Instance.GetActor( hero );
		if( actor == null )
		{
			return;
		}

		Vector3 target = GetPosition(form);

		actor.LookAt(target);


		// A play_time of 0 means an instant move. A rotate_time of 0 snaps the rotation; otherwise
		// TweenRotation eases to it over rotate_time milliseconds.
		if( form.play_time == 0 )
		{
			// MOVE

			// 이동 
			actor.transform.position = target;

			// 회전
			Vector3 temp_rotate = new Vector3(form.rx, form.ry, form.rz);
			if( form.rotate_time == 0 )
			{
				actor.transform.eulerAngles = temp_rotate;
			}
			else
			{
				TweenRotation.Begin( actor.gameObject, form.rotate_time / 1000f, Quaternion.Euler(temp_rotate) );
			}
		}
		else
		{
			// MOVE
			actor.Run( true );
			cGameObjectLinearMoveUpdater.Instance.Add(new cGameObjectLinearMoveUpdater.cDataTime(actor.transform, target ,form.play_time / 1000f, false, () => {
				// Checked again because this callback runs only when the move completes, play_time
				// after it was queued.
				if( actor == null )
				{
					return;
				}
				actor.Idle( true );

				// 회전
				Vector3 temp_rotate = new Vector3(form.rx, form.ry, form.rz);

				if( form.rotate_time == 0 )
				{
					actor.transform.eulerAngles = temp_rotate;
				}
				else
				{
					TweenRotation.Begin( actor.gameObject, form.rotate_time / 1000f, Quaternion.Euler(temp_rotate) );
				}
			} ) );
		}
	}
	/// <summary>
	/// Starts from the row's px, py and pz. For move_type 1 to 5 or 101 to 105 it adds a battle
	/// slot position in Normal formation, whatever formation the team actually uses. For example,
	/// move_type 103 takes sequence 2 and converts it with GetEnemyPosition. Any other value keeps
	/// the offset as an absolute position.
	/// </summary>
	private Vector3 GetPosition(DataFormStageMoveEvent form)
	{
		cBattleView temp_view = cBattleView.ViewInstance;
		Vector3 offset = new Vector3(form.px, form.py, form.pz);
		if( form.move_type > 0 )
		{
			switch( form.move_type )
			{
			case 1 :
			case 2 :
			case 3 :
			case 4 :
			case 5 :
				Point2D temp_point = LocalDefine.GetHeroPositionBySequence( (LocalDefine.HeroPosition) form.move_type - 1);
				offset += temp_view.BattlePosition.GetAllyPosition(temp_point.x,  temp_point.y, cBattleCoreBase.EFormationType.Normal);
				break;

			case 101 :
			case 102 :
			case 103 :
			case 104 :
			case 105 :
				temp_point = LocalDefine.GetHeroPositionBySequence( (LocalDefine.HeroPosition)form.move_type - 101);
				offset += temp_view.BattlePosition.GetEnemyPosition(temp_point.x,  temp_point.y, cBattleCoreBase.EFormationType.Normal);
				break;
			}
		}
		return offset;
	}


	/// <summary>
	/// Resolves the same position codes as the effect GetPosition, but to a hero. Ally slots look
	/// up the user team cell and fall back to the owned leader when the cell is empty, while enemy
	/// slots return null for an empty cell. Codes outside every range return null, which makes Move
	/// skip the row. It reads mView, which only Play sets.
	/// </summary>
	private cHeroInfo GetCommander(int target)
	{
		int position = target-1;
		if( position >= (int)LocalDefine.HeroPosition.Main && position <= (int)LocalDefine.HeroPosition.Season )
		{
			Point2D point = LocalDefine.GetHeroPositionBySequence((LocalDefine.HeroPosition)position);
			cTeamInfo team = mView.BattleController.Core.UserTeam;
			cHeroInfo hero = team.GetHero(point.x, point.y);
			if( hero == null )
			{
				// 보유 리더
				hero = GlobalData.Instance.UserInfo.GetHero(cPlacementGroupManager.Instance.getCurrentLeaderHeroNo());
			}

			return hero;
		}
		else if( target == (int)LocalDefine.TargetObjectGroup.PlayerTeamLeader )
		{
			// 보유 리더
			return GlobalData.Instance.UserInfo.GetHero(cPlacementGroupManager.Instance.getCurrentLeaderHeroNo());
		}
		else if( target ==(int) LocalDefine.TargetObjectGroup.PlayerTeamFirstSpawn )
		{
			// 최초 등장 순서의 영웅
			cTeamInfo team = mView.BattleController.Core.UserTeam;
			cHeroInfo hero = team.GetHero(1, 0);
			if( hero == null )
			{
				hero = GlobalData.Instance.UserInfo.GetHero(cPlacementGroupManager.Instance.getCurrentLeaderHeroNo());
			}
			return hero;
		}
		else if( position >= (int)LocalDefine.HeroPosition.EmemyMain && position <= (int)LocalDefine.HeroPosition.EmemySeason )
		{
			Point2D point = LocalDefine.GetHeroPositionBySequence((LocalDefine.HeroPosition)position-(int)LocalDefine.HeroPosition.EmemyMain);
			cTeamInfo team = mView.BattleController.Core.EnemyTeam;
			cHeroInfo hero = team.GetHero(point.x, point.y);

			return hero;
		}

		return null;
	}

	
	public override void UpdateSubject(cSubjectParam param)
	{
	}

	public override void PreLoad()
	{
		mList = Load(mTargetNo);
	}

	public override void UnLoad()
	{
		mList.Clear();
	}
}
