/*
 * Runs the costume enchant popup, where one strengthen-stone equip is picked as material and an
 * enchant request is sent. SetData loads the costume's form data, draws the costume, material and
 * rate panels, fills the material scroll view and builds a name/grade sort menu. Selecting a row
 * toggles mMaterialEquip, redraws the panels and updates the check marks on bound rows. OnEnchant
 * checks the selection, the gold and the +5 cap before querying the server. It then shows a result
 * popup, clears the selection and rebuilds the list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class cUICostumeEnchantNew : PopupBase {
    public GameObject TopAdd;

    public UISprite CostumeIcon;
    public UILabel CostumeEnchant;
    public UILabel CostumeName;

    public GameObject MaterialParent;
    public UISprite MaterialIcon;
    public UILabel MaterialName;
    public UISprite MaterialGrade;
    public UILabel MaterialEnchant;
    public UILabel SpecialType;
    public UIGrid SlotGrid;
    public GameObject[] SlotObject;
    public GameObject[] IsJewelObject;
    public GameObject EmperorSlotObject;
    public GameObject IsEmperorJewelObject;
    

    public UILabel SuccessRate;
    public UILabel CurrEnchant;
    public UILabel CurrAddAbility;
    public UILabel NextEnchant;
    public UILabel NextAddAbility;
    
    public GameObject NoneMaterial;

    public UILabel Cost;

    public cUISortMenu SortMenu;

    public UIDraggablePanel2 MaterialScrollView;

    tCostumeData mMyCostume;
    
    DataFormCostume mCostumeData;

    private List<UIListItem> mMaterialEquipItemList;
    /// <summary>
    /// This is the one selected material. Null means nothing is picked, which hides the material
    /// panel and shows a 0% success rate.
    /// </summary>
    cEquipInfo mMaterialEquip;
    List<cEquipInfo> mMaterialList;

    public override void Start() {
        base.Start();
        Util.makeTopAdd(TopAdd, MoneyCostType.HONOR, true, true, MoneyCostType.AP);
    }
    
    public void SetData(tCostumeData t_my_costume_data) {
        mMyCostume = t_my_costume_data;
        mCostumeData = GameData.Instance.mCostume.Get(mMyCostume.costume_info_no);
                               
        BuildUI();
        
        MakeMaterialList();
        MakeMaterialScrollView();

        BuildSortMenu();
    }
    
    private void BuildUI()
    {
        BuildCostumeAndMaterialUI();
        BuildRateInfoUI();

        // The cost comes from the costume-enchant socket entry at level 1. If that entry is
        // missing, the cost label keeps whatever text it had.
        DataFormSocketInfo SocketData = GameData.Instance.mSocketInfo.GetByEnchantType(DataSocketInfo.EEnchantType.Costume_Enchant, 1);
        if (SocketData == null)
            return;

        Cost.text = SocketData.sale_cost.ToString("#,##0");
        
    }

    private void BuildSortMenu()
    {
        // The order of entries fixes which handler each menu position calls: name first, grade
        // second.
        cUISortMenu.tSortData[] Data = new cUISortMenu.tSortData[2]{
										new cUISortMenu.tSortData(DataString.Get("UI_LABEL_ALIGN_NAME"), SortMenuName),
										new cUISortMenu.tSortData(DataString.Get("UI_LABEL_HERO_ALIGN_GRADE"), SortMenuGrade)};

        SortMenu.MakeMenu( Data, 0 );
    }

    private void BuildCostumeAndMaterialUI()
    {
        if (mCostumeData == null)
            return;

        CostumeIcon.spriteName = mCostumeData.costume_icon;
        // The enchant badge is shown only above zero, for example "+3". At 0 it is hidden.
        if (mMyCostume.enchant_cnt > 0)
        {
            CostumeEnchant.gameObject.SetActive(true);
            CostumeEnchant.text = "+"+mMyCostume.enchant_cnt;
        }
        else
        {            
            CostumeEnchant.gameObject.SetActive(false);
        }
        CostumeName.text = mCostumeData.costume_name;

        if (mMaterialEquip == null)
        {            
            MaterialParent.SetActive(false);
        }
        else
        {            
            MaterialParent.SetActive(true);
            MaterialIcon.spriteName = mMaterialEquip.getIcon();
            MaterialName.text = mMaterialEquip.getUIName();
            MaterialGrade.spriteName = mMaterialEquip.getIconGrade();
            MaterialGrade.MakePixelPerfect();
            if (mMaterialEquip.mEnchant > 0)
            {
                MaterialEnchant.gameObject.SetActive(true);
                MaterialEnchant.text = "+"+mMaterialEquip.mEnchant;
            }
            else
            {
                MaterialEnchant.gameObject.SetActive(false);
            }

            SpecialType.text = mMaterialEquip.GetSpecialTypeString();
            
            
            // The loop runs over mSocketItemInfoNo, so SlotObject and IsJewelObject need at least
            // that many entries. Slot i shows when i is below mSocketItemCnt, and its jewel marker
            // shows when socket i holds a nonzero item number. For example, a count of 2 with
            // length 3 shows slots 0 and 1 and hides slot 2.
            for (int i = 0; i < mMaterialEquip.mSocketItemInfoNo.Length; ++i)
            {
                SlotObject[i].SetActive(i < mMaterialEquip.mSocketItemCnt);

                IsJewelObject[i].SetActive(mMaterialEquip.mSocketItemInfoNo[i] > 0);
            }
            
            EmperorSlotObject.SetActive(mMaterialEquip.nEmperorSocketCnt > 0);
            // Only the first emperor socket entry decides the emperor jewel marker.
            IsEmperorJewelObject.SetActive(mMaterialEquip.nEmperorSocketItemInfoNo[0] > 0);
            
            // The grid is laid out again after slot visibility changes above.
            SlotGrid.Reposition();
        }
    }

    private void BuildRateInfoUI()
    {
        CurrEnchant.text = "+"+mMyCostume.enchant_cnt;
        // The ability text is the enchant level times ten with "%)" added, so +3 gives "30%)".
        CurrAddAbility.text = (mMyCostume.enchant_cnt*10)+"%)";

        // 5 is the top level handled here. Below it the next level is previewed, so +4 shows "+5"
        // and "50%)". At +5 the next level shows "-" with empty ability text.
        if (mMyCostume.enchant_cnt < 5)
        {
            NextEnchant.text = "+" + (mMyCostume.enchant_cnt + 1);
            NextAddAbility.text = ((mMyCostume.enchant_cnt + 1) * 10) + "%)";
        }
        else
        {
            NextEnchant.text = "-";
            NextAddAbility.text = string.Empty;
        }

        if (mMaterialEquip == null)
        {
            SuccessRate.text = "0%";
        }
        else
        {   
            // socket_rate is scaled by 0.01 and floored, so 7550 and 7599 both show "75%".
            SuccessRate.text = Mathf.FloorToInt(mMaterialEquip.form.socket_rate * 0.01f)+"%";
        }
    }
    

    #region Make
    private void MakeMaterialList()
    {
        mMaterialList = GlobalData.Instance.UserInfo.GetEquipListByType((int)cItemInfo.EItemType.STRENGTHEN_STONE);
        NoneMaterial.SetActive(mMaterialList.Count <= 0);
    }

    private void MakeMaterialScrollView()
    {
        // Each bound row gets its equip and the selection callback. It is checked only when its
        // mEquipNo matches the selected equip, so rows bound after a selection, or after a sort,
        // draw their mark correctly.
        mMaterialEquipItemList = MaterialScrollView.Init((mMaterialList.Count), delegate(UIListItem item, int index)
        {
            cUICostumeEnchantMaterialListItem EquipItem = item.Target.GetComponent<cUICostumeEnchantMaterialListItem>();
            EquipItem.SetData(mMaterialList[index]);
            EquipItem.TouchCallback = SelectEquipItem;
            if (mMaterialEquip != null)
            {
                if (mMaterialEquip.mEquipNo == EquipItem.Equip.mEquipNo)
                {
                    EquipItem.SetCheck(true);
                }
                else
                {
                    EquipItem.SetCheck(false);
                }
            }
            else
            {
                EquipItem.SetCheck(false);
            }
        });
    }
    #endregion

    private void SelectEquipItem(cEquipInfo equip_info)
    {
        #region 예외처리
        if (equip_info == null)
            return;
        #endregion

        // A tap on an equip selects it when nothing is selected. A tap on the selected equip,
        // matched by mEquipNo rather than by reference, clears the selection. Any other equip
        // replaces the selection.
        if (mMaterialEquip == null)
        {
            mMaterialEquip = equip_info;
        }
        else
        {
            if (mMaterialEquip.mEquipNo == equip_info.mEquipNo)
            {
                mMaterialEquip = null;
            }
            else
            {
                mMaterialEquip = equip_info;
            }
        }
        
	    BuildUI();        
        CheckUIMaterialItem();
    }

    private void CheckUIMaterialItem()
    {
        #region 예외처리
        if (mMaterialEquipItemList == null)
            return;
        #endregion

        for (int i = 0; i < mMaterialEquipItemList.Count; ++i)
        {
            // Rows whose Index is -1 are skipped. Only the other rows have their check mark
            // compared with the selection.
            if (mMaterialEquipItemList[i].Index == -1)
                continue;

            cUICostumeEnchantMaterialListItem EquipItem = mMaterialEquipItemList[i].Target.GetComponent<cUICostumeEnchantMaterialListItem>();
            if (mMaterialEquip != null)
            {
                if (mMaterialEquip.mEquipNo == EquipItem.Equip.mEquipNo)
                {
                    EquipItem.SetCheck(true);
                }
                else
                {
                    EquipItem.SetCheck(false);
                }
            }
            else
            {
                EquipItem.SetCheck(false);
             }
        }
    }

    private void OnEnchant()
    {
        // Checks run in this order: no material gives a notice, gold below the cost opens the
        // charge popup, and a level of 5 or more gives the max notice. Only after all three does
        // the query go out. The gold check is skipped when the socket entry is missing.
        if (mMaterialEquip == null)
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_COSTUME_MATERIAL_NEED_EMPTY"));
            return;
        }


        DataFormSocketInfo SocketData = GameData.Instance.mSocketInfo.GetByEnchantType(DataSocketInfo.EEnchantType.Costume_Enchant, 1);
        if ((SocketData != null) && (GlobalData.Instance.UserInfo.mGold < SocketData.sale_cost))
        {
            LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.GOLD, false);
            return;
        }

        if (mMyCostume.enchant_cnt >= 5)
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_ERROR_COSTUME_ENCHANT_MAX"), Popup.Type.OK);
            return;
        }
        
        cCostumeManager.Instance.QueryEnchantCostume(mMyCostume.costume_no, mMaterialEquip.mEquipNo, delegate(cCostumeManager.EResult result)
        {
            if (result == cCostumeManager.EResult.SUCCESS)
            {
                tResult res = Protocol.GetResult(ServerCmd.ENCHANT_COSTUME);
                LitJson.JsonData json = res.ResultJson;

                // A "result" of 1 opens the popup as a success going from enchant_cnt - 1 to
                // enchant_cnt. Any other value opens it as a failure with the same level on both
                // sides. Non-success query results do nothing in this callback.
                int nEnchantResult = (int)json["result"];
                if (1 == nEnchantResult)
                {
                    GameObject popup_Levelup = LocalDefine.GetPopupPrefab("Popup_Costume_Levelup");                    
                    GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_Levelup);
                    cUICostumeEnchantPlay _Levelup = obj.GetComponent<cUICostumeEnchantPlay>();
                    _Levelup.SetData(mCostumeData, (mMyCostume.enchant_cnt - 1), mMyCostume.enchant_cnt, DataString.Get("UI_TEXT_EQUIP_UPRADE_SUCCESS"));

                }
                else
                {
                    GameObject popup_Levelup = LocalDefine.GetPopupPrefab("Popup_Costume_Levelup");
                    GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_Levelup);
                    cUICostumeEnchantPlay _Levelup = obj.GetComponent<cUICostumeEnchantPlay>();
                    _Levelup.SetData(mCostumeData, mMyCostume.enchant_cnt, mMyCostume.enchant_cnt, DataString.Get("UI_TEXT_EQUIP_UPRADE_FAIL"));
                }
                
                // After either outcome the selection is cleared, and then the material list is
                // reloaded from user info and bound again.
                OnReset();
                MakeMaterialList();
                MakeMaterialScrollView();
            }
        });
    }


    /// <summary>
    /// Clears the selection, then redraws the panels and unchecks every bound row.
    /// </summary>
    void OnReset()
    {
        mMaterialEquip = null;

        BuildUI();
        CheckUIMaterialItem();
    }

    void SortMenuName(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
    {
        // Sorts the list in place and binds the rows again. Check marks survive because they are
        // matched by mEquipNo.
        mMaterialList.Sort(new CompareName(align));
        MakeMaterialScrollView();
    }

    public void SortMenuGrade(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
    {
        mMaterialList.Sort(new CompareGrade(align));
        MakeMaterialScrollView();
    }


    public abstract class CompareBase : System.Collections.Generic.IComparer<cEquipInfo>
    {
        cUISortMenu.EAlign mAlign;

        protected abstract int CompareImpl(cEquipInfo s1, cEquipInfo s2);

        public CompareBase(cUISortMenu.EAlign align)
        {
            mAlign = align;
        }

        /// <summary>
        /// Descending turns the sign into -1, 0 or 1, so a 5 becomes -1. Ascending and any other
        /// align value pass the result through unchanged.
        /// </summary>
        protected int ParseAlign(int ret)
        {
            switch (mAlign)
            {
                case cUISortMenu.EAlign.Ascending: return ret;
                case cUISortMenu.EAlign.Descending:
                    {
                        if (ret < 0) return 1;
                        if (ret > 0) return -1;
                        return 0;
                    }
            }

            return ret;
        }

        /// <summary>
        /// A tie on the main key falls back to comparing names in the same direction. For
        /// CompareName this repeats the same comparison, so equal names stay tied, while
        /// CompareGrade orders equal grades by name.
        /// </summary>
        public int Compare(cEquipInfo s1, cEquipInfo s2)
        {
            int compareResult = CompareImpl(s1, s2);
            if (compareResult != 0)
                return compareResult;
            else
                return DefaultCompare(s1, s2);
        }

        protected int DefaultCompare(cEquipInfo s1, cEquipInfo s2)
        {
            return ParseAlign(s1.form.mName.CompareTo(s2.form.mName));
        }


    }

    public class CompareName : CompareBase
    {
        public CompareName(cUISortMenu.EAlign align) : base(align) { }

        protected override int CompareImpl(cEquipInfo s1, cEquipInfo s2)
        {
            return ParseAlign(s1.form.mName.CompareTo(s2.form.mName));
        }
    }

    public class CompareGrade : CompareBase
    {
        public CompareGrade(cUISortMenu.EAlign align) : base(align) { }
        protected override int CompareImpl(cEquipInfo s1, cEquipInfo s2)
        {
            return ParseAlign(s1.form.mGrade.CompareTo(s2.form.mGrade));
        }
    }    
}
