/*
 * Plays a stage's scripted battle commands. PreLoad reads the rows for mTargetNo from the db asset
 * bundle. Play then runs those rows one after another on the current battle view and calls Finish
 * when they are all done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class cStageEventComponentBattle : cStageEventComponent
{
	
	private cBattleView mView;
	private List<DataFormStageBattleEvent> mList;
	
	public cStageEventComponentBattle(int target_no) : base(target_no)
	{
		
	}
	public List<DataFormStageBattleEvent> GetDataList()
	{
		return mList;
	}
	private List<DataFormStageBattleEvent> Load (int battle_no)
	{
		DataStageBattleEvent d = new DataStageBattleEvent();		
		IDBReader r = new DBReaderStageBattleEvent( d );
		
		AssetBundleOperation op = AssetBundleManager.Instance.GetAssetBundleOperation( "db" );
		r.Read( op );
		return d.ToList(battle_no);
	}
	public override void Play()
	{
		cBattleView view = cBattleView.ViewInstance;
		// With no battle view, the step finishes at once instead of playing.
		if (view == null) {
			Finish();
			return;
		}
		mView = view;
		view.StartCoroutine(CoroutineManager.CoroutineWithCallback(view, BattlePlay(mList), delegate()
		{
			Finish();
		}));
	}
	
	private IEnumerator BattlePlay(List<DataFormStageBattleEvent> list)
	{
		DataFormStageBattleEvent data = null;
		for (int i = 0; i < list.Count; i++) {
			data = list[i];
			if (data.start_delay > 0) {
				// Delays are in milliseconds: 1500 waits 1.5 seconds. Each command's coroutine
				// runs to its end before the finish delay and the next row.
				yield return new WaitForSeconds(data.start_delay / 1000.0f);
			}
			cBattleCommandStageBattleEvent c = new cBattleCommandStageBattleEvent(mView, data);
			yield return mView.StartCoroutine(c.Run());
			
			if (data.finish_delay > 0) {
				yield return new WaitForSeconds(data.finish_delay / 1000.0f);
			}
		}
	}
	
	public override void UpdateSubject (cSubjectParam param)
	{
	}
	
	public override void PreLoad ()
	{
		// Must run before Play, because mList is null until loaded; UnLoad also expects it loaded.
		mList = Load(mTargetNo);
	}
	public override void UnLoad ()
	{
		mList.Clear();
	}
}
