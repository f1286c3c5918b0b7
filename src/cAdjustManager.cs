/*
 * Sends analytics events to the Adjust SDK through one shared object that is created on first use.
 * Event tokens are kept as constants and arrays; field-clear and level events choose a token by
 * subtracting one from the number passed in. Price, monthly and user-number events attach revenue
 * in Korean won or a callback parameter. Every send sits in a try block with an empty catch, so a
 * failure inside the SDK is dropped and callers get neither an error nor a return value.
 */
using System;
using UnityEngine;

public class cAdjustManager
{
    public const string AJID_NICK_NAME = "nat9bs";
    public const string AJID_TUTORIAL_COMPLETE = "cwf3pq";
    public const string AJID_ELITE_DUNGEONS = "gh68uj";
    public const string AJID_GUILD_JOIN = "8hauy8";
    public const string AJID_NICKNAME = "smhrpp";     // 닉네임 설정
    public const string AJID_CHOSUN = "bs4tpr";

    /// <summary>
    /// Backing field for Instance; it stays null until Instance is first read.
    /// </summary>
    private static cAdjustManager _me;

    /// <summary>
    /// Field-clear tokens indexed by field number minus one; the eight entries match the range 1 to
    /// 8 that TrackEventForFieldClearEvent accepts.
    /// </summary>
    private readonly string[] AJID_FIELD_CLEAR = {
                                                     "hzajyv",
                                                     "dxde9q",
                                                     "8l8pks",
                                                     "3lg5yq",
                                                     "p9ko5y",
                                                     "sk03pu",
                                                     "5wackc",
                                                     "gow44r",
                                                 };

    /// <summary>
    /// Level tokens indexed by level minus one; TrackEventForLevel accepts levels from 1 to
    /// AJID_LEVEL.Length - 1.
    /// </summary>
    private readonly string[] AJID_LEVEL = {
                                               "1ihlup",
                                               "vfut6z",
                                               "om2vf7",
                                               "f7ryw8",
                                               "9kwfaf",
                                               "19d4y4",
                                               "wi2y8w",
                                               "fpo7ok",
                                               "pdutz1",
                                               "bwfyc4",
                                               "ot5jok",
                                               "y33tl8",
                                               "ylsgcm",
                                               "h4w2le",
                                               "lx1uau",
                                               "fbsrp3",
                                               "v0q4lq",
                                               "749zwp",
                                               "8kb8ch",
                                               "x6hcfv",
                                               "xrjvdh",
                                               "95cyuw",
                                               "nmw8u7",
                                               "g4r7q2",
                                               "trq2ho",
                                               "opi89t",
                                               "hc37do",
                                               "vqcub1",
                                               "o42chl",
                                               "3apx12",
                                               "93raei",
                                               "41f2d4",
                                               "ymej6e",
                                               "y8owwf",
                                               "hwun02",
                                               "ia79or",
                                               "q2t863",
                                               "fdbcre",
                                               "fk7igy",
                                               "967ky4",
                                               "5oi77q",
                                               "4eywwz",
                                               "vkgx7m",
                                               "9zbv6h",
                                               "27835c",
                                               "ah2i38",
                                               "exm9mi",
                                               "l29ynu",
                                               "eqbge6",
                                               "jie1d1",
                                               "36il08",
                                               "78a3uc",
                                               "sp9enj",
                                               "685mcm",
                                               "k457di",
                                               "9pyeis",
                                               "8sy8k8",
                                               "lrjjrt",
                                               "8dpizr",
                                               "i1w2n8",
                                               "y7lrk9",
                                               "yftx13",
                                               "uxjtq9",
                                               "u0151i",
                                               "pw4ag2",
                                               "rygjiu",
                                               "idtnqw",
                                               "w9tbev",
                                               "3vn9ym",
                                               "mvrd6u",
                                           };

    /// <summary>
    /// Creates the shared object on the first read and returns that same object on every later
    /// read.
    /// </summary>
    public static cAdjustManager Instance
    {
        get
        {
            if (_me == null)
            {
                _me = new cAdjustManager();
            }

            return _me;
        }
    }

    public void TrackEventForFieldClearEvent(int field_info_no)
    {
        // Only 1 through 8 pass this check. For example, field 3 passes and reads index 2, while 0
        // or 9 return without sending anything.
        if (field_info_no < 1 || field_info_no >= 9)
        {
            return;
        }

        try
        {
            // The minus one turns the 1-based field number into a 0-based array index.
            var attr = new com.adjust.sdk.AdjustEvent(AJID_FIELD_CLEAR[field_info_no - 1]);
            com.adjust.sdk.Adjust.trackEvent(attr);
        }
        catch (System.Exception)
        {
        }
    }

    /// <summary>
    /// Sends whatever token the caller supplies, with no revenue or parameters attached.
    /// </summary>
    public void TrackEventForCustomEvent(string str_evt_token)
    {
        try
        {
            // The token is passed through as given, so an empty or unknown token still reaches the
            // SDK. Any exception this raises is swallowed by the catch below.
            var attr = new com.adjust.sdk.AdjustEvent(str_evt_token);
            com.adjust.sdk.Adjust.trackEvent(attr);
        }
        catch (Exception)
        {
        }
    }

    public void TrackEventForLevel(int level)
    {
        // Rejects zero, negative values and anything at or above the array length. With 70 tokens,
        // level 69 is the highest value accepted, and it reads index 68.
        if (level < 1 || level >= AJID_LEVEL.Length)
        {
            return;
        }

        try
        {
            // Level n reads entry n - 1; for example, level 5 uses index 4.
            var attr = new com.adjust.sdk.AdjustEvent(AJID_LEVEL[level - 1]);
            com.adjust.sdk.Adjust.trackEvent(attr);
        }
        catch (System.Exception)
        {
        }
    }

    /// <summary>
    /// Sends a revenue event under a token chosen by the caller.
    /// </summary>
    public void TrackEventForPrice(string token, int amount)
    {
        try
        {
            var attr = new com.adjust.sdk.AdjustEvent(token);
            // Revenue is the integer amount tagged with the KRW currency code; it is not converted
            // or scaled.
            attr.setRevenue(amount, "KRW");
            com.adjust.sdk.Adjust.trackEvent(attr);
        }
        catch (System.Exception)
        {
        }
    }

    // 매월정기  전송..
        public void TrackEventForPriceMonthly(int amount)
        {
            try
            {
                // Uses the fixed AJID_CHOSUN token, so every monthly send is the same event and
                // only the revenue changes.
                var attr = new com.adjust.sdk.AdjustEvent(AJID_CHOSUN);
                attr.setRevenue(amount, "KRW");
                com.adjust.sdk.Adjust.trackEvent(attr);
            }
            catch (System.Exception)
            {
            }
        }


    public void TrackEventCallbackForUserNo(long user_no)
    {
        try
        {
            var attr = new com.adjust.sdk.AdjustEvent(AJID_NICKNAME);
            // The user number is converted to a string and attached to the AJID_NICKNAME event as
            // a callback parameter named user_no.
            attr.addCallbackParameter("user_no", user_no.ToString());
            com.adjust.sdk.Adjust.trackEvent(attr);
        }
        catch (Exception)
        {
        }
    }
}
