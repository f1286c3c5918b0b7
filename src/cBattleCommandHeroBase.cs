/*
 * Base class for commands that apply additives to the heroes in their list. RunImpl ends early,
 * resets the command state and invokes the callback when the list is empty or all heroes are dead.
 * Otherwise it attaches up to three additives from the command form to each living hero and
 * registers the command data on that hero.
 */
using System;
using System.Collections.Generic;
using System.Collections;


/**
 * @breif 武将に有効な指揮のベース
 **/
public abstract class cBattleCommandHeroBase : cBattleCommandUserCommandBase
{
	//コンストラクタ
	public cBattleCommandHeroBase(cBattleCoreBase core, cCommandDataLord data) : base(core, data) {}

	/**
	 * @brief 実行
	 **/
	protected override IEnumerator RunImpl(FinishDelegate callback)
	{
		List<cHeroInfo> hero_list = GetHeroList();
		
		// On this early path the command state is reset to None, so the command is not left marked
		// active without effect.
		if (hero_list.Count <= 0 || IsAllDead(hero_list))
		{
			if(Data != null) Data.state = cCommandDataBase.EState.None;
			if (callback != null) callback();
			yield break;
		}

		cCommandDataLord data = Data as cCommandDataLord;
		
		// Only the first additive created across all heroes gets the RemoveCallback. Removing that
		// one additive resets the command state.
		bool remove_callback_set = false;
		for (int i = 0; i < hero_list.Count; i++)
		{
			cHeroInfo hero = hero_list[i];
			if (hero.IsDead) continue;
			
			// The form has three additive slots. A slot with no matching additive info is skipped.
			for (int n = 0; n < 3; n++)
			{
				DataFormAdditiveInfo additive_info_data = GameData.Instance.mAdditiveInfo.Get(data.form.additive_info_no[n]);
				if (additive_info_data == null) continue;
				
				cAdditiveBase additive = cAdditiveFactory.GetAdditive(additive_info_data.additive_info_no, null, hero, true);
				
				//除去されたタイミングでコマンドデータ削除
				if (!remove_callback_set)
				{
					remove_callback_set = true;
					additive.RemoveCallback = delegate()
					{
						if(Data != null) Data.state = cCommandDataBase.EState.None;
					};
				}
				
				hero.HeroAdditiveManager.Add(additive);
			}
			
			hero.AddLordCommandData(Data);
		}
		
		if (callback != null) callback();
	}
	
	// 指揮に有効になる選択タイプを返す
	public override cBattleCommandHeroSelector.ESelectType GetHeroSelectorType()
	{
		cCommandDataLord data = Data as cCommandDataLord;
		return (cBattleCommandHeroSelector.ESelectType)data.form.use_selector;
	}
}
