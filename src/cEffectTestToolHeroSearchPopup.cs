/*
 * Lists heroes whose names contain the typed text: OnSearchButton empties the grid, adds one
 * Prefab copy per match named by its hero number, then repositions grid and scroll view. Click
 * handlers pass a name to Callback, which must be assigned first; the clear button passes an empty
 * string.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class cEffectTestToolHeroSearchPopup : MonoBehaviour {
	public delegate void ResultDelegate(string name);
	public cEffectTestToolHeroSearchPopup.ResultDelegate Callback;
	public GameObject Prefab;
	public UIScrollView ScrollView;
	public UIGrid Grid;
	public UIInput SearchInput;

	List<GameObject> mScrollList = new List<GameObject>();
	
	void Start () {
	
	}
	
	void Update () {
	
	}

	public void Clear()
	{
		mScrollList.Clear();
		// Children are copied out first so that destroying them does not shift the indices being
		// walked.
		List<Transform> List = new List<Transform>();
		for (int i = 0; i < Grid.transform.childCount; i++)
		{
			List.Add(Grid.transform.GetChild(i));
		}
		for (int i = 0; i < List.Count; i++)
		{
			GameObject.DestroyImmediate(List[i].gameObject);
		}
	}

	void OnMaterialClick(GameObject obj)
	{
		Callback(obj.name);
		
	}
	
	void OnSoundSelect(GameObject obj)
	{
		// The handler sits on a child, so the hero number comes from the parent's name.
		Callback(obj.transform.parent.name);
		OnClose();
	}

	public void OnClose()
	{
		gameObject.SetActive(false);
	}

	public void OnClearButton()
	{
		Callback(string.Empty);
		OnClose();
	}

	public void OnSearchButton()
	{
		Clear();
		string search = SearchInput.value;

		List<DataFormHero> _Heros = GameData.Instance.mHeros.toList();
		for (int i = 0; i < _Heros.Count; ++i)
		{
			// An empty search text matches every hero.
			if (_Heros[i].name.Contains(search))
			{
				GameObject go = NGUITools.AddChild(Grid.gameObject,Prefab);
				go.SetActive(true);
				
				UILabel[] labels = go.GetComponentsInChildren<UILabel>();
				for (int j = 0; j < labels.Length; ++j)
				{
					// Labels named "Label" keep their text.
					if (labels[j].name == "Label")
						continue;
					
					labels[j].text = _Heros[i].heroInfoNo + "> "
					               + _Heros[i].grade + "성 "
					               + _Heros[i].name;
				}
				
				go.name = _Heros[i].heroInfoNo.ToString();
				
				mScrollList.Add(go);
			}
		}
		Grid.Reposition();
		ScrollView.ResetPosition();
	}
}
