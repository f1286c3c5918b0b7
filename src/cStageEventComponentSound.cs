/*
 * Plays a sound event script. PreLoad reads the sound rows for the target number, and Play steps
 * through them on the battle view, calling Finish after the last row. Each row waits start_delay
 * and then acts by type: 1 plays a one-shot sound, 2 fades the volume to value percent over
 * play_time, 3 starts a looping effect sound, and 4 stops looping effect sounds. The row then
 * waits finish_delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class cStageEventComponentSound : cStageEventComponent
{
	private List<DataFormStageSoundEvent>	mList;
	
	public cStageEventComponentSound(int target_no) : base(target_no) { }
	private List<DataFormStageSoundEvent> Load(int effect_no)
	{
		DataStageSoundEvent data = new DataStageSoundEvent();
		IDBReader reader = new DBReaderStageSoundEvent(data);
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

		view.StartCoroutine( CoroutineManager.CoroutineWithCallback( view, SoundPlay(mList), () => {
			Finish();
		} ) );
	}
	private IEnumerator SoundPlay(List<DataFormStageSoundEvent> list)
	{
		for( int i = 0; i < list.Count; i++ )
		{
			// Both waits are taken even when the delay is zero.
			yield return new WaitForSeconds( list[i].start_delay / 1000f );
			
			switch( list[i].type )
			{
			case 1:
				ESoundManager.Instance.Play(list[i].value, false);
				break;
			case 2:
				// value is a percentage, so 80 becomes a volume of 0.8, reached over play_time /
				// 1000 seconds.
				ESoundManager.Instance.VolumeChange(list[i].value * 0.01f, list[i].play_time / 1000f);
				break;
			case 3:
				ESoundManager.Instance.Play(list[i].value, ESoundManager.ESoundType.EFFECT_LOOP, false);
				break;
			case 4:
				ESoundManager.Instance.StopEffectLoopSound();
				break;
			}
			
			yield return new WaitForSeconds( list[i].finish_delay / 1000f );
		}
	}

	public override void UpdateSubject(cSubjectParam param)
	{
	}

	public override void PreLoad()
	{
		mList = Load(mTargetNo);
	}

	private void SoundLoad()
	{
		if( mList == null )
		{
			return;
		}
		
		for( int i = 0; i < mList.Count; i++ )
		{
			DataFormSound form = GameData.Instance.mSound.Get( mList[i].value );
			if( form == null )
			{
				return;
			}

			ESoundManager.Instance.GetAudioClip(form.name, form.extention, (ESoundManager.ESoundType)form.type);
		}
	}

	public override void UnLoad()
	{
		mList.Clear();
	}
}
