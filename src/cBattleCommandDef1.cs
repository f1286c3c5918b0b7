/*
 * Defines the defence command that selects up to two living heroes from fixed team slots, shows
 * the defence center text, and optionally shows an effect over each selected hero. The effect only
 * appears when the command form's effect type has bit 2 set. Each effect is taken from the object
 * pool by name and placed on the HUD over the hero's actor. All of them are held for the longest
 * effect lifetime, then completed together.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;


/**
 * @brief 防御1: 全員、全体防御力が0.7倍になり、最大HPの5%回復◆状態ｸﾘｱの確率30%◆敵全体の狙われ率がｱｯﾌﾟ
 **/
public class cBattleCommandDef1 : cBattleCommandHeroBase
{
	//コンストラクタ
	public cBattleCommandDef1(cBattleCoreBase core, cCommandDataLord data) : base(core, data) {}
	//指揮隊リスト作成
	public override void MakeHeroList()
	{
		// The command data decides whether heroes are taken from the user team or the enemy team.
		cTeamInfo team = Data.is_user_team ? mCore.UserTeam : mCore.EnemyTeam;
		// Only living heroes in slots (0,2) and (2,2) are added, so the list ends with zero, one
		// or two heroes.
		cHeroInfo hero = null;
		hero = team.GetHero(0, 2);
		if (hero != null && hero.IsDead == false) mHeroList.Add(hero);
		hero = team.GetHero(2, 2);
		if (hero != null && hero.IsDead == false) mHeroList.Add(hero);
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
		// Polls once per frame until the UI invokes the completion delegate, so the coroutine ends
		// only when the text display reports it has finished.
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
			float scale = 0.0027777778f * hud_camera.orthographicSize;
			
			for(int i = 0; i < mHeroList.Count; i++)
			{
				GameObject obj = cObjectPoolManager.Instance.Get(dataLord.form.text_effect_name);
				if(obj == null)
				{
					continue;
				}
				
				cActor actor  = cActorManager.Instance.GetActor(mHeroList[i]);
				
				// The actor's world position is projected to viewport coordinates by the battle
				// camera, then back into world space by the HUD camera, so the effect sits over
				// the hero on the HUD layer.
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
				
				cPoolObject timer = obj.GetComponent<cPoolObject>();
				time = Mathf.Max(time, timer.LifeTime);
				
				eff_list.Add(obj);
			}
			
			// time starts at -1 and only grows to the largest LifeTime. If no effect was spawned,
			// or every lifetime is zero or less, the wait falls back to 1 second.
			yield return new WaitForSeconds(time <= 0 ? 1.0f : time);
			
			for (int i = 0; i < eff_list.Count; i++)
			{
				eff_list[i].GetComponent<cPoolObject>().Complete();
			}
		}
	}
}
