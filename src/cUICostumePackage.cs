/*
 * Popup for one costume package showing its name, icon and price per currency, plus the stat
 * bonuses and a 3D actor for the currently selected package entry. SetData loads the package's
 * items, selects the first, then builds the labels, the status and actor, and finally the hero
 * scroll list, which highlights whichever entry matches the selection. Touching a hero entry runs
 * ShowCostumeLook, which moves the highlight and rebuilds status and actor. The actor forwards
 * clicks and drags to this popup, so dragging turns HeroPos and clicking plays a random action.
 * The actor is destroyed when replaced and when the popup closes, and a finished purchase closes
 * this popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class cUICostumePackage : PopupRootType
{
    public GameObject TopAddInfo = null;
    public UILabel PackageName = null;
    public UISprite PackageIcon = null;
    public UIDraggablePanel2 HeroScrollView = null;
    /// <summary>
    /// Indexed in step with the package's money_type array, so each must have at least that many
    /// entries.
    /// </summary>
    public UISprite[] TotalMoneyType = null;
    public UILabel[] TotalBuyCost = null;
    public UILabel Status_HP = null;
    public UILabel Status_Str = null;
    public UILabel Status_Int = null;
    public UILabel Status_Def = null;
    public UILabel Status_Dex = null;
    public GameObject HeroPos = null;

    DataFormCostumePackage mCostumePackageData = null;
    List<DataFormCostumePackageItem> mCostumePackageItemList = null;
    cActor mActor = null;
    List<UIListItem> mPackageHeroItemList = null;

    DataFormCostumePackageItem mSelectPackageItem = null;             // 현재 선택중인 영웅

    void SetSelectPackageItemInfoNo(DataFormCostumePackageItem costume_package_item_data)
    {
        mSelectPackageItem = costume_package_item_data;
    }

    public override void Start()
    {
        base.Start();

        // Top bar showing the listed currencies; its scale is reset to one after creation.
        GameObject top = Util.makeTopAdd(TopAddInfo, MoneyCostType.DRAGON_ORB, true, true, MoneyCostType.AP);
        if (top != null)
        {
            top.transform.localScale = Vector3.one;
        }
    }

    public void SetData(DataFormCostumePackage costume_package_data)
    {
        mCostumePackageData = costume_package_data;
        // The order of this list decides which entry is selected first and the order of the hero
        // scroll list.
        mCostumePackageItemList = GameData.Instance.mCostumePackageItem.ToListByCostumePackageInfoNo(costume_package_data.costume_package_info_no);

        // With an empty package the selection stays null, so BuildCostumeStatus and MakeActor
        // check it before use.
        if (mCostumePackageItemList.Count > 0)
        {
            SetSelectPackageItemInfoNo(mCostumePackageItemList[0]);
        }

        BuildUI();
        BuildCostumeStatus();
        MakeActor();

        MakeHeroScrollView();
    }

    void BuildUI()
    {
        PackageName.text = mCostumePackageData.package_name;
        PackageIcon.spriteName = mCostumePackageData.package_icon;

        BuildMoneyUI();
    }

    void BuildMoneyUI()
    {
        // Each currency index i sets one icon and one price label; an unknown currency type gets
        // an empty sprite name.
        for (int i = 0; i < mCostumePackageData.money_type.Length; i++ )
        {
            int type = mCostumePackageData.money_type[i];
            switch (type)
            {
                case (int)MoneyCostType.GOLD:
                    TotalMoneyType[i].spriteName = "cs_lobby_icon_money";
                    break;
                case (int)MoneyCostType.STAR:
                    TotalMoneyType[i].spriteName = "cs_lobby_icon_jewel";
                    break;
                case (int)MoneyCostType.DRAGON_ORB:
                    TotalMoneyType[i].spriteName = "cs_lobby_icon_dragon";
                    break;
                default:
                    TotalMoneyType[i].spriteName = string.Empty;
                    break;
            }

            TotalMoneyType[i].MakePixelPerfect();

            UILabel CostLabel = TotalBuyCost[i];
            // Uses the Original price for currency index i; "#,##0" adds group separators, e.g.
            // 12345 becomes "12,345".
            int cost = cCostumeManager.Instance.GetPackageCost(cCostumeManager.EPackageCost.Original, mCostumePackageData.costume_package_info_no, i);
            CostLabel.text = cost.ToString("#,##0");
		}
    }

    void BuildCostumeStatus()
    {
        if (mSelectPackageItem == null)
        {
            return;
        }
        // When the costume is not found the labels keep whatever they showed before.
        DataFormCostume costume = GameData.Instance.mCostume.Get(mSelectPackageItem.costume_info_no);
        if (costume == null)
        {
            return;
        }
        Status_HP.text = LocalDefine.GetConcatString("+", costume._hp);
        Status_Str.text = LocalDefine.GetConcatString("+", costume._str);
        Status_Int.text = LocalDefine.GetConcatString("+", costume._int);
        Status_Def.text = LocalDefine.GetConcatString("+", costume._def);
        Status_Dex.text = LocalDefine.GetConcatString("+", costume._dex);
    }

    void MakeHeroScrollView()
    {
        // The callback binds each list item to the package entry at its index, highlights it when
        // its costume_package_item_info_no matches the current selection, and routes its touch to
        // ShowCostumeLook.
        mPackageHeroItemList = HeroScrollView.Init(mCostumePackageItemList.Count, (UIListItem item, int index) =>
        {
            cUICostumePackageHeroItem container = item.Target.GetComponent<cUICostumePackageHeroItem>();
            container.SetData(mCostumePackageItemList[index]);

            bool is_select = mSelectPackageItem.costume_package_item_info_no == mCostumePackageItemList[index].costume_package_item_info_no;
            container.ActiveSelect(is_select);
            container.OnTouchShowCostumeCallback = ShowCostumeLook;
        });
    }

    void MakeActor()
    {
        if (mSelectPackageItem == null)
        {
            return;
        }

        DataFormCostume costume_data = GameData.Instance.mCostume.Get(mSelectPackageItem.costume_info_no);
        if (costume_data == null)
        {
            return;
        }

        // The actor is built from the top-grade hero of the costume's base mercenary.
        DataFormHero hero_data = GameData.Instance.mHeros.GetHeroByBaseHeroTopGrade(costume_data.base_mercenary_info_no);
        if (hero_data == null)
        {
            return;
        }

        // The previous actor is destroyed first so only one model stands at HeroPos.
        if (mActor != null)
        {
            GameObject.Destroy(mActor.gameObject);
        }

        mActor = cActorManager.Instance.MakeActor(hero_data, cHeroInfo.GetBossType(hero_data), costume_data.costume_info_no, true);

        // Forwards click and drag on the actor to this popup's OnClick and OnDrag; the box
        // collider below supplies the hit area, 1.6 units tall and centred 1 unit above the
        // actor's origin.
        UIForwardEvents types = mActor.gameObject.AddComponent<UIForwardEvents>();
        types.target = gameObject;
        types.onClick = true;
        types.onDrag = true;

        BoxCollider collider = mActor.gameObject.AddComponent<BoxCollider>();
        collider.center = new Vector3(0f, 1f, 0f);
        collider.size = new Vector3(1f, 1.6f, 1f);
        
        mActor.HeroInfo = new cHeroInfo(-1, hero_data);
        mActor.Victory(false);

        SetActorPos();
    }

    void SetActorPos()
    {
        if (mActor == null)
        {
            return;
        }

        cActor actor = mActor;

        if (actor != null)
        {
            actor.transform.parent = HeroPos.transform;
            actor.transform.localPosition = Vector3.zero;
            actor.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
            actor.transform.localScale = Vector3.one;
            // NGUITools.SetLayer applies HeroPos's layer to the actor and all its children.
            NGUITools.SetLayer(actor.gameObject, HeroPos.layer);
        }
    }

    void ShowCostumeLook(DataFormCostumePackageItem costume_package_item_data)
    {
        SetSelectPackageItemInfoNo(costume_package_item_data);

        // Items with Index -1 are skipped; every other item is compared against the new selection
        // so exactly the matching entry is highlighted.
        for (int i = 0; i < mPackageHeroItemList.Count; i++)
        {
            if (mPackageHeroItemList[i].Index == -1)
            {
                continue;
            }
            cUICostumePackageHeroItem container = mPackageHeroItemList[i].Target.GetComponent<cUICostumePackageHeroItem>();
            bool is_select = mSelectPackageItem.costume_package_item_info_no == container.CostumePackageItemData.costume_package_item_info_no;
            container.ActiveSelect(is_select);
        }

        RefreshUI();
    }

    /// <summary>
    /// Rotates the parent HeroPos, so the actor turns with it; only horizontal drag is used.
    /// </summary>
    void OnDrag(Vector2 delta)
    {
        HeroPos.transform.Rotate(Vector3.down, delta.x);
    }

    void OnClick()
    {
        if (mActor != null)
        {
            mActor.randomAction();
        }
    }

    void RefreshUI()
    {
        BuildCostumeStatus();
        MakeActor();
    }

    void OnBuyCostumePackage()
    {
        GameObject popupPrefab = LocalDefine.GetPopupPrefab("Popup_Buy_Costume_Package");
        GameObject popupObject = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupPrefab);

        cUIBuyCostumePackage costume_package_popup = popupObject.GetComponent<cUIBuyCostumePackage>();
        costume_package_popup.SetData(mCostumePackageData);
        costume_package_popup.BuyCompleteCallback = ClosePopup;     // 탑에드 위에 리스트 갱신을 위해 강제로 닫기
    }

    /// <summary>
    /// The actor is destroyed before the base close runs.
    /// </summary>
    public override void ClosePopup()
    {
        if (mActor != null)
        {
            Destroy(mActor.gameObject);
        }

        base.ClosePopup();
    }
}
