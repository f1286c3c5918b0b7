/*
 * Serializable holder of a ranking panel's UI references: root object and title, the player's
 * rank, level, name, points and icon, a rival's matching labels, and the reward title.
 */
using System;
using UnityEngine;

[Serializable]
public class cUIRankingInfo
{
    public GameObject RootObject;
    public UILabel RootTitle;
    public UILabel MyTitle;
    public UILabel MyRanking;
    public UILabel MyLevel;
    public UILabel MyName;
    public UILabel MyPoint;
    public UISprite MyRankIcon;
    public UILabel RivalTitle;
    public UILabel RivalRanking;
    public UILabel RivalLevel;
    public UILabel RivalName;
    public UILabel RivalPoint;
    public UILabel RewardTitle;
}
