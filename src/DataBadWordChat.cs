/*
 * Does the same checking and masking as the general word filter, but over its own static word list
 * and cached array, so chat words are kept separate from the other list.
 */
using System;
using System.Collections.Generic;

public class DataBadWordChat
{
    public DataBadWordChat()
    {
    }

    public static List<string> words = new List<string>();
    private static string[] BadWordChatFilterList = null;

    public static bool hasBadWord(string str)
    {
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

    public static string BadWordChatFilter(string input)
    {
        input = input.ToLower();
        if (words == null || (words.Count == 0))
        {
            return input;
        }
        if (BadWordChatFilterList == null)
        {
            // The array is copied once, on the first call that finds a non-empty list. Words added
            // later are still seen by hasBadWord but not by this filter.
            BadWordChatFilterList = words.ToArray();
        }
        for (int i = 0; i < BadWordChatFilterList.Length; i++)
        {
            if (input.IndexOf(BadWordChatFilterList[i]) >= 0)
            {
                // For example, with the word "abc", the input "xABCx" is lowercased to "xabcx" and
                // comes back as "x***x".
                input = input.Replace(BadWordChatFilterList[i], new string('*', BadWordChatFilterList[i].Length));
            }
        }
        return input;
    }
}
