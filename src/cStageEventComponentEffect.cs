/*
 * Spawns and removes stage effect objects on a timed schedule. PreLoad reads the effect rows for
 * the target number and loads each distinct effect prefab once into mEffectPrefabDict. Play then
 * runs EffectPlay on the battle view, which creates objects for action 1 rows, destroys earlier
 * ones for other rows, and calls Finish when the list is done. Spawned objects are tracked by
 * effect_id in a static dictionary, and each carries a cStageEventEffectComponent. When an object
 * is destroyed, its destroy notice reaches UpdateSubject and removes its entry; a stage finish
 * notice destroys every tracked object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using seltanex.BattleAnimation;

public class cStageEventComponentEffect : cStageEventComponent
{
	private cBattleAnimationManager	mAnimationManager;
	private List<DataFormStageEffectEvent>	mList;
	/// <summary>
	/// Prefab cache keyed by effect name, one per instance. A name whose load returned null is
	/// still stored, so the load is not retried for that name.
	/// </summary>
	private Dictionary<string, GameObject> mEffectPrefabDict = new Dictionary<string, GameObject>();
	/// <summary>
	/// Static, so spawned effects and their ids are shared by all effect components and are kept
	/// across UnLoad. Effect ids must be unique among live effects, because Add throws on a
	/// duplicate key.
	/// </summary>
	static private Dictionary<int,GameObject> mEffectDict = new Dictionary<int,GameObject>();
	public cStageEventComponentEffect(int target_no) : base(target_no) { }
	private List<DataFormStageEffectEvent> Load(int effect_no)
	{
		DataStageEffectEvent data = new DataStageEffectEvent();
		IDBReader reader = new DBReaderStageEffectEvent(data);
		reader.Read(AssetBundleManager.Instance.GetAssetBundleOperation("db"));

		return data.ToList(effect_no);
	}
	public override void Play()
	{
		cBattleView view = cBattleView.ViewInstance;
		if( view == null )
		{
			Finish();
			return;
		}

		cBattleAnimationManager manager = view.AnimationManager;
		if( manager == null )
		{
			Finish();
			return;
		}
		mAnimationManager = manager;

		view.StartCoroutine( CoroutineManager.CoroutineWithCallback( view, EffectPlay(mList), () => {
			Finish();
		} ) );
	}
	private IEnumerator EffectPlay(List<DataFormStageEffectEvent> list)
	{
		int i = 0;
		for(; i < list.Count; i++)
		{
			// This wait is taken even when start_delay is zero, so each row costs at least one
			// frame.
			yield return new WaitForSeconds( list[i].start_delay / 1000f );

			// Checks the index again after the wait because list is the same object that UnLoad
			// clears, so it may have shrunk while the coroutine was suspended.
			if (i >= list.Count) yield break;

			if( list[i].action == 1 )
			{
				// The lookup uses the indexer, so every effect_name in the list must have been
				// cached by PreLoad. A cached null prefab skips the row, and continue also skips
				// that row's finish_delay.
				GameObject effect_prefab = mEffectPrefabDict[ list[i].effect_name ];
				if( effect_prefab == null )
				{
					continue;
				}

				GameObject effect_obj = GameObject.Instantiate (effect_prefab) as GameObject;
				effect_obj.SetActive(true);

				this.SetLoop(effect_obj);

				cStageEventEffectComponent comp = effect_obj.AddComponent<cStageEventEffectComponent>();
				comp.AddObserver(this);
				comp.SetData (list[i].effect_id);
				// life_time is in milliseconds. Zero or less keeps the effect alive until a later
				// row destroys it or a stage finish does.
				comp.SetLifeTime(list[i].life_time);

				mEffectDict.Add( list[i].effect_id, effect_obj);

				// The final position is the anchor from GetPosition plus the row's x, y and z
				// offset.
				effect_obj.transform.position = GetPosition(list[i].position) + new Vector3(list[i].x, list[i].y, list[i].z);
			}
			else
			{
				// Any action other than 1 destroys the effect spawned earlier under this
				// effect_id. The dictionary entry is removed later, by the destroy notice, not
				// here.
				int id = list[i].effect_id;

				if( mEffectDict.ContainsKey (id) )
				{
					GameObject effect_obj = mEffectDict[id];
					GameObject.Destroy(effect_obj);
				}
			}

			
			yield return new WaitForSeconds(list[i].finish_delay / 1000f);

			if (i >= list.Count) yield break;
		}

	}
	/// <summary>
	/// Sets every child particle system to loop and sets the clips playing on layer 0 of each child
	/// animator to loop. The effect then keeps running until its lifetime or a destroy row ends it.
	/// </summary>
	private void SetLoop(GameObject obj)
	{
		ParticleSystem[] particle_system = obj.GetComponentsInChildren<ParticleSystem>();
		
		for ( int i = 0; i < particle_system.Length; i++)
		{
			particle_system[i].loop = true;
		}
		
		Animator[] animator_list = obj.GetComponentsInChildren<Animator>();
		
		for( int i = 0; i < animator_list.Length; i++)
		{
			if( animator_list[i].runtimeAnimatorController == null )
			{
				continue;
			}
			
			AnimatorClipInfo[] arrayAnimatorClipInfo = animator_list[i].GetCurrentAnimatorClipInfo(0);
			if( arrayAnimatorClipInfo == null )
			{
				continue;
			}
			
			for( int index = 0; index < arrayAnimatorClipInfo.Length; index++ )
			{
				if( arrayAnimatorClipInfo[index].clip == null )
				{
					continue;
				}

				arrayAnimatorClipInfo[index].clip.wrapMode = WrapMode.Loop;
			}
		}
	}


	/// <summary>
	/// Returns null without loading when the name is null, empty or "0"; otherwise it asks
	/// cEffectManager for the effect.
	/// </summary>
	protected GameObject _LoadEffectImmediately(string effect)
	{
		GameObject effectObj = null;
		cBattleView BView = cBattleView.ViewInstance;

		if( !(effect == "0" || string.IsNullOrEmpty(effect)) )
		{
			effectObj = cEffectManager.GetEffect( effect);
		}

		return effectObj;
	}
	/// <summary>
	/// Maps a 1-based position code to a world point. The ally and enemy ranges test the code minus
	/// one against HeroPosition values, while the leader and first-spawn cases compare the raw code
	/// with TargetObjectGroup values. An unmatched code, a missing leader or a missing first hero
	/// falls back to the BattlePosition transform.
	/// </summary>
	private Vector3 GetPosition(int position)
	{
		cBattleView view = cBattleView.ViewInstance;

		int sequence = position - 1;

		if( sequence >= (int)LocalDefine.HeroPosition.Main && sequence <= (int)LocalDefine.HeroPosition.Season )
		{
			Point2D point = LocalDefine.GetHeroPositionBySequence((LocalDefine.HeroPosition)sequence);
			cTeamInfo team = view.BattleController.Core.UserTeam;
			return view.BattlePosition.GetAllyPosition(point.x,  point.y, team.FormationType);
		}
		else if( position == (int)LocalDefine.TargetObjectGroup.PlayerTeamLeader )
		{
			// 보유 리더
			cHeroInfo leader = GlobalData.Instance.UserInfo.GetHero(cPlacementGroupManager.Instance.getCurrentLeaderHeroNo());
			if( leader == null )
			{
				return view.BattlePosition.transform.position;
			}

			Point2D point = leader.position;
			cTeamInfo team = view.BattleController.Core.UserTeam;
			return view.BattlePosition.GetAllyPosition(point.x,  point.y, team.FormationType);
			
		}
		
		else if( position == (int)LocalDefine.TargetObjectGroup.PlayerTeamFirstSpawn )
		{
			// 최초 등장 순서의 영웅
			cTeamInfo team = view.BattleController.Core.UserTeam;
			cHeroInfo first = team.GetHero(1, 0);
			if( first == null )
			{
				return view.BattlePosition.transform.position;
			}

			Point2D point = first.position;
			return view.BattlePosition.GetAllyPosition(point.x,  point.y, team.FormationType);
		}

		if( sequence >= (int)LocalDefine.HeroPosition.EmemyMain && sequence <= (int)LocalDefine.HeroPosition.EmemySeason )
		{
			// Enemy slots reuse the ally sequence by subtracting EmemyMain, and the point is
			// converted with GetEnemyPosition.
			Point2D point = LocalDefine.GetHeroPositionBySequence((LocalDefine.HeroPosition)sequence-(int)LocalDefine.HeroPosition.EmemyMain);
			cTeamInfo team = view.BattleController.Core.EnemyTeam;
			return view.BattlePosition.GetEnemyPosition(point.x,  point.y, team.FormationType);
		}

		return view.BattlePosition.transform.position;
	}
	
	public override void UpdateSubject(cSubjectParam param)
	{
		// Handles two kinds of notice. A stage finish destroys every tracked effect, and a
		// per-effect destroy notice drops that id from the shared dictionary.
		if( param is cStageEventFinish )
		{
			UpdateStageEventFinish();
		}
		else if(param is cStageEventEffectDestroy)
		{
			UpdateStageEventEffectDestroy(param as cStageEventEffectDestroy);
		}
	}

	private void UpdateStageEventFinish()
	{
		// Object.Destroy is deferred, so the destroy notices, and the entry removals they cause,
		// arrive after this loop and do not change the dictionary while it is being enumerated.
		var iter = mEffectDict.GetEnumerator();
		while( iter.MoveNext() )
		{
			var item = iter.Current;
			if( item.Value != null )
				GameObject.Destroy( item.Value );
		}
	}

	private void UpdateStageEventEffectDestroy(cStageEventEffectDestroy param)
	{
		if( mEffectDict.ContainsKey (param.EffectID) )
		{
			mEffectDict.Remove(param.EffectID);
		}

	}

	public override void PreLoad()
	{
		// Effect prefabs are loaded here, so Play does no loading.
		mList = Load(mTargetNo);
		EffectLoad();
	}
	private void EffectLoad()
	{
		if( mList == null )
		{
			return;
		}
		
		for( int i = 0; i < mList.Count; i++ )
		{
			if( mEffectPrefabDict.ContainsKey(mList[i].effect_name) )
			{
				continue;
			}

			GameObject effect_prefab = _LoadEffectImmediately( mList[i].effect_name);
			
			mEffectPrefabDict.Add( mList[i].effect_name, effect_prefab );
		}
	}


	public override void UnLoad()
	{
		mList.Clear();
	}
}
