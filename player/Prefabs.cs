// The prefabs the start path and the lobby open by path (Resources.Load "UI/..."), each with the component(s) its callers
// GetComponent<> on the instantiated object (player/prefabs.py lists them from src); a popup's root also carries its UIPanel.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Prefabs
{
	public static void Fill()
	{
		// Title, patch, register
		SceneTable.Add("UI/UIPatch", typeof(cUIPatchManager));
		Popup("UI/Popup_Terms_New", typeof(cTermsNew));
		Popup("UI/Popup_NoticeVersionCheck", typeof(cPopupVersionCheck));
		Popup("UI/Register/GooglePlayMenu", typeof(cGooglePlayMenu));
		Popup("UI/Register/Popup_LordSelector_New_2D", go =>
		{
			// One slot per starting lord.
			cRegisterLordSelector2D selector = go.GetComponent<cRegisterLordSelector2D>();
			selector.mSupportBase = Children(go, "SupportBase", 3);
			selector.mSupportEffect = Children(go, "SupportEffect", 3);
			selector.SupportInfo1 = Children(go, "SupportInfo1", 3);
			selector.SupportInfo2 = Children(go, "SupportInfo2", 3);
		}, typeof(cRegisterLordSelector2D), typeof(Animation));
		foreach (string name in new[] { "Popup_NoticeOK", "Popup_NoticeOkCancel", "Popup_NoticeYes", "Popup_NoticeYesNo", "Popup_NoticeYesLink", "Popup_ServerNoticeOKNoSee" })
			Popup("UI/" + name, typeof(Popup));

		foreach (string name in new[] { "Popup_NetworkYesNo", "Popup_NetworkOK", "Popup_Network_RetryOrGotoLobby" })
			Popup("UI/" + name, typeof(NetworkPopup));
		SceneTable.Add("ScreenLock", typeof(ScreenLock));

		// Loading screens (SceneLoaderBase, cUIRootPopup)
		SceneTable.Add("UI/loading_default", typeof(UIPanel));
		SceneTable.Add("UI/loading_struggle", typeof(cLoadingPPL), typeof(UIPanel));
		for (int i = 1; i <= 7; i++) SceneTable.Add("UI/loading_fullscreen_00" + i, typeof(cLoadingPPL), typeof(UIPanel));
		Popup("UI/GameToastAlarm", typeof(cGameToastAlarm));
		SceneTable.Add("UI/Auto_Misson", typeof(cMacroLoading));
		Popup("UI/chat_New", typeof(cChat_New));
		SceneTable.Add("UI/Popup_Tutorial", typeof(cUITutorial));
	}

	// How deep scenes and popups are wired below their root's own fields.
	public const int Levels = 2;

	// Wires the placeholders' own scripts too, `levels` levels further down, as a prefab whose parts are wired inside.
	public static void Deep(GameObject go, int levels)
	{
		for (int i = 0; i < levels; i++)
			foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true))
				SceneTable.FillPlaceholders(mb);
	}

	// count blank children of the prefab, for an array field the prefab fills.
	public static GameObject[] Children(GameObject go, string name, int count)
	{
		GameObject[] children = new GameObject[count];
		for (int i = 0; i < count; i++)
		{
			children[i] = new GameObject(name + i);
			children[i].transform.parent = go.transform;
		}
		return children;
	}

	// count children of the prefab carrying T, for an array field the prefab fills.
	public static T[] Items<T>(GameObject go, string name, int count) where T : Component
	{
		T[] items = new T[count];
		GameObject[] children = Children(go, name, count);
		for (int i = 0; i < count; i++) items[i] = children[i].AddComponent<T>();
		return items;
	}

	// A popup prefab: its script and, on the same root, the UIPanel that its panel field points at (the table wires it).
	static void Popup(string path, params Type[] scripts) { Popup(path, null, scripts); }

	static void Popup(string path, Action<GameObject> build, params Type[] scripts)
	{
		Type[] components = new Type[scripts.Length + 1];
		scripts.CopyTo(components, 0);
		components[scripts.Length] = typeof(UIPanel);
		SceneTable.Add(path, go => { if (build != null) build(go); Deep(go, Levels); }, components);
	}
}
