/*
 * Shows one mission reward in one of four panels: character, gold, item or equipment. The
 * cItemInfo and cCardSelectInfo overloads of SetData show their contents immediately and leave
 * mReward null. The cBattleReward overload shows only a placeholder sprite (normal or premium),
 * keeps the panel's children hidden and stores the reward. ShowAnimation flashes the box and
 * reveals the stored reward's contents at the peak of the flash. For a gold item reward, after the
 * flash fades out, a 0.5 s tween reports the gold counted so far through the update callback and
 * then the total through the complete callback. mReward is the shared state that decides whether
 * the flash, the reveal and the gold count run.
 */
using static MetaData;
using UnityEngine;

public class cUIMissionRewardBox : MonoBehaviour
{
    /// <summary>
    /// Used for both gold callbacks; the value is a gold amount.
    /// </summary>
    public delegate void SetGoldAmountDelegate(int value);

    public UISprite PrevIcon;

    public GameObject CharacterParent;

    public UISprite CharacterIcon;

    public UISprite CharacterGrade;

    public UILabel CharacterName;

    public GameObject GoldParent;

    public UISprite GoldIcon;

    public UILabel GoldAmount;

    public GameObject ItemParent;

    public UISprite ItemIcon;

    public UILabel ItemCount;

    public GameObject EquipParent;

    public UISprite EquipIcon;

    public UILabel EquipName;

    public UISprite FlashSprite;

    public UILabel ItemTypeLabel;

    /// <summary>
    /// A null value means the contents are already visible and there is nothing to reveal; a
    /// non-null value means the placeholder is waiting for ShowAnimation.
    /// </summary>
    private cBattleReward mReward;

    /// <summary>
    /// Called during the gold count with the amount counted so far, rising from 0 toward the total.
    /// </summary>
    public cUIMissionRewardBox.SetGoldAmountDelegate GoldAmountUpdateCallback;

    /// <summary>
    /// Called once at the end of the gold count with the full total.
    /// </summary>
    public cUIMissionRewardBox.SetGoldAmountDelegate GoldAmountCompleteCallback;

    public void SetData(cItemInfo item_info)
    {
        // Clearing the stored reward makes a later ShowAnimation return 0 without flashing, and
        // makes ShowReal do nothing.
        this.mReward = null;
        this.PrevIcon.gameObject.SetActive(false);
        this.ItemParent.SetActive(false);
        this.CharacterParent.SetActive(false);
        this.GoldParent.SetActive(false);
        this.EquipParent.SetActive(false);
        // Gold, star and honor rewards use the gold panel and show the item form's item_amount;
        // every other type uses the item panel with the reward's own count.
        if (item_info.ItemType == cItemInfo.EItemType.GOLD || item_info.ItemType == cItemInfo.EItemType.STAR || item_info.ItemType == cItemInfo.EItemType.HONOR)
        {
            this.SetAmountItem(item_info);
        }
        else
        {
            this.SetItem(item_info);
        }
        if (this.ItemTypeLabel != null)
        {
            this.ItemTypeLabel.text = DataString.Get("UI_TEXT_REWARD_FIRST_CLEAR");
        }
    }

    public void SetAmountItem(cItemInfo info)
    {
        this.GoldParent.SetActive(true);
        this.GoldIcon.gameObject.SetActive(true);
        this.GoldAmount.gameObject.SetActive(true);
        this.GoldIcon.spriteName = info.mForm.icon;
        // The amount shown comes from the form's item_amount, not from mCount.
        this.GoldAmount.text = info.mForm.item_amount.ToString();
    }

    public void SetItem(cItemInfo info)
    {
        this.ItemParent.SetActive(true);
        this.ItemIcon.gameObject.SetActive(true);
        this.ItemCount.gameObject.SetActive(true);
        this.ItemIcon.spriteName = info.mForm.icon;
        this.ItemCount.text = info.mCount.ToString();
    }

    public void SetData(cCardSelectInfo card_info)
    {
        this.mReward = null;
        this.PrevIcon.gameObject.SetActive(false);
        this.ItemParent.SetActive(false);
        this.CharacterParent.SetActive(false);
        this.GoldParent.SetActive(false);
        this.EquipParent.SetActive(false);
        // A positive mercenary number means the card grants a hero; otherwise the card's gold
        // value is shown.
        if (card_info.mercenary_info_no > 0)
        {
            this.SetHero(card_info);
        }
        else
        {
            this.SetGold(card_info);
        }
        if (this.ItemTypeLabel != null)
        {
            this.ItemTypeLabel.text = DataString.Get("UI_TEXT_REWARD_CARD");
        }
    }

    public void SetGold(cCardSelectInfo info)
    {
        this.GoldParent.SetActive(true);
        this.GoldIcon.gameObject.SetActive(true);
        this.GoldAmount.gameObject.SetActive(true);
        this.GoldIcon.spriteName = "Icon_03";
        this.GoldAmount.text = info.gold.ToString();
    }

    public void SetHero(cCardSelectInfo info)
    {
        DataFormHero dataFormHero = cDataUtil.GetDataFormHero(info.mercenary_info_no);
        this.CharacterParent.SetActive(true);
        this.CharacterIcon.gameObject.SetActive(true);
        this.CharacterGrade.gameObject.SetActive(true);
        this.CharacterName.gameObject.SetActive(true);
        this.CharacterIcon.spriteName = dataFormHero.face;
        this.CharacterGrade.spriteName = cHeroInfo.GetIconGrade(dataFormHero.grade);
        // After the grade sprite changes, MakePixelPerfect resizes the widget to the new sprite's
        // native size.
        this.CharacterGrade.MakePixelPerfect();
        this.CharacterName.text = dataFormHero.name;
    }

    public void SetData(cBattleReward reward)
    {
        // In this mode only the placeholder is visible; the chosen panel is activated below, but
        // its icon and label stay hidden until ShowReal.
        this.PrevIcon.gameObject.SetActive(true);
        this.ItemParent.SetActive(false);
        this.CharacterParent.SetActive(false);
        this.GoldParent.SetActive(false);
        this.EquipParent.SetActive(false);
        this.mReward = reward;
        if (this.ItemTypeLabel != null)
        {
            // The other SetData overloads set this label's text but do not reactivate it, so it
            // stays hidden after this overload has run.
            this.ItemTypeLabel.gameObject.SetActive(false);
        }
        if (this.mReward is cBattleRewardHero)
        {
            cBattleRewardHero rewardHero = this.mReward as cBattleRewardHero;
            DataFormHero dataFormHero = cDataUtil.GetDataFormHero(rewardHero.HeroInfoNo);
            this.SetHero(rewardHero.IsPremium, dataFormHero);
        }
        else if (this.mReward is cBattleRewardItem)
        {
            cBattleRewardItem rewardItem = this.mReward as cBattleRewardItem;
            DataFormItem dataFormItem = GameData.Instance.mItems.Get(rewardItem.ItemInfoNo);
            // The gold amount is the per-item amount times the count, for example 100 × 3 = 300;
            // rewards of any other subclass show only the placeholder.
            if (rewardItem.IsGold)
            {
                int amount = dataFormItem.item_amount * rewardItem.AddCount;
                this.SetGold(rewardItem.IsPremium, dataFormItem, amount);
            }
            else
            {
                this.SetItem(rewardItem.IsPremium, dataFormItem, rewardItem.AddCount);
            }
        }
        else if (this.mReward is cBattleRewardEquip)
        {
            cBattleRewardEquip rewardEquip = this.mReward as cBattleRewardEquip;
            DataFormEquip dataFormEquip = GameData.Instance.mEquip.Get(rewardEquip.EquipInfoNo);
            this.SetEquip(rewardEquip.IsPremium, dataFormEquip);
        }
    }

    public void SetHero(bool isPremium, DataFormHero form)
    {
        this.CharacterParent.SetActive(true);
        // The children stay hidden until ShowReal; only the panel itself is activated now.
        this.CharacterIcon.gameObject.SetActive(false);
        this.CharacterGrade.gameObject.SetActive(false);
        this.CharacterName.gameObject.SetActive(false);
        // Premium rewards use a different placeholder sprite; SetItem, SetGold and SetEquip use
        // the same choice.
        if (isPremium)
        {
            this.PrevIcon.spriteName = "Icon_02";
        }
        else
        {
            this.PrevIcon.spriteName = "Icon_01";
        }
        this.CharacterIcon.spriteName = form.face;
        this.CharacterGrade.spriteName = cHeroInfo.GetIconGrade(form.grade);
        this.CharacterGrade.MakePixelPerfect();
        this.CharacterName.text = form.name;
    }

    public void SetItem(bool isPremium, DataFormItem form, int count)
    {
        this.ItemParent.SetActive(true);
        this.ItemIcon.gameObject.SetActive(false);
        this.ItemCount.gameObject.SetActive(false);
        if (isPremium)
        {
            this.PrevIcon.spriteName = "Icon_02";
        }
        else
        {
            this.PrevIcon.spriteName = "Icon_01";
        }
        this.ItemIcon.spriteName = form.icon;
        this.ItemCount.text = count.ToString();
    }

    public void SetGold(bool isPremium, DataFormItem form, int amount)
    {
        this.GoldParent.SetActive(true);
        this.GoldIcon.gameObject.SetActive(false);
        this.GoldAmount.gameObject.SetActive(false);
        if (isPremium)
        {
            this.PrevIcon.spriteName = "Icon_02";
        }
        else
        {
            this.PrevIcon.spriteName = "Icon_01";
        }
        this.GoldIcon.spriteName = form.icon;
        this.GoldAmount.text = amount.ToString();
    }

    public void SetEquip(bool isPremium, DataFormEquip form)
    {
        this.EquipParent.SetActive(true);
        this.EquipIcon.gameObject.SetActive(false);
        this.EquipName.gameObject.SetActive(false);
        if (isPremium)
        {
            this.PrevIcon.spriteName = "Icon_02";
        }
        else
        {
            this.PrevIcon.spriteName = "Icon_01";
        }
        this.EquipIcon.spriteName = form.mIcon;
        this.EquipName.text = form.mName;
    }

    /// <summary>
    /// Returns how long the reveal runs after the delay: 0 with no stored reward, 0.5 for a hero or
    /// a non-gold item (two 0.25 s fades), and 1 for a gold item (the fades plus the 0.5 s count)
    /// or for equipment.
    /// </summary>
    public float ShowAnimation(float delay)
    {
        if (this.mReward == null)
        {
            return 0f;
        }
        this.Flash(delay);
        if (this.mReward is cBattleRewardHero)
        {
            return 0.5f;
        }
        if (this.mReward is cBattleRewardItem)
        {
            cBattleRewardItem rewardItem = this.mReward as cBattleRewardItem;
            DataFormItem dataFormItem = GameData.Instance.mItems.Get(rewardItem.ItemInfoNo);
            // Here and in ShowReal and FlashHideComplete, gold is decided by the form's itemType,
            // while SetData chose the panel by IsGold; the revealed panel is the one that matches
            // itemType.
            if (dataFormItem.itemType == (int)cItemInfo.EItemType.GOLD)
            {
                return 1f;
            }
            return 0.5f;
        }
        return 1f;
    }

    private void Flash(float delay)
    {
        // iTween finds FlashAlphaUpdate and FlashShowComplete by name on this game object.
        iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
        {
            "from",
            0,
            "to",
            1,
            "time",
            0.25f,
            "delay",
            delay,
            "easetype",
            iTween.EaseType.linear,
            "onupdate",
            "FlashAlphaUpdate",
            "oncomplete",
            "FlashShowComplete"
        }));
    }

    private void FlashAlphaUpdate(float a)
    {
        this.FlashSprite.alpha = a;
    }

    private void FlashShowComplete()
    {
        iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
        {
            "from",
            1,
            "to",
            0,
            "time",
            0.25f,
            "easetype",
            iTween.EaseType.linear,
            "onupdate",
            "FlashAlphaUpdate",
            "oncomplete",
            "FlashHideComplete"
        }));
        // The contents are revealed at full flash alpha, so the flash hides the swap.
        this.ShowReal();
    }

    private void ShowReal()
    {
        // Boxes filled by the immediate overloads have no stored reward and are already visible.
        if (this.mReward == null)
        {
            return;
        }
        // Hides the premium or normal placeholder before showing the real contents.
        this.PrevIcon.gameObject.SetActive(false);
        if (this.mReward is cBattleRewardHero)
        {
            this.CharacterIcon.gameObject.SetActive(true);
            this.CharacterGrade.gameObject.SetActive(true);
            this.CharacterName.gameObject.SetActive(true);
        }
        else if (this.mReward is cBattleRewardItem)
        {
            cBattleRewardItem rewardItem = this.mReward as cBattleRewardItem;
            DataFormItem dataFormItem = GameData.Instance.mItems.Get(rewardItem.ItemInfoNo);
            if (dataFormItem.itemType == (int)cItemInfo.EItemType.GOLD)
            {
                this.GoldIcon.gameObject.SetActive(true);
                this.GoldAmount.gameObject.SetActive(true);
            }
            else
            {
                this.ItemIcon.gameObject.SetActive(true);
                this.ItemCount.gameObject.SetActive(true);
            }
        }
        else if (this.mReward is cBattleRewardEquip)
        {
            this.EquipIcon.gameObject.SetActive(true);
            this.EquipName.gameObject.SetActive(true);
        }
    }

    private void FlashHideComplete()
    {
        // Only gold item rewards start the count; it tweens from the full total down to 0 over 0.5
        // s.
        if (this.mReward is cBattleRewardItem)
        {
            cBattleRewardItem rewardItem = this.mReward as cBattleRewardItem;
            DataFormItem dataFormItem = GameData.Instance.mItems.Get(rewardItem.ItemInfoNo);
            if (dataFormItem.itemType == (int)cItemInfo.EItemType.GOLD)
            {
                iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
                {
                    "from",
                    dataFormItem.item_amount * rewardItem.AddCount,
                    "to",
                    0,
                    "time",
                    0.5f,
                    "easetype",
                    iTween.EaseType.linear,
                    "onupdate",
                    "GoldAmountUpdate",
                    "oncomplete",
                    "GoldAmountComplete"
                }));
            }
        }
    }

    private void GoldAmountUpdate(float v)
    {
        // The tween value is cut down to an integer and subtracted from the total, so the callback
        // counts up; with a total of 300 and v = 149.6, the value is 149 and the callback gets
        // 151.
        int value = (int)v;
        if (this.GoldAmountUpdateCallback != null)
        {
            // The cast relies on this tween being started only by FlashHideComplete for item
            // rewards.
            cBattleRewardItem rewardItem = this.mReward as cBattleRewardItem;
            DataFormItem dataFormItem = GameData.Instance.mItems.Get(rewardItem.ItemInfoNo);
            this.GoldAmountUpdateCallback(dataFormItem.item_amount * rewardItem.AddCount - value);
        }
    }

    private void GoldAmountComplete()
    {
        if (this.GoldAmountCompleteCallback != null)
        {
            cBattleRewardItem rewardItem = this.mReward as cBattleRewardItem;
            DataFormItem dataFormItem = GameData.Instance.mItems.Get(rewardItem.ItemInfoNo);
            // The complete callback passes the exact total, so the final figure is correct even
            // though the last update was truncated.
            this.GoldAmountCompleteCallback(dataFormItem.item_amount * rewardItem.AddCount);
        }
    }

    private void ShowFirstGetHero(int hero_info_no)
    {
    }
}
