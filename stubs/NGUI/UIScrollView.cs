// Replacement of NGUI's UIScrollView, SpringPanel and UICenterOnChild: content that is moved inside its panel.
// There is no dragging here; the content moves when the game sets the drag amount, moves it, or centres a child.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public bool disableDragIfFits;
	UIPanel mPanel;
	Vector3 mStart;
	bool mHasStart;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			if (mPanel == null) mPanel = gameObject.AddComponent<UIPanel>();
			return mPanel;
		}
	}

	// The widgets under the scroll view, in its own space.
	public virtual Bounds bounds
	{
		get
		{
			UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
			if (widgets.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
			Bounds b = new Bounds(transform.InverseTransformPoint(widgets[0].transform.position), Vector3.zero);
			foreach (UIWidget w in widgets)
			{
				Vector3 c = transform.InverseTransformPoint(w.transform.position);
				Vector3 half = new Vector3(w.width / 2f, w.height / 2f, 0f);
				b.Encapsulate(c - half);
				b.Encapsulate(c + half);
			}
			return b;
		}
	}

	// Where the content sat before it was first moved: the panel's view stays there.
	Vector3 StartPosition()
	{
		if (!mHasStart) { mStart = transform.localPosition; mHasStart = true; }
		return mStart;
	}

	internal Vector3 viewCenter
	{
		get { return transform.parent != null ? transform.parent.TransformPoint(StartPosition()) : StartPosition(); }
	}

	// 0..1 of the way through the content that does not fit in the panel, across (x) and down (y).
	public virtual void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		Vector3 size = bounds.size;
		Vector4 clip = panel.finalClipRegion;
		float rangeX = Mathf.Max(0f, size.x - clip.z);
		float rangeY = Mathf.Max(0f, size.y - clip.w);
		Vector3 s = StartPosition();
		transform.localPosition = new Vector3(s.x - x * rangeX, s.y + y * rangeY, s.z);
	}

	public void ResetPosition() { SetDragAmount(0f, 0f, false); }

	public virtual void MoveRelative(Vector3 relative)
	{
		StartPosition();
		transform.localPosition += relative;
	}
}

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	// Eases the object's position to the target over the frames of the loop.
	void Update()
	{
		Vector3 pos = transform.localPosition;
		Vector3 next = Vector3.Lerp(pos, target, 1f - Mathf.Exp(-strength * Time.unscaledDeltaTime));
		if ((next - target).sqrMagnitude > 0.0001f)
		{
			transform.localPosition = next;
			return;
		}
		transform.localPosition = target;
		enabled = false;
		if (onFinished != null) onFinished();
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}

public class UICenterOnChild : MonoBehaviour
{
	public SpringPanel.OnFinished onFinished;
	public GameObject centeredObject;

	// Picks the active child nearest the middle of the scroll view's panel and springs the scroll view to it.
	public void Recenter()
	{
		UIScrollView view = NGUITools.FindInParents<UIScrollView>(gameObject);
		Vector3 middle = view != null ? view.viewCenter : transform.position;
		Transform nearest = null;
		float best = float.MaxValue;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeInHierarchy) continue;
			float d = (child.position - middle).sqrMagnitude;
			if (d < best) { best = d; nearest = child; }
		}
		if (nearest == null) return;
		centeredObject = nearest.gameObject;
		if (view == null)
		{
			if (onFinished != null) onFinished();
			return;
		}
		Vector3 target = view.transform.localPosition + (middle - nearest.position);
		SpringPanel.Begin(view.gameObject, target, 8f).onFinished = onFinished;
	}
}
