/*
 * Builds a lord attack command: it picks one random living hero from the issuing side's team,
 * shows a center attack banner and waits for its callback, then, when the form's effect flags
 * allow, places pooled effects over the chosen heroes in HUD space and returns them to the pool
 * afterwards. ShowHeroEffect reads mHeroList, so it places no effect unless MakeHeroList has added
 * a hero.
 */
using UnityEngine;

public class cBattleCommandAtk2 : cBattleCommandHeroBase
{
	public cBattleCommandAtk2(cBattleCoreBase core, cCommandDataLord data)
		: base(core, data)
	{
	}

	public override void MakeHeroList()
	{
		// When the command is not from the user team, the enemy team is used.
		cTeamInfo teamInfo = (!Data.is_user_team) ? mCore.EnemyTeam : mCore.UserTeam;
		cHeroInfo randomHero = GetRandomHero(teamInfo.GetHeroListWithAlive());
		// With no living hero, the list stays empty.
		if (randomHero != null)
		{
			mHeroList.Add(randomHero);
		}
	}

	public override System.Collections.IEnumerator ShowCenterText()
	{
		bool is_center_text_end = false;
		View.BattleUI.ShowCenterText(cUIBattleMain.ECenterTextKey.CommandAttack, 0f, delegate
		{
			is_center_text_end = true;
		});
		// Yields one frame per loop until the banner callback sets the flag.
		while (!is_center_text_end)
		{
			yield return 0;
		}
	}

	public override System.Collections.IEnumerator ShowHeroEffect()
	{
		cCommandDataLord data = Data as cCommandDataLord;
		// Bit value 2 of text_effect_type turns on the hero effect.
		if (data != null && (data.form.text_effect_type & 2) == 2)
		{
			Camera main_camera = cBattleView.CurrentCamera;
			Camera hud_camera = View.BattleUI.HudUICamera;
			System.Collections.Generic.List<GameObject> eff_list = new System.Collections.Generic.List<GameObject>();
			float time = -1f;
			// Scale is proportional to the HUD camera's orthographic size: a size of 360 gives a
			// scale of 1.
			float scale = 0.0027777778f * hud_camera.orthographicSize;
			for (int i = 0; i < mHeroList.Count; i++)
			{
				GameObject effectObject = cObjectPoolManager.Instance.Get(data.form.text_effect_name);
				if (effectObject != null)
				{
					cActor actor = cActorManager.Instance.GetActor(mHeroList[i]);
					Vector3 position = actor.FreezeSpine.position;
					// Maps the hero's world position to viewport space, then to HUD world space,
					// so the effect overlays the hero on screen.
					position = main_camera.WorldToViewportPoint(position);
					position = hud_camera.ViewportToWorldPoint(position);
					effectObject.transform.parent = null;
					effectObject.transform.position = position;
					effectObject.transform.rotation = hud_camera.transform.rotation;
					effectObject.transform.localScale = new Vector3(scale, scale, scale);
					effectObject.SetActive(true);
					cEffectManager.SetEffectScale(effectObject);
					NGUITools.SetLayer(effectObject, hud_camera.gameObject.layer);
					StartCoroutine(LocalDefine.PlayAnimationWithoutTimescale(effectObject, "wakeup"));
					cPoolObject poolObject = effectObject.GetComponent<cPoolObject>();
					time = Mathf.Max(time, poolObject.LifeTime);
					eff_list.Add(effectObject);
				}
			}
			// Waits for the longest effect lifetime, or 1 second when no effect gave a positive
			// lifetime.
			yield return new WaitForSeconds((time > 0f) ? time : 1f);
			for (int j = 0; j < eff_list.Count; j++)
			{
				eff_list[j].GetComponent<cPoolObject>().Complete();
			}
		}
	}
}
