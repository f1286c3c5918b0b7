/*
 * Draws five-axis status graphs, with one overlay per key. Each overlay is an instance of
 * TargetPrefab holding five points and five lines. SetData scales the hero's HP, STR, DEX, INT and
 * DEF against configured maxima. The results become target points along the lines from Center to
 * each MaxPositions vertex. The overlay's coroutine then animates its points there and redraws the
 * connecting lines every frame. Remove stops the point tweens and destroys the overlay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// @brief 별모양의 그래프
/// </summary>
public class cUIStatusGraph : MonoBehaviour 
{
    /// <summary>
    /// status 항목 개수
    /// </summary>
    public const int STATUS_COUNT = 5;

    /// <summary>
    /// min starts at int.MaxValue and max at int.MinValue, so the first SetValues call sets both to
    /// its input.
    /// </summary>
    public class cValues
    {
        public int min;
        public int max;

        public cValues()
        {
            min = int.MaxValue;
            max = int.MinValue;
        }
    }

    public GameObject TargetPrefab;

    /// <summary>
    /// 필이 없는 위치
    /// </summary>
    public Transform Center;
    /// <summary>
    /// 최대치에 해당하는 위치들
    /// </summary>
    public Transform[] MaxPositions;

    /// <summary>
    /// 현재 위치들
    /// </summary>
    public Dictionary<int, cUIStatusGraphTargetWidgets> TargetWidgets = new Dictionary<int, cUIStatusGraphTargetWidgets>();

    private bool isChangeColor;
    private int mKey;
    public void SetData(int key, cHeroInfo hero)
    {
        if (!PossibleIndex(key))
        {
            MakeTargetWidgets(key);            
        }

        int maxLevel = 6;
        int maxLevelGraph = LocalDefine.GetHeroMaxLevelGraph(maxLevel);

        cUIStatusGraph.cValues[] values = MakeValues(maxLevelGraph);
        // Order HP, STR, DEX, INT, DEF matches the constants in MakeValues and the MaxPositions
        // indices.
        int[] heroValue = new int[] { (int)hero.status.MAX_HP, hero.status.STR, hero.status.DEX, hero.status.INT, hero.status.DEF };

        Vector3 center = Center.localPosition;

        cUIStatusGraphTargetWidgets widget = TargetWidgets[key];
        widget.Hero = hero;
        for (int i = 0; i < STATUS_COUNT; ++i)
        {
            // The stat is divided by its maximum and clamped to 0..1. For example, STR 150 against
            // a maximum of 300 places the point halfway from the centre to its vertex, and any
            // value above the maximum sits on the vertex.
            float lerpValue = Mathf.Clamp01((float)heroValue[i] / values[i].max);
            widget.TargetPoints[i] = center + (MaxPositions[i].localPosition - center) * lerpValue;
        }
        SetPosition(key);
    }

    public void Remove(int key)
    {
        cUIStatusGraphTargetWidgets target = null;
        if (TargetWidgets.TryGetValue(key, out target))
        {
            for (int j = 0; j < STATUS_COUNT; ++j)
            {
                // Stops running iTweens on the points before the overlay object is destroyed.
                iTween.Stop(target.Points[j].gameObject);
            }
            Destroy(target.gameObject);
            TargetWidgets.Remove(key);
        }
    }

    /// <summary>
    /// 꼭지점 별로 어떤값이 최대인지 최소인지를 설정
    /// </summary>
    private cUIStatusGraph.cValues[] MakeValues(int level)
    {
        cUIStatusGraph.cValues[] values = new cUIStatusGraph.cValues[STATUS_COUNT];
        for (int i = 0; i < STATUS_COUNT; ++i)
        {
            values[i] = new cValues();
        }

        // Each axis maximum comes from a data constant, so the graph's scale can change without
        // code changes.
        int maxHp = cDataUtil.GetConstant("status_graph_max_hp");
        int maxStr = cDataUtil.GetConstant("status_graph_max_str");
        int maxDex = cDataUtil.GetConstant("status_graph_max_dex");
        int maxInt = cDataUtil.GetConstant("status_graph_max_int");
        int maxDef = cDataUtil.GetConstant("status_graph_max_def");

        SetValues(values[0], maxHp);
        SetValues(values[1], maxStr);
        SetValues(values[2], maxDex);
        SetValues(values[3], maxInt);
        SetValues(values[4], maxDef);

        return values;
    }

    private int[] GetHeroValue(cHeroInfo hero)
    {
        int level = LocalDefine.GetHeroMaxLevel(hero);
        cHeroInfo maxLevelHero = new cHeroInfo(-1, hero.hero_data);

        maxLevelHero.LevelInfo.Level = level;

        int hp = (int)maxLevelHero.status.MAX_HP;
        int str = hero.status.STR;
        int dex = hero.status.DEX;
        int intel = hero.status.INT;
        int def = hero.status.DEF;

        return new int[] { hp, str, dex, intel, def };
    }

    /// <summary>
    /// 입력될수 있는 최소, 최대 값을 계산해서 저장
    /// </summary>
    private void SetValues(cUIStatusGraph.cValues value, int input)
    {
        if (input < value.min)
        {
            value.min = input;
        }
        if (input > value.max)
        {
            value.max = input;
        }
    }

    private bool PossibleIndex(int key)
    {        
        return TargetWidgets.ContainsKey(key);
    }

    private void MakeTargetWidgets(int key)
    {
        GameObject target = NGUITools.AddChild(gameObject, TargetPrefab);
        target.SetActive(true);
        cUIStatusGraphTargetWidgets widgets = target.GetComponent<cUIStatusGraphTargetWidgets>();

        // A new overlay starts collapsed at the centre, with zero-width lines, so its first
        // animation grows outward.
        widgets.Init(Center.localPosition);

        TargetWidgets.Add(key, widgets);
    }

    private void SetPosition(int key)
    {
        cUIStatusGraphTargetWidgets widgets = TargetWidgets[key];
        widgets.SetPosition(key);
    }
}//public class cUIStatusGraph : MonoBehaviour 

/// <summary>
/// 스테이터스 그래프 표시위젯들을 하나로 묶어놓은 클래스
/// </summary>
public class cUIStatusGraphTargetWidgets : MonoBehaviour
{
    public UISprite[] Lines;
    public UISprite[] Points;

    /// <summary>
    /// Allocated by Init with STATUS_COUNT entries; cUIStatusGraph.SetData writes into it before
    /// SetPosition starts the animation.
    /// </summary>
    public Vector3[] TargetPoints;

    public cHeroInfo Hero;
    private int mKey;

    public void Init(Vector3 centerPos)
    {
        TargetPoints = new Vector3[cUIStatusGraph.STATUS_COUNT];
        for (int i = 0; i < cUIStatusGraph.STATUS_COUNT; ++i)
        {
            TargetPoints[i] = centerPos;
            Points[i].transform.localPosition = centerPos;
            Lines[i].transform.localPosition = centerPos;
            Lines[i].width = 0;
        }
    }

    public void SetPosition(int key)
    {
        mKey = key;
        StartCoroutine(_SetPosition());
    }

    /// <summary>
    /// 현재 위치와 타겟 위치를 선형 보간하여 그린다.
    /// 애니메이션을 추가할 경우 이곳을 변경하면 된다.
    /// </summary>
    private IEnumerator _SetPosition()
    {
        float lerpValue = 0.0f;
        float startTime = TimeHelper.realtimeSinceStartup;
        float speed = 1.0f;
        while (lerpValue < 1.0f)
        {
            // lerpValue grows by 1 per second of TimeHelper.realtimeSinceStartup, so the loop ends
            // after about one second. Each frame moves a point lerpValue of the way from where it
            // is now; at 0.5 it covers half the remaining distance, and once the value reaches 1
            // it lands exactly on the target.
            lerpValue = (TimeHelper.realtimeSinceStartup - startTime) * speed;
            for (int i = 0; i < Points.Length; ++i)
            {
                Points[i].transform.localPosition = Vector3.Lerp(Points[i].transform.localPosition, TargetPoints[i], lerpValue);

                // Keys 0 and 1 get fixed colours; points for any other key keep the colour they
                // already have.
                if(mKey == 0) {
                    Points[i].color = new Color(1.0f/255.0f, 246.0f/255.0f, 1);
                }
                else if(mKey == 1) {
                    Points[i].color = new Color(102.0f/255.0f, 1, 1.0f/255.0f);
                }

            }
            UpdatePosition();
            yield return 0;            
        }
    }

    /// <summary>
    /// 현재 점의 위치에 따라 선과 선의 각도를 계산 한다.
    /// </summary>
    private void UpdatePosition()
    {
        for (int i = 0; i < Points.Length; ++i)
        {
            int first = i;
            int second = first + 1;
            if (second >= Points.Length)
            {
                second -= Points.Length;
            }

            Vector3 firstPoint = Points[first].transform.localPosition;
            Vector3 secondPoint = Points[second].transform.localPosition;

            Lines[i].transform.localPosition = (firstPoint + secondPoint) * 0.5f;
            Vector3 diff = firstPoint - secondPoint;
            // Atan of dy/dx gives -90..90 degrees, which is enough because a segment looks the
            // same turned by 180. When dx is 0 the ratio is infinite and Atan gives plus or minus
            // 90; when both points coincide, 0/0 is NaN and the angle is set to 0.
            float angle = Mathf.Atan(diff.y / diff.x) * Mathf.Rad2Deg;
            if (float.IsNaN(angle))
            {
                angle = 0;
            }

            float distance = Vector3.Distance(firstPoint, secondPoint);
            // The final position is the midpoint raised by 2.5 units. The width is the point
            // distance plus 5, truncated to an integer.
            Lines[i].transform.localPosition = (firstPoint + secondPoint) * 0.5f + new Vector3(0.0f, 2.5f, 0.0f);
            // eulerAngles sets the world rotation, not the local one.
            Lines[i].transform.eulerAngles = new Vector3(0, 0, angle);
            Lines[i].width = (int)distance + 5;

            if (mKey == 0) {
                Lines[i].color = new Color(1.0f / 255.0f, 246.0f / 255.0f, 1);
            }
            else if (mKey == 1) {
                Lines[i].color = new Color(102.0f / 255.0f, 1, 1.0f / 255.0f);
            }
        }
    }
}
