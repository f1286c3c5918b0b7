/*
 * Stores the index a banner list item was given and shows the named sprite on Banner.
 */
using UnityEngine;

public class cUICostumeBannerListItem : cUIScrollListBase
{
    public UISprite Banner;
    public int nIndex { get { return m_nIndex; } }

    private int m_nIndex;

    public void SetData(int index, string banner_name)
    {
        m_nIndex = index;

        Banner.spriteName = banner_name;
    }
}
