/*
 * Shows a combo-skill cut-in. SetData hides every frame and effect, fills the user and enemy icons
 * right-aligned in their slot arrays, turns on the effect matching each side's member count, and
 * sets the title and description. Run then plays the sound and the set_skill_1 clip and returns
 * the clip's length so the caller can wait.
 */
using UnityEngine;
using System.Collections.Generic;

public class cUIComboSkill : MonoBehaviour {
	// コンボスキル名
	public UILabel Title;
	
	// コンボスキルの効果
	public UILabel Desc;
	
	// 味方発動のコンボスキルのキャラクターアイコン[5]
	public UITexture[] UserHeroIcon;
	// 敵発動のコンボスキルのキャラクターアイコン[5]
	public UITexture[] EnemyHeroIcon;

	// 味方発動のコンボスキルのアイコンフレーム[5]
	public GameObject[] UserHero;
	// 敵発動のコンボスキルのアイコンフレーム[5]
	public GameObject[] EnemyHero;

	// 味方発動のコンボスキルの演出[4]
	public GameObject[] UserEffect;
	// 敵発動のコンボスキルの演出[4]
	public GameObject[] EnemyEffect;

	/**
	 * 演出開始時にSE制御の関係でコールしてあげる。
	 */
	private void PlaySound() {
		ESoundManager.Instance.Play( 1772, false);
	}

	private void Init() {
		// 表示を消す
		for( int i = 0; i < UserHero.Length; ++i ) {
			UserHero[i].SetActive( false); 
		}
		// 表示を消す
		for( int i = 0; i < EnemyHero.Length; ++i ) {
			EnemyHero[i].SetActive( false); 
		}
		// 表示を消す
		for( int i = 0; i < UserEffect.Length; ++i ) {
			UserEffect[i].SetActive( false); 
		}
		// 表示を消す
		for( int i = 0; i < EnemyEffect.Length; ++i ) {
			EnemyEffect[i].SetActive( false); 
		}
	}

	/// <summary>
	/// Init runs first, so frames and effects left from an earlier call are cleared before the new
	/// members are shown.
	/// </summary>
	public void SetData( List<cHeroInfo> user_hero, List<cHeroInfo> enemy_hero, DataFormComboSkill combo_skill) {
		Init();
		SetUserHero(user_hero);
		SetEnemyHero(enemy_hero);
		SetComboSkill(combo_skill);
	}

	/**
	 * ユーザー側メンバーの表示
	 */
	private void SetUserHero(List<cHeroInfo> hero_list) {
		// A null list counts as zero members, so nothing is shown for that side.
		int hero_list_num = (hero_list == null ? 0 : hero_list.Count);

		// Icons fill the last slots: with 5 slots and 3 heroes, indices 2, 3 and 4 are used.
		for( int i = 0; i < hero_list_num; ++i ) {

			// 先頭からは使わない(使う可能性もあるが)
			int idx = UserHero.Length - hero_list_num + i; 

			// 表示をする
			UserHero[idx].SetActive( true); 

			UserHeroIcon[idx].mainTexture = Util.getFaceTex(hero_list[i].hero_data, hero_list[i].CostumeInfo.costume_info_no);
		}

		// The effect index is the member count minus 2, so 2 members light effect 0 and 5 light
		// effect 3. Fewer than 2 light none.
		if (hero_list_num >= 2) {
			UserEffect[hero_list_num - 2].SetActive(true);
		}
	}

	/**
	 * 敵陣側メンバーの表示
	 */
	private void SetEnemyHero(List<cHeroInfo> hero_list) {
		int enemyNum = (hero_list == null ? 0 : hero_list.Count);

		// 演出が崩れてしまうので5体まで
		enemyNum = Mathf.Min(5, enemyNum);

		for( int i = 0; i < enemyNum; ++i ) {
			// 先頭からは使わない(使う可能性もあるが)
			int idx = EnemyHero.Length - enemyNum + i;

			// 表示をする
			EnemyHero[idx].SetActive( true); 

			EnemyHeroIcon[idx].mainTexture = Util.getFaceTex(hero_list[i].hero_data, hero_list[i].CostumeInfo.costume_info_no);
		}

		if (enemyNum >= 2) {
			this.EnemyEffect[enemyNum - 2].SetActive(true);
		}
	}
	
	private void SetComboSkill(DataFormComboSkill combo_skill) {
		this.Title.text = combo_skill.name;
		this.Desc.text = combo_skill.desc2;
	}
	
	public float Run() {
		PlaySound();

		string stateName = "set_skill_1";
		AnimationClip clip = this.GetComponent<Animation>().GetClip(stateName);
		this.GetComponent<Animation>().Play(stateName);
		// Returns the clip length in seconds for the caller's wait.
		return clip.length;
	}
}
