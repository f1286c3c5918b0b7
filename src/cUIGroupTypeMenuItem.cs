/*
 * One row of cUIGroupTypeMenu. SetData keeps a struct copy of its entry, sets the label and sets
 * the highlight by comparing the entry's Index with the selected index. OnMenuSelectButton passes
 * that copy back through ClickCallback when one is set.
 */
using UnityEngine;


public class cUIGroupTypeMenuItem : MonoBehaviour {
    public delegate void MenuSelectDelegate(cUIGroupTypeMenu.tGroupMenuData data);
    public UISprite BG;
	public UILabel MenuText;
    cUIGroupTypeMenu.tGroupMenuData mData;
    public MenuSelectDelegate ClickCallback;

	public void SetData(cUIGroupTypeMenu.tGroupMenuData data, int selected_index) {
		mData = data;
        if (data.Index == selected_index)
        {
            this.Selected(true);
        }
        else
        {
            this.Selected(false);
        }
		MenuText.text = data.MenuName;
	}
	
	public void Selected(bool tf) {
		BG.spriteName = tf ? "btn_popup_small_01" : "btn_popup_small_01";
	}
	public void OnMenuSelectButton() {
		if (null != ClickCallback) {
			ClickCallback(mData);
		}
	}
}
