/*
 * Popup for choosing which equipment is sold automatically by grade, type and special rank. Each
 * toggle inverts the matching flag in cAutoSellAndRegisterManager, and the sell button only
 * invokes a callback supplied by the caller.
 */
using UnityEngine;

public class cUIAutoSellEquip : PopupBase 
{
	public ResultHandler EquipSellCallback;

	public UIToggle[] CheckGrade;
	public UIToggle[] CheckType;
	public UIToggle[] CheckSpecial;

	#region Base Function

	void Start()
	{
		BuildUI();
	}
	#endregion

	void BuildUI()
	{
		for(int i = 0; i < CheckGrade.Length; ++i)
		{
			// Grades and specials are 1-based, so toggle 0 shows grade 1 or special 1, while types
			// are 0-based, matching the ids the click handlers pass below.
			CheckGrade[i].startsActive = cAutoSellAndRegisterManager.Instance.IsEquipSellByGrade(i + 1 );
		}

		for(int i = 0; i < CheckType.Length; ++i)
		{
			CheckType[i].startsActive = cAutoSellAndRegisterManager.Instance.IsEquipSellByType(i);
		}

		for(int i = 0; i < CheckSpecial.Length; ++i)
		{
			CheckSpecial[i].startsActive = cAutoSellAndRegisterManager.Instance.IsEquipSellBySpecial(i + 1 );
		}
	}

	#region 체크 버튼 콜백 함수
	// 등급체크
	void OnCheckEquipGrade1() { CheckEquipGrade(1); }
	void OnCheckEquipGrade2() { CheckEquipGrade(2); }
	void OnCheckEquipGrade3() { CheckEquipGrade(3); }
	void OnCheckEquipGrade4() { CheckEquipGrade(4); }
	void OnCheckEquipGrade5() { CheckEquipGrade(5); }
	void OnCheckEquipGrade6() { CheckEquipGrade(6); }
	
	void CheckEquipGrade(int equip_grade)
	{

		cAutoSellAndRegisterManager mamager = cAutoSellAndRegisterManager.Instance;

		// Reads and inverts the stored flag instead of the toggle state, relying on BuildUI having
		// set the toggles from the same flags.
		bool check = mamager.IsEquipSellByGrade(equip_grade);
		mamager.SetIsEquipSellByGrade(equip_grade, !check);
	}

	// 장비 종류체크
	void OnCheckEquipTypeWeapon() { CheckEquipType(0); }
	void OnCheckEquipTypeArmor() { CheckEquipType(1); }
	/// <summary>
	/// Type ids as wired by these handlers: 0 weapon, 1 armor, 2 accessory.
	/// </summary>
	void OnCheckEquipTypeAccessory() { CheckEquipType(2); }

	void CheckEquipType(int equip_type)
	{
		cAutoSellAndRegisterManager mamager = cAutoSellAndRegisterManager.Instance;

		bool check = mamager.IsEquipSellByType(equip_type);
		mamager.SetIsEquipSellByType(equip_type, !check);
	}

	// 장비 특수 체크
	void OnCheckEquipSpecialNormal() { CheckEquipSpecial(1); }
	void OnCheckEquipSpecialRare() { CheckEquipSpecial(2); }
	void OnCheckEquipSpecialHero() { CheckEquipSpecial(3); }
	/// <summary>
	/// Special ids run from 1 to 4 and line up with CheckSpecial[0..3] in BuildUI.
	/// </summary>
	void OnCheckEquipSpecialLegend() { CheckEquipSpecial(4); }

	void CheckEquipSpecial(int equip_special)
	{
		cAutoSellAndRegisterManager mamager = cAutoSellAndRegisterManager.Instance;

		bool check = mamager.IsEquipSellBySpecial( equip_special );
		mamager.SetIsEquipSellBySpecial(equip_special, !check);
	}
	#endregion

	// 알아서 판매 클릭
	void OnEquipSell()
	{
		if( null != EquipSellCallback )
		{
			EquipSellCallback();
		}

	}
}
