/*
 * Base for title scenes, with empty GoLoginContinue and GoRegister hooks. LoadRegister spawns the
 * GooglePlayMenu prefab under the popup root and passes it the scene manager through Init.
 */
using UnityEngine;

public class cTitleBase : SceneManager 
{
    public virtual void GoLoginContinue(){}
    public virtual void GoRegister(){}

	public void LoadRegister(SceneManager scene_manager)
	{
		var pref = Resources.Load("UI/Register/GooglePlayMenu", typeof(GameObject)) as GameObject;
		GameObject go = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, pref);
		var page = go.GetComponent<cRegisterPlatform>();
		page.Init(scene_manager);
	}
}
