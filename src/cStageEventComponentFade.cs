/*
 * Runs stage fade rows. PreLoad reads the fade rows for the target number, and Play steps through
 * them in a coroutine on the battle view, calling Finish when the list ends. Each row waits
 * start_delay, sets the fader color, fades in for type 1 or out for type 2 over play_time, then
 * waits finish_delay; all times are in milliseconds. Any other fade_type only changes the color.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class cStageEventComponentFade : cStageEventComponent
{
	private cBattleView	mView;
	private List<DataFormStageFadeEvent>	mList;

	public cStageEventComponentFade(int target_no) : base(target_no) { }
	private List<DataFormStageFadeEvent> Load(int move_no)
	{
		DataStageFadeEvent data = new DataStageFadeEvent();
		IDBReader reader = new DBReaderStageFadeEvent(data);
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
		view.StartCoroutine( CoroutineManager.CoroutineWithCallback( view, FadePlay(mList), () => {
			Finish();
		} ) );
	}
	private IEnumerator FadePlay(List<DataFormStageFadeEvent> list)
	{
		DataFormStageFadeEvent data = null;

		for( int i = 0; i < list.Count; i++ )
		{
			data = list[i];
			
			if( data.start_delay > 0 )
			{
				yield return new WaitForSeconds( data.start_delay / 1000f );
			}

			cFader.setColor((cFader.EFadeColor)data.fade_color);

			if( data.fade_type == 1 )
			{
				// Waits for LocalDefine.ieWaitFrameDrop before the fade starts. The fade itself is
				// not awaited, so play_time runs in parallel with finish_delay.
				yield return cBattleView.ViewInstance.StartCoroutine( LocalDefine.ieWaitFrameDrop() );
				
				cFader.FadeIn(data.play_time / 1000f, false);
			}
			else if( data.fade_type == 2 )
			{
				yield return cBattleView.ViewInstance.StartCoroutine( LocalDefine.ieWaitFrameDrop() );
				
				cFader.FadeOut(data.play_time / 1000f, false);
			}
			
			if( data.finish_delay > 0 )
			{
				yield return new WaitForSeconds(data.finish_delay / 1000f);
			}
		}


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
