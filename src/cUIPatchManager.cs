/*
 * Shows patch state to the player as an observer of cPatchController. UpdateSubject picks a
 * handler by notice type: it switches between a status text and the download panel, fills the
 * progress labels and bar, asks whether to retry after a download error, and calls OnComplete when
 * patching finishes.
 */
using UnityEngine;

public class cUIPatchManager : MonoBehaviour, IObserver
{
	public delegate void PatchCompleteDelegate ();

	public PatchCompleteDelegate OnComplete;

	public UILabel mText;

	public GameObject DownloadTextParent;
	public UILabel mTotalDownloadSize;
	public UILabel mTotalSize;
	public UILabel mTotalPercent;
	public UIProgressBar mTotalBar;

	public GameObject CurrentDownloadingTextParent;
	public GameObject CurrentExtractTextParent;

	// Use this for initialization
	void Start ()
	{
		mText.gameObject.SetActive (true);
		DownloadTextParent.SetActive (false);
	}
	
	public void UpdateSubject (cSubjectParam param)
	{
		if( param is cPatchStartParam)
		{
			mText.gameObject.SetActive (false);
			DownloadTextParent.SetActive (true);
		}
		else if (param is cPatchProgressParam)
		{
			// cPatchProgressParam is tested before its base cPatchCacheLoadParam; swapping the two
			// would send byte progress to the item-count handler.
			UpdatePatchProgress (param as cPatchProgressParam);
		}
		else if( param is cPatchCacheLoadParam )
		{
			UpdateCacheProgress( param as cPatchCacheLoadParam );
		}
		else if( param is cPatchExtractParam )
		{
			UpdatePatchExtract( param as cPatchExtractParam );
		}
		else if( param is cPatchDownloadCompleteParam ) // 압축 해제
		{

			mText.gameObject.SetActive (true);
			DownloadTextParent.SetActive (false);
			mText.text = DataString.Get ("UI_TEXT_UPDATE_DECOMPRESS");
		}
		else
		if (param is cPatchCompleteParam)
		{
			// The delegate is cleared before it runs, so a second completion notice does not call
			// it again.
			PatchCompleteDelegate d = OnComplete;
			OnComplete = null;
			d ();
		}
		else
		if (param is cPatchCheckErrorParam)
		{
			mText.text = DataString.Get("UI_TEXT_UPDATE_CHECK_ERROR");
		}
		else if( param is cPatchCheckParam )
		{
			mText.text = DataString.Get("UI_TEXT_UPDATE_CHECK");
		}
		else if( param is cPatchDownloadErrorParam )
		{
			ShowDownloadErrorPopup (param as cPatchDownloadErrorParam);
		}
	}

	void UpdatePatchProgress (cPatchProgressParam param)
	{
		CurrentDownloadingTextParent.SetActive (true);
		CurrentExtractTextParent.SetActive (false);

		LocalDefine.ESizeType l_eSizeType = LocalDefine.ESizeType.MByte;

		LocalDefine.ESizeType l_eTotalSizeType = LocalDefine.ESizeType.MByte;

		mTotalDownloadSize.text = string.Format("{0}{1}",LocalDefine.GetSize(param.TotalDownSize,l_eSizeType), l_eSizeType);  
		mTotalSize.text = string.Format("{0}{1}",LocalDefine.GetSize(param.TotalSize,l_eTotalSizeType), l_eTotalSizeType);

		// Fraction of bytes downloaded: 30 MB of 120 MB gives 0.25, shown as (25%) and as a
		// quarter-full bar.
		float l_fPrograss =(float) param.TotalDownSize / param.TotalSize;
		mTotalPercent.text = string.Format("({0}%)", (int)( l_fPrograss * 100.0f ) );
		mTotalBar.value = l_fPrograss;
	}

	void UpdateCacheProgress(cPatchCacheLoadParam param)
	{
		CurrentDownloadingTextParent.SetActive (false);
		CurrentExtractTextParent.SetActive (false);

		mTotalDownloadSize.text = string.Format("Loading.. {0}", param.nCurrentIdx );  
		mTotalSize.text = param.nTotalIdx.ToString();

		// Same display based on item counts: item 3 of 12 gives (25%).
		float l_fPrograss =(float) param.nCurrentIdx / param.nTotalIdx;
		mTotalPercent.text = string.Format("({0}%)", (int)( l_fPrograss * 100.0f ) );
		mTotalBar.value = l_fPrograss;
	}

	void UpdatePatchExtract (cPatchExtractParam param)
	{
		CurrentDownloadingTextParent.SetActive (false);
		CurrentExtractTextParent.SetActive (true);
	}

	void ShowDownloadErrorPopup (cPatchDownloadErrorParam param)
	{
		TextAsset tempText =(TextAsset)Resources.Load("Text/DownloadFailed");
		string msgtext = tempText.text;
		Popup l_popup = Popup.Show(msgtext, Popup.Type.YESNO);

		// Yes prepares the asset bundle download again and then starts downloading all assets, and
		// No calls Quit.
		l_popup.clickOk = () =>
		{
			DowndLoadAssetBundle.Instance.ReadyDownloadAssetBundle(()=>
				                       {
					DowndLoadAssetBundle.Instance.StartDownloadAllAsset(null);
				});

		};
		
		l_popup.clickCancel = () =>
		{
			TapjoyIntegration.Quit();
		};
	}
}
