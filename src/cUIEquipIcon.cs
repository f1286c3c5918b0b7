using UnityEngine;

/// <summary>
/// Serialized group of widgets that show one equipment material slot.
/// </summary>
[System.Serializable]
public class cUIEquipIcon {
	public UISprite				mMatIcon;				// 필요한 장비재료 배경
	public UIImageButton		mMaterial;				// 장비재료 버튼
	public UILabel				mMatName;				// 장비재료 이름			// 1. 장비명/종류
	public UISprite				mMatGrade;				// 등급 이미지 출력		
	public UILabel				mMatEnchant;			// 강화 단계
	public GameObject			mMatRare;				// 옵션옵티마 장비 마크 
	public UILabel				MatSpecialType;			// 옵티마 장비 명
	public UILabel				mMatSuccessRate;

	/// <summary>
	/// Each slot object has a matching empty-state object.
	/// </summary>
	public GameObject mSlot1;
	public GameObject mEmpty1;
	public GameObject mSlot2;
	public GameObject mEmpty2;
	public GameObject EmperorSlot;
	public GameObject EmperorEmpty;
}
