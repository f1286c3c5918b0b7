/*
 * Static wrappers over Unity PlayerPrefs, keyed by the name of an EPlayerPrefs member. Each setter
 * deletes any existing key before writing, and each getter returns a default (0, false, empty
 * string or empty array) when the key is absent. Int arrays are stored as LitJson strings and
 * bools as 1 or 0. Save flushes pending writes.
 */
using UnityEngine;
using LitJson;


public partial class cPlayerPrefs {
/// <summary>
/// Keys come from ToString, which gives the member name, so renaming a member orphans its stored
/// value, while reordering members does not.
/// </summary>
public enum EPlayerPrefs
{
    Money,
    Gem,
    Level,
    Exp,

    CharacterAmount,

    MissionCount,

    FirstLogout,

    StartDateTime,
    NextRewardDateTime,

    LoginCount,
    LoginReward,
    LoginStep,

    SoundEffectVolume,
    BackgroundSoundVolume,

    CharacterFreeSellCount,

    QuestCount,
    QuestIndex,
    CharacterStep,
    StoryLevelStep,
    BOSS_STAGE_CLEAR_FLAG,

    ARCADE_HIGH_CLASS,
    ARCADE_SCORE,

    TUTORIAL_STEP,

    SwapGuide,
}
}

public partial class cPlayerPrefs
{
	public cPlayerPrefs ()
	{
	}
	
	public static void SetInt(EPlayerPrefs pref, int value)
	{
		string strKey=pref.ToString();
		
		// Deleting first lets a key that was last written with a different type be replaced
		// cleanly.
		if(PlayerPrefs.HasKey(strKey))
		{
			PlayerPrefs.DeleteKey(strKey);
		}		
		
		PlayerPrefs.SetInt(strKey, value);
	}
	
	public static void SetFloat(EPlayerPrefs pref, float value)
	{
		string strKey=pref.ToString();
		
		if(PlayerPrefs.HasKey(strKey))
		{
			PlayerPrefs.DeleteKey(strKey);
		}
		
		PlayerPrefs.SetFloat(strKey, value);
	}
	
	public static void SetString(EPlayerPrefs pref, string value)
	{
		string strKey=pref.ToString();
		
		if(PlayerPrefs.HasKey(strKey))
		{
			PlayerPrefs.DeleteKey(strKey);
		}
		
		PlayerPrefs.SetString(strKey, value);
	}

    public static void SetIntArray(EPlayerPrefs pref, int[] values)
    {
        string strKey = pref.ToString();
        // For example, {1, 2, 3} is stored as the string "[1,2,3]".
        string jsonString = JsonMapper.ToJson(values);

        if (PlayerPrefs.HasKey(strKey))
        {
            PlayerPrefs.DeleteKey(strKey);
        }

        PlayerPrefs.SetString(strKey, jsonString);
    }

    public static void SetBool(EPlayerPrefs pref, bool value)
    {
        string strKey = pref.ToString();

        if (PlayerPrefs.HasKey(strKey))
        {
            PlayerPrefs.DeleteKey(strKey);
        }

        PlayerPrefs.SetInt(strKey, value ? 1 : 0);
    }
	
	public static int GetInt(EPlayerPrefs pref)
	{
		string strKey=pref.ToString();
		
		if(PlayerPrefs.HasKey(strKey))
		{
			return PlayerPrefs.GetInt(strKey);
		}
		
		// An absent key and a stored 0 both read as 0, so callers cannot tell them apart.
		return 0;
	}

    public static int[] GetIntArray(EPlayerPrefs pref)
    {
        string strKey = pref.ToString();

        if (PlayerPrefs.HasKey(strKey))
        {
            string jsonString = PlayerPrefs.GetString(strKey);
            int[] values = JsonMapper.ToObject<int[]>(jsonString);
            return values;
        }

        // A new empty array is returned rather than null, so callers can iterate without checking.
        return new int[0];
    }
	
	public static float GetFloat(EPlayerPrefs pref)
	{
		string strKey=pref.ToString();
		
		if(PlayerPrefs.HasKey(strKey))
		{
			return PlayerPrefs.GetFloat(strKey);
		}
		
		return 0;
	}
	
	public static string GetString(EPlayerPrefs pref)
	{
		string strKey=pref.ToString();
		
		if(PlayerPrefs.HasKey(strKey))
		{
			return PlayerPrefs.GetString(strKey);
		}
		
		return string.Empty;
	}

    public static bool GetBool(EPlayerPrefs pref)
    {
        string strKey = pref.ToString();

        if (PlayerPrefs.HasKey(strKey))
        {
            // Only a stored 1 reads as true, so a 2 written by SetInt under the same key reads as
            // false.
            return PlayerPrefs.GetInt(strKey) == 1;
        }

        return false;
    }	
	
	public static void Save()
	{
		PlayerPrefs.Save();
	}
}
