/*
 * Lobby title widget. SetData writes the group name and hides all sub-group markers, and
 * SetSubGroupTie then colours and shows one marker per given type.
 */
using UnityEngine;

/// <summary>
/// @brief 로비의 타이틀영역에 Tie 표시를 위한 widget
/// </summary>
public class cUITie : MonoBehaviour 
{
    public UISprite BG;
    public UISprite[] SubGroup;    
    public UILabel GroupName;

    public void SetData(string name)
    {
        GroupName.text = name;

        InitSubGroup();
    }

    private void InitSubGroup()
    {
        for (int i = 0; i < SubGroup.Length; ++i)
        {
            SubGroup[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Parameter i drives marker i, so callers must pass no more types than there are SubGroup
    /// entries.
    /// </summary>
    public void SetSubGroupTie(params GroupTieType[] group_type_param)
    {
        if(group_type_param == null || group_type_param.Length <= 0)
        {
            return;
        }

        if(SubGroup == null || SubGroup.Length <= 0)
        {
            return;
        }

        for(int i = 0; i < group_type_param.Length; ++i)
        {
            // Null markers are skipped, and their parameter is not moved to another marker.
            if(SubGroup[i] == null)
            {
                continue;
            }

            // Types not listed here leave their marker as it was, which is hidden after SetData.
            // NEWLAND_ACTIVE and NEWLAND_INACTIVE share one colour.
            switch(group_type_param[i])
            {
                case GroupTieType.MISSION:
                    {
                        SubGroup[i].color = new Color(1.0f, 0.427451f, 0.117647f);
                        SubGroup[i].gameObject.SetActive(true);
                    }
                    break;

                case GroupTieType.SOCIAL:
                    {
                        SubGroup[i].color = new Color(1.0f, 0.8470588f, 0.0f );
                        SubGroup[i].gameObject.SetActive(true);
                    }
                    break;

                case GroupTieType.NEWLAND_ACTIVE:
                case GroupTieType.NEWLAND_INACTIVE:
                    {
                        SubGroup[i].color = new Color(0.08235294f, 0.6117647f, 0.9254902f);
                        SubGroup[i].gameObject.SetActive(true);
                    }
                    break;

                case GroupTieType.GUILD_STRUGGLE_SPACE:
                    {
                        SubGroup[i].color = new Color(0.6862745f, 0.18431373f, 1);
                        SubGroup[i].gameObject.SetActive(true);
                    }
                    break;
            }
        }
    }
}
