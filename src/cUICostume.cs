/*
 * Builds the costume shop popup: a banner carousel with page dots, a scroll list of heroes that
 * have costumes and a scroll list of costume packages. Two tabs switch between the hero view and
 * the package view. Start sets up the top bar, fills the three lists and opens the hero tab, and
 * only then sizes the banner dots. After each centering of the carousel, the dot matching the
 * centered banner's index is lit. OnCostumeDetail opens the per-hero costume popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class cUICostume : PopupBase
{
    [System.Serializable]
    public class cUIBannerNaviDot
    {
        public GameObject On;
        public GameObject Off;

        public void BuildUI(bool is_on)
        {
            On.SetActive(is_on);
            Off.SetActive(!is_on);
        }
    }

    public GameObject TopAddInfo;

    public GameObject CharacterParent;
    public GameObject PackageParent;

    public UIDraggablePanel2 IndividualHeroScrollView;
    public UIDraggablePanel2 PackageHeroScrollView;
    public UIDraggablePanel2 UpdateCostumeScrollView;

    public UIDraggablePanel3 BannerScrollView;
    public UICenterOnChild BannerCenterOnChild;
    public UIGrid BannerNaviGrid;
    public GameObject[] BannerNaviDotParent;
    public cUIBannerNaviDot[] BannerNaviDot;

    public override void Start()
    {
        base.Start();

        Util.makeTopAdd(TopAddInfo, MoneyCostType.DRAGON_ORB, true, true, MoneyCostType.AP);

        BuildUI();
        InitBannerNaviDot();
    }

    private void InitBannerNaviDot()
    {
        // Activates one dot parent per banner, capped at the array length, and hides the rest;
        // with 3 banners and 5 parents, 0–2 show and 3–4 hide.
        int banner_count = cDataUtil.GetConstant("costume_banner_count");
        for (int i = 0; i < banner_count; i++)
        {
            if (i >= BannerNaviDotParent.Length) continue;

            BannerNaviDotParent[i].SetActive(true);
        }

        for (int i = banner_count; i < BannerNaviDotParent.Length; i++)
        {
            BannerNaviDotParent[i].SetActive(false);
        }

        BannerNaviGrid.Reposition();

        // Recenter and onFinished tie the dots to the carousel: each time centering finishes,
        // UpdateBannerNaviDot runs.
        BannerCenterOnChild.Recenter();
        BannerCenterOnChild.onFinished = UpdateBannerNaviDot;
    }

    private void UpdateBannerNaviDot()
    {
        // Takes the index stored on the centered banner item; an object without
        // cUICostumeBannerListItem leaves the dots unchanged.
        cUICostumeBannerListItem BannerList = BannerCenterOnChild.centeredObject.GetComponent<cUICostumeBannerListItem>();
        if (null == BannerList) return;

        string banner_name = BannerCenterOnChild.centeredObject.name;
        int index = BannerList.nIndex;

        for (int i = 0; i < BannerNaviDot.Length; i++)
        {
            if (null == BannerNaviDot[i]) continue;

            // Exactly the dot whose position equals that index is turned on; null slots are
            // skipped.
            BannerNaviDot[i].BuildUI(i == index);
        }
    }

    private void BuildUI()
    {
        MakeBannerScrollView();
        MakeIndividualHeroScrollView();
        MakePackageHeroScrollView();

        OnActiveCharacter();
    }

    private void MakeBannerScrollView()
    {
        List<string> banner_name_list = cCostumeManager.Instance.GetBannerNameList();

        // 배너 초기 세팅.
        BannerScrollView.Init(banner_name_list.Count,
        (UIListItem item, int index) =>
        {
            // The callback fills each item with its index and banner sprite, and
            // UpdateBannerNaviDot later reads that index back.
            cUICostumeBannerListItem BannerList = item.Target.GetComponent<cUICostumeBannerListItem>();
            BannerList.SetData(index, banner_name_list[index]);
        }
        );

        // Starts the carousel scrolled to its beginning.
        BannerScrollView.ScrollRatio = 0f;
    }

    private void MakeIndividualHeroScrollView()
    {
        List<int> base_hero_info_no_list = GameData.Instance.mCostume.GetBaseHeroInfoNoList();

        List<DataFormHero> hero_list = new List<DataFormHero>();
        for (int i = 0; i < base_hero_info_no_list.Count; i++)
        {
            // Each base hero number is shown as its top-grade hero, and numbers without one are
            // dropped. When none remain, the scroll view is left uninitialized.
            DataFormHero hero_data = GameData.Instance.mHeros.GetHeroByBaseHeroTopGrade(base_hero_info_no_list[i]);
            if (null == hero_data) continue;

            hero_list.Add(hero_data);
        }

        if (hero_list.Count <= 0) return;

        IndividualHeroScrollView.Init(hero_list.Count,
        (UIListItem item, int index) =>
        {
            cUICostumeHeroListItem HeroList = item.Target.GetComponent<cUICostumeHeroListItem>();
            HeroList.SetData(hero_list[index]);
        }
        );
    }

    private void MakePackageHeroScrollView()
    {
        List<DataFormCostumePackage> costume_package_list = GameData.Instance.mCostumePackage.ToList();

        // Unlike the hero list, this view is initialized even when there are no packages.
        PackageHeroScrollView.Init(costume_package_list.Count,
        (UIListItem item, int index) =>
        {
            cUICostumePackageListItem HeroList = item.Target.GetComponent<cUICostumePackageListItem>();
            HeroList.SetData(costume_package_list[index]);
        }
        );
    }

    private void OnActiveCharacter()
    {
        CharacterParent.SetActive(true);
        PackageParent.SetActive(false);
    }

    private void OnActivePackage()
    {
        CharacterParent.SetActive(false);
        PackageParent.SetActive(true);
    }

    /// <summary>
    /// Matches BestCostumeDelegate's signature. The first owned hero with the same base number
    /// becomes the manager's selection, or null if none is owned. The popup then shows that owned
    /// hero's data when the manager reports a selection, otherwise the hero passed in.
    /// </summary>
    private void OnCostumeDetail(DataFormHero hero_data, DataFormCostume costume_data)
    {
        List<cHeroInfo> lstHave = GlobalData.Instance.UserInfo.GetHeroListWithBaseInfoNo(hero_data.character_no);

        if (lstHave.Count > 0)
        {
            cCostumeManager.Instance.SetSelectHero(lstHave[0]);
        }
        else
        {
            cCostumeManager.Instance.SetSelectHero(null);
        }

        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_CostumeHero");
        GameObject popup = NGUITools.AddChild(null, prefab);
        cUICostumeHero CostumeHero = popup.GetComponent<cUICostumeHero>();

        if (cCostumeManager.Instance.IsSelectHero)
        {
            CostumeHero.SetData(cCostumeManager.Instance.SelectHero.hero_data, costume_data.costume_info_no);
        }
        else
        {
            CostumeHero.SetData(hero_data, costume_data.costume_info_no);
        }
    }
}
