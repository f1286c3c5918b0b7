/*
 * Popup that sends a typed coupon code and shows the rewards that come back. doCouponInput rejects
 * empty or placeholder text, and QueryUseCouponWithMessage locks the screen and sends the request.
 * ResultUseCouponWithMessage either shows an error or copies the rewards into a new JSON object
 * under reward_list and passes it to GlobalData.rewardSimple.
 */
using LitJson;
using System;
using UnityEngine;

public class cGameOptionCoupon : PopupBase
{
	public UIInput mInputCoupon;

	public override void Awake()
	{
		base.Awake();
	}

	private void doClose()
	{
		this.ClosePopup();
	}

	private void doCouponInput()
	{
		if (this.mInputCoupon == null)
		{
			return;
		}
		// Placeholder text counts as empty, so submitting the untouched field shows the prompt
		// popup instead of sending a request.
		if (this.mInputCoupon.text.Length == 0 || this.mInputCoupon.text == this.mInputCoupon.defaultText)
		{
			Popup.Show(DataString.Get("UI_LABEL_OPTION_INFO_COUPON_PHRASE2"), Popup.Type.OK);
			return;
		}
		this.QueryUseCouponWithMessage(this.mInputCoupon.text);
	}

	public void updateText(string txt)
	{
	}

	public void QueryUseCouponWithMessage(string coupon)
	{
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = delegate(bool is_success)
		{
			ScreenLock.Instance.UnLock();
			if (is_success)
			{
			}
		};
		Protocol.UseCouponWithMessage(coupon, new tNetworkReceiver(this, new cNetworkManager.ResultDelegate(this.ResultUseCouponWithMessage), cNetworkManager.ERetryType.ForceRetry));
	}

	private void ResultUseCouponWithMessage(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		if (status != 200)
		{
			if (!res.is_global_error)
			{
				Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
				popup.clickOk = delegate
				{
					next_step_callback.Invoke(0);
				};
			}
			else
			{
				next_step_callback.Invoke(0);
			}
		}
		else
		{
			JsonData jsonData = res.ResultJson;
			JsonData rewardData = jsonData["coupon_reward_list"];
			JsonWriter writer = new JsonWriter();
			writer.WriteObjectStart();
			writer.WritePropertyName("reward_list");
			writer.WriteArrayStart();
			// Only target_type, target_info_no and target_cnt are copied from each entry, and the
			// int casts require each of them to be an integer in the response.
			for (int i = 0; i < rewardData.Count; i++)
			{
				writer.WriteObjectStart();
				writer.WritePropertyName("target_type"); writer.Write((int)rewardData[i]["target_type"]);
				writer.WritePropertyName("target_info_no"); writer.Write((int)rewardData[i]["target_info_no"]);
				writer.WritePropertyName("target_cnt"); writer.Write((int)rewardData[i]["target_cnt"]);
				writer.WriteObjectEnd();
			}
			writer.WriteArrayEnd();
			writer.WriteObjectEnd();
			// The popup closes before the reward popup is shown and before next_step_callback
			// advances with 1.
			this.doClose();
			Result result = new Result(string.Empty, writer.ToString(), 0L);
			JsonData rewardJson = result.output;
			string rewardDesc = DataString.Get("UI_LABEL_COUPON_SIMPLE_REWARD_DESC");
			GlobalData.Instance.rewardSimple(DataString.Get("UI_LABEL_COUPON_REWARD_TITLE"), rewardDesc, rewardJson, null);
			next_step_callback.Invoke(1);
		}
	}
}
