/*
 * Turns raw bytes of two text patch manifests into lookup tables keyed by name. CPatchInfo reads a
 * line-per-field format grouped by folder, while CUnBundledPatchInfo reads one "name@hash#size"
 * entry per line. In both, a name seen again replaces the earlier entry, so the last occurrence
 * wins, and lookups give 0 or null for names never loaded. LoadPatchFile must run before the
 * getters, and calling it again adds to the existing table without clearing it.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 패치 목록
/// </summary>
public class CPatchData
{
	public string		m_strFolderName;
	public string		m_strBundleName;
	public int 			m_nAssetSize;		//Bundle 압축 풀었을 때 데이터 크기
	public int 			m_nAssetBundleSize;	//Bundle 크기
	public long 		m_nAssetCount;
}

public class CUnAssetBundlePatchData
{
    // 파일 이름
    public string str_fileName;
    // Hash
    public string str_Hash;
    // 파일 크기
    public int n_FileSize;
}

/// <summary>
/// 패치 목록 다운로드
/// </summary>
public class CPatchInfo
{
	/// <summary>
	/// Keyed by bundle name alone, so the same bundle listed under two folders keeps only the later
	/// folder's entry.
	/// </summary>
	private Dictionary<string, CPatchData>	m_dicDowndLoadAssetInfo = new Dictionary<string, CPatchData>();		//다운로드할 Bundle 정보		

	public void LoadPatchFile(byte[] bytes)
	{
		using (Stream stream = new MemoryStream(bytes))
		{
    		using (StreamReader streamReader = new StreamReader(stream))
    		{
    			int 	nFolderItemCount = 0;
    			string 	strFolderName = string.Empty;
    			
    		    // Layout: a group count, then for each group an item count and a folder name, then
    		    // four lines per bundle (name, unpacked size, bundle size, asset count); e.g. "1",
    		    // "1", "ui", "a", "100", "40", "3" yields bundle "a" in "ui" with sizes 100 and
    		    // 40. A missing line reads as null, which Convert.ToInt32 turns into 0, while
    		    // non-numeric text throws FormatException.
    		    int nPatchCount = System.Convert.ToInt32(streamReader.ReadLine());
    			for (int i = 0; i < nPatchCount; i++)
    			{
    				nFolderItemCount = System.Convert.ToInt32(streamReader.ReadLine());
                    strFolderName = streamReader.ReadLine();
    				
    				for (int j = 0; j < nFolderItemCount; j++)
    				{
    					CPatchData dicPatchData = new CPatchData();
    					dicPatchData.m_strFolderName = strFolderName;
    					dicPatchData.m_strBundleName = streamReader.ReadLine();
    					dicPatchData.m_nAssetSize = System.Convert.ToInt32(streamReader.ReadLine());
    					dicPatchData.m_nAssetBundleSize = System.Convert.ToInt32(streamReader.ReadLine());
    					dicPatchData.m_nAssetCount = System.Convert.ToInt32(streamReader.ReadLine());

    					// Repeated bundle names overwrite rather than throw, unlike a bare Add.
    					if(!m_dicDowndLoadAssetInfo.ContainsKey(dicPatchData.m_strBundleName))
    					{
    						m_dicDowndLoadAssetInfo.Add(dicPatchData.m_strBundleName, dicPatchData);
    					}
    					else
    					{
    						m_dicDowndLoadAssetInfo[dicPatchData.m_strBundleName] = dicPatchData;
    					}
    				}
    			}
    		}
		}
	}

	/// <summary>
	/// Returns the compressed bundle size, not the unpacked size; 0 both for an unknown name and
	/// for a bundle listed with size 0.
	/// </summary>
	public int GetDowndLoadSize(string strDownLoadBundleName)
	{
		CPatchData dic = null;
		if (m_dicDowndLoadAssetInfo.TryGetValue(strDownLoadBundleName, out dic))
		{
			return dic.m_nAssetBundleSize;
		}
		return 0;
	}
	
	/// <summary>
	/// Null when the name was never loaded.
	/// </summary>
	public CPatchData GetPatchInfo(string strDownLoadBundleName)
	{
		CPatchData dic = null;
		m_dicDowndLoadAssetInfo.TryGetValue(strDownLoadBundleName, out dic);
		return dic;
	}

}


public class CUnBundledPatchInfo
{
    // 패치 관련? 정보 리스트.
    Dictionary<string, CUnAssetBundlePatchData> m_dicDowndLoadAssetInfo = new Dictionary<string, CUnAssetBundlePatchData>();
    
    #region Method

    // Dictionary에 채우기
    public void LoadPatchFile(byte[] bytes)
    {
        using (Stream stream = new MemoryStream(bytes))
        {
            using (StreamReader streamReader = new StreamReader(stream))
            {
                string line = null;
                string[] splitString = null;
                // Every line, blank ones included, must hold both "@" and "#", or the indexing
                // below throws IndexOutOfRangeException.
                while (!streamReader.EndOfStream)
                {
                    line = streamReader.ReadLine();
                    CUnAssetBundlePatchData patchData = new CUnAssetBundlePatchData();



                    // "a.txt@abc#120" gives name "a.txt", then "abc#120" splits into hash "abc"
                    // and size "120".
                    splitString = line.Split(new string[] { "@" }, System.StringSplitOptions.None);
                    string strFileName = splitString[0];

                    string[] hashAndSize = splitString[1].Split(new string[] { "#" }, System.StringSplitOptions.None);
                    string str_Hash = hashAndSize[0];
                    string strFileSize = hashAndSize[1];

                    patchData.str_fileName = strFileName;
                    patchData.str_Hash = str_Hash;
                    // int.Parse throws on a non-numeric size, ending the whole load.
                    patchData.n_FileSize = int.Parse(strFileSize);

                    // Last line for a file name wins.
                    if (!m_dicDowndLoadAssetInfo.ContainsKey(strFileName))
                    {
                        m_dicDowndLoadAssetInfo.Add(strFileName, patchData);
                    }
                    else
                    {
                        m_dicDowndLoadAssetInfo[strFileName] = patchData;
                    }
                }
            }
        }
    }

    // 다운로드 될 파일의 용량
    public int GetDowndLoadSize(string strDownLoadBundleName)
    {
        CUnAssetBundlePatchData dic = null;
        if (m_dicDowndLoadAssetInfo.TryGetValue(strDownLoadBundleName, out dic))
        {
            return dic.n_FileSize;
        }
        return 0;
    }

    // 해당 파일에 대한 정보 얻기.
    public CUnAssetBundlePatchData GetPatchInfo(string strDownLoadBundleName)
    {
        CUnAssetBundlePatchData dic = null;
        m_dicDowndLoadAssetInfo.TryGetValue(strDownLoadBundleName, out dic);
        return dic;
    }

    /// <summary>
    /// Builds a new list each call, but the entries are the same objects held in the table; order
    /// follows dictionary enumeration, not file order.
    /// </summary>
    public List<CUnAssetBundlePatchData> GetAllInfo()
    {
        List<CUnAssetBundlePatchData> result = new List<CUnAssetBundlePatchData>();
        IEnumerator<CUnAssetBundlePatchData> iter = m_dicDowndLoadAssetInfo.Values.GetEnumerator();
        while (iter.MoveNext())
            result.Add(iter.Current);

        return result;
    }
    #endregion
}
