/*
 * Shows the outcome of adding a normal or emperor socket to equipment. Init stores the kind, the
 * earlier equipment and the close action, draws the icon and stats from that earlier state, and
 * starts a coroutine. The coroutine plays an intro clip, then a success or failure clip named by
 * slot number, and only then redraws from a copy whose socket counters grew by one on success.
 * Animation events light and hide slot effects, and doClose stops any unfinished animation before
 * closing.
 */
using System;
using System.Collections;
using UnityEngine;

public class cPopupHeroDetailAddSocketResult : PopupBase
{
	/// <summary>
	/// Chooses which counters are read and raised: Normal uses mSocketItemCnt and
	/// mSocketAddedCount, Emperor uses nEmperorSocketCnt and nEmperorSocketAddeddCount.
	/// </summary>
	public enum ESocketType
	{
		Normal,
		Emperor,
	}

	[Header("[Icons]")]
	public cUIEquipIcon _equipIcon;
	public GameObject obj_FirstSlot;
	
	[Header("[Equip Status]")]
	public cUIEquipStatusCollection	_statusDesc;
	
	[Header("[Anim Effect]")]
	public GameObject[] eff_Slot;
	
	
	
	private ESocketType						mSocketType;
	private Action							func_OnClose;
	
	/// <summary>
	/// Non-null while a result coroutine runs. The coroutine clears it on its last step, and
	/// doClose uses it to stop one that has not finished.
	/// </summary>
	private Coroutine						co_Anim;
	private cEquipInfo						_prevEquip;
	
	/// <summary>
	/// Init reads prev right away, so prev must not be null. A socket type outside the enum builds
	/// nothing and starts no animation.
	/// </summary>
	public void Init(ESocketType socket_type, cEquipInfo prev, bool				isSuccess, Action OnClose			)
	{
		mSocketType						=		socket_type;
		_prevEquip						=		prev;
		func_OnClose					=		OnClose;
		
		switch(mSocketType)
		{
			case ESocketType.Normal:
			{
				BuildUIByNormal();
				co_Anim								=		StartCoroutine(coPlayAnimationByNormal(_prevEquip, isSuccess));
			}
			break;
			case ESocketType.Emperor:
			{
				BuildUIByEmperor();
				co_Anim								=		StartCoroutine(coPlayAnimationByEmperor(_prevEquip, isSuccess));
			}
			break;
		}
	}
	
	private void BuildUIByNormal()
	{
		foreach(GameObject obj in eff_Slot)
			obj.SetActive(false);
		// The first-slot object is shown only when the equipment held exactly one socket before.
		obj_FirstSlot.SetActive(_prevEquip.mSocketItemCnt == 1);
		SetEquipIconUI(_equipIcon, _prevEquip);
	}
	
	private void BuildUIByEmperor()
	{
		foreach(GameObject obj in eff_Slot)
			obj.SetActive(false);
		obj_FirstSlot.SetActive(_prevEquip.nEmperorSocketCnt == 1);
		SetEquipIconUI(_equipIcon, _prevEquip);
	}
	
	IEnumerator coPlayAnimationByNormal(cEquipInfo prev, bool isSuccess)
	{
		var _anim								=		gameObject.GetComponent<Animation>();
		_anim.Play("Popup_Socket_Equip_Result");
		
		yield return new WaitForSeconds(_anim.GetClip("Popup_Socket_Equip_Result").length);
		yield return new WaitForEndOfFrame();
		
		// A fresh cEquipInfo copied from prev, so prev stays unchanged. On success both normal
		// socket counters go up by one; on failure the copy matches prev.
		var shownEquip								=		new cEquipInfo(
																				prev.mEquipNo, 
																				prev.form, 
																				prev.mEnchant, 
																				prev.mBonusEnchantPoint, 
																				prev.mSocketAddedCount + (isSuccess ? 1 : 0), 
																				prev.mSocketItemCnt + (isSuccess ? 1:0), 
																				prev.mSocketItemInfoNo, 
																				prev.nEmperorSocketAddeddCount, 
																				prev.nEmperorSocketCnt, 
																				prev.nEmperorSocketItemInfoNo, 
																				prev.ExtraAddtiveInfoNo, 
																				false
																			);
		
		// Both branches name the slot that was tried: with one socket before, success gives count
		// 2 and plays Success2, while failure keeps 1 and plays Failure2.
		string			str_clipName		=		isSuccess? string.Format("Popup_Socket_Equip_Result_Success{0}", shownEquip.mSocketItemCnt) : string.Format("Popup_Socket_Equip_Result_Failure{0}", shownEquip.mSocketItemCnt + 1);
		_anim.Play(str_clipName);
		
		yield return new WaitForSeconds(_anim.GetClip(str_clipName).length);
		yield return new WaitForEndOfFrame();
		
		_anim.Stop();
		// The icon and stats switch to the new state only after both clips end.
		SetEquipIconUI(_equipIcon, shownEquip);
		co_Anim									=		null;
	}
	
	IEnumerator coPlayAnimationByEmperor(cEquipInfo prev, bool isSuccess)
	{
		var _anim								=		gameObject.GetComponent<Animation>();
		_anim.Play("Popup_Socket_Equip_Result");
		
		yield return new WaitForSeconds(_anim.GetClip("Popup_Socket_Equip_Result").length);
		yield return new WaitForEndOfFrame();
		
		var shownEquip								=		new cEquipInfo(
			prev.mEquipNo, 
			prev.form, 
			prev.mEnchant, 
			prev.mBonusEnchantPoint, 
			prev.mSocketAddedCount, 
			prev.mSocketItemCnt, 
			prev.mSocketItemInfoNo, 
			prev.nEmperorSocketAddeddCount + (isSuccess ? 1 : 0), 
			prev.nEmperorSocketCnt + (isSuccess ? 1:0), 
			prev.nEmperorSocketItemInfoNo, 
			prev.ExtraAddtiveInfoNo, 
			false
			);
		
		// Same naming as the normal path: with no emperor socket before, success plays Success1
		// and failure plays Failure1.
		string			str_clipName		=		isSuccess? string.Format("Popup_Socket_Equip_Result_Success{0}", shownEquip.nEmperorSocketCnt) : string.Format("Popup_Socket_Equip_Result_Failure{0}", shownEquip.nEmperorSocketCnt + 1);
		_anim.Play(str_clipName);
		
		yield return new WaitForSeconds(_anim.GetClip(str_clipName).length);
		yield return new WaitForEndOfFrame();
		
		_anim.Stop();
		SetEquipIconUI(_equipIcon, shownEquip);
		co_Anim									=		null;
	}
	
	/// <summary>
	/// The close action runs before any running animation is stopped and the popup closes.
	/// </summary>
	private void doClose()
	{
		if(func_OnClose != null)
		{
			func_OnClose();
		}
		if(co_Anim != null)
		{
			StopCoroutine(co_Anim);
			gameObject.GetComponent<Animation>().Stop();
		}
		ClosePopup();
	}
	
	/// <summary>
	/// Each widget is optional and skipped when null; the stats panel is refreshed every time.
	/// </summary>
	private void SetEquipIconUI(cUIEquipIcon target, cEquipInfo data)
	{
		if (target.mMatIcon != null)
		{
			target.mMatIcon.gameObject.SetActive(true);
			target.mMatIcon.spriteName = data.getIcon();
		}
		
		if (target.mMatGrade != null)
		{
			target.mMatGrade.gameObject.SetActive(true);
			target.mMatGrade.enabled = true;
			target.mMatGrade.spriteName = data.getIconGrade();
			target.mMatGrade.MakePixelPerfect();
		}
		
		if (target.mMatEnchant != null)
		{
			target.mMatEnchant.gameObject.SetActive(true);
			target.mMatEnchant.text = data.getEnchantString();
		}
		
		if (target.mMatRare != null)
		{
			target.mMatRare.SetActive(true);
		}
		
		if (target.MatSpecialType != null)
		{
			target.MatSpecialType.text = data.GetSpecialTypeString();	//표시는 저주/축복에 따라서 다르게 표시
		}
		
		if(target.mMatName != null)
		{
			target.mMatName.text = data.getUIName();
		}
		
		SetStatusLabel(data);
	}
	
	void SetStatusLabel(cEquipInfo data)
	{
		// Each stat label gets its text every time but is shown only when its value is above zero.
		_statusDesc.lbl_STR.text = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_STR"), " + ", data.STR);
		_statusDesc.lbl_STR.gameObject.SetActive((data.STR>0));
		
		_statusDesc.lbl_DEF.text = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_DEF"), " + ", data.DEF);
		_statusDesc.lbl_DEF.gameObject.SetActive((data.DEF>0));

		_statusDesc.lbl_HP.text = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_HP"), " + ", data.HP);
		_statusDesc.lbl_HP.gameObject.SetActive((data.HP>0));
		
		_statusDesc.lbl_DEX.text = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_DEX"), " + ", data.DEX);
		_statusDesc.lbl_DEX.gameObject.SetActive((data.DEX>0));
		
		_statusDesc.lbl_INT.text = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_INT"), " + ", data.INT);
		_statusDesc.lbl_INT.gameObject.SetActive((data.INT>0));

		// Three additive lines and two extra lines are shown only when present, so lbl_Additive
		// needs three entries, and lbl_ExtraAdditive and ExtraAddtiveInfoNo need two.
		for(int a = 0; a < 3; a++)
		{
			if(data.hasAdditiveByIndex(a))
			{
				_statusDesc.lbl_Additive[a].text = data.GetAdditiveText(a);
			}
			_statusDesc.lbl_Additive[a].gameObject.SetActive(data.hasAdditiveByIndex(a));
		}
		
		//EXTRA
		for(int i = 0; i < 2; i++)
		{
			if(data.ExtraAddtiveInfoNo[i] > 0)
				_statusDesc.lbl_ExtraAdditive[i].text = data.GetExtraAdditiveText(i);
			
			_statusDesc.lbl_ExtraAdditive[i].gameObject.SetActive(data.ExtraAddtiveInfoNo[i] > 0);
		}
	}
	
	/// <summary>
	/// Called from an animation event. For Normal, zero sockets before lights slot 0, one lights
	/// slot 1, and any other count lights none. Emperor lights slot 0 only from zero.
	/// </summary>
	public void OnAnim_event_effStart()
	{
		switch(mSocketType)
		{
			case ESocketType.Normal:
			{
				if(_prevEquip.mSocketItemCnt == 0)
					eff_Slot[0].SetActive(true);
				if(_prevEquip.mSocketItemCnt == 1)
					eff_Slot[1].SetActive(true);
			}
			break;
			case ESocketType.Emperor:
			{
				if(_prevEquip.nEmperorSocketCnt == 0)
					eff_Slot[0].SetActive(true);
			}
			break;
		}
	}
	
	public void OnAnim_event_effEnd()
	{
		foreach(var obj in eff_Slot)
			obj.SetActive(false);
	}
}
