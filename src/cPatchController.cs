/*
 * Downloads and installs patch files. Prepair fetches and decrypts the remote patch list, compares
 * it with the copy saved under the persistent data path and builds the list of items to fetch,
 * then StartPatch downloads those items one at a time with coroutines. Plain downloads are queued
 * as DecompressData, and Update hands each queued item to a worker thread, with at most five
 * running at once; the thread decompresses the item or unpacks a group archive into the download
 * folder. After each item is written the saved patch list is rewritten, and observers get notices
 * through mSubject, with mDicRunCompress as the lock shared by the main thread and the workers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System.IO;
using System.Text;
using System.Threading;
using System.Security.Cryptography;
using LitJson;

using SevenZip;

public class cPatchController : MonoBehaviour
{
	public delegate void PatchPrepairDelegate (int patch_count);
	public delegate void PatchListCheckResultDelegate (string text, string local_text);
	public delegate void DownloadResultDelegate (bool result, string reason);
	public delegate void SavePatchDelegate (bool is_success, string reason);

	/// <summary>
	/// Seconds of summed frame time that PatchListCheck waits for the patch list.
	/// </summary>
	const int _dSERVER_TIME_OUT = 300;
	/// <summary>
	/// Upper bound on worker threads running saveBundleThread at the same time; Update starts at
	/// most one new thread per frame.
	/// </summary>
	const int MaxThread = 5;

	/// <summary>
	/// One item that has been downloaded but not yet installed: its patch entry and the raw
	/// compressed bytes.
	/// </summary>
	public class DecompressData
	{
		public PatchInfoBase patchInfo;
		public byte[] byteData;

		public DecompressData (PatchInfoBase _patchInfo, byte[] _byteData)
		{
			patchInfo = _patchInfo;
			byteData = _byteData;
		}
	}

	private static cPatchController ginstance = null;

	/// <summary>
	/// Finds the scene object named PatchController, or creates it, and adds the component if it is
	/// missing; the result is cached until ReleaseReference clears it.
	/// </summary>
	public static cPatchController instance {
		get {
			if (ginstance == null) {
				GameObject instance_obj = GameObject.Find ("PatchController");
				if (instance_obj == null)
					instance_obj = new GameObject ("PatchController");

				ginstance = instance_obj.GetComponent<cPatchController> ();
				if (ginstance == null)
					ginstance = instance_obj.AddComponent<cPatchController> ();
			}

			return ginstance;
		}
	}

	/// <summary>
	/// Both paths are set in Start, so Prepair, SavePatchFile and saveBundle rely on Start having
	/// run first.
	/// </summary>
	string PERSISTENT_DATA_PATH;
	string PATCH_PATH;

	cSubject mSubject = new cSubject ();

	/// <summary>
	/// Set once the completion or the first extraction error has been reported, so Update notifies
	/// observers of only one of them per run.
	/// </summary>
	bool mIsComplete = false;

	PatchInfoBase mPatchInfoRoot = null;
	List<PatchInfoBase> mPatchList = null;
	List<PatchInfoBase> mCacheList = null; // asset

	/// <summary>
	/// Index into mPatchList of the item being downloaded; it advances only after a successful
	/// download, so after a failure it still points at the failed item.
	/// </summary>
	int mCurrentDownloadIndex = 0;

	cPatchProgressParam mPatchProgress = null;
	/// <summary>
	/// Items waiting for a worker thread; coroutines add to it and Update removes from it, both
	/// under the lock on mDicRunCompress.
	/// </summary>
	List<DecompressData> mCompressList = new List<DecompressData> ();
	/// <summary>
	/// Running worker threads keyed by their full target path; each worker removes its own entry
	/// when it finishes.
	/// </summary>
	Dictionary<string, Thread> mDicRunCompress = new Dictionary<string, Thread> ();
	/// <summary>
	/// Written on a worker thread when an extraction fails and read by Update, which reports it on
	/// the main thread.
	/// </summary>
	cPatchDownloadErrorParam mExtractError = null;
	cPatchExtractParam mPatchExtractParam = null;

	public void AddObserver (IObserver observer)
	{
		mSubject.Attach (observer);
	}

	public void RemoveObserver (IObserver observer)
	{
		mSubject.Deatch (observer);
	}

	public List<PatchInfoBase> CacheList { get { return mCacheList; } }
	public cPatchProgressParam PatchProgress { get { return mPatchProgress; } }

	/// <summary>
	/// Clears the shared instance, so the next access to instance builds a new one.
	/// </summary>
	void ReleaseReference ()
	{
		mSubject = null;

		mPatchInfoRoot = null;

		mPatchList = null;
		mPatchProgress = null;
		mPatchExtractParam = null;

		ginstance = null;

	}

	void OnDestroy ()
	{
		ReleaseReference ();
	}

	void Start ()
	{
		PERSISTENT_DATA_PATH = Application.persistentDataPath;
		PATCH_PATH = PERSISTENT_DATA_PATH + "/download/patch.txt";
	}

	/// <summary>
	/// Resets the completion state and announces the check. When the patch list arrives, it parses
	/// the remote and the local lists, lets BuildPatchInfo fill mPatchList and mCacheList from
	/// them, and passes the number of items to patch to the callback.
	/// </summary>
	public void Prepair (string[] download_type, PatchPrepairDelegate callback)
	{
		mIsComplete = false;
		mExtractError = null;

		mPatchExtractParam = new cPatchExtractParam ();
		
		mSubject.Notify (new cPatchCheckParam ());
		StartCoroutine (PatchListCheck ((text, local_text) => {
			JsonData root_data = JsonMapper.ToObject (text);
			PatchInfoBase info = new PatchInfoBase ();
			info.Build (root_data);

			JsonData local_data = JsonMapper.ToObject (local_text);
			PatchInfoBase local_info = new PatchInfoBase ();
			local_info.Build (local_data);

			
			mPatchList = new List<PatchInfoBase> ();
			mCacheList = new List<PatchInfoBase> ();
			info.BuildPatchInfo (local_info, download_type, mPatchList, mCacheList);

			long l_cache_list_size = 0L;
			for (int i = 0; i < mPatchList.Count; i++)
			{
				if (mPatchList[i].bCacheAsset == true)
					l_cache_list_size += mPatchList[i].GetCompressSize();
			}

			for (int i = 0; i < mCacheList.Count; i++)
			{
				if (mCacheList[i].bCacheAsset == true)	
					l_cache_list_size += mCacheList[i].GetCompressSize();
			}

			// Kept as the root that SavePatchFile writes out after each installed item.
			mPatchInfoRoot = info;
			
			// Only the entries in mPatchList count toward the total size shown in progress.
			CalculateTotalSize (mPatchList);
			
			if (callback != null)
				callback.Invoke (mPatchList.Count);
		} ));
	}

	/// <summary>
	/// Fetches the remote patch list with caching turned off, decrypts it, and reads the saved
	/// local list; when no local file exists the local text is "{}", so the local list builds with
	/// no entries.
	/// </summary>
	IEnumerator PatchListCheck (PatchListCheckResultDelegate callback)
	{
		float sum = 0;
		float timeout = _dSERVER_TIME_OUT;
		string url = LocalDefine.GetConcatString(Patcher.CDN_PATCH_URL,"patch.txt");
		string encript_text = string.Empty;
		using (WWW www = new WWW(url, new byte[1], Util.getNoCacheHeaderForUnity5())) {
			sum = 0f;
			while(!www.isDone && string.IsNullOrEmpty (www.error) && sum < timeout)
			{
				sum += Time.deltaTime;
				
				yield return 0;
			}

			// On a request error observers get a cPatchCheckErrorParam and the callback is not
			// invoked, so Prepair never builds the lists.
			if (www.error != null) {
				mSubject.Notify (new cPatchCheckErrorParam (www.error));
				yield break;
			}
			encript_text = www.text;
		}

		string text = Crypto.AES_decrypt (encript_text, "");

		// This is the same file that SavePatchFile writes through PATCH_PATH.
		string local_file_name = Application.persistentDataPath + "/download/patch.txt"; 
		string local_text;
		if (File.Exists (local_file_name)) {
			FileStream fs = new FileStream (local_file_name, FileMode.Open, FileAccess.Read);
			StreamReader sr = new StreamReader (fs);
			string local_encrypt_text = sr.ReadToEnd ();
			sr.Close ();
			fs.Close ();

			local_text = Crypto.AES_decrypt (local_encrypt_text, "");  
		} else {
			local_text = "{}";
		}

		if (callback != null)
			callback.Invoke ( text, local_text );
	}

	/// <summary>
	/// Creates a fresh progress object, so the download counters start at zero, and sets its total
	/// to the sum of the compressed sizes.
	/// </summary>
	void CalculateTotalSize (List<PatchInfoBase> list)
	{
		mPatchProgress = new cPatchProgressParam ();

		long total_size = 0;
		for (int i = 0; i < list.Count; i++)
		{
			total_size += list [i].GetCompressSize ();
		}

		mPatchProgress.TotalSize = total_size;
	}

	/// <summary>
	/// Must follow a completed Prepair, because Download reads mPatchList. It clears any queued
	/// items and starts the download chain from the first item.
	/// </summary>
	public void StartPatch ()
	{
		mSubject.Notify (new cPatchStartParam ());
		mCurrentDownloadIndex = 0;

		mCompressList.Clear ();
		Download ();
	}

	/// <summary>
	/// Runs each frame under the shared lock. It reports a pending extraction error once, and it
	/// reports completion once every item has been downloaded and none is queued or being
	/// extracted. Otherwise it starts one queued item on a worker thread when fewer than five are
	/// running.
	/// </summary>
	void Update ()
	{
		lock (mDicRunCompress) {
			if (mIsComplete == false && mExtractError != null) {
				mIsComplete = true;

				mSubject.Notify (mExtractError);
			}

			// An error that has already been reported sets mIsComplete, so a failed run never
			// reports completion.
			if (mIsComplete == false && mPatchList != null 
				&& mCurrentDownloadIndex >= mPatchList.Count && mCompressList.Count == 0 && mDicRunCompress.Count == 0) {
				mIsComplete = true;
				
				mSubject.Notify (new cPatchCompleteParam ());
				
				System.GC.Collect ();
			}
			
			if (mCompressList.Count > 0 && mDicRunCompress.Count < MaxThread) {
				DecompressData compress_data = mCompressList[0];
				mCompressList.Remove (compress_data);
				
				// This callback runs on the worker thread while that thread holds the lock. On
				// success the entry is marked as no longer needing a patch before the list file is
				// rewritten, so the saved list records the item as installed.
				saveBundle (compress_data.patchInfo.GetPath (), compress_data.byteData, (is_success_thread, reason) => {
					if (is_success_thread)
					{
						compress_data.patchInfo.SetPatch (false);
						SavePatchFile ();
					}
					else
						mExtractError = new cPatchDownloadErrorParam (compress_data.patchInfo, reason);
				});
			}
		}
	}

	/// <summary>
	/// Downloads items one after another: each successful callback advances the index and calls
	/// Download again, and a failure notifies observers and stops the chain. When the index reaches
	/// the end, observers are told that downloading is done, and Update reports full completion
	/// later.
	/// </summary>
	public void Download ()
	{
		if (mCurrentDownloadIndex >= mPatchList.Count) {
			mSubject.Notify (new cPatchDownloadCompleteParam ());
			return;
		}

		StartCoroutine (Download (mPatchList [mCurrentDownloadIndex], (result, reason) => {
			if (result == true) {
				mCurrentDownloadIndex++;
				Download ();
			} else {
				mSubject.Notify (new cPatchDownloadErrorParam (mPatchList [mCurrentDownloadIndex], reason));
			}
		} ));
	}

	void CompressAsset ()
	{
	}

	/// <summary>
	/// Downloads one plain item from the split folder of the CDN and updates the progress counters
	/// every frame.
	/// </summary>
	IEnumerator DownloadAssetFiles (PatchInfoBase item, DownloadResultDelegate callback)
	{
		string url = LocalDefine.GetConcatString (Patcher.CDN_PATCH_URL, "split", item.GetPath ());
		
		WWW www = new WWW (url, new byte[1], Util.getNoCacheHeaderForUnity5());
		mPatchProgress.CurrentFileDownSize = 0;
		mPatchProgress.CurrentFileSize = item.GetCompressSize ();
		
		float prev_progress = 0;
		long down_size = 0;
	    do
		{
			yield return 0;
			
			float progress = www.progress;
			// Only the share gained since the last frame is added: for a 1000-byte item whose
			// progress moves from 0.2 to 0.5, 300 bytes go to both counters.
			down_size = (long)(mPatchProgress.CurrentFileSize * (progress - prev_progress));
			prev_progress = progress;
			
			mPatchProgress.CurrentFileDownSize += down_size;
			mPatchProgress.TotalDownSize += down_size;
			mSubject.Notify (mPatchProgress);
			
		} while(!www.isDone && string.IsNullOrEmpty (www.error));

		if (string.IsNullOrEmpty (www.error) == false) {
			string www_err = www.error;
			www.Dispose ();
			www = null;

			string err = www_err.ToLower ();
			// A not-found error counts as success, so the chain moves on and the item is never
			// queued for extraction.
			if (err.Contains ("not found") || err.Contains ("notfound")) {
				callback.Invoke (true, string.Empty);
			} else {
			 	// Any other error takes this item's share back out of the total before the failure
			 	// is reported.
			 	mPatchProgress.TotalDownSize -= mPatchProgress.CurrentFileDownSize;
				callback.Invoke (false, www_err);
			}
		} else {
			DecompressData decompressData = new DecompressData (item, www.bytes);
			// Queued under the shared lock for Update to hand to a worker thread.
			lock (mDicRunCompress) mCompressList.Add (decompressData);
			
			callback.Invoke (true, string.Empty);
		}
	}

	IEnumerator DownloadCacheFiles ( PatchInfoBase item, DownloadResultDelegate callback)
	{
		// Cache items go to ABManager, which receives the same callback, progress object and
		// subject.
		yield return ABManager.Instance.LoadFromCacheOrDownload (true, item, callback, mPatchProgress,mSubject);
	}

	/// <summary>
	/// This method is not an iterator itself: it returns the enumerator of the coroutine chosen by
	/// the bCacheAsset flag.
	/// </summary>
	IEnumerator Download (PatchInfoBase item, DownloadResultDelegate callback)
	{
		if (item.bCacheAsset)
			return DownloadCacheFiles(item,callback);
		else
			return DownloadAssetFiles(item,callback);
	}

	/// <summary>
	/// Rewrites the saved patch list from mPatchInfoRoot in encrypted form and replaces the old
	/// file. The worker thread that calls it through the Update callback already holds the shared
	/// lock, and C# locks are reentrant, so taking the lock again does not block.
	/// </summary>
	public void SavePatchFile ()
	{
		if (mPatchInfoRoot == null)
			return;

		lock (mDicRunCompress) {
			string file_path = PATCH_PATH;
			if (File.Exists (file_path)) {
				File.Delete (file_path);
			}

			StringBuilder sb = new StringBuilder ();
			JsonWriter writer = new JsonWriter (sb);

			MakePatchJson (mPatchInfoRoot, writer);
			string json_str = sb.ToString ();
			string encript_str = Crypto.AES_encrypt (json_str, "PLACEHOLDER_PATCH_AES_KEY_32CHAR");

			FileStream fs = new FileStream (file_path, FileMode.Create, FileAccess.Write);
			StreamWriter sw = new StreamWriter (fs);
			sw.Write (encript_str);
			sw.Close ();
			fs.Close ();
		}
	}

	/// <summary>
	/// Writes the entry tree as nested objects with id, crc and a child array; an entry still
	/// marked for patching gets crc 0 in place of its real value.
	/// </summary>
	void MakePatchJson (PatchInfoBase root, JsonWriter writer)
	{
		writer.WriteObjectStart ();

		writer.WritePropertyName ("id");
		writer.Write (root.id);

		writer.WritePropertyName ("crc");
		writer.Write (root.IsPatch () ? 0 : root.crc);

		writer.WritePropertyName ("child");
		writer.WriteArrayStart ();
		for (int i = 0; i < root.child.Count; i++) {
			MakePatchJson (root.child [i], writer);
		}
		writer.WriteArrayEnd ();

		writer.WriteObjectEnd ();
	}

	/// <summary>
	/// Writes the compressed bytes to the name with "_temp" appended, creating the folder and
	/// replacing any older file; the file-based Extract reads this same temp name.
	/// </summary>
	void saveTemp (string name, byte[] compressed_contents)
	{
		string temp_path = name + "_temp";

		string dir_path = Path.GetDirectoryName (temp_path);
		if (!Directory.Exists (dir_path))
		{
			Directory.CreateDirectory (dir_path);
		}

		if (File.Exists (temp_path))
		{
			File.Delete (temp_path);
		}
		
		FileStream fs = new FileStream (temp_path, FileMode.CreateNew, FileAccess.Write);
		fs.Write (compressed_contents, 0, compressed_contents.Length);
		fs.Flush ();
		fs.Close ();
	}

	/// <summary>
	/// Writes decompressed bytes to the given path, creating its folder and replacing any earlier
	/// file.
	/// </summary>
	void saveBundleFile (string name, byte[] decompressData)
	{
		string target_path = name;

		string dir_path = Path.GetDirectoryName (target_path);
		if (!Directory.Exists (dir_path))
		{
			Directory.CreateDirectory (dir_path);
		}

		if (File.Exists (target_path))
		{
			File.Delete (target_path);
		}
		
		FileStream fs = new FileStream (target_path, FileMode.CreateNew, FileAccess.Write);
		fs.Write (decompressData, 0, decompressData.Length);
		fs.Flush ();
		fs.Close ();
	}

	/// <summary>
	/// Builds the full target path under the download folder, turning doubled slashes and
	/// backslashes into single forward slashes, makes sure its folder exists, and starts a worker
	/// thread for it. The thread is registered before it starts, so Update counts it against the
	/// limit at once.
	/// </summary>
	void saveBundle (string name, byte[] data, SavePatchDelegate save_patch_callback)
	{
		// Returns at once when name is already a key, and the callback is not called in that case.
		if (mDicRunCompress.ContainsKey (name) == true) 	return;

		string persistent_path = PERSISTENT_DATA_PATH + "/download/";
		string path = persistent_path + name;
		path = path.Replace ("//", "/");
		path = path.Replace (@"\", "/");
		string dir = Path.GetDirectoryName (path);
		if (!Directory.Exists (dir))
			Directory.CreateDirectory (dir);

		Thread thread = new Thread (() => saveBundleThread (path, data, save_patch_callback));

		mDicRunCompress.Add (path, thread);
		thread.Start ();
	}

	/// <summary>
	/// Runs on a worker thread. A group archive is unpacked by cPatchGroupManager, and any other
	/// file is decompressed with SevenZipHelper and written to its path with "_comp" removed. Any
	/// exception is caught and its message is passed to the callback.
	/// </summary>
	void saveBundleThread (string path, byte[] data, SavePatchDelegate save_patch_callback)
	{
		bool l_bIsSuccess = false;
		string l_sError = string.Empty;
		try {
			if (cPatchGroupManager.IsPatchGroup (path) == true) {
				cPatchGroupManager.Extract (path, data);
			} else {
				// 일반 파일
				string remove_comp_path = path.Replace ("_comp", string.Empty);
				byte[] decompressData = SevenZipHelper.Decompress (data);
				saveBundleFile (remove_comp_path, decompressData);
			}
			l_bIsSuccess = true;
		} catch (System.Exception e) {
			l_sError = e.Message;
		} finally {
			// Because the entry is removed and the callback is called under one lock, Update never
			// sees the thread gone before its result is recorded.
			lock (mDicRunCompress) {
				mDicRunCompress.Remove (path);
				save_patch_callback.Invoke(l_bIsSuccess, l_sError);
			}
		}
	}
}

/// <summary>
/// Builds and unpacks group archives. An archive is a run of records, each an Int32 byte count, the
/// UTF-8 relative path, an Int64 size and that many bytes of file data, and the run ends with an
/// Int32 of -1.
/// </summary>
public class cPatchGroupManager
{
	/// <summary>
	/// Group archives are recognised only by this text in the path.
	/// </summary>
	public static bool IsPatchGroup (string path)
	{
		return path.Contains (".group.unity3d_comp");
	}

	/// <summary>
	/// Turns each subfolder of compress_root into one archive in group_root and copies the loose
	/// top-level files across. group_root is joined to names without a separator, so it needs a
	/// trailing slash.
	/// </summary>
	public static void Build (string compress_root, string group_root)
	{
		DirectoryInfo compress_root_dir = new DirectoryInfo (compress_root);

		DirectoryInfo[] list = compress_root_dir.GetDirectories ();

		if (!Directory.Exists (group_root)) {
			Directory.CreateDirectory (group_root);
		}

		for (int i = 0; i < list.Length; i++) {
			BuildGroup (compress_root, group_root, list [i]);
		}

		FileInfo[] info_list = compress_root_dir.GetFiles ();
		for (int i = 0; i < info_list.Length; i++) {
			string target_file_name = group_root + info_list [i].Name;

			if (File.Exists (target_file_name)) {
				File.Delete (target_file_name);
			}

			info_list [i].CopyTo (target_file_name, true);
		}
	}

	static void BuildGroup (string compress_root, string group_root, DirectoryInfo dir)
	{
		string file_name = group_root + dir.Name + ".group.unity3d_comp";
		if (File.Exists (file_name)) {
			File.Delete (file_name);
		}

		FileStream out_fs = new FileStream (file_name, FileMode.Create, FileAccess.Write);
		BinaryWriter bw = new BinaryWriter (out_fs);
		string dir_full_path = dir.FullName.Replace (@"\", "/");
		dir_full_path = dir_full_path.Replace ("//", "/");
		BuildGroupImpl (compress_root, dir_full_path + "/", dir, bw);

		// This -1 ends the record run; both Extract methods stop when they read a negative length.
		bw.Write (-1);

		out_fs.Flush ();
		bw.Close ();
		out_fs.Close ();
	}

	/// <summary>
	/// Writes the files of this folder first and then recurses into its subfolders, so every nested
	/// file ends up in the one archive.
	/// </summary>
	static void BuildGroupImpl (string compress_root, string root, DirectoryInfo dir, BinaryWriter bw)
	{
		FileInfo[] file_list = dir.GetFiles ();

		for (int i = 0; i < file_list.Length; i++) {
			WriteFileInfo (compress_root, root, file_list [i], bw);
		}

		DirectoryInfo[] dir_list = dir.GetDirectories ();
		for (int i = 0; i < dir_list.Length; i++) {
			BuildGroupImpl (compress_root, root, dir_list [i], bw);
		}
	}

	static void WriteFileInfo (string compress_root, string root, FileInfo file, BinaryWriter bw)
	{
		string str = file.FullName.Replace (@"\", "/");
		str = str.Replace ("//", "/");

		// The stored path is the full path with compress_root removed, so compress_root must match
		// the slash-normalised form for the path to become relative.
		string path = str.Replace (compress_root, string.Empty);
		path = path.Replace (@"\", "/");

		byte[] pathToBytes = System.Text.Encoding.UTF8.GetBytes (path);
		bw.Write (pathToBytes.Length);
		bw.Write (pathToBytes, 0, pathToBytes.Length);

		// file.Length is a long, so the size is written as the Int64 that Extract reads back.
		bw.Write (file.Length);
		FileStream in_fs = file.OpenRead ();
		byte[] buffer = new byte[1024];
		int len;
		while ((len = in_fs.Read (buffer, 0, buffer.Length)) > 0) {
			bw.Write (buffer, 0, len);
		}

		in_fs.Close ();
	}

	/// <summary>
	/// Resolves both paths and tests whether the target starts with the base folder plus a trailing
	/// slash, so a sibling folder that shares a name prefix does not count as inside.
	/// </summary>
	static bool IsInsideFolder (string base_dir, string target_path)
	{
		string base_full = Path.GetFullPath (base_dir).Replace (@"\", "/");
		if (!base_full.EndsWith ("/"))
			base_full += "/";
		string target_full = Path.GetFullPath (target_path).Replace (@"\", "/");
		return target_full.StartsWith (base_full, System.StringComparison.Ordinal);
	}

	/// <summary>
	/// Only top-level files are deleted before the non-recursive Directory.Delete, so the folder
	/// must not contain subfolders.
	/// </summary>
	static void DeleteGroupPath (string temp_path)
	{
		DirectoryInfo info = new DirectoryInfo (temp_path);

		FileInfo[] file_list = info.GetFiles ();
		for (int i = 0; i < file_list.Length; i++) {
			file_list [i].Delete ();
		}
		Directory.Delete (temp_path);
	}

	/// <summary>
	/// Unpacks the archive saved at path plus "_temp". Each record goes through a shared "_extract"
	/// temp file, which SevenZipHelper then decompresses to its final place, and the archive copy
	/// is deleted at the end.
	/// </summary>
	public static void Extract (string path)
	{
		string dir = Path.GetDirectoryName (path) + "/";
		byte[] buffer = new byte[1024];
		int itemSize;

		FileStream fs = new FileStream (path + "_temp", FileMode.Open, FileAccess.Read);

		BinaryReader br = new BinaryReader (fs);
		int readInt = -1;
		while ((readInt = br.ReadInt32 ()) >= 0) {
			string temp_extract_path = path + "_extract";
			if (File.Exists (temp_extract_path)) {
				File.Delete (temp_extract_path);
			}

			FileStream extractStream = new FileStream (temp_extract_path, FileMode.Create, FileAccess.Write, FileShare.Write);
		
			byte[] bytes = br.ReadBytes (readInt);
			string fileName = System.Text.Encoding.UTF8.GetString (bytes);
			long length = br.ReadInt64 ();

			long remain = length;
			// Reads at most 1024 bytes at a time and never past the end of the record: a 1500-byte
			// record is read as 1024 and then 476. A record of size 0 gives a zero-length read, so
			// the loop ends at once and leaves an empty file.
			int bufferSize = (int)(remain < buffer.Length ? length : buffer.Length);



			while ((itemSize = br.Read (buffer, 0, bufferSize)) > 0) {
				extractStream.Write (buffer, 0, itemSize);
				remain -= itemSize;
				if (remain == 0)
					break;

				bufferSize = (int)(remain < buffer.Length ? remain : buffer.Length);
			}

			extractStream.Flush ();
			extractStream.Close ();

			// Record paths are taken relative to the archive's folder, and "_comp" is removed
			// everywhere in the result.
			string target_path = dir + fileName;
			target_path = target_path.Replace ("_comp", string.Empty);
			target_path = target_path.Replace (@"\", "/");
			target_path = target_path.Replace ("//", "/");

			// A record whose path leads outside the archive's folder is dropped without being
			// written.
			if (!IsInsideFolder (dir.Replace ("_comp", string.Empty), target_path)) {
				File.Delete (temp_extract_path);
				continue;
			}

			string dir_path = Path.GetDirectoryName (target_path);
			if (!Directory.Exists (dir_path)) {
				Directory.CreateDirectory (dir_path);
			}
			if (File.Exists (target_path)) {
				File.Delete (target_path);
			}
			SevenZipHelper.DecompressedFileToFile (temp_extract_path, target_path);
			File.Delete (temp_extract_path);
		}

		br.Close ();
		fs.Close ();
		fs = null;

		File.Delete (path + "_temp");

		System.GC.Collect ();
		System.GC.WaitForPendingFinalizers ();
	}

	/// <summary>
	/// Does the same unpacking as the file-based overload, but reads the archive from memory, so
	/// there is no temp archive to delete.
	/// </summary>
	public static void Extract (string path, byte[] data)
	{
		string dir = Path.GetDirectoryName (path) + "/";
		byte[] buffer = new byte[1024];
		int itemSize;

		MemoryStream dataStream = new MemoryStream (data);
		BinaryReader br = new BinaryReader (dataStream);
		int readInt = -1;
		while ((readInt = br.ReadInt32 ()) >= 0) {
			string temp_extract_path = path + "_extract";
			if (File.Exists (temp_extract_path)) {
				File.Delete (temp_extract_path);
			}
			FileStream extractStream = new FileStream (temp_extract_path, FileMode.Create, FileAccess.Write, FileShare.Write);

			byte[] bytes = br.ReadBytes (readInt);
			string fileName = System.Text.Encoding.UTF8.GetString (bytes);
			long length = br.ReadInt64 ();
			
			long remain = length;
			int bufferSize = (int)(remain < buffer.Length ? length : buffer.Length);

			while ((itemSize = br.Read (buffer, 0, bufferSize)) > 0) {
				extractStream.Write (buffer, 0, itemSize);
				remain -= itemSize;
				if (remain == 0)
					break;
				
				bufferSize = (int)(remain < buffer.Length ? remain : buffer.Length);
			}
			
			extractStream.Flush ();
			extractStream.Close ();

			string target_path = dir + fileName;
			target_path = target_path.Replace ("_comp", string.Empty);
			target_path = target_path.Replace (@"\", "/");
			target_path = target_path.Replace ("//", "/");

			if (!IsInsideFolder (dir.Replace ("_comp", string.Empty), target_path)) {
				File.Delete (temp_extract_path);
				continue;
			}

			string dir_path = Path.GetDirectoryName (target_path);
			if (!Directory.Exists (dir_path)) {
				Directory.CreateDirectory (dir_path);
			}
			if (File.Exists (target_path)) {
				File.Delete (target_path);
			}
			SevenZipHelper.DecompressedFileToFile(temp_extract_path, target_path);
			File.Delete (temp_extract_path);
		}

		br.Close ();
	}
}
