/*
 * Plays a workshop sound, waits a fixed 4 seconds, then instantiates Popup_GetCatapult with the
 * raid weapon data. Closing that popup runs the caller's callback, if any, and closes this one.
 */
using UnityEngine;
using System.Collections;

public class cPopupEquipCatapultMakingPlay : PopupRootType
{
	public delegate void										showCatapultDelegate();

	public override void Awake ()
	{
		// The dark background is turned off before base.Awake runs.
		mbUseDarkBG = false;
		base.Awake();
	}
	
	public void setData(DataFormRaidWeapon data_form, showCatapultDelegate callback)
	{
		StartCoroutine(ieShowCatapultPopup(data_form, callback));
	}
	
	System.Collections.IEnumerator ieShowCatapultPopup(DataFormRaidWeapon data_form, showCatapultDelegate callback)
	{
		SoundWorkshopPlay();

		//wait.... wait......ㅡㅡ;리소스 로딩&인스턴스 딜레이때문에
		yield return new UnityEngine.WaitForSeconds(4);
		
		UnityEngine.GameObject prefab		= LocalDefine.GetPopupPrefab("Popup_GetCatapult");
		// Object.Instantiate without a parent puts the new popup at the scene root, not under
		// popupEventHandler.
		UnityEngine.GameObject popup_obj			= UnityEngine.Object.Instantiate(prefab) as UnityEngine.GameObject;
		cGetCatapult catapult_ui				= popup_obj.GetComponent<cGetCatapult>();
		catapult_ui.setData(data_form, false, 255);
		catapult_ui.CloseCallback = delegate()
		{
			if(callback != null)
			{
				callback();
			}
			ClosePopup();
		};
	}

	private void SoundWorkshopPlay()
	{
		ESoundManager.Instance.Play(61, false);
	}
}
