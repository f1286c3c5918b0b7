// Row of the Field table (DBReaderField).
#region using
using UnityEngine;
#endregion

/// <summary>
/// Holds one Field row as public fields. edgeColor builds a Unity Color from the four edge_*
/// floats, including alpha from edge_a, creating a new value on every read.
/// </summary>
public class DataFormField : IDataForm
{
	public int fieldInfoNo;
	public int worldNo;
	public string worldName;
	public int fieldType;
	public int day_of_week;
	public int lv;
	public string fieldIcon;
	public int prev_field_info_no;
	public int captureRate;
	public int huntExpRate;
	public int goldRate;
	public int wavePerMonsterLevel;
	public float edge_r;
	public float edge_g;
	public float edge_b;
	public float edge_a;
	public string field_map_prefab_name;

	public Color edgeColor
	{
		get { return new Color(edge_r, edge_g, edge_b, edge_a); }
	}
}
