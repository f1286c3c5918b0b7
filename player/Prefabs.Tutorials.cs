// The tutorials' screens: the step overlay (cUITutorial) and the guide focus (cUIGuideFocus), each a UI root of its own and a
// panel over the screens (a dialog step opens the story's dialog box, UI/Popup_StoryDialogBox). The buttons the steps point at
// carry the tag the step names on their image, and a collider and message under it as the screen's button has, so that a tap
// on the step's target (cUITutorialClickEvent) goes on to the button's own handler.
using UnityEngine;

public static partial class Prefabs
{
	static partial void FillTutorials()
	{
		// The step's text by its target shows with the focus.
		Prefab("UI/Popup_Tutorial", go =>
		{
			cUITutorial ui = go.GetComponent<cUITutorial>();
			ui.FocusText.transform.parent = ui.FocusTextBG.transform.parent = ui.Panel_Focus.transform;
		}, typeof(cUITutorial), typeof(UIRoot), typeof(UIPanel));
		Prefab("UI/Popup_GuideFocus", go =>
		{
			cUIGuideFocus ui = go.GetComponent<cUIGuideFocus>();
			ui.FocusText.transform.parent = ui.FocusTextBG.transform.parent = ui.Panel_Focus.transform;
		}, typeof(cUIGuideFocus), typeof(UIRoot), typeof(UIPanel));
	}

	// A button a step points at: its image (a new one where the screen keeps none) tagged for the step (or as the screen's code
	// tags it), its collider and its message to the screen's handler.
	public static void Target(GameObject button, string tag, Component screen, string handler, UIWidget image = null)
	{
		if (image == null) image = Child(button, "Image").AddComponent<UISprite>();
		image.transform.parent = button.transform;
		if (tag != null) image.tag = tag;
		if (button.GetComponent<Collider>() == null) button.AddComponent<BoxCollider>();
		UIButtonMessage message = button.AddComponent<UIButtonMessage>();
		message.target = screen.gameObject;
		message.functionName = handler;
	}

	// The Lobby's buttons the tutorials point at: the world map's, the summon shop's, the new land's, the battles' (PvP), the zoom,
	// the monster book's, the achievements', the guild's and the heroes'.
	public static void LobbyTargets(cLobby lobby)
	{
		Target(lobby.mZoomInOutBoxCollider.gameObject, "TUTORIAL24", lobby, "doZoomInOrOut");
		Target(lobby.mBottom_LeftButtonUI[cLobby.BOTTOM_LEFT_UI_MONBOOK], "TUTORIAL28", lobby, "doMonBook", lobby.mBottom_LeftSpr[cLobby.BOTTOM_LEFT_UI_MONBOOK]);
		Target(lobby.mBottom_LeftButtonUI[cLobby.BOTTOM_LEFT_UI_ACHIEVE], "TUTORIAL29", lobby, "doAchievement", lobby.mBottom_LeftSpr[cLobby.BOTTOM_LEFT_UI_ACHIEVE]);
		Target(lobby.mRightButtonUI[cLobby.RIGHT_UI_GUILD], "TUTORIAL30", lobby, "doGuild", lobby.mRightSpr[cLobby.RIGHT_UI_GUILD]);
		Target(lobby.mBottom_LeftButtonUI[cLobby.BOTTOM_LEFT_UI_HERO], "TUTORIAL31", lobby, "doHero", lobby.mBottom_LeftSpr[cLobby.BOTTOM_LEFT_UI_HERO]);
		Target(lobby.mBottom_RightButtonUI[cLobby.BOTTOM_RIGHT_UI_BATTLE], "TUTORIAL20", lobby, "OnPVPButton", lobby.mBottom_RightSpr[cLobby.BOTTOM_RIGHT_UI_BATTLE]);
		Target(lobby.mBottom_LeftButtonUI[cLobby.BOTTOM_LEFT_UI_PLUNDER], "TUTORIAL07", lobby, "OnNewLandButton", lobby.mBottom_LeftSpr[cLobby.BOTTOM_LEFT_UI_PLUNDER]);
		Target(lobby.mBottom_LeftButtonUI[cLobby.BOTTOM_LEFT_UI_SHOP], "TUTORIAL05", lobby, "OnSummonShop", lobby.mBottom_LeftSpr[cLobby.BOTTOM_LEFT_UI_SHOP]);
		Target(lobby.mBottom_RightButtonUI[cLobby.BOTTOM_RIGHT_UI_PLAY], "TUTORIAL01", lobby, "doGoBattleField", lobby.mBottom_RightSpr[cLobby.BOTTOM_RIGHT_UI_PLAY]);
	}
}
