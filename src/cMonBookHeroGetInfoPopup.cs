/*
 * Popup that lists the stages where a hero, a piece of equipment or an item can be obtained. Each
 * public setter builds a stage list by scanning every stage and hands it to SetView. SetView fills
 * the scroll view with one cMonBookGetInfoBtn row per stage, set up through that row's setData.
 * Stages in the daily field and the four simulation battle fields are skipped in every search. The
 * detail button opens a detail popup for the number held in mInfoNo.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class cMonBookHeroGetInfoPopup : PopupBase
{
    /// <summary>
    /// Groups area numbers, held as numeric strings, under one field; makeString sorts them with
    /// Compare.
    /// </summary>
    public class cHeroGetInfoData
    {
        public int field_info_no;
        public string fieldName;
        public List<string> area_list;

        public cHeroGetInfoData(int in_field_info_no)
        {
            field_info_no = in_field_info_no;
            area_list = new List<string>();
        }

        public string makeString()
        {
            // Sorts by numeric value, so "10" comes after "9"; int.Parse throws on a string that
            // is not a number.
            area_list.Sort(cMonBookHeroGetInfoPopup.Compare);
            
            string[] str_list = area_list.ToArray();
            // Regex.ToString returns the pattern text, so the result is fieldName followed by the
            // sorted numbers joined by commas, such as "2,5,10".
            Regex reges = new Regex(
                string.Join(",", str_list),
                RegexOptions.IgnoreCase
                );

            return fieldName + reges.ToString();
        }
    }

    public UIDraggablePanel2 mScrView;
    public UILabel mLblDesc;
    public GameObject DetailButton;

    /// <summary>
    /// Set only by the hero and equipment setters and read by OnDetailButton.
    /// </summary>
    int mInfoNo;

    public override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Compares by numeric value rather than text and clamps the difference to -1, 0 or 1; "12"
    /// against "3" gives 1.
    /// </summary>
    public static int Compare(string s1, string s2)
    {
        int ret = int.Parse(s1) - int.Parse(s2);
        return (ret == 0) ? 0 : ((ret > 0) ? 1 : -1);
    }

    #region Public Functions
    public void setDataWithHeroReferenceInfoNo(int reference_info_no)
    {
        mInfoNo = reference_info_no;
        SetView(GetStageListWithHeroInfoNo(reference_info_no));
    }

    public void setDataWithEquipInfoNo(int equip_info_no)
    {
        mInfoNo = equip_info_no;
        SetView(GetStageListWithEquipInfoNo(equip_info_no));
    }
    

    public void setDataWithItemInfoNo(int item_info_no)
    {
        SetView(GetStageListWithItemInfoNo(item_info_no));
    }

    void SetView(List<DataFormStage> list)
    {
        // The row callback captures list, so each row shows the stage at its own index.
        mScrView.Init(list.Count, delegate(UIListItem item, int index)
        {
            cMonBookGetInfoBtn script = item.Target.GetComponent<cMonBookGetInfoBtn>();
            script.setData(list[index]);
        });
        // The scroll position resets to the start each time a list is set.
        mScrView.ScrollRatio = 0f;

        // An empty list leaves the scroll view empty and shows the unknown-source text instead.
        if (list.Count == 0)
        {
            mLblDesc.gameObject.SetActive(true);
            mLblDesc.text = DataString.Get("POPUP_MONBOOK_HERO_GETINFO_UNKNOWN");
        }
    }

    /// <summary>
    /// An empty list gives false, the same result Contains would give.
    /// </summary>
    bool checkStrStage(List<string> list, string str)
    {
        if (list.Count == 0)
        {
            return false;
        }
        else
        {
            return list.Contains(str);
        }
    }

    /// <summary>
    /// Matches by reference hero number, so any hero sharing that reference counts; monster numbers
    /// with no hero entry are skipped.
    /// </summary>
    bool checkHero(int reference_info_no, DataFormWave wave_form)
    {
        for (int i = 0; i < wave_form.mons.Length; i++)
        {
            DataFormHero hero_form = GameData.Instance.mHeros.GetHero(wave_form.mons[i]);
            if (hero_form == null)
            {
                continue;
            }

            if (reference_info_no == hero_form.ReferenceHeroInfoNo)
            {
                return true;
            }
        }
        return false;
    }
    
    void doClose()
    {
        ClosePopup();
    }

    GameObject MakePrefabs(string Prefab_PathName, GameObject _layerObj, GameObject _ParentObj, float _x, float _y, float _z)
    {
        GameObject prefab = LocalDefine.GetPopupPrefab(Prefab_PathName);
        // The instance takes the layer of _layerObj, is parented under _ParentObj, and is placed
        // at the given local position with unit scale.
        GameObject instance = GameObject.Instantiate(prefab) as GameObject;

        NGUITools.SetLayer(instance, _layerObj.layer);

        instance.transform.parent = _ParentObj.transform;
        instance.transform.localPosition = new Vector3(_x, _y, _z);
        instance.transform.localScale = new Vector3(1, 1, 1);

        return instance;
    }

    #endregion
    List<DataFormStage> GetStageListWithItemInfoNo(int item_info_no)
    {
        List<DataFormStage> stage_list = new List<DataFormStage>();

        // Reward entries that contain this item, keyed by reward info number; a stage is listed if
        // any of its first wave_reward_info_cnt wave rewards is one of these keys.
        Dictionary<int, DataFormRewardItemInfo> item_list = GameData.Instance.mRewardItemInfo.GetWithItemInfoNo(Types.REWARD_TYPE_ITEM, item_info_no);
        List<DataFormStage> all_stages = GameData.Instance.mStages.GetAllStages();
        for (int i = 0; i < all_stages.Count; i++)
        {
            //201은 가차(데일리) 스테이지 번호
            //601 ~ 604는 전투시뮬 스테이지 번호
            if( (all_stages[i].field_info_no == LocalDefine.DAILY_FIELD_INFO_NO ) ||
                ( all_stages[i].field_info_no == LocalDefine.SIMULATION_BATTLE_1_FIELD_INFO_NO ) || ( all_stages[i].field_info_no == LocalDefine.SIMULATION_BATTLE_2_FIELD_INFO_NO ) ||
                ( all_stages[i].field_info_no == LocalDefine.SIMULATION_BATTLE_3_FIELD_INFO_NO ) || ( all_stages[i].field_info_no == LocalDefine.SIMULATION_BATTLE_4_FIELD_INFO_NO ) )
            {
                continue;
            }

            for (int j = 0; j < all_stages[i].wave_reward_info_cnt; j++)
            {
                if (item_list.ContainsKey(all_stages[i].wave_reward_info[j]))
                {
                    // break keeps each stage in the list only once, even when several waves give
                    // the item.
                    stage_list.Add(all_stages[i]);
                    break;
                }
            }
        }
        return stage_list;
    }

    List<DataFormStage> GetStageListWithEquipInfoNo(int equip_info_no)
    {
        List<DataFormStage> stage_list = new List<DataFormStage>();

        Dictionary<int, DataFormRewardItemInfo> item_list = GameData.Instance.mRewardItemInfo.GetWithItemInfoNo(Types.REWARD_TYPE_EQUIP, equip_info_no);
        List<DataFormStage> all_stages = GameData.Instance.mStages.GetAllStages();
        for (int i = 0; i < all_stages.Count; i++)
        {
            //201은 가차(데일리) 스테이지 번호
            //601 ~ 604는 전투시뮬 스테이지 번호
            if( (all_stages[i].field_info_no == LocalDefine.DAILY_FIELD_INFO_NO ) ||
                ( all_stages[i].field_info_no == LocalDefine.SIMULATION_BATTLE_1_FIELD_INFO_NO ) || ( all_stages[i].field_info_no == LocalDefine.SIMULATION_BATTLE_2_FIELD_INFO_NO ) ||
                ( all_stages[i].field_info_no == LocalDefine.SIMULATION_BATTLE_3_FIELD_INFO_NO ) || ( all_stages[i].field_info_no == LocalDefine.SIMULATION_BATTLE_4_FIELD_INFO_NO ) )
            {
                continue;
            }
            for (int j = 0; j < all_stages[i].wave_reward_info_cnt; j++)
            {
                // Same test as the item search, run against the equipment reward entries.
                if (item_list.ContainsKey(all_stages[i].wave_reward_info[j]))
                {
                    stage_list.Add(all_stages[i]);
                    break;
                }
            }
        }
        return stage_list;
    }

    List<DataFormStage> GetStageListWithHeroInfoNo(int reference_info_no)
    {
        List<DataFormStage> stage_list = new List<DataFormStage>();

        List<DataFormStage> all_stages = GameData.Instance.mStages.GetAllStages();
        for (int i = 0; i < all_stages.Count; i++)
        {
            
            //201은 가차(데일리) 스테이지 번호
            //601 ~ 604는 전투시뮬 스테이지 번호
            if( (all_stages[i].field_info_no == LocalDefine.DAILY_FIELD_INFO_NO ) ||
                ( all_stages[i].field_info_no == LocalDefine.SIMULATION_BATTLE_1_FIELD_INFO_NO ) || ( all_stages[i].field_info_no == LocalDefine.SIMULATION_BATTLE_2_FIELD_INFO_NO ) ||
                ( all_stages[i].field_info_no == LocalDefine.SIMULATION_BATTLE_3_FIELD_INFO_NO ) || ( all_stages[i].field_info_no == LocalDefine.SIMULATION_BATTLE_4_FIELD_INFO_NO ) )
            {
                continue;
            }
            
            for (int j = 0; j < all_stages[i].waveCnt; j++)
            {
                // Waves with no data entry are skipped; the first wave that holds the hero adds
                // the stage and ends that stage's scan.
                DataFormWave wave_form = GameData.Instance.mWaves.GetWave( all_stages[i].waves[j] );
                if ( wave_form == null )
                {
                    continue;
                }

                if (checkHero(reference_info_no, wave_form ) )
                {
                    

                    stage_list.Add(all_stages[i]);
                    break;
                }
            }
        }
        return stage_list;
    }

    public void ShowDetailButton( bool tf )
    {
        DetailButton.SetActive( tf );
    }

    void OnDetailButton()
    {
        // The detail data is looked up from mInfoNo, which holds the last hero or equipment number
        // set.
        GameObject detailPrefab = LocalDefine.GetPopupPrefab("Popup_MonBookDetail");
        GameObject popupObject = (GameObject)GameObject.Instantiate(detailPrefab);
        cUIMonBookDetail script = popupObject.GetComponent<cUIMonBookDetail>();
        script.setData(cDataUtil.GetDataFormHero(mInfoNo));
    }
}
