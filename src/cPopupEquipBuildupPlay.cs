/// <summary>
/// Popup_EquipBuildupPlay
/// 
/// 장비를 강화했을때의 연출 팝업.
/// 연출 후 강화 결과창을 띄워줘야한다.
/// 
/// 2015. 12. 10
/// </summary>
public class cPopupEquipBuildupPlay : PopupRootType
{
	/// <summary>
	/// StartBuildPlay branches on this value: UPGRADE_SUCCESS and MERGE share ieShowEquipPopup, and
	/// UPGRADE_FAILED goes to ieShowFailedEnchantPopup.
	/// </summary>
	public enum BuildType
	{
		UPGRADE_SUCCESS = 0,
		UPGRADE_FAILED,
		MERGE,
	}
	public delegate void										showEquipUpgradeDelegate();
	public UnityEngine.GameObject								BGGoldEffect;

	private cHeroDetail											mHeroDetail = null;
	private BuildType											mBuildType = BuildType.UPGRADE_SUCCESS;
	/// <summary>
	/// Replaced only by a non-null callback from setData, and reset to null right after it runs, so
	/// it fires at most once.
	/// </summary>
	private showEquipUpgradeDelegate							mCallback = null;

	public override void Awake ()
	{
		// base.Awake is not called; setup runs in WaitPerFrameAwake instead.
		StartCoroutine(WaitPerFrameAwake());
	}
	
	System.Collections.IEnumerator WaitPerFrameAwake()
	{
		if(this.panel == null)
			this.panel = this.gameObject.GetComponent<UIPanel>();
		// SetBase is held back until the end of the frame in which the popup woke.
		if(mbUseDarkBG)
			MakeDarkBG();
		
		yield return new UnityEngine.WaitForEndOfFrame();
		SetBase(this);
		
		// The manager is looked up without creating one. When none exists, input is left alone,
		// and nothing in this class turns it back on.
		var uiManager = tk2dUIManager.Instance__NoCreate;
		if(uiManager != null)
			uiManager.InputEnabled = false;
	}

	public void setData(cEquipInfo equip_info, BuildType b_type, showEquipUpgradeDelegate callback = null)
	{
		mBuildType = b_type;
		if(callback != null)
			mCallback = callback;
		// Calling setData again starts a second sequence alongside the first.
		StartBuildPlay(equip_info, b_type);
	}
	
	void StartBuildPlay(cEquipInfo equip_info, BuildType b_type)
	{
		switch(b_type)
		{
			case BuildType.UPGRADE_SUCCESS:
				StartCoroutine(ieShowEquipPopup(equip_info, b_type));
				break;
			case BuildType.UPGRADE_FAILED:
				StartCoroutine(ieShowFailedEnchantPopup(equip_info));
				break;
			case BuildType.MERGE:
			{
				StartCoroutine(ieShowEquipPopup(equip_info, b_type));
				break;
			}
		}
	}
	
	/// <summary>
	/// Waits for the build-up sounds, plays the success sound, pauses 0.5 s, then adds
	/// Popup_RoulleteEquip under the popupEventHandler's GameObject. This popup stays open until
	/// that one closes.
	/// </summary>
	System.Collections.IEnumerator ieShowEquipPopup(cEquipInfo equip_info, BuildType b_type)
	{
		//강화/합성 성공에 따른 사운드 추가
		//2016년 1월 28일
		yield return StartCoroutine(SoundBuildUpAllPlay());
		SoundBuildSuccessPlay();

		//wait.... wait......
		yield return new UnityEngine.WaitForSeconds(0.5f);

		UnityEngine.GameObject prefab		= LocalDefine.GetPopupPrefab("Popup_RoulleteEquip");
		UnityEngine.GameObject popup_obj			= NGUITools.AddChild(((UnityEngine.Component)UICamera.popupEventHandler).gameObject, prefab);
		cRoulleteEquip equip_ui				= popup_obj.GetComponent<cRoulleteEquip>();
		if(b_type == BuildType.UPGRADE_SUCCESS)
		{
			equip_ui.setDataFromProductEquip(equip_info, false, 255f);
		}
		else if(b_type == BuildType.MERGE)
		{
			equip_ui.setDataFromMergeEquip(equip_info, false, 255f);
		}
		// Runs the stored callback once, then closes this popup too.
		equip_ui.closedCallback = delegate()
		{
			if(mCallback != null)
			{
				mCallback();
				mCallback = null;
			}
			ClosePopup();
		};
	}

	/// <summary>
	/// Uses the same timing as the success path but ends in a single OK message whose button runs
	/// the callback and closes this popup.
	/// </summary>
	System.Collections.IEnumerator ieShowFailedEnchantPopup(cEquipInfo equip_info)
	{
		//강화/합성 성공에 따른 사운드 추가
		//2016년 1월 28일
		yield return StartCoroutine(SoundBuildUpAllPlay());
		SoundBuildFailedPlay();
		
		//wait.... wait......
		yield return new UnityEngine.WaitForSeconds(0.5f);

		Popup.Show(DataString.Get("UI_LABEL_UPGRADE_EQUIP_FAILED_TITLE"), DataString.Get("UI_LABEL_UPGRADE_EQUIP_FAILED_PHRASE1"), Popup.Type.OK).clickOk = delegate()
		{
			if(mCallback != null)
			{
				mCallback();
				mCallback = null;
			}
			ClosePopup();
		};
	}
	
	void CheckShowBGGoldEffect()
	{
		// Hidden only for UPGRADE_FAILED, shown for UPGRADE_SUCCESS and MERGE.
		if(mBuildType == BuildType.UPGRADE_FAILED)
			BGGoldEffect.SetActive(false);
		else
			BGGoldEffect.SetActive(true);
	}

	#region SOUND
	/// <summary>
	/// Each wait uses CurrentClip.length read right after Play, so the sounds run back to back:
	/// with a 0.4 s clip the fourth starts 1.2 s after the first. Nothing waits after the fourth,
	/// so the caller's result sound starts at once.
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

	private void SoundBuildFailedPlay()
	{
		ESoundManager.Instance.Play(178, false);
	}

	#endregion
}
