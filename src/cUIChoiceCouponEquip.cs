/*
 * Runs a popup where the player picks one equipment reward from a list of gacha-select entries,
 * with a detail panel for the picked item. SetData stores the list, blanks the panel and builds
 * the scroll list, touching the first row so it opens on that entry. Each row's touch goes to
 * ChoiceEquip, which stores the pick in mSelectEquip, redraws the panel and sets the highlight on
 * every bound row. The button handlers read that same field, and confirming in a second ask popup
 * closes this one and hands the pick to SelectEquipCallback.
 */
using UnityEngine;
using System.Collections.Generic;

public class cUIChoiceCouponEquip : PopupBase
{
	public delegate void ChoiceCouponEquipDelegate(cEquipInfo equip_info);
	/// <summary>
	/// Invoked only from the ask popup's confirm callback, after this popup has been closed.
	/// </summary>
	public ChoiceCouponEquipDelegate SelectEquipCallback = null; 
	public UILabel Name;
	public UIGrid StatusGrid;
	/// <summary>
	/// BuildUI writes slots 0-4 for base stats, 5-7 for additives and 8-9 for extra additives, so
	/// at least ten labels are needed once an item is selected.
	/// </summary>
	public UILabel[] Status;
	public UISprite Grade;
	public UISprite Icon;
	public UILabel SpecialType;
	
	public GameObject ExtraOptionButton;
	public GameObject ExtraAdditiveToolTipParent;
	public UILabel ExtraAdditiveToolTip;
	public UILabel ExtraAdditiveSelectDesc;
	
	public UIDraggablePanel2 ScrollView;
	
	private List<DataFormGachaSelect> mGachaList;
	private cEquipInfo mSelectEquip = null;
	/// <summary>
	/// Rows returned by ScrollView.Init, kept so ChoiceEquip can redo highlights without rebuilding
	/// the list.
	/// </summary>
	private List<UIListItem> mChoiceEquipListItem;

	public void SetData(List<DataFormGachaSelect> gacha_list)
	{
		mGachaList = gacha_list;
		BuildUI();
		MakeScrollView(true);
	}
	
	/// <summary>
	/// is_first is true only from SetData; OnReset rebuilds without touching a row.
	/// </summary>
	private void MakeScrollView(bool is_first = false)
	{
		// Each row is filled from mGachaList by index and gets its highlight from the current
		// selection, so a rebuilt row matches the panel.
		mChoiceEquipListItem = ScrollView.Init(mGachaList.Count, (item, index) => {
			cUIChoiceCouponEquipListItem script = item.Target.GetComponent<cUIChoiceCouponEquipListItem>();
			script.SetData(mGachaList[index]);
			script.TouchItemCallback = ChoiceEquip;
			// Touching row 0 runs ChoiceEquip, so the panel shows the first entry; if that entry
			// is not equipment its EquipInfo is null and nothing is drawn.
			if (is_first == true && index == 0)
			{
				script.OnTouchItem();
			}
			
			if (mSelectEquip != null && script.EquipInfo != null)
			{
				bool is_active = mSelectEquip.form.mEquipInfoNo == script.EquipInfo.form.mEquipInfoNo;
				script.SetActiveSelect(is_active);
			}
		});
	}
	
	private void ChoiceEquip(cEquipInfo equip_info)
	{
		mSelectEquip = equip_info;
		// A null pick, from a non-equipment row, stores null and returns before redrawing the
		// panel or any highlight.
		if (mSelectEquip == null)
		{
			return;
		}
		
		BuildUI();
		
		if (mChoiceEquipListItem == null)
		{
			return;
		}
		
		for (int i = 0; i < mChoiceEquipListItem.Count; i++)
		{
			// Rows with Index -1 are skipped; the rest compare equipment info numbers, so only
			// rows matching the pick show Select.
			if (mChoiceEquipListItem[i].Index == -1)
			{
				continue;
			}
			
			cUIChoiceCouponEquipListItem script = mChoiceEquipListItem[i].Target.GetComponent<cUIChoiceCouponEquipListItem>();
			
			if (script.EquipInfo != null)
			{	
				bool is_active = mSelectEquip.form.mEquipInfoNo == script.EquipInfo.form.mEquipInfoNo;
				script.SetActiveSelect(is_active);
			}
		}
	}
	
	private void BuildUI()
	{
		// With no selection, the text is cleared and the grade and icon are hidden, but the Status
		// labels are only blanked, not hidden.
		if (mSelectEquip == null)
		{
			Name.text = string.Empty;
			for (int i = 0; i < Status.Length; i++)
			{
				Status[i].text = string.Empty;
			}
			Grade.gameObject.SetActive(false);
			Icon.gameObject.SetActive(false);
			SpecialType.text = string.Empty;
		}
		else
		{
			Grade.gameObject.SetActive(true);
			Icon.gameObject.SetActive(true);
			Name.text = mSelectEquip.getUIName();
			// Hiding every slot first means lines left from the previous pick disappear; only
			// values present below turn back on.
			for (int i = 0; i < Status.Length; i++)
			{
				Status[i].gameObject.SetActive(false);
			}
			// Only positive values are shown; for example, mStr of 0 leaves Status[0] hidden.
			if (mSelectEquip.form.mStr > 0)
			{
				Status[0].gameObject.SetActive(true);
				Status[0].text = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_STR"), " + ", mSelectEquip.form.mStr );
			}
			if (mSelectEquip.form.mDef > 0)
			{
				Status[1].gameObject.SetActive(true);
				Status[1].text = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_DEF"), " + ", mSelectEquip.form.mDef );
			}
			if (mSelectEquip.form.mHP > 0)
			{
				Status[2].gameObject.SetActive(true);
				Status[2].text = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_HP"), " + ", mSelectEquip.form.mHP );
			}
			if (mSelectEquip.form.mDex > 0)
			{
				Status[3].gameObject.SetActive(true);
				Status[3].text = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_DEX"), " + ", mSelectEquip.form.mDex );
			}
			if (mSelectEquip.form.mInt > 0)
			{
				Status[4].gameObject.SetActive(true);
				Status[4].text = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_INT"), " + ", mSelectEquip.form.mInt );
			}
			if (mSelectEquip.hasAdditiveByIndex(0))
			{
				Status[5].gameObject.SetActive(true);
				Status[5].text = mSelectEquip.GetAdditiveText(0);
			}
			if (mSelectEquip.hasAdditiveByIndex(1))
			{
				Status[6].gameObject.SetActive(true);
				Status[6].text = mSelectEquip.GetAdditiveText(1);
			}
			if (mSelectEquip.hasAdditiveByIndex(2))
			{
				Status[7].gameObject.SetActive(true);
				Status[7].text = mSelectEquip.GetAdditiveText(2);
			}
			// A positive info number in either extra-additive slot shows its text; otherwise that
			// line stays hidden.
			if (mSelectEquip.ExtraAddtiveInfoNo[0] > 0)
			{
				Status[8].gameObject.SetActive(true);
				Status[8].text = mSelectEquip.GetExtraAdditiveText(0);
			}
			else
			{
				Status[8].gameObject.SetActive(false);
			}
			
			if (mSelectEquip.ExtraAddtiveInfoNo[1] > 0)
			{
				Status[9].gameObject.SetActive(true);
				Status[9].text = mSelectEquip.GetExtraAdditiveText(1);
			}
			else
			{
				Status[9].gameObject.SetActive(false);
			}
			
			// Only accessories above grade 4 get the extra-option button, and its tooltip starts
			// hidden until pressed.
			if (mSelectEquip.IsAccessory() && mSelectEquip.form.mGrade > 4)
			{
				if (ExtraOptionButton != null)
				{
					ExtraOptionButton.SetActive(true);
				}
				if (ExtraAdditiveToolTipParent != null)
				{
					ExtraAdditiveToolTipParent.SetActive(false);
				}
				SetExtraAdditiveOption(mSelectEquip);
			}
			else
			{
				if (ExtraOptionButton != null)
				{
					ExtraOptionButton.SetActive(false);
				}
			}
			
			// Reposition runs after the slots are toggled so the grid closes the gaps left by
			// hidden lines.
			StatusGrid.Reposition();
			Grade.spriteName = cEquipInfo.GetIconGrade(mSelectEquip.form.mGrade);
			Grade.MakePixelPerfect();
			Icon.spriteName = mSelectEquip.getIcon();
			SpecialType.text = mSelectEquip.GetSpecialTypeString();
		}
	}
	
	private void SetExtraAdditiveOption(cEquipInfo equip_info)
	{
		string equip_option = string.Empty;

		// Joins five possible-option lines with a newline after each of the first four, so the
		// text has no trailing newline.
		for (int i = 0; i < 5; i++)
		{
			equip_option = LocalDefine.GetConcatString(equip_option, equip_info.GetPossibleExtraAdditiveText(i));
			if (i < 4)
			{
				equip_option = LocalDefine.GetConcatString(equip_option, "\n");
			}
		}
		
		if (ExtraAdditiveToolTip != null)
		{
			ExtraAdditiveToolTip.text = equip_option;
		}
		
		if (ExtraAdditiveSelectDesc != null)
		{
			// CNT is the grade minus 4; for example, grade 6 gives 2, and since this path needs a
			// grade above 4 it is at least 1.
			ExtraAdditiveSelectDesc.text = DataString.Get("UI_TEXT_EQUIP_EXTRA_ADDITIVE_SELECT_DESC", "<>CNT<>", equip_info.form.mGrade - 4);
		}
	}
	
	/// <summary>
	/// The press and release pair keeps the tooltip visible only while held.
	/// </summary>
	private void OnPressExtraAdditive()
	{
		ExtraAdditiveToolTipParent.SetActive(true);
	}
	
	private void OnReleaseExtraAdditive()
	{
		ExtraAdditiveToolTipParent.SetActive(false);
	}
	
	private void OnSelectEquip()
	{
		if (mSelectEquip == null)
		{
			return;
		}
		GameObject popup_prefab = LocalDefine.GetPopupPrefab("Popup_AskWeapon_Select");
		GameObject ui_popup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_prefab);
		cUIAskChoiceCouponEquip ui_script = ui_popup.GetComponent<cUIAskChoiceCouponEquip>();
		ui_script.SetData(mSelectEquip);
		// The lambda reads mSelectEquip when confirm fires, not when the popup opens.
		ui_script.ConfirmCallback = () => {
			ClosePopup();
			if (SelectEquipCallback != null)
			{
				SelectEquipCallback(mSelectEquip);
			}
		};
	}
	
	private void OnEvoInfo()
	{
		if (mSelectEquip == null)
		{
			return;
		}
		int baseEquipMakeInfoNo = GameData.Instance.mEquipRecipe.GetBaseEquipMakeInfoNo(mSelectEquip.form.mEquipInfoNo);
		// A non-positive base recipe number means there is no evolution data, so a notice is shown
		// instead of the evolution popup.
		if (baseEquipMakeInfoNo <= 0)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_EVOLUTION_NONE_DATA") );
			return;
		}
		GameObject popup_prefab		= LocalDefine.GetPopupPrefab("Popup_EquipEvolution");
		GameObject ui_popup			= NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_prefab);
		cUIEquipEvolution ui_script	= ui_popup.GetComponent<cUIEquipEvolution>();
		ui_script.SetData(mSelectEquip.form.mEquipInfoNo);	
	}
	
	/// <summary>
	/// Clears the pick, blanks the panel and rebuilds the list without auto-touching the first row.
	/// </summary>
	private void OnReset()
	{
		mSelectEquip = null;
		BuildUI();
		MakeScrollView();
	}
	
}
