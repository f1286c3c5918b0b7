/*
 * Shows the user's strengthen stone items in a scroll view for hero upgrade, with negative item
 * numbers first, plus an empty notice when there are none. A tap inserts one stone through
 * cHeroUpgradeController; pressing and holding a row starts a coroutine that keeps inserting,
 * faster each time, until release or until the hero refuses materials. As an observer it rebuilds
 * the list when a material reset parameter arrives.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class cUIHeroDetailMaterialList : MonoBehaviour, IObserver
{
    public UIDraggablePanel2 mScrollView;
    public GameObject mDescEmpty;

    private List<cItemInfo> mList = new List<cItemInfo>();

    private cHeroInfo mHero;
    private cPopupHeroDetailBase mDetailBase;

    /// <summary>
    /// Hold state shared by press, release and the coroutine; mfCheckTime counts up per frame and
    /// mFactor sets the step.
    /// </summary>
    private bool IsTouchMaterial = false;
    private int mFactor = 1;
    private float mfCheckTime = 150f;

    private List<UIListItem> mUIListItems;
    public List<UIListItem> UIListItems
    {
        get { return mUIListItems; }
    }

    /// <summary>
    /// Same steps as SetData.
    /// </summary>
    public void SetData_NoneBase(cPopupHeroDetailBase detail_base, cHeroInfo hero)
    {
		mDetailBase = detail_base;
        mHero = hero;

        MakeList();
        MakeScrollView();

        ActiveEmptyMat(IsEmptyHeroMat());
    }

    public void SetData(cPopupHeroDetailBase detail_base, cHeroInfo hero)
    {
        mDetailBase = detail_base;
        mHero = hero;

        MakeList();
        MakeScrollView();

        ActiveEmptyMat(IsEmptyHeroMat());
    }

    private void ActiveEmptyMat(bool tf)
    {
        if (mDescEmpty != null)
        {
            mDescEmpty.SetActive(tf);
        }
    }

    private bool IsEmptyHeroMat()
    {
        if (mList == null)
        { return true; }

        return (mList.Count <= 0);
    }

    private void MakeList()
    {
        cHeroUpgradeController cController = cHeroDetailManager.Instance.HeroUpgrade;

        if (mList != null)
            mList.Clear();
        mList = GlobalData.Instance.UserInfo.GetItemListByItemType(cItemInfo.EItemType.STRENGTHEN_STONE);

        if (mList == null)
            return;

        // Negative numbers come first in ascending order, e.g. -5, 3, -2, 7 gives -5, -2 then 3
        // and 7; the comparer returns 0 for two non-negatives, so List.Sort gives their order no
        // guarantee.
        mList.Sort( 
        (cItemInfo x, cItemInfo y) => 
        {
            //UASAS 일때 맨 앞에 나오도록..
            if (x.mItemNo < 0)
            {
                if (y.mItemNo < 0)
                    return x.mItemNo.CompareTo(y.mItemNo);
                else
                    return -1;
            }
            else
            {
                if (y.mItemNo < 0)
                    return 1;
                else
                    return 0;
            }
        });
    }

    public void RefreshList()
    {
        MakeList();        
        MakeScrollView();

        mScrollView.ScrollRatio = 0f;
    }

    public void MakeScrollView()
    {
        if (mList == null) { return; }

        mUIListItems = mScrollView.Init(mList.Count, (UIListItem item, int index) =>
        {
            cUIScrollItemHeroUpgrade scrollItem = item.Target.GetComponent<cUIScrollItemHeroUpgrade>();
            scrollItem.SetData(mList[index]);

            scrollItem.ClickCallback   = InsertMaterialItem;
            scrollItem.PressCallback   = PressMaterialItem;
            scrollItem.ReleaseCallback = ReleaseMaterialItem;
        });

        mScrollView.ScrollRatio = 0f;
    }

    void UpdateMaterialTouchProcess(cItemInfo item_info)
    {
        StartCoroutine(UpdateMaterialTouchCoroutine(item_info));
    }

    /// <summary>
    /// Worked example: a press sets the time to 150, so the first frame inserts, resets to 0 and
    /// makes the factor 2; then 38 frames adding 4 reach 152 before the next insert, then factor 3
    /// adds 9 per frame for 17 frames, and so on.
    /// </summary>
    IEnumerator UpdateMaterialTouchCoroutine(cItemInfo item_info)
    {
        while (IsTouchMaterial)
        {
            if (mfCheckTime < 150f)
            {
                mfCheckTime += (mFactor * mFactor);                
            }
            else
            {
                InsertMaterialItem(item_info);
                mfCheckTime = 0f;
                ++mFactor;
            }

            yield return null;
        }
    }

    void InsertMaterialItem(cItemInfo item_info)
    {
        // Blocked heroes get a notice, and the hold loop is stopped so it does not repeat the
        // popup.
        if (!mHero.UpgradeLevelInfo.IsInsertMaterialHero())
        {
            string szTitle   = DataString.Get("UI_LABEL_HERO_DETAIL_UPGRADE_MAT_IMPOSSIBLE");
            string szMessage = DataString.Get("UI_LABEL_HERO_DETAIL_UPGRADE_MAT_IMPOSSIBLE_DESC");

            Popup.Show(szTitle, szMessage);

            IsTouchMaterial = false;
            return;
        }

        cHeroUpgradeController cController = cHeroDetailManager.Instance.HeroUpgrade;

        // Checks one unit of this item before inserting it with its number, info number and grade.
        if (cController.IsPossibleInsertItem(item_info.mItemNo, 1) == false)
        { return; }

        cController.InsertItem(item_info.mItemNo, item_info.mItemInfoNo, item_info.mForm.grade, 1);
    }

    void PressMaterialItem(cItemInfo item_info)
    {
        IsTouchMaterial = true;
        mFactor = 1;
        mfCheckTime = 150f;

        UpdateMaterialTouchProcess(item_info);
    }

    void ReleaseMaterialItem(cItemInfo item_info)
    {
        IsTouchMaterial = false;
    }

    /// <summary>
    /// Other parameter types are ignored.
    /// </summary>
    public void UpdateSubject(cSubjectParam param)
    {
        if (param is cHeroUpgradeMaterialResetParam)
        { UpdateResetUI(param as cHeroUpgradeMaterialResetParam); }
    }

    void UpdateResetUI(cHeroUpgradeMaterialResetParam param)
    {
        RefreshList();
    }

    /// <summary>
    /// Navigation to NewLand runs only when the user confirms the yes/no popup.
    /// </summary>
    void OnGotoNewLand()
    {
        string szTitle = DataString.Get("UI_TITLE_NOTICE");
        string szMsg = DataString.Get("UI_TEXT_ASK_GOTO_NEWLAND_FOR_GAIN_STRENTHEN_STONE");

        Popup popup = Popup.Show(szTitle, szMsg, Popup.Type.YESNO);
        popup.clickOk = () =>
        {
            cNavigationManager.Instance.GotoNavigation(cGotoNavigationManager.ENavigationInfo.NewLand_New);
        };
    }
}
