/*
 * Adds nothing to cCommandDataBase beyond forwarding the team flag.
 */
using UnityEngine;

public class cCommandDataTag : cCommandDataBase
{
    public cCommandDataTag(bool is_user_team)
        : base(is_user_team)
    {
    }
}
