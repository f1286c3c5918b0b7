using UnityEngine;

/// <summary>
/// 정렬 데이터를 표시할 메뉴 아이템
/// </summary>
public class cUISortMenuItem : MonoBehaviour 
{
    public UISprite BG;
    public UILabel MenuText;

    private cUISortMenu.tSortData mData;

    public delegate void MenuSelectDelegate(cUISortMenu.tSortData data);
    public MenuSelectDelegate ClickCallback;

    /// <summary>
    /// @brief 메뉴 아이템에 데이터를 준다.
    /// @anchor cUISortMenu.tSortData 누르면 선택될 데이터
    /// @anchor int selected_index 선택될 메뉴의 인덱스
    /// </summary>
    public void SetData(cUISortMenu.tSortData data, int selected_index)
    {
        mData = data;
        Selected(data.Index == selected_index);
        MenuText.text = data.MenuName;
    }

    /// <summary>
    /// @brief 메뉴가 선택되었는지를 표시 한다.
    /// @anchor bool tf 선택되었다면 true
    /// </summary>
    public void Selected(bool tf)
    {
        // Both branches use the same sprite, so selection currently leaves no visible difference.
        BG.spriteName = tf ? "btn_popup_small_01" : "btn_popup_small_01";
    }
    
    public void OnMenuSelectButton()
    {
        if (ClickCallback != null)
        {
            ClickCallback(mData);            
        }
    }
}
