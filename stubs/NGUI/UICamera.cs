// Replacement of NGUI's UICamera: the UI event camera. There is no touch input here; Notify sends an event
// (OnClick, OnPress, OnDrag...) to an object the way the camera does when it is touched.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 lastPos;
		public Vector2 delta;
		public GameObject current;
	}

	static List<UICamera> list = new List<UICamera>();
	public static MouseOrTouch currentTouch = new MouseOrTouch();
	public static int currentTouchID = -1;
	public static int touchCount;
	// Also gets every event that is sent to an object.
	public static GameObject genericEventHandler;

	static UICamera mPopup;

	public float touchDragThreshold = 40f;

	// The game's own addition: the camera whose object is the parent of popups, as a scene sets it. Where no scene set one,
	// a popup root is made (it goes with the scene, as the scene's own would).
	public static UICamera popupEventHandler
	{
		get
		{
			if (mPopup == null)
			{
				GameObject go = new GameObject("UI Root (Popup)");
				go.AddComponent<UIRoot>();
				go.AddComponent<Camera>();
				mPopup = go.AddComponent<UICamera>();
			}
			return mPopup;
		}
		set { mPopup = value; }
	}

	// The camera that handles events: the first of the sorted cameras.
	public static UICamera eventHandler
	{
		get
		{
			list.RemoveAll(c => c == null);
			return list.Count > 0 ? list[0] : popupEventHandler;
		}
	}

	// The game's own addition: orders the event cameras by depth, the highest first.
	public static void CameraSort()
	{
		list.RemoveAll(c => c == null);
		list.Sort((a, b) => Depth(b).CompareTo(Depth(a)));
	}

	static float Depth(UICamera c)
	{
		Camera cam = c.GetComponent<Camera>();
		return cam != null ? cam.depth : 0f;
	}

	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null) return;
		currentTouch.current = go;
		go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
		if (genericEventHandler != null && genericEventHandler != go)
			genericEventHandler.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	void OnEnable()
	{
		list.Add(this);
		CameraSort();
	}

	void OnDisable()
	{
		list.Remove(this);
	}
}
