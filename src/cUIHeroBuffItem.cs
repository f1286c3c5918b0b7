/*
 * One row of the hero buff list. SetData stores the event data and fills the hero portrait and
 * grade, a name line with the buff scope, the buff description, the place where the buff applies
 * and the boost item line. Each label and the portrait are optional, so a row prefab may omit any
 * of them. GetBuffPositionDesc and GetBoostDesc read mData, so they rely on SetData storing it
 * first.
 */
using UnityEngine;

public class cUIHeroBuffItem : cUIScrollListBase
{
    public UITexture mTexHero;
    public UILabel mLblHeroName;
    public UILabel mLblBuffDesc;
    public UILabel BuffPositionDesc;
    public UILabel BoostDesc;
    public UISprite mSprGrade;

    private cEventManager.cHeroBuffEventData mData;
    private int mIndex;
    

    public void SetData(int idx, cEventManager.cHeroBuffEventData data)
    {
        mIndex = idx;
        mData = data;

        int HeroID = data.hero_info_no;
        DataFormHero hero = GameData.Instance.mHeros.GetHero(HeroID);
        // The portrait and grade need both the texture slot and a hero found for hero_info_no;
        // otherwise they keep what they showed before.
        if (mTexHero != null && hero != null)
        {
            mTexHero.mainTexture = Util.getFaceTex(hero, 0);
            if (mSprGrade != null)
            {
                mSprGrade.spriteName = cHeroInfo.GetIconGrade(hero.grade);
                mSprGrade.MakePixelPerfect();
            }
        }

        // The scope suffix is " : " plus the localized individual or team text, and it is empty
        // for any other buff type.
        string BuffTypeString = string.Empty;
        if (data.get_buff_type == cEventManager.cHeroBuffEventData.EBuffType.individual)
        {
            BuffTypeString = LocalDefine.GetConcatString(" : ",DataString.Get("UI_TEXT_APPLY_INDIVIDUAL"));
        }
        else if (data.get_buff_type == cEventManager.cHeroBuffEventData.EBuffType.Team)
        {
            BuffTypeString = LocalDefine.GetConcatString(" : ", DataString.Get("UI_TEXT_APPLY_TEAM"));
        }

        // 영웅이름(버프타입)
        if (mLblHeroName != null)
        {
            if (hero != null)
            {
                mLblHeroName.text = LocalDefine.GetConcatString(hero.name, BuffTypeString);
            }
            else
            {
                // Without a hero entry the numeric id is shown instead of a name, so id 1023 with
                // a team buff shows "1023 : " followed by the team text.
                mLblHeroName.text = LocalDefine.GetConcatString(data.hero_info_no, BuffTypeString);
            }
        }

        // 버프 설명
        if (mLblBuffDesc != null)
        {
            mLblBuffDesc.color = Color.white;
            mLblBuffDesc.text = data.str_info_list_desc;
        }


        // 버프 적용 위치
        if (BuffPositionDesc != null)
        {
            BuffPositionDesc.text = GetBuffPositionDesc();
        }

        // 부스트 아이템
        if (BoostDesc != null)
        {
            BoostDesc.text = GetBoostDesc();
        }
    }
    /// <summary>
    /// Builds "&lt;position label&gt; &lt;place&gt;". All uses the all-maps text, while Field and
    /// Stage look up map_info_no and use the world or stage name. A failed lookup, or any other map
    /// type, uses the nothing text.
    /// </summary>
    private string GetBuffPositionDesc()
    {
        string BuffPosition = string.Empty;

        switch (mData.get_map_type)
        {
            case cEventManager.cHeroBuffEventData.EMapType.All:
                {
                    BuffPosition = LocalDefine.GetConcatString(DataString.Get("UI_TEXT_BUFF_APPLY_POSITION_COLON"), " ", DataString.Get("UI_TEXT_BUFF_APPLY_POSITION_ALL"));
                }
                break;
            case cEventManager.cHeroBuffEventData.EMapType.Field:
                {
                    DataFormField field = GameData.Instance.mField.Get(mData.map_info_no);
                    if (field == null)
                    {
                        BuffPosition = LocalDefine.GetConcatString(DataString.Get("UI_TEXT_BUFF_APPLY_POSITION_COLON"), " ", DataString.Get("UI_TEXT_NOTHING"));
                    }
                    else
                    {
                        BuffPosition = LocalDefine.GetConcatString(DataString.Get("UI_TEXT_BUFF_APPLY_POSITION_COLON"), " ", field.worldName);
                    }
                }
                break;
            case cEventManager.cHeroBuffEventData.EMapType.Stage:
                {
                    DataFormStage stage = GameData.Instance.mStages.GetStage(mData.map_info_no);
                    if (stage == null)
                    {
                        BuffPosition = LocalDefine.GetConcatString(DataString.Get("UI_TEXT_BUFF_APPLY_POSITION_COLON"), " ", DataString.Get("UI_TEXT_NOTHING"));
                    }
                    else
                    {
                        BuffPosition = LocalDefine.GetConcatString(DataString.Get("UI_TEXT_BUFF_APPLY_POSITION_COLON"), " ", stage.stage_name);
                    }
                }
                break;
            default:
                {
                    BuffPosition = LocalDefine.GetConcatString(DataString.Get("UI_TEXT_BUFF_APPLY_POSITION_COLON"), " ", DataString.Get("UI_TEXT_NOTHING"));
                }
                break;
        }
        return BuffPosition;
    }
    /// <summary>
    /// Builds "&lt;boost label&gt; &lt;nothing text&gt;" when boost_info_no matches no item, or
    /// "&lt;boost label&gt; &lt;item name&gt; &lt;apply text&gt;" when it does.
    /// </summary>
    private string GetBoostDesc()
    {
        string boostDesc = string.Empty;

        DataFormItem item = GameData.Instance.mItems.Get(mData.boost_info_no);
        if (item == null)
        {
            boostDesc = LocalDefine.GetConcatString(DataString.Get("UI_TEXT_BUFF_ADD_BOOST_COLON"), " ", DataString.Get("UI_TEXT_NOTHING"));
        }
        else
        {
            boostDesc = LocalDefine.GetConcatString(DataString.Get("UI_TEXT_BUFF_ADD_BOOST_COLON"), " ", item.name, " ", DataString.Get("UI_TEXT_APPLY"));
        }
        return boostDesc;
    }
}
