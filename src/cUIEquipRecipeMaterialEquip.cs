/*
 * Shows the equipment a recipe needs as its first material, when that material's target type is 2,
 * and opens an info popup for it on tap. setData picks one of three displays. A piece the user
 * owns shows its name, grade, icon, socket slots and owned count. A piece the user lacks shows
 * table data only, with a count of 0/1 and no slots. The widget is hidden when the recipe, its
 * type or the table entry is missing. EquipInfo stays null unless an owned piece was found.
 */
using UnityEngine;

public class cUIEquipRecipeMaterialEquip : MonoBehaviour {
	public UILabel mLblName;
	public UISprite mSprGrade;
	public UISprite mSprIcon;
	public UISprite mSprSlot1;
	public UISprite mSprSlot2;
	public UILabel mLblDesc;
	public UILabel mCount;
	public GameObject mInfoObject;
	public UILabel SpecialType;

	DataFormEquipRecipe mFormEquipRecipe;
	DataFormEquip mEquipForm;
	
	public DataFormEquipRecipe Form {
		get{return mFormEquipRecipe;}
	}
	public cEquipInfo EquipInfo { get; set;}

	void Start()
	{
		// The info panel starts hidden. The table-only and hidden branches of setData hide it
		// again, while the owned branch leaves it as it is.
		mInfoObject.SetActive(false);
	}

	public void setData(DataFormEquipRecipe  form)
	{
		mFormEquipRecipe = form;

		// Cleared first so a piece from an earlier recipe never survives a call that finds none.
		EquipInfo = null;

		if(form == null || form.material_1_target_type != 2)
		{
			this.gameObject.SetActive(false);

			mLblName.text = string.Empty;
			mSprGrade.gameObject.SetActive(false);
			mSprIcon.gameObject.SetActive(false);
			mSprSlot1.gameObject.SetActive(false);
			mSprSlot2.gameObject.SetActive(false);
			mInfoObject.SetActive(false);
			mCount.gameObject.SetActive(false);
		}		
		else
		{
			cEquipInfo info = GlobalData.Instance.UserInfo.GetWorseEquipByInfoNo(form.material_1_info_no);
			mSprGrade.gameObject.SetActive(true);
			mSprIcon.gameObject.SetActive(true);
			mCount.gameObject.SetActive(true);
			// 유저 정보가 있는가
			if(info != null)
			{
				this.gameObject.SetActive(true);
				EquipInfo = info;
				mEquipForm = info.form;
				mLblName.text = info.getUIName();

				mSprGrade.spriteName = cEquipInfo.GetIconGrade(info.form.mGrade);
				mSprGrade.MakePixelPerfect();

				mSprIcon.spriteName = info.form.mIcon;
				mSprIcon.MakePixelPerfect();
				// The label is the owned count over one, so two held pieces show 2/1.
				mCount.text = LocalDefine.GetConcatString( GlobalData.Instance.UserInfo.GetEquipCount(form.material_1_info_no), "/1" );
				SpecialType.text = info.GetSpecialTypeString();

				// Each socket slot is shown only if the piece has at least that many sockets. Its
				// sprite depends on whether that socket's entry in mSocketItemInfoNo is nonzero,
				// so a piece with one socket shows slot 1 and hides slot 2.
				if(info.mSocketItemCnt > 0)
				{
					mSprSlot1.gameObject.SetActive(true);
					mSprSlot1.spriteName = info.mSocketItemInfoNo[0] != 0 ? "cs_equipment_slot_empty_small" : "cs_equipment_slot_inactive_small";
					mSprSlot1.MakePixelPerfect();
				}
				else
					mSprSlot1.gameObject.SetActive(false);

				if(info.mSocketItemCnt > 1)
				{
					mSprSlot2.gameObject.SetActive(true);
					mSprSlot2.spriteName = info.mSocketItemInfoNo[1] != 0 ? "cs_equipment_slot_empty_small" : "cs_equipment_slot_inactive_small";
					mSprSlot2.MakePixelPerfect();
				}
				else
					mSprSlot2.gameObject.SetActive(false);
			}
			// 폼정보만 있는가?
			else
			{
				// No owned piece was found, so the equipment table supplies the display and the
				// count is fixed at 0/1.
				DataFormEquip equip_form = GameData.Instance.mEquip.Get(form.material_1_info_no);
				mEquipForm = equip_form;

				if(equip_form != null)
				{
					this.gameObject.SetActive(true);
					mLblName.text = equip_form.mName;
					
					mSprGrade.spriteName = cEquipInfo.GetIconGrade(equip_form.mGrade);
					mSprGrade.MakePixelPerfect();
					
					mSprIcon.spriteName = equip_form.mIcon;
					mSprIcon.MakePixelPerfect();
					mSprSlot1.gameObject.SetActive(false);
					mSprSlot2.gameObject.SetActive(false);
					mInfoObject.SetActive(false);

					mCount.text = "0/1";
					SpecialType.text = LocalDefine.GetEquipSpecialTypeString(equip_form.mSpecial);	
				}
				else
				{
					this.gameObject.SetActive(false);
					
					mLblName.text = string.Empty;
					
					mSprGrade.gameObject.SetActive(false);
					mSprIcon.gameObject.SetActive(false);
					mSprSlot1.gameObject.SetActive(false);
					mSprSlot2.gameObject.SetActive(false);
					mInfoObject.SetActive(false);
					mCount.gameObject.SetActive(false);
				}				
			}
		}
	}

	// 버튼 누르면 팝업 띄워줌.
	void doSelectItem()
	{
		// No popup opens until a setData call has stored an equipment form.
		if(mEquipForm == null)
			return;

		GameObject popup = LocalDefine.GetPopupPrefab("Popup_MonBookEquipItemInfo");
		GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup);
		cUIMonBookEquipItemPopup script = obj.GetComponent<cUIMonBookEquipItemPopup>() as cUIMonBookEquipItemPopup;
		script.setData(mEquipForm);
	}
}
