/*
 * Models each hero's action sets. A hero entry holds one cActionData per attack kind, and each
 * cActionData holds one integer per action step, with -1 meaning unset. Entries are rebuilt from
 * LitJson trees through GetWithJsonData. Defaults depend on the hero's attack type and cover only
 * the normal and critical attacks.
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace seltanex.BattleAnimation
{
    /// <summary>
    /// The action sets of every hero (character_animation_data.txt). A hero with no saved entry gets
    /// the default set for its attack type.
    /// </summary>
    public class cCharacterAnimationExportData
    {
        public List<cCharacterAnimationData> list = new List<cCharacterAnimationData>();

        public static cCharacterAnimationExportData GetWithJsonData(LitJson.JsonData json_data)
        {
            cCharacterAnimationExportData result = new cCharacterAnimationExportData();

            JsonData list_data = json_data["list"];
            for (int i = 0; i < list_data.Count; ++i)
            {
                result.list.Add(cCharacterAnimationData.GetWithJsonData(list_data[i]));
            }

            return result;
        }

        /// <summary>
        /// This is a linear search by hero number. On a miss the new default entry is appended, so
        /// later lookups return that same object and any later export includes it.
        /// </summary>
        public cCharacterAnimationData GetDataWithHeroInfoNo(int hero_info_no)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i].hero_info_no == hero_info_no)
                {
                    return list[i];
                }
            }

            cCharacterAnimationData data = new cCharacterAnimationData();
            data.Init(hero_info_no);
            data.SetDefault();
            list.Add(data);
            return data;
        }
    }

    public class cCharacterAnimationData
    {
        public enum EAnimationType
        {
            NormalAttack = 0,
            CriticalAttack,
            Skill1,
            Skill2,

            Count,
        }

        public int hero_info_no;
        /// <summary>
        /// One cActionData per EAnimationType value. Some heroes get extra slots beyond Skill2 (see
        /// Init).
        /// </summary>
        public cActionData[] animations;

        public cCharacterAnimationData()
        {
        }

        public void Init(int hero_info_no)
        {
            int move_num = 0;

            // Hero 900004 gets two extra slots, so its array has 6 entries instead of 4.
            if (hero_info_no == 900004)
            {
                move_num = 2;
            }

            this.hero_info_no = hero_info_no;
            animations = new cActionData[(int)EAnimationType.Count + move_num];

            for (int i = 0; i < animations.Length; ++i)
            {
                animations[i] = new cActionData();
            }
        }

        public void SetDefault()
        {
            for (int i = 0; i < animations.Length; ++i)
            {
                // Indexes past Skill2 cast to unnamed enum values. SetDefault leaves those
                // unchanged because they are neither NormalAttack nor CriticalAttack.
                animations[i].SetDefault((EAnimationType)i, hero_info_no);
            }
        }

        public static cCharacterAnimationData GetWithJsonData(LitJson.JsonData json_data)
        {
            cCharacterAnimationData result = new cCharacterAnimationData();
            // Init sizes the array from the hero number before the JSON entries are copied in.
            result.Init((int)json_data["hero_info_no"]);

            JsonData behaviour_data = json_data["animations"];

            // A JSON list longer than Init's size replaces the array with a larger one, and the
            // loop then fills every slot. A shorter list leaves the trailing slots as Init's all
            // -1 entries.
            if (result.animations.Length < behaviour_data.Count)
            {
                result.animations = new cActionData[behaviour_data.Count];
            }

            for (int i = 0; i < behaviour_data.Count; ++i)
            {
                cActionData action_data = cActionData.GetWithJsonData(behaviour_data[i]);
                result.animations[i] = action_data;
            }

            return result;
        }
    }

    public class cActionData
    {
        public enum EActionType
        {
            Run = 0,
            Attack,
            Fire,
            Hit,
            Return,

            Count,
        }

        /// <summary>
        /// One value per EActionType step, in enum order; -1 means unset.
        /// </summary>
        public int[] actions;

        public cActionData()
        {
            actions = new int[(int)EActionType.Count];

            for (int i = 0; i < actions.Length; ++i)
            {
                actions[i] = -1;
            }
        }

        public static cActionData GetWithJsonData(LitJson.JsonData json_data)
        {
            cActionData result = new cActionData();

            JsonData attack_type_data = json_data["actions"];
            // The array is sized by the JSON, not by EActionType.Count, so a loaded entry can hold
            // more or fewer than five actions.
            result.actions = new int[attack_type_data.Count];

            for (int i = 0; i < attack_type_data.Count; ++i)
            {
                result.actions[i] = (int)attack_type_data[i];
            }

            return result;
        }

        public void SetDefault(cCharacterAnimationData.EAnimationType anim_type, int hero_info_no)
        {
            // Skill slots and extra slots keep their -1 values.
            if (anim_type != cCharacterAnimationData.EAnimationType.NormalAttack && 
                anim_type != cCharacterAnimationData.EAnimationType.CriticalAttack)
            {
                return;
            }

            // The hero's attack type picks the table: close-range or ranged, normal or critical.
            // Any other attack type returns without changes.
            DataFormHero data_form_hero = cDataUtil.GetDataFormHero(hero_info_no);

            int[] default_animations = null;
            switch ((EHeroAttackType)data_form_hero.attackType)
            {
                case EHeroAttackType.Closed:
                    default_animations = 
                        anim_type == cCharacterAnimationData.EAnimationType.NormalAttack ? 
                        GetCloseNormalDefault() : GetCloseCriticalDefault();
                    break;

                case EHeroAttackType.Range:
                    default_animations = 
                        anim_type == cCharacterAnimationData.EAnimationType.NormalAttack ? 
                        GetRangeNormalDefault() : GetRangeCriticalDefault();
                    break;
            }

            if (default_animations == null)
            {
                return;
            }

            SetDefault(default_animations);
        }

        private void SetDefault(int[] default_value)
        {
            // Copies as many values as actions holds. Each default table has exactly five values,
            // one per EActionType.
            for (int i = 0; i < actions.Length; ++i)
            {
                actions[i] = default_value[i];
            }
        }

        /// <summary>
        /// The fixed tables list their values in EActionType order: Run, Attack, Fire, Hit, Return.
        /// </summary>
        private int[] GetCloseNormalDefault()
        {
            return new int[(int)EActionType.Count] { 67, 68, 69, 70, 71 };
        }

        private int[] GetCloseCriticalDefault()
        {
            return new int[(int)EActionType.Count] { 72, 73, 74, 75, 76 };
        }

        private int[] GetRangeNormalDefault()
        {
            return new int[(int)EActionType.Count] { 57, 58, 59, 60, 61 };
        }

        private int[] GetRangeCriticalDefault()
        {
            return new int[(int)EActionType.Count] { 62, 63, 64, 65, 66 };
        }
    }
}
