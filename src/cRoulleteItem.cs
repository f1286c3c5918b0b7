/*
 * Shows one consumable item result as a plain MonoBehaviour, not a popup. It fills the name,
 * description and icon, adds a grade-based effect in two of its entry points, and can dim the
 * background. doClose rebuilds the roulette window when one was given, fires CloseCallback and
 * destroys this object, either when called directly or 2.5 s after AutoDestroy starts.
 */
using UnityEngine;
using System.Collections;


public class cRoulleteItem : MonoBehaviour
{
    public delegate void CloseDelegate();
    public CloseDelegate CloseCallback;

    public Camera mEffectCamera;
    public GameObject mEffectPos;
    public UILabel mName;
    public UILabel mState;
    public UISprite mSprItem;

    public UISprite mAlphaBG;

    cRoullete mRoullete;


    /// <summary>
    /// No effect and no automatic close on this path.
    /// </summary>
    public void setDataFromProductItem(cItemInfo item_info, bool _bshowAlphaBG = false, float _alpha = 255f)
    {
        setData(item_info, null, _bshowAlphaBG, _alpha);
    }

    /// <summary>
    /// The same grade thresholds as the other result views choose the effect, and the view closes
    /// itself 2.5 s later.
    /// </summary>
    public void setData(cItemInfo item_info, bool _bshowAlphaBG = false, float _alpha = 255f)
    {
        setData(item_info, null, _bshowAlphaBG, _alpha);
        string effect_name = "";
        if (item_info.mForm.grade <= 2)
            effect_name = "gacha_hero_silver_result";
        else if (item_info.mForm.grade <= 4)
            effect_name = "gacha_hero_gold_result";
        else
            effect_name = "gacha_hero_special_result";
        GameObject effect = makeEffect(effect_name);
        SetEffect(effect);

        StartCoroutine("AutoDestroy");
    }

    /// <summary>
    /// Adds the effect but waits for doClose to be called; the roulette value is stored even when
    /// null.
    /// </summary>
    public void setData_Roullete(cItemInfo item_info, cRoullete _Roullete, bool _bshowAlphaBG = false, float _alpha = 255f)
    {
        setData(item_info, _Roullete, _bshowAlphaBG, _alpha);

        string effect_name = "";
        if (item_info.mForm.grade <= 2)
            effect_name = "gacha_hero_silver_result";
        else if (item_info.mForm.grade <= 4)
            effect_name = "gacha_hero_gold_result";
        else
            effect_name = "gacha_hero_special_result";

        GameObject effect = makeEffect(effect_name);
        SetEffect(effect);
    }

    public void setData(cItemInfo item_info, cRoullete _Roullete, bool _bshowAlphaBG, float _alpha)
    {
        mRoullete = _Roullete;

        mName.text = item_info.mForm.name;
        // Description text comes from GetItemDesc with argument 1.
        mState.text = item_info.mForm.GetItemDesc(1);

        mSprItem.spriteName = item_info.mForm.icon;

        // _alpha is on a 0–255 scale, so 255 gives full opacity.
        mAlphaBG.gameObject.SetActive(_bshowAlphaBG);
        mAlphaBG.alpha = _alpha / 255f;
    }

    GameObject makeEffect(string effect_name)
    {
        GameObject effect = cEffectManager.GetEffect(effect_name);
        GameObject result = GameObject.Instantiate(effect) as GameObject;
        result.SetActive(true);
        return result;
    }

    private void SetEffect(GameObject effect)
    {
        NGUITools.SetLayer(effect, mEffectCamera.gameObject.layer);

        effect.transform.parent = mEffectPos.transform;
    }

    public void doClose()
    {
        if (mRoullete != null)
        {
            if (mRoullete.mType == cRoullete._dTYPE_HERO_NORMAL || mRoullete.mType == cRoullete._dTYPE_EQUIP_NORMAL || mRoullete.mType == cRoullete._dTYPE_HERO_NORMAL_TEN)
            {
                mRoullete.mDecoBackBlue_Up.SetActive(false);
            }
            else if (mRoullete.mType == cRoullete._dTYPE_HERO_SP || mRoullete.mType == cRoullete._dTYPE_EQUIP_SP || mRoullete.mType == cRoullete._dTYPE_HERO_SP_TEN)
            {
                mRoullete.mDecoBackRed_Up.SetActive(false);
            }
            mRoullete.setData(mRoullete.mType, mRoullete.ShopData);
        }
        // The callback fires before Destroy; the object is only removed at the end of the current
        // frame.
        if (CloseCallback != null)
            CloseCallback();
        Destroy(gameObject);
    }


    IEnumerator AutoDestroy()
    {
        yield return new WaitForSeconds(2.5f);
        doClose();
    }
}
