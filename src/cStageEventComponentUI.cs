/*
 * Opens and closes popups for a stage event. PreLoad reads the UI rows for the target number, and
 * Play runs UIPlay on the battle view and calls Finish after the last row. A type 1 row creates
 * the named popup under the popup event handler and passes it the row's param. Any other row
 * closes the popup opened under that name. Open popups are tracked by name in mUIDict, and UnLoad
 * closes any that are still open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class cStageEventComponentUI : cStageEventComponent
{
	private cBattleView	mView;
	private List<DataFormStageUIEvent>	mList;
	private Dictionary<string, GameObject> mUIDict = new Dictionary<string, GameObject>();

	public cStageEventComponentUI(int target_no) : base(target_no) 
	{ 

	}
	private List<DataFormStageUIEvent> Load(int move_no)
	{
		DataStageUIEvent data = new DataStageUIEvent();
		IDBReader reader = new DBReaderStageUIEvent(data);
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
		view.StartCoroutine( CoroutineManager.CoroutineWithCallback( view, UIPlay(mList), () => {
			Finish();
		} ) );
	}

	private IEnumerator UIPlay(List<DataFormStageUIEvent> list)
	{
		DataFormStageUIEvent data = null;

		for( int i = 0; i < list.Count; i++ )
		{
			data = list[i];
			
			if( data.start_delay > 0 )
			{
				yield return new WaitForSeconds( data.start_delay / 1000f );
			}

			// 0 : 제거
			// 1 : 출력
			if( data.type == 1 )
			{
				GameObject prefab = LocalDefine.GetPopupPrefab(data.ui_name);
				
				GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
				// Names must be unique among open popups, because Add throws if the same ui_name
				// is opened twice before it is closed.
				mUIDict.Add(data.ui_name, obj);

				cStageEventUIBase ui = obj.GetComponent<cStageEventUIBase>();
				ui.SetData(data.param);
			}
			else
			{
				if( mUIDict.ContainsKey (data.ui_name))
				{
					GameObject obj = mUIDict[data.ui_name];
					mUIDict.Remove (data.ui_name);
					
					cStageEventUIBase ui = obj.GetComponent<cStageEventUIBase>();
					ui.ClosePopup();
				}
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
		var iter = mUIDict.GetEnumerator();
		while( iter.MoveNext() )
		{
			var pair = iter.Current;
			var obj = pair.Value;
			// A popup destroyed elsewhere compares equal to null under Unity's object equality, so
			// it is skipped.
			if(obj == null)
			{
				// 이미 제거된 상태
				continue;
			}

			cStageEventUIBase ui = obj.GetComponent<cStageEventUIBase>();
			ui.ClosePopup();
		}
		mUIDict.Clear();

		mList.Clear();
	}
}
