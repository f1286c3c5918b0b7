/*
 * Popup for choosing a GPS search radius with a slider and plus and minus buttons. Every input
 * path sets mSearchRange to the slider value times 1000 and redraws the circle, the km label and
 * the max marker. The search button passes the range to SearchCallback unless the range is zero.
 */
using UnityEngine;
using static Protocol;

public class cUIGPSSearchRange : PopupBase
{
	public UISprite Circle;
	public UILabel RangeKm;
	public UISlider RangeSlider;
	public GameObject MaxLabel;

	public delegate void GPSSearchRangeParamIntDelegate(int search_range);
	public GPSSearchRangeParamIntDelegate SearchCallback;

	const int MIN_RANGE = 0;
	const int MAX_RANGE = 1000;

	int mSearchRange;

	void Start()
	{
		BuildUI();
	}

	void BuildUI()
	{
		RangeKm.text = "2.5km";
		// Starts at a quarter of the slider: range 250 and circle 140 + 17 = 157, which matches
		// the fixed 2.5km text.
		RangeSlider.value = 0.25f;

		Circle.width = 140+(int)(RangeSlider.value*70f);
		Circle.height = 140+(int)(RangeSlider.value*70f);

		mSearchRange = (int)(RangeSlider.value*1000f);

		MaxLabel.SetActive(false);
	}

	void UpdateRangeUI()
	{
		Circle.width = 140+(int)(RangeSlider.value*70f);
		Circle.height = 140+(int)(RangeSlider.value*70f);
		// The label is the slider value times 10, so 0.35 shows as 3.5km.
		RangeKm.text = LocalDefine.GetConcatString((RangeSlider.value * 10).ToString("0.##"), "km");
		
		MaxLabel.SetActive(mSearchRange >= MAX_RANGE);
	}

	void OnPlusButton()
	{
		if(mSearchRange >= MAX_RANGE)
			return;

		// Each press moves the slider a tenth, capped at 1; at the cap the range is 1000 and
		// MaxLabel is shown.
		RangeSlider.value = Mathf.Min(1f, RangeSlider.value+.1f);
		mSearchRange = (int)(RangeSlider.value*1000f);
		UpdateRangeUI();
	}

	void OnMinusButton()
	{
		if(mSearchRange <= MIN_RANGE)
			return;

		RangeSlider.value = Mathf.Max(0f, RangeSlider.value-.1f);
		mSearchRange = (int)(RangeSlider.value*1000f);
		UpdateRangeUI();
	}

	void OnSearchButton()
	{		
		if(mSearchRange <= 0)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"),DataString.Get("UI_TEXT_GPS_SEARCH_RANGE_WRONG"));
			return;
		}
		
		if(SearchCallback != null)
			SearchCallback(mSearchRange);
	}

	void OnPress()
	{
		mSearchRange = (int)(RangeSlider.value*1000f);
		UpdateRangeUI();
	}

	void OnDrag()
	{
		mSearchRange = (int)(RangeSlider.value*1000f);
		UpdateRangeUI();
	}
}
