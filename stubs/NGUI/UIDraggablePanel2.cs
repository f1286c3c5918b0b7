// Replacement of the game's NGUI list view UIDraggablePanel2 (and the sideways UIDraggablePanel3): a recycling list.
// Init(count, callback) makes only as many items as the panel shows (copies of Template, as children) and calls
// the callback for each index shown; moving the scroll (ScrollRatio) hands the items that left the view the
// indexes that came into it, calling the callback again for each.
using System.Collections.Generic;
using UnityEngine;

public class ListItemBase
{
	public ListItemBase Prev;
	public ListItemBase Next;
}

public class UIListItem : ListItemBase
{
	public GameObject Target;
	public int Index = -1;
}

public class UIDraggablePanel2 : UIScrollView
{
	public delegate void ItemCallback(UIListItem item, int index);

	public GameObject Template;
	// The room one item takes along the list.
	public float ItemSize = 100f;

	List<UIListItem> mItems = new List<UIListItem>();
	ItemCallback mCallback;
	int mCount;
	float mRatio;

	protected virtual bool vertical { get { return true; } }

	float viewSize { get { Vector4 clip = panel.finalClipRegion; return vertical ? clip.w : clip.z; } }
	float range { get { return Mathf.Max(0f, mCount * ItemSize - viewSize); } }

	// How many items fill the view (one more, for the item scrolling in).
	public int MinShowCount { get { return Mathf.CeilToInt(viewSize / ItemSize) + 1; } }

	public ListItemBase Head { get { return mItems.Count > 0 ? mItems[0] : null; } }

	// How far the list is scrolled, in units.
	public float Gap_Y { get { return mRatio * range; } }

	public override Bounds bounds
	{
		get
		{
			float length = mCount * ItemSize;
			return vertical
				? new Bounds(new Vector3(0f, -length / 2f, 0f), new Vector3(viewSize, length, 0f))
				: new Bounds(new Vector3(length / 2f, 0f, 0f), new Vector3(length, viewSize, 0f));
		}
	}

	public float ScrollRatio
	{
		get { return mRatio; }
		set { mRatio = Mathf.Clamp01(value); Place(false); }
	}

	public List<UIListItem> Init(int count, ItemCallback callback)
	{
		RemoveAll();
		mCount = count;
		mCallback = callback;
		mRatio = 0f;
		int shown = Mathf.Min(count, MinShowCount);
		for (int i = 0; i < shown; i++)
		{
			GameObject go = NGUITools.AddChild(gameObject, Template);
			go.SetActive(true);
			mItems.Add(new UIListItem { Target = go });
		}
		Place(false);
		return new List<UIListItem>(mItems);
	}

	public void RemoveAll()
	{
		foreach (UIListItem item in mItems) Destroy(item.Target);
		mItems.Clear();
		mCount = 0;
	}

	// Calls the callback again for every item shown.
	public void UpdateCurrentPosition() { Place(true); }

	public override void SetDragAmount(float x, float y, bool updateScrollbars) { ScrollRatio = vertical ? y : x; }

	public override void MoveRelative(Vector3 relative)
	{
		if (range > 0f) ScrollRatio = mRatio + (vertical ? relative.y : -relative.x) / range;
	}

	void Place(bool all)
	{
		if (mItems.Count == 0) return;
		float offset = mRatio * range;
		int first = Mathf.Clamp(Mathf.FloorToInt(offset / ItemSize), 0, mCount - mItems.Count);
		int last = first + mItems.Count - 1;

		// Items whose index is still in view keep it; the others take the indexes that came into view.
		UIListItem[] byIndex = new UIListItem[mItems.Count];
		List<UIListItem> free = new List<UIListItem>();
		foreach (UIListItem item in mItems)
		{
			if (item.Index >= first && item.Index <= last && byIndex[item.Index - first] == null) byIndex[item.Index - first] = item;
			else free.Add(item);
		}
		mItems.Clear();
		for (int i = 0; i < byIndex.Length; i++)
		{
			UIListItem item = byIndex[i];
			bool changed = item == null;
			if (changed) { item = free[0]; free.RemoveAt(0); item.Index = first + i; }
			item.Prev = i > 0 ? mItems[i - 1] : null;
			item.Next = null;
			if (i > 0) mItems[i - 1].Next = item;
			mItems.Add(item);
			float along = item.Index * ItemSize - offset;
			item.Target.transform.localPosition = vertical ? new Vector3(0f, -along, 0f) : new Vector3(along, 0f, 0f);
			if ((changed || all) && mCallback != null) mCallback(item, item.Index);
		}
	}
}

public class UIDraggablePanel3 : UIDraggablePanel2
{
	protected override bool vertical { get { return false; } }
}
