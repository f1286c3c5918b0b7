/*
 * Describes a tree of downloadable entries read from JSON and diffs it against a second tree of
 * the same shape. Build fills a node and recursively creates its children; BuildPatchInfo then
 * walks both trees together, pairing children by id. Nodes whose crc differs or that have no
 * counterpart go to the patch list, and unchanged nodes flagged bCacheAsset go to the cache list.
 * Each collected node's path joins its ancestors' ids and its own with no separator, so root "a"
 * and child "b" give "ab".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using SevenZip;

public class PatchInfoBase
{
	public string 						id;
	public long 						crc;
	public long							o_size;
	public long							c_size;
	public string						type;
	public bool							bCacheAsset;			// cache는 혼자 올수 없다. 부모따라감
	private string						mPath;
	private bool						mIsPatch;
	
	public List<PatchInfoBase>			child = new List<PatchInfoBase>();
	
	public void SetPath( string path ) 		{ mPath = path; }
	public string GetPath() 				{ return mPath; }
	public void SetPatch( bool isPatch )	{ mIsPatch = isPatch; }
	public bool IsPatch()					{ return mIsPatch; }
	public long GetCompressSize()			{ return c_size; }
	
	/// <summary>
	/// Starts the diff at the root with an empty parent path. Both lists are only appended to, so
	/// pass empty lists for a fresh result.
	/// </summary>
	public void BuildPatchInfo( PatchInfoBase target, string[] download_type, List<PatchInfoBase> patchList, List<PatchInfoBase> cacheList )
	{
		Compare( patchList, cacheList, target, string.Empty, download_type );
	}
	
	/// <summary>
	/// A request matches if any entry is "0" (every type) or equals this node's type, and an empty
	/// array matches nothing. For example {"2","5"} matches type "5" but not type "0".
	/// </summary>
	private bool IsContainDownloadType( string[] download_type )
	{
		for(int i=0; i<download_type.Length; ++i )
		{
			// 모든 비트를 받으려 할때...
			if( download_type[i] == "0" || download_type[i] == type )
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// A null target marks this subtree as new, so every node in it counts as changed. A changed
	/// node with c_size 0 or an unrequested type joins neither list, but its children are still
	/// visited. The first child with a matching id wins, and target children with no counterpart
	/// here are ignored.
	/// </summary>
	private void Compare( List<PatchInfoBase> list, List<PatchInfoBase> cacheList, PatchInfoBase target, string parent_dir, string[] download_type )
	{
		if( target == null || crc != target.crc )
		{
			SetPath( parent_dir + id );
			if( c_size > 0 && IsContainDownloadType( download_type ) )
			{
				SetPatch( true );
				list.Add( this );
			}
		}
		else if( bCacheAsset )
		{
			SetPath ( parent_dir + id );
			cacheList.Add( this );
		}
		
		for(int i=0; i<child.Count; ++i )
		{
			bool found = false;
			if( target != null )
			{
				for( int j=0; j<target.child.Count; ++j )
				{
					if( child[i].id == target.child[j].id )
					{
						child[i].Compare( list, cacheList, target.child[j], parent_dir + id, download_type );
						found = true;
						break;
					}
				}
			}
			if( found == false )
			{
				child[i].Compare( list, cacheList, null, parent_dir + id, download_type );
			}
		}
	}
	
	/// <summary>
	/// A missing id, crc or size key leaves the previous value in place. A missing type becomes "0"
	/// and a missing bCacheAsset becomes false.
	/// </summary>
	public void Build( JsonData json_data )
	{
		if( ((IDictionary)json_data).Contains("id") == true )
		{
			id = (string)json_data["id"];
		}
		if( ((IDictionary)json_data).Contains("crc") == true )
		{
			crc = (long)json_data["crc"];
		}
		if( ((IDictionary)json_data).Contains("o_size") == true )
		{
			o_size = (long)json_data["o_size"];
		}
		if( ((IDictionary)json_data).Contains("c_size") == true )
		{
			c_size = (long)json_data["c_size"];
		}
		if( ((IDictionary)json_data).Contains("type") == true )
		{
			type = (string)json_data["type"];
		}
		else
		{
			type = "0";	// 모든 json에 type을 넣는건 마이너스다...
		}
		if( ((IDictionary)json_data).Contains("bCacheAsset") == true )
		{
			bCacheAsset = (bool)json_data["bCacheAsset"];
		}
		else
		{
			bCacheAsset = false;
		}
		
		// Clearing first stops a repeated Build from adding new children on top of the old ones.
		child.Clear();
		if( ((IDictionary)json_data).Contains("child") == true )
		{
			JsonData data = json_data["child"];
			for( int i=0; i<data.Count; ++i )
			{
				PatchInfoBase info = new PatchInfoBase();
				child.Add ( info );
				info.Build( data[i] );
			}
		}
	}
}
