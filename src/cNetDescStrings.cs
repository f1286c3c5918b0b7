/// <summary>
/// Loads two lists of strings, a debug set and a normal set, from text assets in the "db" asset
/// bundle, and serves them by index. run fills both lists; each read appends, so calling it again
/// adds duplicates, and nothing is loaded while the bundle manager is not ready. Lookups outside a
/// list's range return the index itself as text.
/// </summary>
public class cNetDescStrings
{
	public static readonly bool DEBUG_YES = true;
	public static readonly bool DEBUG_NO = false;

	private System.Collections.Generic.List<string>	mList			= new System.Collections.Generic.List<string>();
	public System.Collections.Generic.List<string>	LIST
	{
		get { return mList; }
	}
	private System.Collections.Generic.List<string>	mListDebug		= new System.Collections.Generic.List<string>();
	public System.Collections.Generic.List<string>	LIST_DEBUG
	{
		get { return mListDebug; }
	}

	public cNetDescStrings()
	{

	}

	public void		run()
	{
		ReadDesc(DEBUG_YES);
		ReadDesc(DEBUG_NO);
	}

	private void	ReadDesc(bool bDebug)
	{
		// The flag only picks the target list here and the asset name below; the parsing is
		// shared.
		System.Collections.Generic.List<string>		listText = bDebug ? mListDebug : mList;

		if ( !AssetBundleManager.Instance.IsReady )
		{
			return;
		}

		AssetBundleOperation		abRes = AssetBundleManager.Instance.GetAssetBundleOperation( "db" );

		UnityEngine.TextAsset		asset = abRes.LoadAssetBundle<UnityEngine.TextAsset>( bDebug ? "net_desc_debug" : "net_desc", ".bytes", true );
		byte[]						data = asset.bytes;
		// Layout read: a 4-byte count, then for each string a 4-byte length followed by that many
		// bytes.
		int							readPointer	= 0;
		int							count		= Util.atoi( data, readPointer );
		readPointer	+= 4;

		{
			for ( int     i = 0 ; i < count ; ++i )
			{
				int				strLen	= Util.atoi( data, readPointer );	readPointer += 4;
				string			str		= Util.ByteToString( data, readPointer, strLen );	readPointer += strLen;

				listText.Add( str );
			}
		}
	}

	public string	getDegubString( int idx )
	{
		// Example: index 7 on a five-entry list returns "7", and -1 returns "-1".
		if ( idx < 0 || LIST_DEBUG.Count <= idx )
			return string.Empty + idx;

		return LIST_DEBUG[ idx ];
	}

	public string	getString( int idx )
	{
		if ( idx < 0 || LIST.Count <= idx )
			return string.Empty + idx;

		return LIST[ idx ];
	}
}
