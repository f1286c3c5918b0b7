/*
 * A selectable search-type button. A tap passes its SearchType to TouchItemCallback, and as an
 * observer it lights Select only while a broadcast cSearchTypeParam names the same type.
 */
using System;
using UnityEngine;

public class cUISearchTypeItem : MonoBehaviour, IObserver
{
	public cUISearchTypeItem.SearchTypeItemDelegate TouchItemCallback;

	public cNewLandManager.SearchType SearchType;

	public GameObject Select;

	public void UpdateSubject(cSubjectParam param)
	{
		if (param is cSearchTypeParam)
		{
			this.UpdateSelectUI(param as cSearchTypeParam);
		}
	}

	private void UpdateSelectUI(cSearchTypeParam param)
	{
		this.Select.SetActive(param.SearchType == this.SearchType);
	}

	private void OnTouchItem()
	{
		if (this.TouchItemCallback != null)
		{
			this.TouchItemCallback(this.SearchType);
		}
	}

	public delegate void SearchTypeItemDelegate(cNewLandManager.SearchType search_type);
}
