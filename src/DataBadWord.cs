/*
 * Checks text against a shared static word list and masks any matches with asterisks. The list
 * must be filled before filtering starts, because the filter copies it on its first call.
 */
using System;
using System.Collections.Generic;

public class DataBadWord
{
    public DataBadWord()
    {
    }
    public static List<string> words = new List<string>();
    private static string[] BadWordFilterList = null;

    public static bool hasBadWord(string str)
    {
        // The input is lowercased before each substring test. An empty word list gives false.
        str = str.ToLower();
        for (int i = 0; i < words.Count; i++)
        {
            string word = words[i];
            if (str.IndexOf(word) >= 0)
            {
                return true;
            }
        }
        return false;
    }

    public static string BadWordFilter(string input)
    {
        input = input.ToLower();
        if (words == null || (words.Count == 0))
        {
            return input;
        }
        if (BadWordFilterList == null)
        {
            // The array is built once, on the first call that finds words non-empty. Words added
            // to the list after that are not used by this method.
            BadWordFilterList = words.ToArray();
        }
        for (int i = 0; i < BadWordFilterList.Length; i++)
        {
            if (input.IndexOf(BadWordFilterList[i]) >= 0)
            {
                // Replace masks every occurrence with the same number of stars. For example, word
                // "bad" turns "Bad bad" into "*** ***". The returned text is lowercased even when
                // nothing matched.
                input = input.Replace(BadWordFilterList[i], new string('*', BadWordFilterList[i].Length));
            }
        }
        return input;
    }
}
