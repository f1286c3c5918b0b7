/*
 * Lists the user's strengthen-stone items in a scroll view for costume enchanting and passes taps
 * on them to the shared costume enchant controller. SetData stores the parent and costume, loads
 * the items, binds each row's click, press and release callbacks, and shows the empty notice when
 * there are none. A press starts a coroutine that keeps inserting the same item at shorter and
 * shorter gaps until a release, or a refusal from the costume, clears IsTouchMaterial. As an
 * observer, only a reset parameter is acted on, and it reloads the list and scrolls back to the
 * top.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class cUICostumeEnchantMaterialList : MonoBehaviour, IObserver
{
    public UIDraggablePanel2 mScrollView; //! 교체 스크롤뷰
    public GameObject mDescEmpty;

    tCostumeData mMyCostume;                         //! 선택된 코스튬 객체
    private cUICostumeEnchantParent mEnchantParent;

    private bool IsTouchMaterial;
    //! ItemData를 관리하는 Class
    List<cItemInfo> mList = new List<cItemInfo>();
    public List<UIListItem> UIListItems { get { return mUIListItems; } }
    //! 현재 ListView에 붙어있는 UIGridItem배열 정보
    List<UIListItem> mUIListItems;

    /// <summary>
    /// mFactor and mfCheckTime pace hold-to-repeat inserts, and 150 is the timer value at which one
    /// insert fires.
    /// </summary>
    private int mFactor = 1;
    private float mfCheckTime = 150;
    #region Data Interface

    //! 초기 data 설정, 외부에서 호출함
    public void SetData(cUICostumeEnchantParent enchant_parent, tCostumeData my_costume_data)
    {
        mEnchantParent = enchant_parent;
        mMyCostume = my_costume_data;

        MakeList();
        MakeScrollView();

        ActiveEmptyMat(IsEmptyHeroMat());
    }

    void ActiveEmptyMat(bool tf) {
        if (null != mDescEmpty)
            mDescEmpty.SetActive(tf);
    }
    bool IsEmptyHeroMat() {
        if (null == mList)
            return true;
        return 0 >= mList.Count;
    }
    #endregion

    #region Make
    //! ItemData List
    void MakeList()
    {
        mList.Clear();
        mList = GlobalData.Instance.UserInfo.GetItemListByItemType(cItemInfo.EItemType.STRENGTHEN_STONE);

        if (mList == null) return;
    }
    //! 리스트의 아이템 갱신
    public void RefreshList()
    {
        MakeList();
        MakeScrollView();

        mScrollView.ScrollRatio = 0.0f;
    }

    //! ScrollView 생성
    public void MakeScrollView()
    {
        #region 예외처리
        if (mList == null)
            return;
		#endregion

        // Each row is bound to mList by index, and all three touch callbacks are set again every
        // time a row is bound.
        mUIListItems = mScrollView.Init(mList.Count, delegate(UIListItem item, int index)
        {
            cUIScrollItemCostumeEnchant itemBox = item.Target.GetComponent<cUIScrollItemCostumeEnchant>();
            itemBox.SetData(mList[index]);
            itemBox.ClickCallback = InsertMaterialItem;
            itemBox.PressCallback = PressMaterialItem;
            itemBox.ReleaseCallback = ReleaseMaterialItem;            
		});

        //! ScrollView 항상 위로 초기화.
        mScrollView.ScrollRatio = 0.0f;
    }

    //! 재료 추가 항목 꾹누르기

    void UpdateMaterialTouchProcess(cItemInfo item_info)
    {
        StartCoroutine(UpdateMaterialTouchCoroutine(item_info));
    }

    IEnumerator UpdateMaterialTouchCoroutine(cItemInfo item_info)
    {
        // With the timer starting at 150, the first frame inserts at once. With mFactor 2 the
        // timer then gains 4 per frame and reaches 152 after 38 frames. With mFactor 3 it gains 9
        // per frame and needs 17 frames. So inserts come faster the longer the press lasts.
        while (IsTouchMaterial)
        {            
            if (mfCheckTime < 150)
            {
                mfCheckTime += mFactor * mFactor;
            }
            else
            {                
                InsertMaterialItem(item_info);                
                mfCheckTime = 0;
                mFactor++;
            
             }
            yield return null;
        }
        yield break;
    }

    #endregion

    #region On Event Touch

    void InsertMaterialItem(cItemInfo item_info)
    {
        // If the costume can take no more material, a notice is shown and IsTouchMaterial is
        // cleared, so a running hold coroutine stops on its next frame.
        if (!mMyCostume.CostumeEnchantData.IsInsertMaterialHero()) {
            Popup.Show(DataString.Get("UI_LABEL_HERO_DETAIL_UPGRADE_MAT_IMPOSSIBLE"), DataString.Get("UI_LABEL_HERO_DETAIL_UPGRADE_MAT_IMPOSSIBLE_DESC"));
            IsTouchMaterial = false;
            return;
        }
        

        //! 서버에서 넘어온 요소를 가지고 검사 설정함.
        cCostumeEnchantController enchantControl = cCostumeManager.Instance.CostumeEnchant;

        // 배치되지 못하는 경우 예외처리
        if (!enchantControl.IsPossibleInsertItem(item_info.mItemNo, 1))
        {
            // If the controller refuses an insert of one unit, this returns without a message, and
            // unlike the check above it leaves a running hold going.
            return;
        }
	
        //! 아이템 해당 swap버튼에  적용.
        enchantControl.InsertItem(item_info.mItemNo, item_info.mItemInfoNo,item_info.mForm.grade, 1);        
    }
    
    void PressMaterialItem(cItemInfo item_info)
    {        
        IsTouchMaterial = true;
        mFactor = 1;
        mfCheckTime = 150;
        UpdateMaterialTouchProcess(item_info);        
    }

    void ReleaseMaterialItem(cItemInfo item_info)
    {
        IsTouchMaterial = false;        
    }
    #endregion

    #region Subject
    //! subject에 UI갱신
    public void UpdateSubject(cSubjectParam param)
    {
        if (param is cCostumeEnchantMaterialResetParam)
        {
            UpdateResetUI(param as cCostumeEnchantMaterialResetParam);
        }
    }

    //! 전체 Reset 파라메터
    void UpdateResetUI(cCostumeEnchantMaterialResetParam param)
    {
        RefreshList();
    }

    #endregion

    //! newland로 가는 팝업
    void OnGotoNewLand()
    {
        Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_ASK_GOTO_NEWLAND_FOR_GAIN_STRENTHEN_STONE"), Popup.Type.YESNO).clickOk = delegate { cNavigationManager.Instance.GotoNavigation(cGotoNavigationManager.ENavigationInfo.NewLand_New); };
    }
};
