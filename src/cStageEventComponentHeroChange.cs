/*
 * Changes heroes for a stage event. PreLoad reads one hero event row for the target number. Play
 * runs a coroutine on the battle view that asks the current stage event manager to change the
 * hero, waits for ieWaitFrameDrop, repositions actors by the row's run_type and then calls Finish.
 * Play finishes at once if the view, its animation manager or the row is missing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using seltanex.BattleAnimation;

public class cStageEventComponentHeroChange : cStageEventComponent 
{
	private cBattleAnimationManager	mAnimationManager;
	private DataFormStageHeroEvent mForm;
	private Dictionary<int, GameObject> mEffectDict = new Dictionary<int,GameObject>();
	public cStageEventComponentHeroChange(int target_no) : base(target_no) { }
	private DataFormStageHeroEvent Load(int info_no)
	{
		DataStageHeroEvent data = new DataStageHeroEvent();
		IDBReader reader = new DBReaderStageHeroEvent(data);
		reader.Read(AssetBundleManager.Instance.GetAssetBundleOperation("db"));
		
		return data.Get(info_no);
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

		DataFormStageHeroEvent form = mForm;

		if( form == null )
		{
			Finish();
			return;
		}

		// Finish is called at the end of the play coroutine itself, not through a callback wrapper
		// as in the list-based components.
		view.StartCoroutine(play(form));
	}

	private IEnumerator play(DataFormStageHeroEvent form)
	{
		cBattleView view = cBattleView.ViewInstance;
		yield return view.StartCoroutine(cStageEventManager.CurrentStageEventManager.ChangeHero(0, form));
		yield return view.StartCoroutine( LocalDefine.ieWaitFrameDrop() );
		yield return view.StartCoroutine( view.ActorPositioning( form.run_type ) );

		Finish();
	}

	public override void UpdateSubject(cSubjectParam param)
	{
	}

	public override void PreLoad()
	{
		mForm = Load(mTargetNo);
	}
	
	public override void UnLoad()
	{
		mForm = null;
	}
}
