/// <summary>
/// Popup_EquipMakingPlay
/// 
/// 안드로이드 강화 장비 생산 연출 팝업 
/// 
/// 2015_06_18
/// </summary>

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plays a production sequence: build-up sounds run beside a fixed 4 s wait, then a result popup
/// for equipment or a reward item opens, and closing it runs the caller's callback and closes this
/// popup.
/// </summary>
public class cPopupEquipMakingPlay : PopupRootType
{
	public delegate void showHeroDetailEquipDelegate();

	
	/// <summary>
	/// Uses the same delayed setup as the build-up popup: base.Awake is not called, SetBase waits
	/// for the end of the frame, and tk2d input is turned off if a manager exists.
	/// </summary>
	public override void Awake ()
	{
		StartCoroutine(WaitPerFrameAwake());
	}
	
	System.Collections.IEnumerator WaitPerFrameAwake()
	{
		if(this.panel == null)
			this.panel = this.gameObject.GetComponent<UIPanel>();
		if(mbUseDarkBG)
			MakeDarkBG();
		
		yield return new UnityEngine.WaitForEndOfFrame();
		SetBase(this);
		
		var uiManager = tk2dUIManager.Instance__NoCreate;
		if(uiManager != null)
			uiManager.InputEnabled = false;
	}

	public void setData(cEquipInfo equip_info, showHeroDetailEquipDelegate callback)
	{
		StartCoroutine(ieShowEquipPopup(equip_info, callback));
	}
	
	public void SetDataByItem(cItemInfo item_info, showHeroDetailEquipDelegate callback)
	{
		StartCoroutine( ShowItemPopup( item_info, callback ) );
	}
	
	IEnumerator ieShowEquipPopup(cEquipInfo equip_info, showHeroDetailEquipDelegate callback)
	{
		// Started without yield, so the sounds and the 4 s wait run at the same time, and the
		// popup opens after 4 s however long the sounds take.
		StartCoroutine(SoundBuildUpAllPlay());

		//wait.... wait......ㅡㅡ;리소스 로딩&인스턴스 딜레이때문에
		yield return new UnityEngine.WaitForSeconds(4);
		
		//강화 장비 팝업 아이템 보여주기
		UnityEngine.GameObject prefab		= LocalDefine.GetPopupPrefab("Popup_RoulleteEquip");
		UnityEngine.GameObject popup_obj			= NGUITools.AddChild(((UnityEngine.Component)(UICamera.popupEventHandler)).gameObject, prefab);
		cRoulleteEquip equip_ui				= popup_obj.GetComponent<cRoulleteEquip>();
		equip_ui.setDataFromProductEquipMaking(equip_info, false, 255);
		equip_ui.closedCallback = delegate()
		{
			// A null callback is only skipped; ClosePopup runs either way.
			if(callback != null)
			{
				callback();
			}
			ClosePopup();
		};
	}
    /// <summary>
    /// 젬 결과 아이템 획득
    /// </summary>
	IEnumerator ShowItemPopup( cItemInfo item_info, showHeroDetailEquipDelegate callback )
	{
		StartCoroutine(SoundBuildUpAllPlay());
		
		yield return new UnityEngine.WaitForSeconds( 4 );
        // Opens Popup_Reward_Get with the UI_TEXT_JEWEL_MAKE string as title and the item, after
        // the same 4 s wait.
        UnityEngine.GameObject prefab = LocalDefine.GetPopupPrefab( "Popup_Reward_Get" );
        UnityEngine.GameObject popup_obj = NGUITools.AddChild( ( ( UnityEngine.Component )( UICamera.popupEventHandler ) ).gameObject, prefab );
		cUIPopupRewardItem ui = popup_obj.GetComponent<cUIPopupRewardItem>();
		ui.setData(DataString.Get("UI_TEXT_JEWEL_MAKE"), item_info);
		ui.closedCallback = delegate()
		{
			if(callback != null)
				callback();
			ClosePopup();
		};
	}

	#region SOUND
	/// <summary>
	/// Unlike the build-up popup's version, this one also waits after the fourth sound and then
	/// plays sound 1784. With a 0.5 s clip each, that comes 2 s after the first, still inside the
	/// callers' 4 s wait.
	/// </summary>
	System.Collections.IEnumerator SoundBuildUpAllPlay()
	{
		SoundBuildUp1Play();
		yield return new UnityEngine.WaitForSeconds(ESoundManager.Instance.CurrentClip.length);
		SoundBuildUp2Play();
		yield return new UnityEngine.WaitForSeconds(ESoundManager.Instance.CurrentClip.length);
		SoundBuildUp3Play();
		yield return new UnityEngine.WaitForSeconds(ESoundManager.Instance.CurrentClip.length);
		SoundBuildUp4Play();
		yield return new UnityEngine.WaitForSeconds(ESoundManager.Instance.CurrentClip.length);
		SoundBuildSuccessPlay();
	}
	
	private void SoundBuildUp1Play()
	{
		ESoundManager.Instance.Play(31, false);
	}
	
	private void SoundBuildUp2Play()
	{
		ESoundManager.Instance.Play(31, false);
	}
	
	private void SoundBuildUp3Play()
	{
		ESoundManager.Instance.Play(31, false);
	}
	
	private void SoundBuildUp4Play()
	{
		ESoundManager.Instance.Play(31, false);
	}
	
	private void SoundBuildSuccessPlay()
	{
		ESoundManager.Instance.Play(1784, false);
	}

	private void SoundEquipMakingPlay()
	{
		ESoundManager.Instance.Play(31, false);
	}
	#endregion
}
