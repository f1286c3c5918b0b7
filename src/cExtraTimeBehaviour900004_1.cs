/*
 * Rotates a hero through three skill sets, each with its own animation and bone effects, using a
 * static index shared by every instance. Run plays the phase animation for the next index and
 * waits for its length. It then calls SetSkillWithIndex, which removes the hero's dependent
 * additives, swaps the skill set, re-applies additives for the new passive skills and replaces the
 * attached effects. InitSkillIndex seeds the starting index from the battle random source.
 * SetSkillIndex sets the index directly.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class cExtraTimeBehaviour900004_1 : cBattleCommandExtraBase {
    /// <summary>
    /// Indexes gSkillInfoNo and gAnimName, and is the inner index of gEffectName.
    /// </summary>
    private static int gSkillIndex = 0;
    private static int[] gSkillInfoNo = new int[] {
        900004, 90900004, 91900004
    };

    /// <summary>
    /// The outer index pairs with gEffectBone and the inner index with the skill index.
    /// </summary>
    private static string[][] gEffectName = new string[][] {
        new string[] {
            "myungwang_main_fase_fire", "myungwang_main_fase_ice",
            "myungwang_main_fase_earth"
        },
        new string[] {
            "myungwang_sub_fase_fire", "myungwang_sub_fase_ice",
            "myungwang_sub_fase_earth"
        }

    };

    private static string[] gAnimName = new string[] {
        "phase_fire", "phase_blue", "phase_green"
    };

    private static string[] gEffectBone = new string[] {
        "Bip01", "Bip02"
    };

    /// <summary>
    /// Holds the currently attached effects so the next swap can return them to the pool.
    /// </summary>
    private static GameObject[] gEffects;

    public static void InitSkillIndex() {
        gSkillIndex = cBattleRandom.Range(0, gSkillInfoNo.Length);
    }

    public static int GetSkillIndex() {
        return gSkillIndex;
    }

    public static void SetSkillIndex(int idx) {
        gSkillIndex = idx;
    }

    public cExtraTimeBehaviour900004_1(cBattleCoreBase core,
        cExtraTimeData data) :
        base(core, data) {
    }

    public override IEnumerator Run() {
        // The animation is chosen for the next index before the skill set changes.
        int index = GetSkillInfoIndex();
        cActor actor = cActorManager.Instance.GetActor(Data.HeroInfo);
        
        actor.PlayAnimation(new cActorAnimationTransition(
            gAnimName[index], gAnimName[index], false, 0.1f, 0f));
        actor.NextAnimation(new cActorAnimationTransition(
            "idle", "idle", true, 0.1f, 0f));
        actor.RunAnimationEvent(false);

        // The skill swap waits until the phase animation has played through.
        yield return new WaitForSeconds(actor.GetCurrentAnimationTime());

        SetSkillWithIndex(Data.HeroInfo, index);
        if (OnFinished != null) {
			OnFinished();
		}
    }

    public static void SetSkillWithIndex(cHeroInfo hero, int index) {
        // Old dependent additives are removed before SetSkill, and passives of the new set are
        // added after it.
        RemovePassiveAdditives(hero);
        SetSkillIndex(index);
        hero.skillManager.SetSkill(GameData.Instance.mHeroSkills.Gets(
            gSkillInfoNo[index]));
        AddPassiveAdditives(hero);
        AddEffect(hero, index);
    }

    private static void AddEffect(cHeroInfo hero, int index) {
        // Releases the previous set first, so only one set of effects stays attached.
        RemoveEffect();

        cActor actor = cActorManager.Instance.GetActor(hero);
        // One effect per bone, and each is parented to its bone with an identity local transform.
        gEffects = new GameObject[gEffectBone.Length];
        for (int i = 0; i < gEffects.Length; i++) {
            Transform bone = actor.GetBone(gEffectBone[i]);
            string name = gEffectName[i][index];
            GameObject obj = cObjectPoolManager.Instance.Get(name, -1f, false);
            obj.transform.parent = bone;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localRotation = Quaternion.identity;
            obj.transform.localScale = Vector3.one;
            obj.SetActive(true);
            cEffectManager.SetEffectScale(obj);
            gEffects[i] = obj;
        }
    }

    private static void RemoveEffect() {
        if (gEffects != null) {
            for (int i = 0; i < gEffects.Length; i++) {
                if (gEffects[i] != null) {
                    gEffects[i].GetComponent<cPoolObject>().Complete();
                    gEffects[i] = null;
                }
            }
        }
        // Cleared so a second RemoveEffect call does nothing.
        gEffects = null;
    }

    private int GetSkillInfoIndex() {
        // Wraps around, so an index of 2 gives (2 + 1) % 3 = 0.
        return (gSkillIndex + 1) % gSkillInfoNo.Length;
    }

    private static void RemovePassiveAdditives(cHeroInfo hero) {
        if (hero.Core != null) {
            hero.Core.RemoveAdditiveWithHeroDepenency(hero);
        }
    }

    private static void AddPassiveAdditives(cHeroInfo hero) {
        List<cHeroSkill> passive_skills = hero.skillManager.GetPassiveSkills();
        for (int i = 0; i < passive_skills.Count; i++) {
            cHeroSkill skill = passive_skills[i];
            // Additives are applied only when the hero is attached to a battle core.
            if (hero.Core != null) {
                hero.Core.AddAdditiveWithSkill(hero, hero.IsEnemy, skill, 1);
            }
        }
    }
}
