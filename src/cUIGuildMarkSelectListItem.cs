/*
 * One guild mark entry: SetData keeps the mark number and shows its texture, and OnItemSelect
 * hands that number to SelectCallback.
 */
using UnityEngine;

public class cUIGuildMarkSelectListItem : cUIScrollListBase {
	public delegate void SelectDelegate(int index);
	public SelectDelegate SelectCallback;

	private int mIndex;

	public UITexture Icon;

	public void SetData(int index){
		this.mIndex = index;

		Icon.mainTexture = Util.getGuildSymbolTex(index);
	}

	void OnItemSelect(){
		SelectCallback(mIndex);
	}
}
