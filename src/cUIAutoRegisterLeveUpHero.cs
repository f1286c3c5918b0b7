/*
 * Popup that shows and toggles the auto-register-hero options kept in cAutoSellAndRegisterManager,
 * and hands the register click to a callback supplied by the caller.
 */
using UnityEngine;

public class cUIAutoRegisterLeveUpHero : PopupBase 
{
	public ResultHandler AutoRegisterHeroCallback;

	public UIToggle[] CheckGrade;
	public UIToggle CheckOnlyLevelUpHeroPriority;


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
			// Toggle i shows grade i + 1, so CheckGrade[0] shows grade 1; the array order must
			// match the grades.
			CheckGrade[i].startsActive = cAutoSellAndRegisterManager.Instance.IsAutoRegisterHeroByGrade(i + 1 );
		}

		CheckOnlyLevelUpHeroPriority.startsActive = cAutoSellAndRegisterManager.Instance.IsOnlyLevelUpHeroPriority;
	}

	#region 체크 버튼 콜백 함수
	// 등급체크
	void OnCheckHeroGrade1() { CheckHeroGrade(1); }
	void OnCheckHeroGrade2() { CheckHeroGrade(2); }
	void OnCheckHeroGrade3() { CheckHeroGrade(3); }
	void OnCheckHeroGrade4() { CheckHeroGrade(4); }
	void OnCheckHeroGrade5() { CheckHeroGrade(5); }
	void OnCheckHeroGrade6() { CheckHeroGrade(6); }

	void CheckHeroGrade(int hero_grade)
	{
		cAutoSellAndRegisterManager mamager = cAutoSellAndRegisterManager.Instance;

		// Flips the manager's stored value instead of reading the toggle, so the two stay in step
		// only because BuildUI seeded the toggles from the manager.
		bool check = mamager.IsAutoRegisterHeroByGrade(hero_grade);
		mamager.SetIsAutoRegisterHeroByGrade(hero_grade, !check);
	}
	// 최우선 레벨업 영웅만 보유 체크
	void OnCheckOnlyLevelUpHeroPriority()
	{
		cAutoSellAndRegisterManager mamager = cAutoSellAndRegisterManager.Instance;
		
		bool check = mamager.IsOnlyLevelUpHeroPriority;
		mamager.SetIsOnlyLevelUpHeroPriority(!check);
	}

	#endregion

	// 알아서 등록 클릭
    void OnRegisterLevelUpHero()
	{
        // 레벨업 영웅 아이템 알아서 등록하기
		if( null != AutoRegisterHeroCallback )
		{
			// Nothing happens when no callback was assigned.
			AutoRegisterHeroCallback();
		}

    }
}
