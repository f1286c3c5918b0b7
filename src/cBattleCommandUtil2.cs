using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 유틸성 커맨드 : 완전 추방
public class cBattleCommandUtil2 : cBattleCommandHeroBase
{
	public cBattleCommandUtil2(cBattleCoreBase core, cCommandDataLord data) : base(core, data)
	{
	}
	
	// 대상 캐릭터 선정
	public override void MakeHeroList()
	{
		// 적용 포지션
		cTeamInfo hero_team = Data.is_user_team ? mCore.EnemyTeam : mCore.UserTeam;
		
		// Targets the opposing side: a user command banishes an enemy hero.
		List<cHeroInfo> list = hero_team.GetHeroListWithAlive();
		List<cHeroInfo> target_list = new List<cHeroInfo>();
		for(int i=0; i<list.Count; ++i)
		{
			// Already-exiled heroes are skipped so nobody is banished twice. If all are exiled,
			// mHeroList gets nothing.
			if(list[i].IsExile == true)
				continue;
			target_list.Add(list[i]);
		}
		
		// 대상 캐릭터를 무작위로 한명
		cHeroInfo random_hero = GetRandomHero(target_list);
		// 대상에 추가
		if(random_hero != null)
			mHeroList.Add(random_hero);
	}
	
	public override IEnumerator ShowCenterText()
	{
		bool is_center_text_end = false;
		// The flag is set by the completion callback, and the coroutine polls it every frame.
		View.BattleUI.ShowCenterText(cUIBattleMain.ECenterTextKey.CommandUtil, 0.0f, delegate() {
			is_center_text_end = true;
		});
		
		while(is_center_text_end == false) // 연출 끝까지 대기합니다.
			yield return 0;
	}
	
	// 실제 처리되는 대상에게 연출 출력
	public override IEnumerator ShowHeroEffect()
	{
		// 명령 데이터를 선언합니다.
		cCommandDataLord data = Data as cCommandDataLord;
		
		// 데이터가 있는 경우에만 처리
		if(data != null && (data.form.text_effect_type & 2) == 2)
		{
			// 메인카메라를 선언합니다.
			Camera main_camera = cBattleView.CurrentCamera;
			Camera hud_camera = View.BattleUI.HudUICamera;
			
			List<GameObject> eff_list = new List<GameObject>();

			// 최대 연출 시간 정보
			float time = -1.0f;

			// 16 : 9 기준(...?)
			float scale = 1.6f / 576.0f * hud_camera.orthographicSize;

			// 대상 캐릭터 순회
			for(int i = 0; i < mHeroList.Count; ++i)
			{
				// 풀링 이펙트 오브젝트를 가지고 옵니다.
				GameObject obj = cObjectPoolManager.Instance.Get(data.form.text_effect_name, -1.0f);
				// If the pool returns nothing, this hero gets no effect and is left out of
				// eff_list and the wait time.
				if(obj == null)
					continue;

				cActor actor = cActorManager.Instance.GetActor(mHeroList[i]);

				// 월드 좌표계를 가지고 옵니다.
				Vector3 pos = actor.FreezeSpine.position;

				// 게임오브젝트의 위치를 결정합니다.
				pos = main_camera.WorldToViewportPoint(pos);
				// World to viewport to HUD world, so the kick-out effect overlays the hero on
				// screen.
				pos = hud_camera.ViewportToWorldPoint(pos);

				// 객체의 위치를 결정합니다.
				obj.transform.parent = null;
				obj.transform.position = pos;
				obj.transform.rotation = hud_camera.transform.rotation;
				obj.transform.localScale = new Vector3(scale, scale, scale);
				obj.SetActive(true);
				cEffectManager.SetEffectScale(obj);

				// 연출의 레이도 세팅
				NGUITools.SetLayer(obj, hud_camera.gameObject.layer);

				// 연출의 진행
				StartCoroutine(LocalDefine.PlayAnimationWithoutTimescale(obj, "kickout", false, null));

				// 연출을 출력합니다.
				cPoolObject timer = obj.GetComponent<cPoolObject>();
				// The longest lifetime sets the wait. If it stays at or below zero, the wait is 1
				// second.
				time = Mathf.Max(time, timer.LifeTime);
				eff_list.Add(obj);
			}

			// 연출의 시간만큼 대기
			yield return new WaitForSeconds((time <= 0.0f) ? 1.0f : time);

			// 종료 처리를 수행합니다.
			for(int i = 0; i < eff_list.Count; ++i)
				eff_list[i].GetComponent<cPoolObject>().Complete();
		}
	}
}
