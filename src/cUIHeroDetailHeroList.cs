/// <summary>
/// Builds the scrollable list of the user's heroes that can be picked as material for the hero
/// shown in a detail popup, filtered by the list type. setData or setData_NoneBase stores the
/// popup, target hero, type and evolution data, then makeList filters and sorts the user's
/// mercenaries, BuildSortMenu registers the sort entries and the empty-state object is toggled.
/// Each sort callback re-sorts mList and calls updateList, which rebuilds the scroll view, caches
/// the bound item components and marks materials already chosen. Picking an item routes its hero to
/// the matching popup panel's addMaterial. The nested comparers chain a tutorial comparison, a
/// per-key comparison and a name fallback.
/// </summary>
public class cUIHeroDetailHeroList : cHeroListFeedback
{
  public UIDraggablePanel2 mScrollView;
  public UnityEngine.GameObject mDescEmpty;
  public cUISortMenu SortMenu;

  private System.Collections.Generic.List<cHeroInfo> mList;
  /// <summary>
  /// Item components indexed by list position, filled as the scroll view binds items. It is null
  /// after resetList until updateList runs again.
  /// </summary>
  private cHeroChoiceBig[] mHeroChoiceBig;

  /// <summary>
  /// Set only by setData. The limit break selection path reads it, so setData_NoneBase leaves that
  /// path with whatever value was stored before, or null.
  /// </summary>
  private cHeroDetail mMain;
  private cHeroInfo mHero;
  /// <summary>
  /// One of the cHeroListFeedback FEEDBACK_TYPE constants. It picks the filter in makeList and the
  /// check marks in updateList.
  /// </summary>
  private int mType;
  /// <summary>
  /// Counts recorded slots in mHeroChoiceBig. It stops growing once it reaches the list count.
  /// </summary>
  private int mChoiceBigCount;
  /// <summary>
  /// Read only by the evolution branch of makeList, which compares against its needHero1InfoNo and
  /// needHero2InfoNo.
  /// </summary>
  private DataFormHeroEvo mEvoInfo;

  /// <summary>
  /// Cached in Awake. updateList reads it to flag heroes in the current group, so Awake has to run
  /// before the list is shown.
  /// </summary>
  private cPlacementGroupManager mGroupManager;

  /// <summary>
  /// The owning popup. selectHeroItem and isHeroCheck cast it to the concrete popup type that
  /// matches the list type.
  /// </summary>
  private cPopupHeroDetailBase mDetailBase;

  public cUIHeroDetailHeroList()
      : base()
  {
  }

  public cHeroChoiceBig[] HeroChoiceBig
  {
    get
    {
      return this.mHeroChoiceBig;
    }
  }

  /// <summary>
  /// Calls the base Awake first, then caches the placement group manager for updateList.
  /// </summary>
  public override void Awake()
  {
    base.Awake();

    this.mGroupManager = cPlacementGroupManager.Instance;
  }

  /// <summary>
  /// Overrides the base with an empty body and no base call, so the base OnEnable never runs for
  /// this list.
  /// </summary>
  public override void OnEnable()
  {
  }

  /// <summary>
  /// Same flow as setData, except that mMain is not set and InitDetailBaseUI is skipped, so
  /// evolution material slots are not cleared first.
  /// </summary>
  public void setData_NoneBase(cPopupHeroDetailBase detail_base, cHeroInfo hero, int type, DataFormHeroEvo hero_evo = null)
  {
    this.mDetailBase = detail_base;

    this.mHero = hero;
    this.mType = type;
    this.mEvoInfo = hero_evo;

    this.makeList();
    this.BuildSortMenu();

    this.ActiveEmptyMat(this.IsEmptyHeroMat());
  }
  public void setData(cHeroDetail main, cPopupHeroDetailBase detail_base, cHeroInfo hero, int type, DataFormHeroEvo hero_evo = null)
  {
    this.mMain = main;
    this.mDetailBase = detail_base;

    this.mHero = hero;
    this.mType = type;
    this.mEvoInfo = hero_evo;

    // Clears the evolution material slots on mMain before the list is built. Otherwise the
    // evolution branch of makeList could drop heroes still held in those slots.
    this.InitDetailBaseUI();


    this.makeList();
    this.BuildSortMenu();

    // Shows the empty-state object when filtering left no heroes.
    this.ActiveEmptyMat(this.IsEmptyHeroMat());
  }

  private void BuildSortMenu()
  {
    // There are ten entries. The Str, Def and Hp sort callbacks are not registered here.
    cUISortMenu.tSortData[] infoList = new cUISortMenu.tSortData[]
    {
      new cUISortMenu.tSortData(DataString.Get("UI_LABEL_HERO_ALIGN_NEW"), SortMenuNew),
      new cUISortMenu.tSortData(DataString.Get("UI_LABEL_ALIGN_NAME"), SortMenuName),
      new cUISortMenu.tSortData(DataString.Get("UI_LABEL_ALIGN_GRADE"), SortMenuGrade),
      new cUISortMenu.tSortData(DataString.Get("UI_LABEL_HERO_ALIGN_LEVEL"), SortMenuLevel),
      new cUISortMenu.tSortData(DataString.Get("UI_LABEL_ALIGN_ENCHANT"), SortMenuEnchant),
      new cUISortMenu.tSortData(DataString.Get("UI_LABEL_ALIGN_ATTRIBUTE_FIRE"), SortMenuAttributeFire),
      new cUISortMenu.tSortData(DataString.Get("UI_LABEL_ALIGN_ATTRIBUTE_WATER"), SortMenuAttributeWater),
      new cUISortMenu.tSortData(DataString.Get("UI_LABEL_ALIGN_ATTRIBUTE_WOOD"), SortMenuAttributeWood),
      new cUISortMenu.tSortData(DataString.Get("UI_LABEL_ALIGN_ATTRIBUTE_DARK"), SortMenuAttributeDark),
      new cUISortMenu.tSortData(DataString.Get("UI_LABEL_ALIGN_ATTRIBUTE_LIGHT"), SortMenuAttributeLight),
    };
    this.SortMenu.MakeMenu(infoList);
  }


  /// <summary>
  /// Does nothing unless the popup is an evolution popup and mMain is set. In that case every
  /// evolution material slot on mMain gets null data.
  /// </summary>
  private void InitDetailBaseUI()
  {
    if (this.mDetailBase == null)
    {
      return;
    }

    if (this.mDetailBase is cPopupHeroDetailEvolution)
    {
      if (this.mMain == null)
      {
        return;
      }

      for (int i = 0; i < this.mMain.mHeroDetailHeroEvolution.mHeroMats.Length; i++)
      {
        this.mMain.mHeroDetailHeroEvolution.mHeroMats[i].setData(null);
      }
    }
  }

  private void ActiveEmptyMat(bool tf)
  {
    if (this.mDescEmpty != null)
      this.mDescEmpty.SetActive(tf);
  }

  /// <summary>
  /// True when the list was never built or is empty.
  /// </summary>
  private bool IsEmptyHeroMat()
  {
    if (this.mList == null)
    {
      return true;
    }
    return this.mList.Count <= 0;
  }

  /// <summary>
  /// Rebuilds mList from scratch on every call. Each branch picks candidates from the user's
  /// mercenaries by its own rule, then drops heroes that are locked, placed in any group, placed in
  /// the infinity tower group, in the guild struggle party, or not Active.
  /// </summary>
  public void makeList()
  {
    this.mList = new System.Collections.Generic.List<cHeroInfo>();
    // Only the counter is reset here, and mHeroChoiceBig keeps its old contents until updateList
    // replaces it.
    this.mChoiceBigCount = 0;

    cUserInfo tUserInfo = GlobalData.Instance.UserInfo;
    // Both group lists are fetched once and searched with Contains for every candidate.
    System.Collections.Generic.List<cHeroInfo> placedHeroInfoList = cPlacementGroupManager.Instance.getAllGroupHeroInfoList(); //현재 편성중인 영웅들   
    System.Collections.Generic.List<cHeroInfo> infiniFinityHeroInfoList = cPlacementGroupManager.Instance.getInfinityTowerGroupHeroInfoList(); // 현재 무한의 탑에 편셩 중인 영웅들

    if (this.mType == cHeroListFeedback.FEEDBACK_TYPE_HERO_LIMIT_BREAK)
    {
      // Dictionary enumeration order is not defined, and the sort at the end sets the order the
      // list is shown in.
      System.Collections.Generic.Dictionary<int, cHeroInfo>.Enumerator it = tUserInfo.mMercenaries.GetEnumerator();
      while (it.MoveNext())
      {
        // Limit break takes heroes of the same kind (same hero_info_no) but excludes the target
        // hero itself, matched by hero_no.
        if (this.mHero.hero_no != it.Current.Value.hero_no && it.Current.Value.hero_info_no == this.mHero.hero_info_no)
        {
          // Note : 잠긴 영웅 
          if (cAutoSellAndRegisterManager.Instance.IsLockHero(it.Current.Value.hero_no))
              continue;
          if (placedHeroInfoList.Contains(it.Current.Value))
            continue;
          if (infiniFinityHeroInfoList.Contains(it.Current.Value))
            continue;
          if (cGuildStruggleManager.Instance.MyInfo.IsContainPartyHero(it.Current.Value.hero_no))
            continue;
          if (it.Current.Value.hero_status != cHeroInfo.EHeroStatus.Active)
            continue;

          this.mList.Add(it.Current.Value);
        }
      }
    }
    else if (this.mType == cHeroListFeedback.FEEDBACK_TYPE_HERO_EVOLUTION)
    {
      System.Collections.Generic.Dictionary<int, cHeroInfo>.Enumerator it = tUserInfo.mMercenaries.GetEnumerator();
      while (it.MoveNext())
      {
        // Evolution takes any other hero whose info number matches either required material from
        // mEvoInfo.
        if (this.mHero.hero_no != it.Current.Value.hero_no)
        {
          if (it.Current.Value.hero_info_no == this.mEvoInfo.needHero1InfoNo
              || it.Current.Value.hero_info_no == this.mEvoInfo.needHero2InfoNo)
          {
            // Note : 잠긴 영웅
            if (cAutoSellAndRegisterManager.Instance.IsLockHero(it.Current.Value.hero_no))
                continue;
            if (placedHeroInfoList.Contains(it.Current.Value))
              continue;
            if (infiniFinityHeroInfoList.Contains(it.Current.Value))
              continue;
            if (cGuildStruggleManager.Instance.MyInfo.IsContainPartyHero(it.Current.Value.hero_no))
              continue;
            if (it.Current.Value.hero_status != cHeroInfo.EHeroStatus.Active)
              continue;


            this.mList.Add(it.Current.Value);
          }
        }
      }

      // Heroes already placed in the popup's evolution material slots are removed so the same hero
      // cannot be offered twice. List.Remove drops one matching entry and ignores heroes that are
      // not in the list.
      cPopupHeroDetailEvolution detail_eve = null;
      if (this.mDetailBase is cPopupHeroDetailEvolution)
        detail_eve = this.mDetailBase as cPopupHeroDetailEvolution;

      if (detail_eve != null && detail_eve.mHeroDetailHeroEvolution != null)
      {
        cUIHeroMaterialEvo[] heros = detail_eve.mHeroDetailHeroEvolution.mHeroMats;
        if (heros != null)
        {
          for (int i = 0; i < heros.Length; i++)
          {
            if (heros[i].mHero != null)
            {
              this.mList.Remove(heros[i].mHero);
            }
          }
        }
      }
    }
    else if (this.mType == cHeroListFeedback.FEEDBACK_TYPE_HERO_MERGE)
    {
      System.Collections.Generic.Dictionary<int, cHeroInfo>.Enumerator it = tUserInfo.mMercenaries.GetEnumerator();
      while (it.MoveNext())
      {
        // 주인공과 똑같은 주인공이 아닐 것
        // info가 아닌 hero_no로 비교.
        // 영웅 등급이 일치할 것
        // 강화 단계가 max일 것
        // 레벨이 max일 것
        if (it.Current.Value.hero_no != this.mHero.hero_no &&
             it.Current.Value.hero_data.grade == this.mHero.hero_data.grade &&
             it.Current.Value.UpgradeLevelInfo.mCurrStrengthenLevel >= 5 &&
             it.Current.Value.LevelInfo.Level >= it.Current.Value.LevelInfo.MaxBasicLevel)
        {
          if (cAutoSellAndRegisterManager.Instance.IsLockHero(it.Current.Value.hero_no))
              continue;
          if (placedHeroInfoList.Contains(it.Current.Value))
            continue;
          if (infiniFinityHeroInfoList.Contains(it.Current.Value))
            continue;
          if (cGuildStruggleManager.Instance.MyInfo.IsContainPartyHero(it.Current.Value.hero_no))
            continue;
          if (it.Current.Value.hero_status != cHeroInfo.EHeroStatus.Active)
            continue;

          this.mList.Add(it.Current.Value);
        }
      }
    }
    else
    {
      // UserInfo의 heroList를 뭉탱이로 가져와서
      System.Collections.Generic.Dictionary<int, cHeroInfo>.Enumerator it = tUserInfo.mMercenaries.GetEnumerator();
      while (it.MoveNext())
      {
        // The default branch excludes the target hero by object reference, not by hero_no as the
        // other branches do.
        if (it.Current.Value != this.mHero)
        {
          // Note : 잠긴 영웅
          if (cAutoSellAndRegisterManager.Instance.IsLockHero(it.Current.Value.hero_no))
              continue;
          if (placedHeroInfoList.Contains(it.Current.Value))
            continue;
          if (infiniFinityHeroInfoList.Contains(it.Current.Value))
            continue;
          if (cGuildStruggleManager.Instance.MyInfo.IsContainPartyHero(it.Current.Value.hero_no))
            continue;
          if (it.Current.Value.hero_status != cHeroInfo.EHeroStatus.Active)
            continue;

          this.mList.Add(it.Current.Value);
        }
      }
    }
    
    // Gives the initial order whatever the type. A sort menu callback later replaces this order.
    this.mList.Sort((x, y) => { return cTutorialCustomFucntions.TutorialHeroSelectListCompare(x, y); });
  }

  /// <summary>
  /// Clears the cached items and rebuilds the data without rebinding the scroll view. updateList
  /// must be called to show the new list.
  /// </summary>
  public void resetList()
  {
    this.mHeroChoiceBig = null;

    this.makeList();
    this.mScrollView.ScrollRatio = 0.0f;
  }

  /// <summary>
  /// Does nothing before makeList has run. Otherwise it sizes a fresh item array to the list, then
  /// Init binds items through the callback, which gets each item and its list index.
  /// </summary>
  public void updateList()
  {
    if (this.mList == null)
      return;

    this.mHeroChoiceBig = new cHeroChoiceBig[this.mList.Count];
    this.mChoiceBigCount = 0;
    this.mScrollView.Init(this.mList.Count, delegate(UIListItem item, int index)
    {
      cHeroChoiceBig scrollList = item.Target.GetComponent<cHeroChoiceBig>();
      cHeroInfo info = this.mList[index];

      // The third argument flags whether the hero is placed in the current group.
      scrollList.setData(index, info, this.mGroupManager.isCurrentGroupPlacement(info.hero_no));
      scrollList.setMain(this.mType, this);

      // Records the component at its index only until as many bindings as list entries have been
      // seen. For 3 heroes bound as 0, 1, 2, a fourth binding of index 0 is not recorded again.
      if (this.mChoiceBigCount < this.mList.Count)
      {
        this.mHeroChoiceBig[index] = scrollList;
        this.mChoiceBigCount++;
      }

      // Upgrade items show a check when the hero already sits in an upgrade material slot. Limit
      // break items show a check when the hero matches the single limit break slot.
      if (this.mType == cHeroListFeedback.FEEDBACK_TYPE_HERO_UPGRADE)
      {
        scrollList.SetCheck(this.isHeroCheck(scrollList));
      }

      if (this.mType == cHeroListFeedback.FEEDBACK_TYPE_HERO_LIMIT_BREAK)
      {
        scrollList.SetCheck(this.IsSelectHeroMatByLimitBreak(scrollList));
      }
    });
    this.mScrollView.ScrollRatio = 0.0f;
  }

  /// <summary>
  /// Casts the item to cHeroChoiceBig and hands its hero to the addMaterial of the panel for the
  /// given type. Upgrade, evolution and merge cast mDetailBase with a hard cast, which throws if
  /// the popup is another type. Limit break goes through mMain. Any other type does nothing.
  /// </summary>
  public override void selectHeroItem(int type, cUIScrollListBase in_item)
  {
    cHeroChoiceBig bigHero = (cHeroChoiceBig)in_item;

    if (type == cHeroListFeedback.FEEDBACK_TYPE_HERO_UPGRADE)
    {
      cPopupHeroDetailHeroUpgrade popup = (cPopupHeroDetailHeroUpgrade)this.mDetailBase;
      popup.mHeroDetailHeroUpgrade.addMaterial(bigHero.mHeroInfo, bigHero);
    }

    else if (type == cHeroListFeedback.FEEDBACK_TYPE_HERO_LIMIT_BREAK)
    {
      this.mMain.mHeroDetailHeroLimitBreak.addMaterial(bigHero.mHeroInfo, bigHero);
    }

    else if (type == cHeroListFeedback.FEEDBACK_TYPE_HERO_EVOLUTION)
    {
      cPopupHeroDetailEvolution popup = (cPopupHeroDetailEvolution)this.mDetailBase;
      popup.mHeroDetailHeroEvolution.addMaterial(bigHero.mHeroInfo, bigHero);
    }

    else if (type == cHeroListFeedback.FEEDBACK_TYPE_HERO_MERGE)
    {
      cPopupHeroDetailHeroMerge popup = (cPopupHeroDetailHeroMerge)this.mDetailBase;
      popup.mHeroDetailHeroMerge.addMaterial(bigHero.mHeroInfo, bigHero);
    }
  }

  public void doChooseHero(int pos)
  {
  }

  private bool isHeroCheck(cHeroChoiceBig _itemObj)
  {
    // A hard cast, so a non-upgrade popup throws. A null popup yields null and the method returns
    // false.
    cPopupHeroDetailHeroUpgrade popup = (cPopupHeroDetailHeroUpgrade)this.mDetailBase;
    bool isCheck = false;

    if (popup != null)
    {
      // Matches by object reference against every upgrade material slot and stops at the first
      // hit.
      for (int i = 0; i < popup.mHeroDetailHeroUpgrade.mHeroMats.Length; i++)
      {
        if (popup.mHeroDetailHeroUpgrade.mHeroMats[i].mHero == _itemObj.mHeroInfo)
        {
          isCheck = true;
          break;
        }
      }
    }

    return isCheck;
  }

  //강화 재료 중에서 이미 선택 된 재료가 있는 지 체크
  private bool IsSelectHeroMatByLimitBreak(cHeroChoiceBig item)
  {
    // Compares hero_no with the one limit break slot. It returns false when the item has no hero,
    // the popup is another type, or the slot is empty.
    if (item.mHeroInfo == null)
      return false;

    if (this.mDetailBase is cPopupHeroDetailHeroLimitBreak)
    {
      var popup = this.mDetailBase as cPopupHeroDetailHeroLimitBreak;
      if (popup.mHeroDetailHeroLimitBreak.mHeroMat.mHero == null)
        return false;
      if (popup.mHeroDetailHeroLimitBreak.mHeroMat.mHero.hero_no == item.mHeroInfo.hero_no)
        return true;

      return false;
    }
    else
      return false;
  }

  private void SortMenuNew(cUISortMenu.tSortData data, cUISortMenu.EAlign align) 
  {
    // Every sort callback follows the same pattern: sort mList with a comparer carrying the chosen
    // direction, then call updateList to rebind the view. This one orders by hero_no.
    this.mList.Sort(new CompareNew(align));

    this.updateList();
  }

  // 가나다 순    
  private void SortMenuName(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
  {
    this.mList.Sort(new CompareName(align)); // 가나다 순 sorting

    this.updateList();
  }

  // 공격력순 
  private void SortMenuStr(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
  {
    // Str, Def and Hp are not among BuildSortMenu's entries, so nothing in this class registers
    // these three callbacks.
    this.mList.Sort(new CompareStr(align));

    this.updateList();
  }

  // 방어력 순  
  private void SortMenuDef(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
  {
    this.mList.Sort(new CompareDef(align));

    this.updateList();
  }

  // 체력순 
  private void SortMenuHp(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
  {
    this.mList.Sort(new CompareHp(align));

    this.updateList();
  }

  // 등급순 
  private void SortMenuGrade(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
  {
    this.mList.Sort(new CompareGrade(align));

    this.updateList();
  }

  // 레벨순  
  private void SortMenuLevel(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
  {
    this.mList.Sort(new CompareLevel(align));

    this.updateList();
  }

  // 강화단계순  
  private void SortMenuEnchant(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
  {
    this.mList.Sort(new CompareEnchant(align));

    this.updateList();
  }

  // 속성: 화
  private void SortMenuAttributeFire(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
  {
    this.mList.Sort(new CompareAttributeFire(align));

    this.updateList();
  }

  // 속성: 수
  private void SortMenuAttributeWater(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
  {
    this.mList.Sort(new CompareAttributeWater(align));

    this.updateList();
  }

  // 속성: 목
  private void SortMenuAttributeWood(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
  {
    this.mList.Sort(new CompareAttributeWood(align));

    this.updateList();
  }

  // 속성: 암
  private void SortMenuAttributeDark(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
  {
    this.mList.Sort(new CompareAttributeDark(align));

    this.updateList();
  }

  // 속성: 명
  private void SortMenuAttributeLight(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
  {
    this.mList.Sort(new CompareAttributeLight(align));

    this.updateList();
  }

  /// <summary>
  /// Comparer base. Compare tries the tutorial comparison first, then the subclass key, then hero
  /// name.
  /// </summary>
  public abstract class CompareBase : System.Collections.Generic.IComparer<cHeroInfo>
  {
    private cUISortMenu.EAlign mAlign;
    protected abstract int CompareImpl(cHeroInfo s1, cHeroInfo s2);

    public CompareBase(cUISortMenu.EAlign align)
    {
      this.mAlign = align;
    }

    /// <summary>
    /// Ascending returns ret unchanged. Descending flips the sign and clamps it to ±1, so 3 becomes
    /// -1 and -2 becomes 1. Any other enum value, or is_align false, returns ret unchanged.
    /// </summary>
    protected int ParseAlign(int ret, bool is_align = true)
    {
      if (is_align == false)
        return ret;

      switch (this.mAlign)
      {
        case cUISortMenu.EAlign.Ascending:
          return ret;
        case cUISortMenu.EAlign.Descending:
          if (ret < 0)
            return 1;
          if (ret > 0)
            return -1;

          return 0;
      }

      return ret;
    }

    public int Compare(cHeroInfo s1, cHeroInfo s2)
    {
      int ret;

      // This result skips ParseAlign, so tutorial ordering wins in either direction.
      ret = cTutorialCustomFucntions.TutorialHeroManagementCompare(s1, s2);
      if (ret != 0)
        return ret;

      ret = this.CompareImpl(s1, s2);
      if (ret != 0)
        return ret;

      return this.DefaultCompare(s1, s2);
    }

    /// <summary>
    /// Name tie-break that follows the chosen direction, even for attribute sorts that ignore it.
    /// </summary>
    protected int DefaultCompare(cHeroInfo s1, cHeroInfo s2)
    {
      return this.ParseAlign(
        s1.hero_data.name.CompareTo(s2.hero_data.name));
    }
  }

  public class CompareNew : CompareBase
  {
    public CompareNew(cUISortMenu.EAlign align) : base(align)
    {
    }

    /// <summary>
    /// Orders by hero_no.
    /// </summary>
    protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
    {
      return this.ParseAlign(
        s1.hero_no
        .CompareTo(s2.hero_no));
    }
  }

  public class CompareName : CompareBase
  {
    public CompareName(cUISortMenu.EAlign align) 
      : base(align)
    {
    }
    protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
    {
      return this.ParseAlign(
        s1.hero_data.name
        .CompareTo(s2.hero_data.name));
    }
  }

  public class CompareStr : CompareBase
  {
    public CompareStr(cUISortMenu.EAlign align)
      : base (align)
    {
    }

    protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
    {
      // Orders by the STR status value.
      return this.ParseAlign(
        s1.status.STR
        .CompareTo(s2.status.STR));
    }
  }

  public class CompareDef : CompareBase
  {
    public CompareDef(cUISortMenu.EAlign align) : 
      base (align)
    {
    }
    protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
    {
      // Orders by the DEF status value.
      return this.ParseAlign(
        s1.status.DEF
        .CompareTo(s2.status.DEF));
    }
  }

  public class CompareHp : CompareBase
  {
    public CompareHp(cUISortMenu.EAlign align) :
      base(align)
    {
    }
    protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
    {
      // Orders by the MAX_HP status value.
      return this.ParseAlign(
        s1.status.MAX_HP
        .CompareTo(s2.status.MAX_HP));
    }
  }

  public class CompareGrade : CompareBase
  {
    public CompareGrade(cUISortMenu.EAlign align) :
      base (align)
    {
    }
    protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
    {
      // Orders by hero grade.
      return this.ParseAlign(
        s1.hero_data.grade
        .CompareTo(s2.hero_data.grade));
    }
  }

  public class CompareLevel : CompareBase
  {
    public CompareLevel(cUISortMenu.EAlign align) :
      base(align)
    {
    }
    protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
    {
      // Orders by current level.
      return this.ParseAlign(
        s1.LevelInfo.Level
        .CompareTo(s2.LevelInfo.Level));
    }
  }

  public class CompareEnchant : CompareBase
  {
    public CompareEnchant(cUISortMenu.EAlign align) :
      base(align)
    {
    }
    protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
    {
      // Orders by current strengthen level.
      return this.ParseAlign(
        s1.UpgradeLevelInfo.mCurrStrengthenLevel
        .CompareTo(s2.UpgradeLevelInfo.mCurrStrengthenLevel));
    }
  }

  public class CompareAttributeFire : CompareBase
  {
    public CompareAttributeFire(cUISortMenu.EAlign align) :
      base(align)
    {
    }
    protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
    {
      // battleType values below 3 get 5 added, so the order starts at 3. Types 1 to 5 become keys
      // 6, 7, 3, 4, 5, giving 3, 4, 5, 1, 2. The false argument makes the order ignore the
      // direction.
      var s1_bt = s1.hero_data.battleType;
      if (s1_bt < 3)
        s1_bt += 5;

      var s2_bt = s2.hero_data.battleType;
      if (s2_bt < 3)
        s2_bt += 5;
      
      return this.ParseAlign(
        s1_bt
        .CompareTo(s2_bt), false);
    }
  }

  public class CompareAttributeWater : CompareBase
  {
    public CompareAttributeWater(cUISortMenu.EAlign align) :
      base(align)
    {
    }
    protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
    {
      // Plain battleType order from lowest to highest. The chosen direction is ignored.
      return this.ParseAlign(
        s1.hero_data.battleType
        .CompareTo(s2.hero_data.battleType), false);
    }
  }

  public class CompareAttributeWood : CompareBase
  {
    public CompareAttributeWood(cUISortMenu.EAlign align) :
      base(align)
    {
    }
    protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
    {
      // Values below 2 get 5 added, so the order starts at 2. Types 1 to 5 give 2, 3, 4, 5, 1,
      // whatever the direction.
      var s1_bt = s1.hero_data.battleType;
      if (s1_bt < 2)
        s1_bt += 5;

      var s2_bt = s2.hero_data.battleType;
      if (s2_bt < 2)
        s2_bt += 5;

      return this.ParseAlign(
        s1_bt
        .CompareTo(s2_bt), false);
    }
  }

  public class CompareAttributeDark : CompareBase
  {
    public CompareAttributeDark(cUISortMenu.EAlign align) :
      base(align)
    {
    }
    protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
    {
      // Values below 4 get 5 added, so the order starts at 4. Types 1 to 5 give 4, 5, 1, 2, 3,
      // whatever the direction.
      var s1_bt = s1.hero_data.battleType;
      if (s1_bt < 4)
        s1_bt += 5;

      var s2_bt = s2.hero_data.battleType;
      if (s2_bt < 4)
        s2_bt += 5;

      return this.ParseAlign(
        s1_bt
        .CompareTo(s2_bt), false);
    }
  }

  public class CompareAttributeLight : CompareBase
  {
    public CompareAttributeLight(cUISortMenu.EAlign align) :
      base(align)
    {
    }
    protected override int CompareImpl(cHeroInfo s1, cHeroInfo s2)
    {
      // Values below 5 get 5 added, so the order starts at 5. Types 1 to 5 become keys 6, 7, 8, 9,
      // 5, giving 5, 1, 2, 3, 4, whatever the direction.
      var s1_bt = s1.hero_data.battleType;
      if (s1_bt < 5)
        s1_bt += 5;

      var s2_bt = s2.hero_data.battleType;
      if (s2_bt < 5)
        s2_bt += 5;

      return this.ParseAlign(
        s1_bt
        .CompareTo(s2_bt), false);
    }
  }
}
