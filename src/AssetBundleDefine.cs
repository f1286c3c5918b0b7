/// <summary>
/// 확장 예정인 에셋번들 관련 선언모음입니다.
/// </summary>
public static class AssetBundleDefine
{
	public static readonly string 	STR_ROOT_PATH								= "PatchFiles";		/// 패치 루트 경로			(다중 언어 시스템에서는 사용하지 않습니다...)
	public static readonly string	STR_PATCH_FILE_PATH							= "PatchData";		/// 패치 파일 하위 경로	(다중 언어 시스템에서는 사용하지 않습니다...)
	public static readonly string 	STR_PATCH_INFO_PATH							= "PatchInfo";		/// 패치 정보 하위 경로	(다중 언어 시스템에서는 일부 언어에 표준적으로 사용할 수 있을 것 같습니다...)

	public static readonly string 	STR_PATCH_INFO_NAME							= "PatchFileInfo.pdi";	/// 패치 정보	(다중 언어 시스템에서는 일부 언어에 표준적으로 사용할 수 있을 것 같습니다...)

	public static readonly string 	STR_PATCH_LIST_NAME							= "PatchList.bpl";			/// [반드시 파일명은 법칙성을 가질 필요가 있을 수 있습니다...(자동):성인 서버 기준]
	public static readonly string 	STR_PATCH_UNBUNDLE_LIST_NAME				= "PatchListU.bpl";

	public static readonly string 	ASSET_FILE_DIR								= "assets/exportfiles/kr/";				/// 에셋 기본 경로..

	/// <summary>
	/// Joins folder and index with a dash, e.g. "ui" and 2 give "ui-2"; GetTypeName reverses this.
	/// </summary>
	public static string GetBundleName( string strFolderName, int nBundleIndex )
	{
		return string.Format( "{0}-{1}", strFolderName, nBundleIndex.ToString( ) );
	}

	/// <summary>
	/// Path of a downloaded bundle under the persistent data folder.
	/// </summary>
	public static string GetUnCachedBundlePath( string name )
	{
		return UnityEngine.Application.persistentDataPath + "/download/" + name;
	}
	
	/// <summary>
	/// Takes the text before the first dash, so folder names must not contain a dash.
	/// </summary>
	public static string GetTypeName( string strBundleName )
	{
		return strBundleName.Split( '-' )[0];
	}
}
