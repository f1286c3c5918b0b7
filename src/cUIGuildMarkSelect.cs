/*
 * Popup that fills its scroll list with ten guild mark entries numbered 1 to 10. When an entry is
 * picked, the popup passes that entry's number to SelectCallback and closes itself.
 */
using UnityEngine;

public class cUIGuildMarkSelect : PopupBase {
	public delegate void SelectDelegate(int index);
	public SelectDelegate SelectCallback;

	public UIDraggablePanel2 ScrollView;

	// Use this for initialization
	public override void Awake () {
		base.Awake();
	}


	public override void Start () {
		base.Start ();


		BuildUI();
	}


	void BuildUI(){
		int count = 10;

		ScrollView.Init(count, (item, index) => {
			item.Target.SetActive(true);
			cUIGuildMarkSelectListItem item_info = item.Target.GetComponent<cUIGuildMarkSelectListItem>();
			// Init hands out zero-based indexes, so row 0 shows mark 1 and row 9 shows mark 10.
			item_info.SetData(index + 1);
			item_info.SelectCallback = OnSelectCallback;
		});
	}

	void OnSelectCallback(int index){
		SelectCallback(index);
		ClosePopup();
	}
}
