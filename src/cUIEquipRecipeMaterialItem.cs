/*
 * Shows one item material of an equipment recipe, with its icon, name and held-versus-needed
 * count. Index 0 to 2 selects material slots 1 to 3, and slot 1 is shown here only when its target
 * type is 1. Owned items, table-only items and unknown items each get their own display, and a tap
 * opens a popup keyed by the item number.
 */
using UnityEngine;

public class cUIEquipRecipeMaterialItem : MonoBehaviour {
	public UILabel mLblName;
	public UILabel mLblInfo;
	public UISprite mSprIcon;
	public UILabel mLblDesc;
	public GameObject mInfoObject;
	
	DataFormEquipRecipe mFormEquipRecipe;
	cItemInfo mItemInfo;
	int mNeedMaterialCnt;
	int mItemInfoNo;
	
	public DataFormEquipRecipe Form {
		get{return mFormEquipRecipe;}
	}

	public cItemInfo ItemInfo {
		get{return mItemInfo;}
	}

	public int NeedMaterialCnt {
		get {return mNeedMaterialCnt;}
	}

	void Start()
	{
		mInfoObject.SetActive(false);
	}


	public void setData( DataFormEquipRecipe form, int index )
	{
		mFormEquipRecipe = form;
		mItemInfo = null;

		// For index 1 and 2 the target-type check does not apply, so those slots are filled from
		// the item fields whatever material 1 is.
		if( form == null || (index == 0 && form.material_1_target_type != 1) )
		{
			this.gameObject.SetActive( false );

			mLblName.text = string.Empty;
			mLblInfo.text = string.Empty;

			mSprIcon.spriteName = string.Empty;
		}
		else
		{
			int item_info_no = 0;
			// An index outside 0 to 2 leaves item_info_no at 0 and mNeedMaterialCnt at its
			// previous value.
			switch( index )
			{
			case 0:
				item_info_no = form.material_1_info_no;
				mNeedMaterialCnt = form.material_1_cnt;
				break;
			case 1:
				item_info_no = form.material_2_item_info_no;
				mNeedMaterialCnt = form.material_2_item_info_no_cnt;
				break;
			case 2:
				item_info_no = form.material_3_item_info_no;
				mNeedMaterialCnt = form.material_3_item_info_no_cnt;
				break;
			}

			mItemInfoNo = item_info_no;
			cItemInfo info = GlobalData.Instance.UserInfo.GetItemByItemInfoNo( item_info_no );
			if( info != null )
			{
				this.gameObject.SetActive( true );

				mItemInfo = info;

				switch( index )
				{
				case 0:
					mNeedMaterialCnt = form.material_1_cnt;
					break;
				case 1:
					mNeedMaterialCnt =  form.material_2_item_info_no_cnt;
					break;
				case 2:
					mNeedMaterialCnt =  form.material_3_item_info_no_cnt;
					break;
				}
				
				mLblName.text = info.mForm.name;

				mSprIcon.spriteName = info.mForm.icon;
				mSprIcon.MakePixelPerfect();

				// Shows held over needed, so 3 held against a need of 5 gives 3/5.
				mLblInfo.text = info.mCount + "/" + mNeedMaterialCnt.ToString();
			}
			else
			{
				DataFormItem form1 = GameData.Instance.mItems.Get(item_info_no);
				if( form1 != null )
				{
					this.gameObject.SetActive( true );

					mLblName.text = form1.name;
					mSprIcon.spriteName = form1.icon;
					mSprIcon.MakePixelPerfect();
					// The user holds none, so the count reads 0 over the recipe's need.
					mLblInfo.text = "0/" + mNeedMaterialCnt.ToString();
				}
				else
				{
					this.gameObject.SetActive( false );
					
					mLblName.text = string.Empty;
					mLblInfo.text = string.Empty;
					mSprIcon.spriteName = string.Empty;
				}
			}
		}
	}

	// 버튼 누르면 획득처 확인
	void doHowToGet()
	{
		GameObject popup = LocalDefine.GetPopupPrefab("Popup_MonBookHeroGetInfo");
		GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup);
		cMonBookHeroGetInfoPopup script = obj.GetComponent<cMonBookHeroGetInfoPopup>() as cMonBookHeroGetInfoPopup;
		// Uses mItemInfoNo as stored by setData; the early-hide branch does not update it.
		script.setDataWithItemInfoNo(mItemInfoNo);
		script.ShowDetailButton(false);
	}
}
