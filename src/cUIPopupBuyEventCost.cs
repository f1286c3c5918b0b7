/*
 * Purchase confirmation popup that shows either a plain cost or a discounted event cost. Each Init
 * overload chooses between CostRoot and EventCostRoot, fills the matching labels and sets the
 * message. The overloads differ in how the discount is shown and whether the title and OK text are
 * set. OnClickUse runs clickOk and then closes the popup, while OnClickClose only closes it.
 */
using UnityEngine;

public class cUIPopupBuyEventCost : PopupBase
{
	public GameObject CostRoot;
	public UILabel CostLabel;
	public UILabel TitleLabel;
	
	public GameObject EventCostRoot;
	public UILabel EventCostLabel;
	public UILabel EventRealCostLabel;
	public UILabel EventRateLabel;
	
	public UILabel MessageLabel;
	public UILabel OkLabel;
	
	public GameObject EventRoot;
	
	public void Init(int cost, string message, ResultHandler useDelegate)
	{
		// NOTE: 일반 비용/이벤트 비용이 같으므로 일반 비용만..
		CostRoot.SetActive(true);
		EventCostRoot.SetActive(false);
		CostLabel.text = cost.ToString();
		EventRoot.SetActive(true);
		MessageLabel.text = message;
	}
	
	/// <summary>
	/// When cost equals realCost only the plain cost is shown; otherwise both prices and their
	/// difference appear, so cost 80 with realCost 100 shows 20 in EventRateLabel.
	/// </summary>
	public void Init(int cost, int realCost, string message, ResultHandler useDelegate)
	{
		// The handler is added with +=, so calling Init twice on one popup makes both handlers run
		// on use.
		if (useDelegate != null)
			clickOk += useDelegate;
		
		if (cost == realCost)
		{
			CostRoot.SetActive(true);
			EventCostRoot.SetActive(false);
			CostLabel.text = realCost.ToString();
			EventRoot.SetActive(false);
		}
		else
		{
			CostRoot.SetActive(false);
			EventCostRoot.SetActive(true);
			EventCostLabel.text = cost.ToString();
			EventRealCostLabel.text = realCost.ToString();
			EventRateLabel.text = (realCost - cost).ToString();
			EventRoot.SetActive(true);
		}
		MessageLabel.text = message;
	}

	public void Init(int cost, int realCost, int discountPercent, string message, ResultHandler useDelegate)
	{
		if (useDelegate != null)
			clickOk += useDelegate;
		
		// A discount of 100 or more also falls back to the plain view showing realCost; otherwise
		// the rate label shows the percent, so 20 becomes "20%".
		if (discountPercent >= 100 || cost == realCost)
		{
			CostRoot.SetActive(true);
			EventCostRoot.SetActive(false);
			CostLabel.text = realCost.ToString();
			EventRoot.SetActive(false);
		}
		else
		{
			CostRoot.SetActive(false);
			EventCostRoot.SetActive(true);
			EventCostLabel.text = cost.ToString();
			EventRealCostLabel.text = realCost.ToString();
			EventRateLabel.text = string.Format("{0}%", discountPercent);
			EventRoot.SetActive(true);
		}
		MessageLabel.text = message;
	}

	public void Init(string title, int cost, int realCost, string ok_label_word, string message, ResultHandler useDelegate)
	{
		if (useDelegate != null)
			clickOk += useDelegate;
		
		if (cost == realCost)
		{
			CostRoot.SetActive(true);
			EventCostRoot.SetActive(false);
			CostLabel.text = realCost.ToString();
			EventRoot.SetActive(false);
		}
		else
		{
			CostRoot.SetActive(false);
			EventCostRoot.SetActive(true);
			EventCostLabel.text = cost.ToString();
			EventRealCostLabel.text = realCost.ToString();
			EventRateLabel.text = (realCost - cost).ToString();
			EventRoot.SetActive(true);
		}
		// Title and OK labels may be absent from the prefab, and null ones are skipped.
		if (TitleLabel != null)
			TitleLabel.text = title;
		if (OkLabel != null)
			OkLabel.text = ok_label_word;
		MessageLabel.text = message;
	}
	
	private void OnClickClose()
	{
		ClosePopup();
	}
	
	private void OnClickUse()
	{
		if (clickOk != null)
			clickOk();
		
		ClosePopup();
	}
}
