/*
 * addStatus adds five values onto the inherited STR, DEF, HP, DEX and INT, so repeated calls
 * accumulate.
 */
using UnityEngine;

public class cCostumeStatus : cStatus
{ 
   
    public cCostumeStatus() :
        base()
    { }


    public void addStatus(int in_str,int in_def,int in_hp,int in_dex,int in_int)
    {
        STR += in_str;
        DEF += in_def;
        HP += in_hp;
        DEX += in_dex;
        INT += in_int;
    }
}
