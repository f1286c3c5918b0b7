/*
 * Serializable groups of scene references for plunder screens: one land's object and sprite, a
 * pair of current and plunder resource labels, and an event panel's hero entries, level objects,
 * icon, labels and castle sprite.
 */
using UnityEngine;

[System.Serializable]
public class cUIPlunderLandInfo
{
    public GameObject LandOjbect;
    public UISprite LandImage;
}

[System.Serializable]
public class cUIPlunderResourceInfo
{
    public UILabel CurrentResource;
    public UILabel PlunderResource;
}

[System.Serializable]
public class cUIEventPlunderInfo
{
    public cUILandHeroInfo[] HeroInfo;
    public GameObject[] LevelObject;
    public UITexture Icon;
    public GameObject MatchInfo1;
    public GameObject MatchInfo2;
    public UILabel Title1;
    public UILabel Title2;
    public UILabel Description;
    public UISprite EventCastle;
}
