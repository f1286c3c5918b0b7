/*
 * Shows two equipment items side by side, for slot 0 and slot 1. SetData fills each slot through
 * setEquipItem, and that method writes the name, grade, enchant and up to ten stat rows for one
 * slot. The confirm and close handlers only forward to the clickOk and clickCancel callbacks, and
 * only when those are assigned.
 */
using UnityEngine;

public class cUIChangeEquipItemPopup : PopupBase
{
    /// <summary>
    /// The arrays of size 2 run in parallel and are indexed by slot: 0 takes the first SetData
    /// argument and 1 the second.
    /// </summary>
    public cEquipInfo[] mEquipItem = new cEquipInfo[2];

    public UISprite[] mIcon = new UISprite[2];
    public UISprite[] mGrade = new UISprite[2];
    public UILabel[] mName = new UILabel[2];
    public UIGrid[] mStatusGrid = new UIGrid[2];
    /// <summary>
    /// This is one flat array with 10 labels per slot, at index statusCount * slot + row. Rows 0 to
    /// 4 are STR, DEF, HP, DEX and INT, rows 5 to 7 are additive options, and rows 8 and 9 are
    /// extra additive options. For example, HP in slot 1 is 10 * 1 + 2 = 12.
    /// </summary>
    public UILabel[] mStatus = new UILabel[20];
    public UILabel[] mEnchant = new UILabel[2];
    /// <summary>
    /// This field is optional. setEquipItem checks both the array and the element for null before
    /// writing.
    /// </summary>
    public UILabel[] SpecialType;
    public GameObject[] mRare = new GameObject[2];

    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();
        // Input is locked until the frame-drop wait completes and CreateFinished is called.
        ScreenLock.Instance.LockWithoutImg();
        LocalDefine.WaitFrameDrop(() =>
        {
            ScreenLock.Instance.UnLock();
            CreateFinished();
        });
    }

    public void SetData(cEquipInfo e1, cEquipInfo e2)
    {
        setEquipItem(0, e1);
        setEquipItem(1, e2);
    }

    private void doChangeEquipItem()
    {
        if (clickOk != null)
        {
            clickOk();
        }
    }

    private void doClose()
    {
        if (clickCancel != null)
        {
            clickCancel();
        }
    }

    public void setEquipItem(int i, cEquipInfo equip)
    {
        int statusCount = 10;
        
        // A null item hides the grade sprite and empties the name, all 10 stat labels and the
        // enchant text. mEquipItem[i], the icon sprite, the row active states and mRare keep
        // whatever they held before.
        if (equip == null)
        {
            mGrade[i].enabled = false;
            mName[i].text = string.Empty;

            for (int j = 0; j < statusCount; j++)
            {
                mStatus[statusCount * i + j].text = string.Empty;    
            }
            
            mEnchant[i].text = string.Empty;
            return;
        }
        
        // The item is stored before any display work, so mEquipItem reflects the last non-null
        // item passed for the slot.
        mEquipItem[i] = equip;
        mIcon[i].spriteName = equip.form.mIcon;

        mGrade[i].spriteName = equip.getIconGrade();
        mGrade[i].MakePixelPerfect();
        mName[i].text = equip.getUIName();
        mEnchant[i].text = equip.getEnchantString();

        string s;

        // Each base stat row is shown only when the value is above 0. A zero or negative stat
        // hides the row instead of showing "+ 0".
        if (equip.STR > 0)
        {
            mStatus[statusCount * i].gameObject.SetActive(true);
            s = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_STR"), " + ", equip.STR);
            mStatus[statusCount * i].text = s;
        }
        else
        {
            mStatus[statusCount * i].gameObject.SetActive(false);
        }

        if (equip.DEF > 0)
        {
            mStatus[statusCount * i + 1].gameObject.SetActive(true);
            s = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_DEF"), " + ", equip.DEF);
            mStatus[statusCount * i + 1].text = s;
        }
        else
        {
            mStatus[statusCount * i + 1].gameObject.SetActive(false);
        }

        if (equip.HP > 0)
        {
            mStatus[statusCount * i + 2].gameObject.SetActive(true);
            s = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_HP"), " + ", equip.HP);
            mStatus[statusCount * i + 2].text = s;
        }
        else
        {
            mStatus[statusCount * i + 2].gameObject.SetActive(false);
        }

        if (equip.DEX > 0)
        {
            mStatus[statusCount * i + 3].gameObject.SetActive(true);
            s = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_DEX"), " + ", equip.DEX);
            mStatus[statusCount * i + 3].text = s;
        }
        else
        {
            mStatus[statusCount * i + 3].gameObject.SetActive(false);
        }

        if (equip.INT > 0)
        {
            mStatus[statusCount * i + 4].gameObject.SetActive(true);
            s = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_INT"), " + ", equip.INT);
            mStatus[statusCount * i + 4].text = s;
        }
        else
        {
            mStatus[statusCount * i + 4].gameObject.SetActive(false);
        }

        // The three additive rows depend on hasAdditiveByIndex for indices 0 to 2. The text comes
        // from GetAdditiveText with the same index.
        if (equip.hasAdditiveByIndex(0))
        {
            mStatus[statusCount * i + 5].gameObject.SetActive(true);
            mStatus[statusCount * i + 5].text = equip.GetAdditiveText(0);
        }
        else
        {
            mStatus[statusCount * i + 5].gameObject.SetActive(false);
        }

        if (equip.hasAdditiveByIndex(1))
        {
            mStatus[statusCount * i + 6].gameObject.SetActive(true);
            mStatus[statusCount * i + 6].text = equip.GetAdditiveText(1);
        }
        else
        {
            mStatus[statusCount * i + 6].gameObject.SetActive(false);
        }

        if (equip.hasAdditiveByIndex(2))
        {
            mStatus[statusCount * i + 7].gameObject.SetActive(true);
            mStatus[statusCount * i + 7].text = equip.GetAdditiveText(2);
        }
        else
        {
            mStatus[statusCount * i + 7].gameObject.SetActive(false);
        }

        // An extra additive row is shown only when its info number is above 0.
        if (equip.ExtraAddtiveInfoNo[0] > 0)
        {
            mStatus[statusCount * i + 8].gameObject.SetActive(true);
            mStatus[statusCount * i + 8].text = equip.GetExtraAdditiveText(0);
        }
        else
        {
            mStatus[statusCount * i + 8].gameObject.SetActive(false);
        }

        if (equip.ExtraAddtiveInfoNo[1] > 0)
        {
            mStatus[statusCount * i + 9].gameObject.SetActive(true);
            mStatus[statusCount * i + 9].text = equip.GetExtraAdditiveText(1);
        }
        else
        {
            mStatus[statusCount * i + 9].gameObject.SetActive(false);
        }

        // The grid is laid out again after rows were shown or hidden, so the visible rows are
        // placed after the changes.
        mStatusGrid[i].Reposition();
        mRare[i].SetActive(true);

        // The special-type label is written only when the scene provides one for this slot.
        if (SpecialType != null && SpecialType[i] != null)
        {
            SpecialType[i].text = equip.GetSpecialTypeString();
        }
    }
}
