/*
 * Draws one resource's icon with its current amount, its per-minute rate, or both. SetData picks
 * the filling method from EType, and every method looks the item up by info_no for the icon
 * sprite. tResourceData carries the rate, start time, plundered amount and bonus. It derives
 * elapsed minutes and the amount from the current clock each time they are read, so a later read
 * gives a newer value.
 */
using UnityEngine;

public class cUILandResource : MonoBehaviour {
    public enum EType {
        Amount,
        PerMin,
        Both
    }

    public UISprite Icon;
    public UILabel Amount;
    public UILabel PerMin;

    private void Start() {
    }

    private void Update() {
    }

    public void SetData(cUILandResource.tResourceData data, cUILandResource.EType type) {
        switch (type) {
            case EType.Amount:
            SetDataByNormal(data);
            break;
            case EType.PerMin:
            SetDataByPerMin(data);
            break;
            case EType.Both:
            SetDataBoth(data);
            break;
        }
    }
    private void SetDataByNormal(cUILandResource.tResourceData data) {
        DataFormItem item_data = GameData.Instance.mItems.Get(data.info_no);
        Icon.spriteName = item_data.icon;
        
        Amount.text = data.amount.ToString();
    }

    public void SetDataByPerMin(cUILandResource.tResourceData data) {
        DataFormItem item_data = GameData.Instance.mItems.Get(data.info_no);
        Icon.spriteName = item_data.icon;
        PerMin.text = string.Format(DataString.Get("UI_TEXT_MINING_PER_MINUTE"), data.per_min);
    }

    /// <summary>
    /// Unlike the other two methods, this one tolerates a missing Amount or PerMin label.
    /// </summary>
    public void SetDataBoth(cUILandResource.tResourceData data) {
        DataFormItem item_data = GameData.Instance.mItems.Get(data.info_no);
        Icon.spriteName = item_data.icon;
        if (Amount != null) {
            Amount.text = data.amount.ToString();
        }
        if (PerMin != null) {
            PerMin.text = string.Format(DataString.Get("UI_TEXT_MINING_PER_MINUTE"), data.per_min);
        }
        
    }

    public struct tResourceData {
        public tResourceData(int info_no, int per_min, int start_time_unix, int plundered_amount, float bonus) {
            this.info_no = info_no;
            this.per_min = per_min;
            this.start_time_unix = start_time_unix;
            this.plundered_amount = plundered_amount;
            this.bonus = bonus;
        }
        /// <summary>
        /// Counts whole minutes only: integer division drops the remainder, so 150 elapsed seconds
        /// count as 2.
        /// </summary>
        public int past_minutes { get { return (cTime.Now_Unix - start_time_unix) / 60; } }
        /// <summary>
        /// Example: per_min 10 for 2 minutes with bonus 1.5 gives FloorToInt(30) = 30, minus
        /// plundered_amount 5 gives 25. Nothing clamps the result, so it goes below zero when
        /// plundered_amount exceeds the product.
        /// </summary>
        public int amount { get { return Mathf.FloorToInt(per_min * past_minutes * bonus) - plundered_amount; } }
        public int info_no;
        public int per_min;
        public int start_time_unix;
        public int plundered_amount;
        public float bonus;
    }
}
