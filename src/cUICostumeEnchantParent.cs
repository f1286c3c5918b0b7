/*
 * Hosts the costume enchant screen and connects its material list and layout panel to the shared
 * costume enchant controller. SetData registers both panels as observers before giving them data.
 * Closing resets the controller, clears observers, resets the layout and hides Parent, and
 * destroying the screen clears the observers again.
 */
using UnityEngine;

public class cUICostumeEnchantParent : PopupRootType {	
		
	public GameObject TopAddInfo;
	public GameObject Parent;

	public cUICostumeEnchantMaterialList CostumeEnchantMaterialUI;
	public cUICostumeEnchantLayout CostumeEnchantLayoutUI;
		
	public override void Awake() {
		GameObject topAdd = Util.makeTopAdd(TopAddInfo, MoneyCostType.HONOR, true, true, MoneyCostType.AP);
		if (topAdd != null)
			topAdd.transform.localScale = Vector3.one;
		mbUseDarkBG = false;
		base.Awake();
	}
	public override void Start() {
		base.Start();
		// The screen stays locked, without an image, until LocalDefine.WaitFrameDrop calls back.
		// The callback unlocks it and then calls CreateFinished.
		ScreenLock.Instance.LockWithoutImg();
		LocalDefine.WaitFrameDrop(()=>{
			ScreenLock.Instance.UnLock();
			CreateFinished();
		});
	}

	public void SetData(DataFormHero hero_data, tCostumeData my_costume_data)
    {
		cCostumeManager.Instance.CostumeEnchant.AddObserver(CostumeEnchantLayoutUI);
        cCostumeManager.Instance.CostumeEnchant.AddObserver(CostumeEnchantMaterialUI);

        CostumeEnchantMaterialUI.SetData(this, my_costume_data);
        CostumeEnchantLayoutUI.SetData(hero_data, my_costume_data, this);

    }

	public override void OnDestroy() {
		base.OnDestroy();
		cCostumeManager.Instance.CostumeEnchant.ClearObserver();
	}
	public override void ClosePopup() {
		cCostumeManager.Instance.CostumeEnchant.Reset();
		cCostumeManager.Instance.CostumeEnchant.ClearObserver();
		CostumeEnchantLayoutUI.doReset();
		CostumeEnchantLayoutUI.removeActor();
		Parent.SetActive(false);
		base.ClosePopup();
	}
}
