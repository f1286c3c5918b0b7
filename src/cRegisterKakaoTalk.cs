/*
 * Registration platform type adding only an empty public constructor to cRegisterPlatform.
 */
using UnityEngine;

public class cRegisterKakaoTalk : cRegisterPlatform
{
    public cRegisterKakaoTalk()
    {
    }
}
