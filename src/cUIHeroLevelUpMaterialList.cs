/*
 * Builds the scrollable list of heroes that can be picked as level-up material for one target
 * hero. SetData stores the target, MakeList filters the user's mercenaries into three lists,
 * MakeScrollView fills the scroll panel from the list chosen by mScrollType, and BuildSortMenu
 * wires the sort menu. The empty-state object is shown when no candidate is left. Clicking an
 * entry toggles it in cHeroDetailManager.Instance.HeroLevelUp, which holds the current selection.
 * Each sort handler re-sorts all three lists with one comparer and then rebuilds the view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class cUIHeroLevelUpMaterialList : MonoBehaviour {
    public UIDraggablePanel2 mScrollView;
    public GameObject mDescEmpty;
    public cUISortMenu SortMenu;

    /// <summary>
    /// The hero being levelled. MakeList and AddHeroMaterial read it, so SetData must set it before
    /// either runs.
    /// </summary>
    cHeroInfo mHero;
    /// <summary>
    /// mList holds every candidate. As MakeList adds each one, it also goes into mEvoHeroList if
    /// its OnlyType is Evolution, or into mNormalHeroList otherwise.
    /// </summary>
    List<cHeroInfo> mList = new List<cHeroInfo>();
    List<cHeroInfo> mNormalHeroList = new List<cHeroInfo>();
    List<cHeroInfo> mEvoHeroList = new List<cHeroInfo>();
    /// <summary>
    /// Items returned by mScrollView.Init. Null until MakeScrollView has run once.
    /// </summary>
    List<UIListItem> mHeroListItem;

    public List<UIListItem> HeroListItem { get { return mHeroListItem; } } 

    /// <summary>
    /// Starts as Normal, the enum's first value, so the first view shows mNormalHeroList.
    /// </summary>
    EScrollType mScrollType;

    void SetScrollType(EScrollType type){
        mScrollType = type;
    } 

    /// <summary>
    /// Order matters: MakeList must fill the lists before MakeScrollView reads them.
    /// </summary>
    public void SetData(cHeroInfo hero){
        mHero = hero;
        MakeList();
        MakeScrollView();
        BuildSortMenu();
        ActiveEmptyMat(IsEmptyHeroMat());
    }

    void ActiveEmptyMat(bool tf){
        if(mDescEmpty != null){
            mDescEmpty.SetActive(tf);
        }
    }

    /// <summary>
    /// Judges emptiness on mList, not on the list being shown, so an empty evolution tab still
    /// hides the empty description while normal heroes exist.
    /// </summary>
    bool IsEmptyHeroMat(){
        if(mList == null) return true;

        return mList.Count <= 0;
    }

    void BuildSortMenu() {
        // The array positions set the order of the menu entries.
        cUISortMenu.tSortData[] arr = new cUISortMenu.tSortData[10];
        arr[0] = new cUISortMenu.tSortData(DataString.Get("UI_LABEL_HERO_ALIGN_NEW"), SortMenuNew);
        arr[1] = new cUISortMenu.tSortData(DataString.Get("UI_LABEL_ALIGN_NAME"), SortMenuName);
        arr[2] = new cUISortMenu.tSortData(DataString.Get("UI_LABEL_ALIGN_GRADE"), SortMenuGrade);
        arr[3] = new cUISortMenu.tSortData(DataString.Get("UI_LABEL_HERO_ALIGN_LEVEL"), SortMenuLevel);
        arr[4] = new cUISortMenu.tSortData(DataString.Get("UI_LABEL_ALIGN_ENCHANT"), SortMenuEnchant);
        arr[5] = new cUISortMenu.tSortData(DataString.Get("UI_LABEL_ALIGN_ATTRIBUTE_FIRE"), SortMenuAttributeFire);
        arr[6] = new cUISortMenu.tSortData(DataString.Get("UI_LABEL_ALIGN_ATTRIBUTE_WATER"), SortMenuAttributeWater);
        arr[7] = new cUISortMenu.tSortData(DataString.Get("UI_LABEL_ALIGN_ATTRIBUTE_WOOD"), SortMenuAttributeWood);
        arr[8] = new cUISortMenu.tSortData(DataString.Get("UI_LABEL_ALIGN_ATTRIBUTE_DARK"), SortMenuAttributeDark);
        arr[9] = new cUISortMenu.tSortData(DataString.Get("UI_LABEL_ALIGN_ATTRIBUTE_LIGHT"), SortMenuAttributeLight);
        SortMenu.MakeMenu(arr, 0);
        SortMenu.SelectMenuClickCallback = (int select_index)=>{

        };
    }

    /// <summary>
    /// Clears and refills all three lists from GlobalData.Instance.UserInfo.mMercenaries, so
    /// repeated calls never duplicate entries. A mercenary is skipped if it is the target, is
    /// locked, is in any placement or infinity-tower group, is in the guild struggle party, is not
    /// Active, or has hero_no -999.
    /// </summary>
    public void MakeList() {
        mList.Clear();
        mNormalHeroList.Clear();
        mEvoHeroList.Clear();

        // Both group lists are fetched once before the loop and checked with List.Contains for
        // each mercenary.
        List<cHeroInfo> group_list = cPlacementGroupManager.Instance.getAllGroupHeroInfoList();
        List<cHeroInfo> it_group_list = cPlacementGroupManager.Instance.getInfinityTowerGroupHeroInfoList();

        Dictionary<int, cHeroInfo>.Enumerator it = GlobalData.Instance.UserInfo.mMercenaries.GetEnumerator();
        while(it.MoveNext()){
            KeyValuePair<int, cHeroInfo> cur = it.Current;
            if(cur.Value.hero_no == mHero.hero_no) continue;
            if(cAutoSellAndRegisterManager.Instance.IsLockHero(cur.Value.hero_no)) continue;
            if(group_list.Contains(cur.Value)) continue;
            if(it_group_list.Contains(cur.Value)) continue;
			if(cGuildStruggleManager.Instance.MyInfo.IsContainPartyHero(cur.Value.hero_no)) continue;
            if(cur.Value.hero_status != cHeroInfo.EHeroStatus.Active) continue;
            if(cur.Value.hero_no == -999) continue;
            
            mList.Add(cur.Value);
            if(cur.Value.OnlyType == DataHero.OnlyType.Evolution){
                mEvoHeroList.Add(cur.Value);
            }
            else{
                mNormalHeroList.Add(cur.Value);
            }
        }

        // Loops over a snapshot because mList changes inside the loop. Each hero with a negative
        // hero_no is moved to the front, so these heroes end up in reverse of their earlier order.
        // Example: [-1, 5, -2] becomes [-1, 5, -2] after i=0 and then [-2, -1, 5] after i=2.
        cHeroInfo[] heroarray = mList.ToArray();
        for (int i = 0; i < heroarray.Length; ++i) {
            if (heroarray[i].hero_no < 0) {
                mList.Remove(heroarray[i]);
                mList.Insert(0, heroarray[i]);
                mNormalHeroList.Remove(heroarray[i]);
                mNormalHeroList.Insert(0, heroarray[i]);
            }
        }
    }

    /// <summary>
    /// Refills the three lists in place and scrolls the panel back to the start.
    /// </summary>
    public void resetList()
    {
        MakeList();
        mScrollView.ScrollRatio = 0f;
    }

    /// <summary>
    /// Repeats the negative-hero_no move from MakeList. Every sort handler calls this method after
    /// sorting, so these heroes stay at the top whatever the chosen sort order is.
    /// </summary>
    public void MakeScrollView() {
        if(mList == null) return;

        cHeroInfo[] arr = mList.ToArray();
        for (int i = 0; i < arr.Length; ++i) {
            if (arr[i].hero_no < 0) {
                mList.Remove(arr[i]);
                mList.Insert(0, arr[i]);
                mNormalHeroList.Remove(arr[i]);
                mNormalHeroList.Insert(0, arr[i]);
            }
        }

        List<cHeroInfo> scroll_list = GetScrollHeroList();
        // The callback captures scroll_list, which is one of the three field lists, and reads each
        // item by index from it. The check mark is taken from HeroLevelUp, so selections survive
        // re-sorts and tab switches.
        mHeroListItem = mScrollView.Init(scroll_list.Count, (UIListItem item, int index) => {
            cUIScrollHeroHeroLevelUp ui_hero = item.Target.GetComponent<cUIScrollHeroHeroLevelUp>();
            ui_hero.SetData(scroll_list[index]);
            ui_hero.SetCheck(cHeroDetailManager.Instance.HeroLevelUp.IsContainHeroMaterial(scroll_list[index]));
            ui_hero.ClickCallback = ClickHeroMaterial ;
        });

        // Every rebuild, including after a sort or a tab switch, returns the view to the top.
        mScrollView.ScrollRatio = 0f;
    }

    /// <summary>
    /// Normal and Evo return their own lists. Only a value outside the enum's two members reaches
    /// the default branch and gets mList.
    /// </summary>
    List<cHeroInfo> GetScrollHeroList () { 
        switch (mScrollType) {
            case EScrollType.Normal:
                return mNormalHeroList;
            case EScrollType.Evo: 
                return mEvoHeroList;
            default : return mList;
        }
    }

    /// <summary>
    /// Toggles the selection: a hero not yet chosen goes through AddHeroMaterial's checks, and a
    /// chosen one is removed.
    /// </summary>
    void ClickHeroMaterial(cHeroInfo hero_info) {
        if(cHeroDetailManager.Instance.HeroLevelUp.IsContainHeroMaterial(hero_info) == false) {
            AddHeroMaterial(hero_info);
        }
        else {
            RemoveHeroMaterial(hero_info);
        }
    }

    /// <summary>
    /// An add is refused with a notice popup in two cases: HeroLevelUp reports no free slot, or the
    /// target would already reach its MaxLevel.
    /// </summary>
    void AddHeroMaterial(cHeroInfo hero_info) {
        if(cHeroDetailManager.Instance.HeroLevelUp.IsPossibleAddHeroMaterial(hero_info) == false) {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_ALERT_IMPOSSIBLE_SELECT_HERO_BY_MAX_SLOT"));
            return;
        }

        // The total is the target's current Exp plus GetGainHeroExp() for material already chosen,
        // and it does not include hero_info itself. Example: Exp 900 plus gain 300 gives 1200. If
        // GetHeroLevel(1200, levelUpExpRate) is at least MaxLevel, the add is refused.
        int gain_exp = mHero.LevelInfo.Exp + cHeroDetailManager.Instance.HeroLevelUp.GetGainHeroExp();

        int level = LocalDefine.GetHeroLevel(gain_exp, mHero.hero_data.levelUpExpRate);

        // The max-level check only applies when the target's hero_no is positive.
        if (mHero.hero_no > 0 && mHero.LevelInfo.MaxLevel <= level) {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_ALERT_IMPOSSIBLE_SELECT_HERO_BY_MAX_LEVEL"));
            return;
        }

        cHeroDetailManager.Instance.HeroLevelUp.AddHeroMaterial(hero_info);
    }

    void RemoveHeroMaterial(cHeroInfo hero_info) {
        cHeroDetailManager.Instance.HeroLevelUp.RemoveHeroMaterial(hero_info);
    }

    /// <summary>
    /// Returns the same result as HeroLevelUp.IsPossibleAddHeroMaterial for the given hero.
    /// </summary>
    bool IsPossibleAddHeroMaterial(cHeroInfo hero_info) {
        if(cHeroDetailManager.Instance.HeroLevelUp.IsPossibleAddHeroMaterial(hero_info) == false) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Opens the multiple-level popup under the popup event handler. On confirm it closes the popup
    /// and passes mHero to cAutoSellAndRegisterManager, and it does nothing further if mHero is
    /// null.
    /// </summary>
    void OnAutoRegister() {
        GameObject popup = LocalDefine.GetPopupPrefab("Popup_Multiple_Lv_Hero");
        GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup);
        cUIAutoRegisterLeveUpHero ui = obj.GetComponent<cUIAutoRegisterLeveUpHero>();
        ui.AutoRegisterHeroCallback = () =>{
            ui.ClosePopup();
            if(mHero == null) return;
            
            cAutoSellAndRegisterManager.Instance.SetAutoRegisterLevelUpMaterialHero(mHero);
        };
    }

    /// <summary>
    /// Switching tabs does not call MakeList, so the lists keep their current sort order.
    /// </summary>
    void OnNormalHeroScroll() {
        SetScrollType (EScrollType.Normal);
        MakeScrollView();
    }

    void OnEvoHeroScroll() {
        SetScrollType (EScrollType.Evo);
        MakeScrollView();
    }

    /// <summary>
    /// Each sort handler sorts all three lists with the same comparer type and direction, so
    /// switching tabs keeps the order. Ties are broken by name through DefaultCompare.
    /// </summary>
    void SortMenuNew(cUISortMenu.tSortData data, cUISortMenu.EAlign align) {
        mList.Sort(new CompareNew(align));
        mNormalHeroList.Sort(new CompareNew(align));
        mEvoHeroList.Sort(new CompareNew(align));
        MakeScrollView();
    }

    void SortMenuName(cUISortMenu.tSortData data, cUISortMenu.EAlign align) {
        mList.Sort(new CompareName(align));
        mNormalHeroList.Sort(new CompareName(align));
        mEvoHeroList.Sort(new CompareName(align));
        MakeScrollView();
    }

    void SortMenuStr(cUISortMenu.tSortData data, cUISortMenu.EAlign align) {
        mList.Sort(new CompareStr(align));
        mNormalHeroList.Sort(new CompareStr(align));
        mEvoHeroList.Sort(new CompareStr(align));
        MakeScrollView();
    }

    void SortMenuDef(cUISortMenu.tSortData data, cUISortMenu.EAlign align) {
        mList.Sort(new CompareDef(align));
        mNormalHeroList.Sort(new CompareDef(align));
        mEvoHeroList.Sort(new CompareDef(align));
        MakeScrollView();
    }

    void SortMenuHp(cUISortMenu.tSortData data, cUISortMenu.EAlign align) {
        mList.Sort(new CompareHp(align));
        mNormalHeroList.Sort(new CompareHp(align));
        mEvoHeroList.Sort(new CompareHp(align));
        MakeScrollView();
    }

    void SortMenuGrade(cUISortMenu.tSortData data, cUISortMenu.EAlign align) {
        mList.Sort(new CompareGrade(align));
        mNormalHeroList.Sort(new CompareGrade(align));
        mEvoHeroList.Sort(new CompareGrade(align));
        MakeScrollView();
    }

    void SortMenuLevel(cUISortMenu.tSortData data, cUISortMenu.EAlign align) {
        mList.Sort(new CompareLevel(align));
        mNormalHeroList.Sort(new CompareLevel(align));
        mEvoHeroList.Sort(new CompareLevel(align));
        MakeScrollView();
    }

    void SortMenuEnchant(cUISortMenu.tSortData data, cUISortMenu.EAlign align) {
        mList.Sort(new CompareEnchant(align));
        mNormalHeroList.Sort(new CompareEnchant(align));
        mEvoHeroList.Sort(new CompareEnchant(align));
        MakeScrollView();
    }

    void SortMenuAttributeFire(cUISortMenu.tSortData data, cUISortMenu.EAlign align) {
        mList.Sort(new CompareAttributeFire(align));
        mNormalHeroList.Sort(new CompareAttributeFire(align));
        mEvoHeroList.Sort(new CompareAttributeFire(align));
        MakeScrollView();
    }

    void SortMenuAttributeWater(cUISortMenu.tSortData data, cUISortMenu.EAlign align) {
        mList.Sort(new CompareAttributeWater(align));
        mNormalHeroList.Sort(new CompareAttributeWater(align));
        mEvoHeroList.Sort(new CompareAttributeWater(align));
        MakeScrollView();
    }

    void SortMenuAttributeWood(cUISortMenu.tSortData data, cUISortMenu.EAlign align) {
        mList.Sort(new CompareAttributeWood(align));
        mNormalHeroList.Sort(new CompareAttributeWood(align));
        mEvoHeroList.Sort(new CompareAttributeWood(align));
        MakeScrollView();
    }

    void SortMenuAttributeDark(cUISortMenu.tSortData data, cUISortMenu.EAlign align) {
        mList.Sort(new CompareAttributeDark(align));
        mNormalHeroList.Sort(new CompareAttributeDark(align));
        mEvoHeroList.Sort(new CompareAttributeDark(align));
        MakeScrollView();
    }

    void SortMenuAttributeLight(cUISortMenu.tSortData data, cUISortMenu.EAlign align) {
        mList.Sort(new CompareAttributeLight(align));
        mNormalHeroList.Sort(new CompareAttributeLight(align));
        mEvoHeroList.Sort(new CompareAttributeLight(align));
        MakeScrollView();
    }

    /// <summary>
    /// Each comparison runs a fixed chain: the tutorial ordering first, then the subclass key, then
    /// the hero name.
    /// </summary>
    public abstract class CompareBase : IComparer<cHeroInfo> {

        cUISortMenu.EAlign mAlign;

        protected abstract int CompareImpl(cHeroInfo s1, cHeroInfo s2);

        public CompareBase(cUISortMenu.EAlign align) {
            mAlign = align;
        }

        /// <summary>
        /// For Descending, the sign is flipped to 1 or -1. Ascending, any other align value, and
        /// calls with is_align false all return ret unchanged.
        /// </summary>
        protected int ParseAlign(int ret, bool is_align = true) {
            if(is_align == false) return ret;

            switch(mAlign) {
                    case cUISortMenu.EAlign.Ascending:
                        return ret;
                    case cUISortMenu.EAlign.Descending:
                        if(ret < 0) return 1;
                        if(ret > 0) return -1;
                        return 0;
            }

            return ret;
        }

        /// <summary>
        /// Any nonzero result from the tutorial comparer overrides the chosen sort key.
        /// </summary>
        public int Compare(cHeroInfo s1, cHeroInfo s2) {
            int i = cTutorialCustomFucntions.TutorialHeroManagementCompare(s1, s2);
            if(i != 0) return i;

            i = CompareImpl(s1, s2);
            if(i != 0) return i;

            return DefaultCompare(s1, s2);
        }

        /// <summary>
        /// The name tiebreak follows the chosen direction. In CompareName it only repeats the
        /// comparison already made.
        /// </summary>
        protected int DefaultCompare(cHeroInfo s1, cHeroInfo s2) {
            return ParseAlign(s1.hero_data.name.CompareTo(s2.hero_data.name));
        }
    }

    public class CompareNew : CompareBase {
        public CompareNew(cUISortMenu.EAlign align) : base(align) { }
        protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2) {
            return ParseAlign(s1.hero_no.CompareTo(s2.hero_no));
        }
    }

    public class CompareName : CompareBase {
        public CompareName(cUISortMenu.EAlign align) : base(align) { }
        protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2) {
            return ParseAlign(s1.hero_data.name.CompareTo(s2.hero_data.name));
        }
    }

    public class CompareStr : CompareBase {
        public CompareStr(cUISortMenu.EAlign align) : base(align) { }
        protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2) {
            return ParseAlign(s1.status.STR.CompareTo(s2.status.STR));
        }
    }

    public class CompareDef : CompareBase {
        public CompareDef(cUISortMenu.EAlign align) : base(align) { }
        protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2) {
            return ParseAlign(s1.status.DEF.CompareTo(s2.status.DEF));
        }
    }

    public class CompareHp : CompareBase {
        public CompareHp(cUISortMenu.EAlign align) : base(align) { }
        protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2) {
            return ParseAlign(s1.status.MAX_HP.CompareTo(s2.status.MAX_HP));
        }
    }

    public class CompareGrade : CompareBase {
        public CompareGrade(cUISortMenu.EAlign align) : base(align) { }
        protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2) {
            return ParseAlign(s1.hero_data.grade.CompareTo(s2.hero_data.grade));
        }
    }

    public class CompareLevel : CompareBase {
        public CompareLevel(cUISortMenu.EAlign align) : base(align) { }
        protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2) {
            return ParseAlign(s1.LevelInfo.Level.CompareTo(s2.LevelInfo.Level));
        }
    }

    public class CompareEnchant : CompareBase {
        public CompareEnchant(cUISortMenu.EAlign align) : base(align) { }
        protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2) {
            return ParseAlign(s1.UpgradeLevelInfo.mCurrStrengthenLevel.CompareTo(s2.UpgradeLevelInfo.mCurrStrengthenLevel));
        }
    }
    
    /// <summary>
    /// Passes is_align false, so this key always sorts ascending and only the name tiebreak follows
    /// the chosen direction. Values below 3 are raised by 5, so battleType 0 to 4 sort as 3, 4, 0,
    /// 1, 2.
    /// </summary>
    public class CompareAttributeFire : CompareBase {
        public CompareAttributeFire(cUISortMenu.EAlign align) : base(align) { }
        protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2) {
            int s1_battle_type;
            int s2_battle_type;
            
            s1_battle_type = s1.hero_data.battleType;
            if( s1_battle_type < 3 )
                s1_battle_type += 5;
            s2_battle_type = s2.hero_data.battleType;
            if( s2_battle_type < 3 )
                s2_battle_type += 5;
            return ParseAlign(s1_battle_type.CompareTo(s2_battle_type), false);
        }
    }

    /// <summary>
    /// Plain ascending battleType order, whatever the chosen direction.
    /// </summary>
    public class CompareAttributeWater : CompareBase {
        public CompareAttributeWater(cUISortMenu.EAlign align) : base(align) { }
        protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2) {
            int s1_battle_type;
            int s2_battle_type;
            
            s1_battle_type = s1.hero_data.battleType;
            s2_battle_type = s2.hero_data.battleType;
            return ParseAlign(s1_battle_type.CompareTo(s2_battle_type), false);
        }
    }

    /// <summary>
    /// Values below 2 are raised by 5, so battleType 0 to 4 sort as 2, 3, 4, 0, 1, always
    /// ascending.
    /// </summary>
    public class CompareAttributeWood : CompareBase {
        public CompareAttributeWood(cUISortMenu.EAlign align) : base(align) { }
        protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2) {
            int s1_battle_type;
            int s2_battle_type;
            
            s1_battle_type = s1.hero_data.battleType;
            if( s1_battle_type < 2 )
                s1_battle_type += 5;
            s2_battle_type = s2.hero_data.battleType;
            if( s2_battle_type < 2 )
                s2_battle_type += 5;
            return ParseAlign(s1_battle_type.CompareTo(s2_battle_type), false);
        }
    }

    /// <summary>
    /// Values below 4 are raised by 5, so battleType 0 to 4 sort as 4, 0, 1, 2, 3, always
    /// ascending.
    /// </summary>
    public class CompareAttributeDark : CompareBase {
        public CompareAttributeDark(cUISortMenu.EAlign align) : base(align) { }
        protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2) {
            int s1_battle_type;
            int s2_battle_type;
            
            s1_battle_type = s1.hero_data.battleType;
            if( s1_battle_type < 4 )
                s1_battle_type += 5;
            s2_battle_type = s2.hero_data.battleType;
            if( s2_battle_type < 4 )
                s2_battle_type += 5;
            return ParseAlign(s1_battle_type.CompareTo(s2_battle_type), false);
        }
    }

    /// <summary>
    /// Values below 5 are raised by 5, so they sort after any value from 5 up to 9. The order is
    /// always ascending.
    /// </summary>
    public class CompareAttributeLight : CompareBase {
        public CompareAttributeLight(cUISortMenu.EAlign align) : base(align) { }
        protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2) {
            int s1_battle_type;
            int s2_battle_type;
            
            s1_battle_type = s1.hero_data.battleType;
            if( s1_battle_type < 5 )
                s1_battle_type += 5;
            s2_battle_type = s2.hero_data.battleType;
            if( s2_battle_type < 5 )
                s2_battle_type += 5;
            return ParseAlign(s1_battle_type.CompareTo(s2_battle_type), false);
        }
    }

    enum EScrollType {
        Normal,
        Evo
    }
}
