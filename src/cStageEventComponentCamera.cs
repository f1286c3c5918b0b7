/*
 * Plays a stage camera event. PreLoad reads the camera event rows for the target number from the
 * db asset bundle and caches the battle view's animation manager. Play then runs the rows in order
 * in a coroutine on the battle view and calls Finish when it ends. For each row it waits
 * start_delay, plays the row's camera_reference animation, then waits play_time and finish_delay,
 * all in milliseconds. PreLoad must run before Play, because CameraPlay uses the list and manager
 * that PreLoad stores; if PreLoad returns early, those fields are left unset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using seltanex.BattleAnimation;

public class cStageEventComponentCamera : cStageEventComponent
{
	private cBattleAnimationManager	mAnimationManager;
	private List<DataFormStageCameraEvent>	mList;
	public cStageEventComponentCamera(int target_no) : base(target_no) { }
	/// <summary>
	/// Builds a new table and reader on every call, so each load reads the whole db bundle again
	/// before ToList filters the rows for camera_no.
	/// </summary>
	private List<DataFormStageCameraEvent> Load(int camera_no)
	{
		DataStageCameraEvent data = new DataStageCameraEvent();
		IDBReader reader = new DBReaderStageCameraEvent(data);
		reader.Read(AssetBundleManager.Instance.GetAssetBundleOperation("db"));

		// Four camera numbers are each replaced by a random pick among themselves and two other
		// numbers. Random.Range(0, 3) with int arguments returns 0, 1 or 2, so each of the three
		// entries is equally likely.
		if( camera_no == 344 )
		{
			int [] temp = {344, 345, 346};
			camera_no = temp[ UnityEngine.Random.Range(0,temp.Length) ];
		}
		else if( camera_no == 138 )
		{
			int [] temp = {138, 139, 141};
			camera_no = temp[ UnityEngine.Random.Range(0,temp.Length) ];
		}
		else if( camera_no == 929 )
		{
			int [] temp = {929, 930, 931};
			camera_no = temp[ UnityEngine.Random.Range(0,temp.Length) ];
		}
		else if( camera_no == 932 )
		{
			int [] temp = {932, 933, 934};
			camera_no = temp[ UnityEngine.Random.Range(0,temp.Length) ];
		}

		return data.ToList(camera_no);
	}
	public override void Play()
	{
		cBattleView view = cBattleView.ViewInstance;
		if( view == null )
		{
			Finish();
			return;
		}

		// Finish is raised from the callback once CameraPlay has run to its end, not when Play
		// returns.
		view.StartCoroutine( CoroutineManager.CoroutineWithCallback( view, CameraPlay(mList), () => {
			Finish();
		} ) );
	}
	private IEnumerator CameraPlay(List<DataFormStageCameraEvent> list)
	{
		DataFormStageCameraEvent data = null;

		for( int i = 0; i < list.Count; i++ )
		{
			data = list[i];

			if( data.start_delay > 0 )
			{
				// Delays are stored in milliseconds, so a start_delay of 1500 becomes a 1.5 second
				// wait.
				yield return new WaitForSeconds( data.start_delay / 1000f );
			}

			mAnimationManager.Play(data.camera_reference, false);

			if( data.play_time > 0 )
			{
				yield return new WaitForSeconds(data.play_time / 1000f);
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
		cBattleView view = cBattleView.ViewInstance;
		if( view == null )
		{
			return;
		}

		cBattleAnimationManager manager = view.AnimationManager;
		if( manager == null )
		{
			return;
		}
		mAnimationManager = manager;
		mList = Load(mTargetNo);
	}
	private void CameraLoad()
	{
		if( mList == null)
		{
			return;
		}

		for( int i = 0; i < mList.Count; i++ )
		{
			cBattleAnimationReferenceData data = mAnimationManager.BattleAnimationData.GetWithID( mList[i].camera_reference );
			if( data == null || data.list.Count == 0 )
			{
				continue;
			}

			for( int index = 0; index < data.list.Count; index ++ )
			{
				if( data.list[index].type == EAnimationType.KeyframeAnimation )
				{
					cBattleAnimationDataKeyframeAnimation keyframe_data =data.list[index] as cBattleAnimationDataKeyframeAnimation;
					mAnimationManager.LoadKeyframeAnimationClip(keyframe_data.animation_name);
				}
			}
		}
	}

	public override void UnLoad()
	{
		if( mList != null )
		{
			mList.Clear();
		}
	}
}
