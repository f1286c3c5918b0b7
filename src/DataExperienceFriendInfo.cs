/*
 * Stores friend-experience entries by experience_friend_no. Add, Get, Format and ToList reach the
 * private dictionary only through these methods.
 */
using System.Collections.Generic;

public class DataExperienceFriendInfo
{
    Dictionary<int, DataFormExperienceFriendInfo> list = new Dictionary<int, DataFormExperienceFriendInfo>();

    public bool Add( DataFormExperienceFriendInfo form )
    {
        // A duplicate number is rejected and the first entry stays.
        if( list.ContainsKey( form.experience_friend_no ) )
        {
            return false;
        }
        list.Add( form.experience_friend_no, form );
        return true;
    }

    public DataFormExperienceFriendInfo Get( int experience_friend_no )
    {
        if( !list.ContainsKey( experience_friend_no ) )
        {
            return null;
        }
        return list[experience_friend_no];
    }

    public void Format()
    {
        list = new Dictionary<int, DataFormExperienceFriendInfo>();
    }

    /// <summary>
    /// Builds a fresh list each call. It is empty after Format or before any Add.
    /// </summary>
    public List<DataFormExperienceFriendInfo> ToList() {
        List<DataFormExperienceFriendInfo> retltList = new List<DataFormExperienceFriendInfo>();

        foreach( KeyValuePair<int,DataFormExperienceFriendInfo> pair in list )
        {
            retltList.Add( pair.Value );
        }

        return retltList;
    }
}
