/*
 * Builds additive instances from an info number. It reads the info record, maps its additive
 * number to the class named cAdditive plus that number, creates it by reflection, and fills its
 * fields from the tables and the caller's arguments. A null result means no object: the number has
 * no record, is one of the listed numbers without its own class, or names no class.
 */
using System;
using System.Collections.Generic;

public class cAdditiveFactory
{
    /// <summary>
    /// Caches name-to-Type lookups so reflection runs once per class name. Only found types are
    /// stored, so a missing name is looked up again on every call.
    /// </summary>
    private static class TypeCache
    {
        private static readonly Dictionary<string, Type> dict_Type = new Dictionary<string, Type>();
        
        public static Type GetType(string typeName)
        {
            Type type = null;
            if (dict_Type.TryGetValue(typeName, out type))
            {
                return type;
            }
            // A bare class name resolves only in the calling assembly or the core library.
            type = Type.GetType(typeName);
            if (type != null)
            {
                dict_Type.Add(typeName, type);
            }
            return type;
        }
    }

    /// <summary>
    /// Convenience form that takes chance, rate, value and turn from the info record; the other
    /// overload still applies level upgrades.
    /// </summary>
    public static cAdditiveBase GetAdditive(int additive_info_no, cHeroInfo attacker, cHeroInfo target, bool isActive, int level = 0)
    {
        DataFormAdditiveInfo info = GameData.Instance.mAdditiveInfo.Get(additive_info_no);
        if (info == null)
            return null;
        return GetAdditive(info.additive_info_no, info.chance, info.rate, info.value, info.turn, attacker, target, isActive, level);
    }

    public static cAdditiveBase GetAdditive(int additive_info_no, int chance, int rate, int addValue, int turn, cHeroInfo attacker = null, cHeroInfo target_hero = null, bool isActive = true, int level = 0, bool mission = false)
    {
        DataFormAdditiveInfo info = GameData.Instance.mAdditiveInfo.Get(additive_info_no);
        if (info == null)
            return null;
        
        cAdditiveBase additive;
        switch (info.additive_no)
        {
            // 共通の処理で済ませられるので、個別クラスは作らない
            case 303:
            case 304:
            case 31:
            case 37:
            case 98:
            case 185:
                additive = null;
                break;
            default:
                {
                    // For example, additive_no 109 builds cAdditive109.
                    Type type = TypeCache.GetType(string.Format("cAdditive{0}", info.additive_no));
                    if (type == null)
                    {
                        additive = null;
                    }
                    else
                    {
                        // Needs a public parameterless constructor, and a class not derived from
                        // cAdditiveBase yields null through as.
                        additive = Activator.CreateInstance(type) as cAdditiveBase;
                    }
                }
                break;
        }

        if (additive != null)
        {
            DataFormAdditive formAdditive = cDataUtil.GetAdditive(info.additive_no);

            DataFormAdditiveInfoUp up = GameData.Instance.mAdditiveInfoUp.Get(info.additive_info_no, level);
            // An upgrade row for this info number and level replaces all four passed values, so
            // the caller's arguments count only when no row exists.
            if (up != null)
            {
                chance = up.chance;
                rate = up.rate;
                addValue = up.addValue;
                turn = up.turn;
            }

            additive.AdditiveForm = formAdditive;
            additive.AdditiveInfoForm = info;
            additive.AdditiveNo = info.additive_no;
            additive.Type = (cAdditiveBase.EType)info.add_type;
            // Condition comes from the additive table; the other fields come from the info record.
            additive.Condition = (cAdditiveManager.ECondition)formAdditive.condition;
            additive.Category = (cAdditiveManager.ECategory)info.category;
            additive.Chance = chance;
            additive.Rate = rate;
            additive.Value = addValue;
            additive.Turn = turn;
            additive.Show = info.show_text;
            additive.AdditiveSender = attacker;
            additive.AdditiveReceiver = target_hero;
            additive.IsActive = isActive;
            additive.AdditiveLevel = level;
            additive.IsTempAdditive = mission;
        }

        return additive;
    }
}
