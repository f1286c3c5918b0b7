// The game server's stand-in: the patch files (target and server info, patch lists, manifest, bundles) made from the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using LitJson;

namespace GameServer
{
	public class PatchFiles
	{
		// The key Patcher decrypts target_enc.info with, as the client's own Patcher builds it.
		static readonly string TargetKey = (string)typeof(Patcher).GetProperty("key", BindingFlags.Instance | BindingFlags.NonPublic)
			.GetValue(RuntimeHelpers.GetUninitializedObject(typeof(Patcher)));
		public const string CdnPath = "/cdn/";

		readonly string mDataDir;
		readonly Dictionary<string, byte[]> mCdn = new Dictionary<string, byte[]>();	// path under the CDN folder -> file

		public PatchFiles(string dataDir)
		{
			mDataDir = dataDir;
		}

		// A file of the CDN folder, or null. The files are made again each time a client starts its patch check
		// (asks for PatchList.bpl), so changes to the data folder count without a restart.
		public byte[] Cdn(string path)
		{
			lock (mCdn)
			{
				if (path == "PatchData/PatchList.bpl" || mCdn.Count == 0) Build();
				byte[] data;
				return mCdn.TryGetValue(path, out data) ? data : null;
			}
		}

		// Each folder data/bundles/<type> becomes bundle "<type>-0": a zip whose entries are
		// assets/exportfiles/kr/<type>/<rel>, as AssetBundleOperation looks assets up.
		void Build()
		{
			mCdn.Clear();
			StringBuilder list = new StringBuilder();
			StringBuilder manifest = new StringBuilder();
			string root = Path.Combine(mDataDir, "bundles");
			string[] types = Directory.Exists(root) ? Directory.GetDirectories(root) : new string[0];
			Array.Sort(types, StringComparer.Ordinal);
			list.Append(types.Length).Append('\n');
			foreach (string dir in types)
			{
				string type = Path.GetFileName(dir);
				string name = type + "-0";
				string[] files = Directory.GetFiles(dir, "*", SearchOption.AllDirectories);
				Array.Sort(files, StringComparer.Ordinal);
				long size = 0;
				MemoryStream zip = new MemoryStream();
				using (ZipArchive archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
					foreach (string file in files)
					{
						byte[] data = File.ReadAllBytes(file);
						size += data.Length;
						ZipArchiveEntry entry = archive.CreateEntry("assets/exportfiles/kr/" + type + "/" + Path.GetRelativePath(dir, file).Replace('\\', '/'));
						entry.LastWriteTime = new DateTimeOffset(1980, 1, 1, 0, 0, 0, TimeSpan.Zero);
						using (Stream s = entry.Open()) s.Write(data, 0, data.Length);
					}
				byte[] bundle = zip.ToArray();
				mCdn["PatchData/" + name] = bundle;
				// PatchList.bpl: item count, folder, then bundle name, asset size, bundle size, asset count.
				list.Append("1\n").Append(type).Append('\n').Append(name).Append('\n').Append(size).Append('\n')
					.Append(bundle.Length).Append('\n').Append(files.Length).Append('\n');
				manifest.Append(name).Append(' ').Append(Convert.ToHexString(MD5.HashData(bundle)).ToLowerInvariant()).Append('\n');
			}
			mCdn["PatchData/PatchList.bpl"] = Encoding.UTF8.GetBytes(list.ToString());
			mCdn["PatchData/PatchListU.bpl"] = new byte[0];		// no files outside bundles
			MemoryStream manifestZip = new MemoryStream();
			using (ZipArchive archive = new ZipArchive(manifestZip, ZipArchiveMode.Create, true))
			{
				ZipArchiveEntry entry = archive.CreateEntry("AssetBundleManifest");
				entry.LastWriteTime = new DateTimeOffset(1980, 1, 1, 0, 0, 0, TimeSpan.Zero);
				byte[] text = Encoding.UTF8.GetBytes(manifest.ToString());
				using (Stream s = entry.Open()) s.Write(text, 0, text.Length);
			}
			mCdn["PatchData/PatchData"] = manifestZip.ToArray();
		}

		// target_enc.info: where the game, chat, new-land servers and the CDN are, for the client's version code
		// (data/Resources/version.json, read when asked so a new data folder counts).
		public string TargetInfo(int port)
		{
			int version = (int)JsonMapper.ToObject(File.ReadAllText(Path.Combine(mDataDir, "Resources", "version.json")))["bundle_version_code"];
			string host = "http://127.0.0.1";
			string p = port.ToString();
			JsonData target = Json.Obj("cdn", host + ":" + p + CdnPath, "ip", host, "ip2", host, "chat_ip", host, "port_a", p, "port_c", p, "port_s", p);
			JsonData google = Json.Obj("min_version", version, "max_version", version, "market_url", "", "help_url", "",
				"is_show_update_popup", false, "ver_chk_msg", "", version.ToString(), target);
			// AES with zero padding gives the zeros back on decryption, which the JSON reader refuses:
			// the text is padded with spaces to whole 16-byte blocks instead.
			string json = Json.Obj("Android", Json.Obj("Google_KR", google)).ToJson();
			json += new string(' ', (16 - Encoding.UTF8.GetByteCount(json) % 16) % 16);
			return Crypto.AES_encrypt(json, TargetKey);
		}

		// server.info: no maintenance, the server is on.
		public string ServerInfo()
		{
			JsonData state = Json.Obj("maintenance", false, "server_on", true, "message", "", "link", "");
			return Json.Obj("Android", Json.Obj("Google_KR", state)).ToJson();
		}
	}
}
