/*
 * Fills an equipment detail popup from a cEquipInfo. SetData forwards to setEquipItem, which
 * writes the icon, grade sprite, name, enchant text, stat lines, special-type label and slot-info
 * child. The ten mStatus entries map to fixed slots: 0–4 are the STR, DEF, HP, DEX and INT base
 * stats, 5–7 are additive options 0–2, and 8–9 are extra additive options 0–1. Each slot is
 * activated only when its value is present and hidden otherwise. Start holds an imageless screen
 * lock until a frame-drop wait ends and then calls CreateFinished. doChangeEquipItem and doClose
 * invoke the clickOk and clickCancel callbacks when they are set.
 */
using UnityEngine;

public class cUIEmptyChangeEquipItemPopup : PopupBase {
   public cEquipInfo mEquipItem;
   public UISprite mIcon;
   public UISprite mGrade;
   public UILabel mName;
   /// <summary>
   /// setEquipItem indexes slots 0 through 9 directly, so the array needs at least ten non-null
   /// labels.
   /// </summary>
   public UILabel[] mStatus = new UILabel[10];
   public UIGrid mStatusGrid;
   public UILabel mEnchant;
   public GameObject mRare;
   public UILabel SpecialType;
   public cUIUpgradeEquipItemSlotInfo mSlotInfo;

   public override void Awake() {
      base.Awake();
   }

   public override void Start() {
      base.Start();
      // UnLock runs inside the wait callback before CreateFinished, so input stays blocked until
      // the popup reports itself created.
      ScreenLock.Instance.LockWithoutImg();
      LocalDefine.WaitFrameDrop(() => {
         ScreenLock.Instance.UnLock();
         CreateFinished();
      });
   }

   public void SetData( cEquipInfo equip_info ) {
      setEquipItem(equip_info);
   }

   void doChangeEquipItem() {
      if (clickOk != null) {
         clickOk();
      }
   }

   void doClose() {
      if (clickCancel != null) {
         clickCancel();
      }
   }

   public void setEquipItem( cEquipInfo equip ) {
      // With no item, only the texts are blanked and the grade sprite is disabled; the icon, the
      // active state of the status objects and mEquipItem are left as they were.
      if (ReferenceEquals(equip, null)) {
         mGrade.enabled = false;
         mName.text = string.Empty;
         for (int i = 0; i < mStatus.Length; i++) {
            mStatus[i].text = string.Empty;
         }

         mEnchant.text = string.Empty;
      } else {
         mEquipItem = equip;
         mIcon.spriteName = equip.form.mIcon;
         mGrade.spriteName = equip.getIconGrade3();
         mGrade.MakePixelPerfect();
         mName.text = equip.getUIName();
         mEnchant.text = equip.getEnchantString();

         string status_str;
         // A base stat line is shown only when the stat is positive, e.g. STR 12 gives the
         // localized STR label followed by " + 12"; zero or a negative value deactivates the slot.
         if (equip.STR > 0) {
            mStatus[0].gameObject.SetActive(true);
            status_str = DataString.Get("UI_LABEL_STR") + " + " + equip.STR;
            mStatus[0].text = status_str;
         } else {
            mStatus[0].gameObject.SetActive(false);
         }

         if (equip.DEF > 0) {
            mStatus[1].gameObject.SetActive(true);
            status_str = DataString.Get("UI_LABEL_DEF") + " + " + equip.DEF;
            mStatus[1].text = status_str;
         } else {
            mStatus[1].gameObject.SetActive(false);
         }

         if (equip.HP > 0) {
            mStatus[2].gameObject.SetActive(true);
            status_str = DataString.Get("UI_LABEL_HP") + " + " + equip.HP;
            mStatus[2].text = status_str;
         } else {
            mStatus[2].gameObject.SetActive(false);
         }

         if (equip.DEX > 0) {
            mStatus[3].gameObject.SetActive(true);
            status_str = DataString.Get("UI_LABEL_DEX") + " + " + equip.DEX;
            mStatus[3].text = status_str;
         } else {
            mStatus[3].gameObject.SetActive(false);
         }

         if (equip.INT > 0) {
            mStatus[4].gameObject.SetActive(true);
            status_str = DataString.Get("UI_LABEL_INT") + " + " + equip.INT;
            mStatus[4].text = status_str;
         } else {
            mStatus[4].gameObject.SetActive(false);
         }

         // Additive slots depend on hasAdditiveByIndex and take their whole text from the item
         // rather than building it here.
         if (equip.hasAdditiveByIndex(0)) {
            mStatus[5].gameObject.SetActive(true);
            mStatus[5].text = equip.GetAdditiveText(0);
         } else {
            mStatus[5].gameObject.SetActive(false);
         }

         if (equip.hasAdditiveByIndex(1)) {
            mStatus[6].gameObject.SetActive(true);
            mStatus[6].text = equip.GetAdditiveText(1);
         } else {
            mStatus[6].gameObject.SetActive(false);
         }

         if (equip.hasAdditiveByIndex(2)) {
            mStatus[7].gameObject.SetActive(true);
            mStatus[7].text = equip.GetAdditiveText(2);
         } else {
            mStatus[7].gameObject.SetActive(false);
         }

         // Extra options are tested by their info number, and a number above zero counts as
         // filled.
         if (equip.ExtraAddtiveInfoNo[0] > 0) {
            mStatus[8].gameObject.SetActive(true);
            mStatus[8].text = equip.GetExtraAdditiveText(0);
         } else {
            mStatus[8].gameObject.SetActive(false);
         }

         if (equip.ExtraAddtiveInfoNo[1] > 0) {
            mStatus[9].gameObject.SetActive(true);
            mStatus[9].text = equip.GetExtraAdditiveText(1);
         } else {
            mStatus[9].gameObject.SetActive(false);
         }

         // Reposition runs after every slot has been toggled, so the grid lays out the final set
         // of active lines.
         mStatusGrid.Reposition();

         mRare.SetActive(true);
         // SpecialType is the only reference checked for null; every other field is used directly.
         if (SpecialType != null) {
            SpecialType.text = equip.GetSpecialTypeString();
         }

         mSlotInfo.setData(equip);
      }
   }
}
