using System.Collections.Generic;

// データ編及び、関数などはLoadDataから移植
public class DataField:
	IZenreroData
{
	/// <summary>
	/// Field table keyed by fieldInfoNo. Add refuses a repeated number.
	/// </summary>
	public Dictionary<int,DataFormField> list = new Dictionary<int,DataFormField>();

	public bool Add( DataFormField form )
	{
		if( list.ContainsKey( form.fieldInfoNo ) )
			return false;
		list.Add( form.fieldInfoNo, form );
		return true;
	}

	public DataFormField Get( int fieldInfoNo )
	{
		if( !list.ContainsKey( fieldInfoNo ) )
			return null;
		return list[fieldInfoNo];
	}

	/// <summary>
	/// 副王指定のinfoNoの配列を返す
	/// </summary>
	/// <returns>The with world no.</returns>
	/// <param name="worldNo">World no.</param>
	public DataFormField[] GetWithWorldNo( int worldNo )
	{
		// Every field of the world is collected. The array is empty, not null, when none match.
		List<DataFormField> retList = new List<DataFormField>();
		foreach( KeyValuePair<int, DataFormField> pair in list )
		{
			if( pair.Value.worldNo == worldNo )
				retList.Add( pair.Value );
		}
		return retList.ToArray();
	}

	public DataFormField GetByWorldNo( int world_no )
	{
		// When a world has several fields, the first match in dictionary enumeration order is
		// returned.
		foreach( KeyValuePair<int,DataFormField> iter in list ){
			if( iter.Value.worldNo == world_no ){
				return iter.Value;
			}
		}
		return null;
	}

	public DataFormField GetWithFieldType( int field_type )
	{
		// Only the first field of that type is returned, or null if there is none.
		foreach( KeyValuePair<int,DataFormField> iter in list )
		{
			if( iter.Value.fieldType == field_type )
			{
				return iter.Value;
			}
		}
		return null;
	}

	/// <summary>
	/// ステージ指定のinfoNoから副王番号を返す
	/// </summary>
	/// <returns>The world no from field info no.</returns>
	/// <param name="fieldInfoNo">Field info no.</param>
	public int getWorldNoFromFieldInfoNo( int fieldInfoNo )
	{
		// -1 marks an unknown fieldInfoNo, so callers must check for it before using the result as
		// a world number.
		DataFormField info = Get( fieldInfoNo );
		if( info == null )
			return -1;
		return info.worldNo;
	}

	/// <summary>
	/// 副王指定のinfoNoを返す
	/// </summary>
	/// <returns>The field info no from world no.</returns>
	/// <param name="worldNo">World no.</param>
	public int getFieldInfoNoFromWorldNo( int worldNo )
	{
		// Same first-match rule as GetByWorldNo, with -1 when the world has no field.
		foreach( KeyValuePair<int, DataFormField> pair in list )
		{
			if( pair.Value.worldNo == worldNo )
				return pair.Value.fieldInfoNo;
		}
		return -1;
	}

	/// <summary>
	/// ステージ指定のinfonNoからフィールドタイプを返す
	/// </summary>
	/// <returns>The field type.</returns>
	/// <param name="fieldInfoNo">Field info no.</param>
	public int getFieldType( int fieldInfoNo )
	{
		// Returns -1 when fieldInfoNo is unknown.
		DataFormField info = Get( fieldInfoNo );
		if( info == null )
			return -1;
		return info.fieldType;
	}
	
	public List<DataFormField> ToList()
	{
		List<DataFormField> retList = new List<DataFormField>();
		
		foreach( KeyValuePair<int, DataFormField> pair in list )
		{
			retList.Add( pair.Value );
		}
		
		return retList;
	}

	public void Format(){
		list = new Dictionary<int,DataFormField>();
	}
}
