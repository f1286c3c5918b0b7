/*
 * Picks the Korean particle form that follows a word by testing whether the string's last
 * character has a final consonant in Unicode Hangul syllable numbering. Get does the test, and the
 * two helpers map each enum value to a DataString key.
 */
using UnityEngine;

public class HangulJongsungChecker
{
    public static string Get(string str, EHangulJongsungChecker type)
    {
        // Strings shorter than two characters, single syllables included, yield an empty string
        // and no particle.
        if (str.Length < 2)
        {
            return string.Empty;
        }

        try
        {
            char[] charData = str.ToCharArray(str.Length - 1, 1);
            // Syllables start at U+AC00 with 28 final slots each, so '한' (U+D55C) gives 10588 % 28
            // = 4, a final, and '가' gives 0. Characters below U+AC00 give zero or a negative
            // remainder, which counts as no final.
            int jongsung = (charData[0] - 0xAC00) % 28;

            if (jongsung > 0)
            {
                return _GetExistJongsungOutputType(type);
            }
            else
            {
                return _GetNotExistJongsungOutputType(type);
            }
        }
        catch (System.Exception)
        {
            return string.Empty;
        }
    }

    static string _GetExistJongsungOutputType(EHangulJongsungChecker type)
    {
        string outputStr = string.Empty;
        switch (type)
        {
            case EHangulJongsungChecker.Eun_Nun: outputStr = DataString.Get("JONGSUNG_EUN"); break;
            case EHangulJongsungChecker.I_Ga: outputStr = DataString.Get("JONGSUNG_I"); break;
            case EHangulJongsungChecker.Eul_Reul: outputStr = DataString.Get("JONGSUNG_EUL"); break;
            case EHangulJongsungChecker.Ero_Ro: outputStr = DataString.Get("JONGSUNG_ERO"); break;
            case EHangulJongsungChecker.Wa_Gwa: outputStr = DataString.Get("JONGSUNG_GWA"); break;
        }

        return outputStr;
    }

    static string _GetNotExistJongsungOutputType(EHangulJongsungChecker type)
    {
        string outputStr = string.Empty;
        // Enum values outside these five cases return an empty string.
        switch (type)
        {
            case EHangulJongsungChecker.Eun_Nun: outputStr = DataString.Get("JONGSUNG_NUN"); break;
            case EHangulJongsungChecker.I_Ga: outputStr = DataString.Get("JONGSUNG_GA"); break;
            case EHangulJongsungChecker.Eul_Reul: outputStr = DataString.Get("JONGSUNG_REUL"); break;
            case EHangulJongsungChecker.Ero_Ro: outputStr = DataString.Get("JONGSUNG_RO"); break;
            case EHangulJongsungChecker.Wa_Gwa: outputStr = DataString.Get("JONGSUNG_WA"); break;
        }

        return outputStr;
    }
}
