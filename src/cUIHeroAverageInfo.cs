/*
 * Serializable holder for the average attack and defence labels and tooltip object.
 */
using System;
using UnityEngine;

[Serializable]
public class cUIHeroAverageInfo
{
    public GameObject averageObject;
    public UILabel attackLabel;
    public UILabel defenceLabel;
    public GameObject tooltipObject;
}
