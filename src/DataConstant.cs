/*
 * Maps constant names to integers. Looking up a missing name returns the caller's default, and the
 * first value added for a name is kept.
 */
using System.Collections.Generic;

public class DataConstant
{
    private Dictionary<string, int> _list = new Dictionary<string, int>();

    public DataConstant()
	{
	}

    /// <summary>
    /// Exposes the live dictionary. After Format, a reference taken earlier still points to the old
    /// dictionary.
    /// </summary>
    public Dictionary<string, int> list
    {
        get { return _list; }
    }

	public bool Add(string name, int value)
	{
		if (_list.ContainsKey(name) == true)
		{
			return false;
		}
		
		_list.Add(name, value);
		
		return true;
	}

	public int GetData(string name, int defalut_value = 0)
	{
		if (_list.ContainsKey(name) == false)
		{
			return defalut_value;
		}
		
		return _list[name];
	}

	public void Format()
	{
		_list = new Dictionary<string, int>();
	}
}
