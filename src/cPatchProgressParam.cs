/// <summary>
/// Notice types that cPatchController sends to observers through the subject: the empty ones mark
/// steps of a run, cPatchProgressParam carries byte counts, cPatchCacheLoadParam carries item
/// counts, and the error types carry a message.
/// </summary>
public class cPatchCheckParam : cSubjectParam
{
}

public class cPatchStartParam : cSubjectParam
{
}

public class cPatchDownloadCompleteParam : cSubjectParam
{
}

public class cPatchCompleteParam : cSubjectParam
{
}

public class cPatchCachePercentInfo
{
	public UILabel percentLabel = null;
	public float currentPercent = 0;
	public float percentGap = 0;
}

/// <summary>
/// Derives from cPatchCacheLoadParam, so an observer that switches on type must test for this class
/// before the base.
/// </summary>
public class cPatchProgressParam : cPatchCacheLoadParam
{
	private long mCurrentFileSize = 0;
	private long mCurrentFileDownSize = 0;

	private long mTotalSize = 0;
	private long mTotalDownSize = 0;
	
	public long CurrentFileSize {
		get {
			return mCurrentFileSize;
		}
		set {
			mCurrentFileSize = value;
		}
	}
	
	public long CurrentFileDownSize {
		get {
			return mCurrentFileDownSize;
		}
		set {
			mCurrentFileDownSize = value;
		}
	}
	
	public long TotalSize {
		get {
			return mTotalSize;
		}
		set {
			mTotalSize = value;
		}
	}
	
	public long TotalDownSize {
		get {
			return mTotalDownSize;
		}
		set {
			mTotalDownSize = value;
		}
	}
}

public class cPatchCacheLoadParam : cSubjectParam
{
	//=============================
	// 현재 카운트 프로퍼티
	//=============================
	public int nTotalIdx = 0;
	//===============================
	// 다운로드 되는 현재 력토리
	//===============================
	public int nCurrentIdx = 0;

	public float fPrograss = 0;
}


public class cPatchExtractParam : cSubjectParam
{
	private bool mExtract = false;

	public bool Extract 
	{
		get 
		{
			return mExtract;
		}
		set
		{
			mExtract = value;
		}
	}

	public cPatchExtractParam Set (bool is_extract)
	{
		mExtract = is_extract;

		return this;
	}
}

public class cPatchErrorParam : cSubjectParam
{
	private string mError;

	public cPatchErrorParam (string err)
	{
		mError = err;
	}

	public string Error { get { return mError; } }
}

public class cPatchCheckErrorParam : cPatchErrorParam
{
	public cPatchCheckErrorParam (string err) : base (err)
	{

	}
}

public class cPatchDownloadErrorParam : cPatchErrorParam
{
	private PatchInfoBase mPatchInfo;

	public cPatchDownloadErrorParam (PatchInfoBase patch_info, string err) : base (err)
	{
		mPatchInfo = patch_info;
	}

	/// <summary>
	/// Hides rather than overrides the base Error, so only a reference typed as
	/// cPatchDownloadErrorParam gets the entry id on the first line; through cPatchErrorParam the
	/// plain message is returned.
	/// </summary>
	public new string Error { get { return mPatchInfo.id + "\n" + base.Error; } }
}
