/*
 * Defines a defence command that gives its effect to exactly one living hero, chosen by checking
 * slot tiers in a fixed order. The first tier with any living hero wins, and GetRandomHero picks
 * one hero from that tier. The command then shows the defence center text. When bit 2 of the
 * form's effect type is set, it also places a pooled effect over the chosen hero on the HUD. That
 * effect plays its "giant" animation, is held for its lifetime, and is then completed.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;


/**
 * @brief 防御3: 一番たてに居るもの対象、防御力が0.7倍、50%位の確率で攻撃される◆ただし、一番たてが隊に複数居たら、その中からランダムに1人が対象
 **/
public class cBattleCommandDef3 : cBattleCommandHeroBase
{
	//コンストラクタ
	public cBattleCommandDef3(cBattleCoreBase core, cCommandDataLord data) : base(core, data) {}
	
	//指揮隊リスト生成
	public override void MakeHeroList()
	{
		cTeamInfo team = (Data.is_user_team) ? mCore.UserTeam : mCore.EnemyTeam;
		
		cHeroInfo hero = null;
		
		//指揮隊リスト作成
		List<cHeroInfo> targetHero = new List<cHeroInfo>();
		
		// 1:最優先の位置を確認
		hero = team.GetHero(0, 0);
		if(hero != null && hero.IsDead == false) targetHero.Add(hero);
		hero = team.GetHero(2, 0);
		if(hero != null && hero.IsDead == false) targetHero.Add(hero);
		// Example: if (0,0) is dead and (2,0) is alive, targetHero holds one hero and that hero is
		// chosen. Later tiers are not checked at all.
		if(targetHero.Count > 0)
		{
			mHeroList.Add(GetRandomHero(targetHero));
			return;
		}
		
		// 2:次の位置を確認
		hero = team.GetHero(1, 1);
		if(hero != null && hero.IsDead == false) targetHero.Add(hero);
		// Reaching this point means targetHero is still empty, so (1,1) is the only candidate in
		// this tier.
		if(targetHero.Count > 0)
		{
			mHeroList.Add(GetRandomHero(targetHero));
			return;
		}
		
		// 3:最後の位置を確認
		hero = team.GetHero(0, 2);
		if(hero != null && hero.IsDead == false) targetHero.Add(hero);
		hero = team.GetHero(2, 2);
		if(hero != null && hero.IsDead == false) targetHero.Add(hero);
		// If no slot in any tier holds a living hero, mHeroList is left unchanged.
		if(targetHero.Count > 0)
		{
			mHeroList.Add(GetRandomHero(targetHero));
			return;
		}
	}
	
	/**
	 * @brief 演出：名称を表示
	 **/
	public override IEnumerator ShowCenterText()
	{
		bool is_center_text_end = false;
		View.BattleUI.ShowCenterText(cUIBattleMain.ECenterTextKey.CommandDefence, 0f, 
		                             delegate() 
		                             {
			is_center_text_end = true;
		});
		// Waits one frame per pass until the center-text completion delegate sets the flag.
		while (is_center_text_end == false)
		{
			yield return 0;
		}
	}

	/**
	 * @brief 演出：指揮隊のメンバーにエフェクト表示
	 **/
	public override IEnumerator ShowHeroEffect()
	{
		//アッパー用
		cCommandDataLord dataLord = Data as cCommandDataLord;
		if (dataLord != null && (dataLord.form.text_effect_type & 2) == 2)
		{
			
			//アッパー処理
			Camera main_camera = cBattleView.CurrentCamera;
			Camera hud_camera = View.BattleUI.HudUICamera;
			
			// オブジェクト取得
			List<GameObject> eff_list = new List<GameObject>();
			
			float time = -1f;
			// The effect scale grows in proportion to the HUD camera's orthographic size, which
			// keeps its apparent size consistent across HUD camera setups.
			float scale = 0.0027777778f * hud_camera.orthographicSize;
			
			for(int i = 0; i < mHeroList.Count; i++)
			{
				GameObject obj = cObjectPoolManager.Instance.Get(dataLord.form.text_effect_name);
				if(obj == null)
				{
					continue;
				}
				
				cActor actor  = cActorManager.Instance.GetActor(mHeroList[i]);
				
				Vector3 pos = actor.FreezeSpine.position;
				pos = main_camera.WorldToViewportPoint(pos);
				pos = hud_camera.ViewportToWorldPoint(pos);
				
				obj.transform.parent    = null;
				obj.transform.position  = pos;
				obj.transform.rotation  = hud_camera.transform.rotation;
				obj.transform.localScale = new Vector3(scale, scale, scale);
				obj.SetActive(true);
				cEffectManager.SetEffectScale(obj);
				NGUITools.SetLayer(obj, hud_camera.gameObject.layer);
				// The animation runs in its own coroutine and ignores the timescale, so it still
				// plays if battle time is slowed. It does not delay the loop.
				StartCoroutine(LocalDefine.PlayAnimationWithoutTimescale(obj, "giant", false, null));
				
				cPoolObject timer = obj.GetComponent<cPoolObject>();
				time = Mathf.Max(time, timer.LifeTime);
				
				eff_list.Add(obj);
			}
			
			// The wait uses the longest LifeTime among spawned effects, or 1 second when none were
			// spawned or no lifetime is positive.
			yield return new WaitForSeconds(time <= 0 ? 1.0f : time);
			
			for (int i = 0; i < eff_list.Count; i++)
			{
				eff_list[i].GetComponent<cPoolObject>().Complete();
			}
		}
	}
}
