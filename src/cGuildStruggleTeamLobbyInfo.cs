/*
 * Fills a guild-struggle lobby panel for the castle space the struggle manager currently points
 * at. SetData runs BuildUI, which writes the title and mission text and then picks an NPC-held
 * view or an occupier view, depending on whether search data exists for the space number.
 * BuildHeroUI places temp heroes in the hero slots, overlays heroes from the enemy info's
 * mercenary list when present, and hands the per-slot heroes to BuildAverageStat for the attack
 * and defence labels. All data is read at call time from the cGuildStruggleManager and GameData
 * singletons.
 */
using UnityEngine;
using System.Collections.Generic;

public class cGuildStruggleTeamLobbyInfo : MonoBehaviour
{
	/// <summary>
	/// 점령자 정보
	/// </summary>
	public	GameObject	OccupyInfoParent;
	public	GameObject	OccupyNPC;
	public	UILabel		CitySpaceName;

	public	UITexture	HeroIcon;
	public	UILabel		LevelName;
	public	UITexture	GuildIcon;
	public	UILabel		GuildName;
	public	UILabel		DecreaseStatus;				// "위치 효과에 의해 스텟 약화 적용: 30%"
	public	GameObject	HaveHireSoldier;
	public	UILabel		AttackStat;
	public	UILabel		DefenceStat;
	/// <summary>
	/// 용병 정보
	/// </summary>
	public	cUIStruggleSpaceHeroInfo [] Heros;

	public	UILabel		MissionDesc;									// "특수임무 내용" ex) 기본설명 눌러서 특수임무 수행하자.
	
	/// <summary>
	/// The only public entry; calling it again rebuilds every label from the manager's current
	/// state.
	/// </summary>
	public void SetData()
	{
		BuildUI();
	}


	void BuildUI()
	{
		// 상단 제목 정리
		DataFormGuildCastleSpaceInfo castle			=	cGuildStruggleManager.Instance.CurrCastleSpace;
		DataFormGuildCastleInfo		 dataCastle		=	GameData.Instance.mGuildCastleInfo.Get( castle.castle_info_no );
		
		// The title is written only when castle data is found for the space's castle_info_no;
		// otherwise it keeps its previous text.
		if( dataCastle != null ) {
			CitySpaceName.text = dataCastle.castle_name + " " + DataString.Get("UI_TEXT_GUILD_STRUGGLE_SPACE") +" "+ castle.space_num + " " + DataString.Get("UI_TEXT_INFORMATION");
		}
		
		// 임무
		DataFormMission dataMission		=	GameData.Instance.mMission.Get( castle.mission_info_no );
		if (dataMission != null) {
			MissionDesc.text			=	dataMission.mission_desc;
		}
		
		// A space with no search data is shown as NPC-held, with a temp hero face and temp heroes
		// only; otherwise the occupier's details are shown.
		tGuildStruggleSpaceSearch.tCastleSpaceData spaceData = cGuildStruggleManager.Instance.SpaceSearch.GetCastleSpaceData(castle.space_num);
		if (null == spaceData) {
			List<cHeroInfo> heroList	 =	cGuildStruggleManager.Instance.GetTempHeroList( dataCastle.grade_type );
			if (heroList.Count > 0) {
				HeroIcon.mainTexture			=	Util.getFaceTex( heroList[0].hero_info_no, 0 );
			}
			OccupyInfoParent.SetActive(false);
			OccupyNPC.SetActive(true);
			BuildHeroUI (dataCastle, true);
			HaveHireSoldier.SetActive(false);
		}
		else {
			OccupyInfoParent.SetActive(true);
			OccupyNPC.SetActive(false);
			
			// A leader number of 0 or less falls back to the first temp hero's face with costume
			// 0.
			if (spaceData.leader_mercenary_info_no > 0) {
				HeroIcon.mainTexture		=	Util.getFaceTex( spaceData.leader_mercenary_info_no, spaceData.leader_costume_info_no );
			}
			else {
				List<cHeroInfo> heroList	 =	cGuildStruggleManager.Instance.GetTempHeroList( dataCastle.grade_type );
				if (heroList.Count > 0) {
					HeroIcon.mainTexture		=	Util.getFaceTex( heroList[0].hero_info_no, 0 );
				}
			}
			
			LevelName.text		=	"Lv" + spaceData.user_level + " " + spaceData.nick_name;
			GuildIcon.mainTexture		=	Util.getGuildSymbolTex( spaceData.guild_icon );
			GuildName.text		=	spaceData.guild_name;
			// The penalty percentage replaces the <>NUM<> token in the localized string.
			DecreaseStatus.text	=	DataString.Get("UI_TEXT_PENALTY_STATUS_DESC", "<>NUM<>", spaceData.penalty_percent);
			
		 	tGuildStruggleEnemyInfo enemyInfo = cGuildStruggleManager.Instance.EnemyInfo;
		 	// Returning here skips the hire soldier indicator and the hero slots, so they keep
		 	// whatever the previous build set.
		 	if (null == enemyInfo)
		 		return;
		 	// The soldier indicator shows only when the battle JSON has a non-empty
		 	// hire_soldier_list.
		 	if (
				enemyInfo.battle_info_json.ContainKey("hire_soldier_list")
				&& enemyInfo.battle_info_json["hire_soldier_list"].Count > 0) {
		 		HaveHireSoldier.SetActive(true);
		 	}
		 	else {
		 		HaveHireSoldier.SetActive(false);
		 	}
			
			BuildHeroUI (dataCastle);
		}
	}
	
	
	// 공격 방어력 표시
	void BuildHeroUI( DataFormGuildCastleInfo castle_form, bool is_force_temp_hero = false)
	{
		LitJson.JsonData	json_data		=	(cGuildStruggleManager.Instance.EnemyInfo != null) ? cGuildStruggleManager.Instance.EnemyInfo.mercenary_list : null;
		// Temp hero rows are looked up at grade_type plus 4; for example, grade_type 1 reads row
		// 5.
		DataFormTempPostingHero dataTempPostingHero	=	GameData.Instance.mTempPostingHero.Get( 4 + castle_form.grade_type );	// 임시 등용 장수

		// Keyed by slot index: temp heroes fill it first, and server heroes later overwrite the
		// same keys.
		Dictionary<int, cHeroInfo>	dic_enemy_hero		=	new Dictionary<int, cHeroInfo>();

		// 임시 영웅 부터 설정
		for (int i = 0; i < Heros.Length; i++) {
			// A missing temp hero row stops the loop, while a missing hero entry only skips that
			// slot.
			if (dataTempPostingHero == null)	break;
			
			// Reads one temp hero per UI slot, so the row's heros array needs at least
			// Heros.Length entries.
			int				hero_info_no	=	dataTempPostingHero.heros[i];
			DataFormHero	data_hero		=	cDataUtil.GetDataFormHero( hero_info_no );
			if (data_hero == null)	continue;
			
			int				level			=	data_hero.maxLv;
			
			Heros[i].SetHero(hero_info_no, level, 0, false, true);

			// Each temp hero enters the average at its data's maximum level.
			cHeroInfo	enemyHero			=	new cHeroInfo(-2, data_hero);
			enemyHero.LevelInfo.Level		=	level;
			dic_enemy_hero.Add(i, enemyHero);
		}

		// For an NPC-held space only the temp heroes are shown and averaged.
		if (is_force_temp_hero)
		{
			BuildAverageStat (dic_enemy_hero);
			return;
		}

		// 유저 영웅 로딩
		bool is_already_set		=	false;
		//정보가 있을 경우
		if (json_data != null) {
			for( int i = 0; i < json_data.Count; i++ ){
				// slot_no indexes Heros directly, so it must be a valid slot index.
				int	slot_no			=	(int)json_data[i]["slot_no"];
				int	hero_info_no	=	(int)json_data[i]["mercenary_info_no"];
				int level			=	(int)json_data[i]["level"];
				int	strengthen		=	(int)json_data[i]["strengthen"];
				bool is_leader		=	((int)json_data[i]["is_leader"] == 1);
				int				costume_info_no = 0;
				if( json_data[i].ContainKey("costume_info_no"))
				{
					costume_info_no = (int)json_data[i]["costume_info_no"];
				}
				
				if (is_leader)	is_already_set	=	true;
				Heros[slot_no].SetHero(hero_info_no, level, strengthen, is_leader, false, costume_info_no );

				// Replacing by slot key lets a server hero supersede the temp hero in its slot,
				// while slots without server data keep the temp hero in the average.
				cHeroInfo			enemyHero			=	LocalDefine.AddDetailHero( json_data[i],false );
				if (dic_enemy_hero.ContainsKey(slot_no)) {
					dic_enemy_hero[slot_no] = enemyHero;
				}
				else {
					dic_enemy_hero.Add(slot_no, enemyHero);
				}
			}
		}
		
		// When no server hero is flagged as leader, slot 0 is marked as leader.
		if (is_already_set == false) {
			Heros[0].SetLeader(true);
		}
		
		BuildAverageStat (dic_enemy_hero);
	}
	
	
	void BuildAverageStat(Dictionary<int, cHeroInfo> dic_enemy_hero)
	{
		int str = 0;
		int intel = 0;
		int def = 0;
		foreach(KeyValuePair<int, cHeroInfo> kv in dic_enemy_hero ) {
			str += kv.Value.status.STR;
			intel += kv.Value.status.INT;
			def += kv.Value.status.DEF;
		}

		// Physical attack weights STR 0.7 and INT 0.3, magic the reverse, and the label shows
		// their mean per hero. Example: STR 100 and INT 50 over 2 heroes give physical 85, magic
		// 65, mean 75, shown as 37 after truncation.
		float atkPhisical = (str * 0.7f + intel * 0.3f);
		float atkMagic = (str * 0.3f + intel * 0.7f);
		AttackStat.text = ((int)((atkPhisical + atkMagic) * 0.5f / dic_enemy_hero.Count)).ToString();
		// Integer division truncates; for example, a DEF total of 7 over 2 heroes shows 3.
		DefenceStat.text = (def / dic_enemy_hero.Count).ToString();
	}
}
