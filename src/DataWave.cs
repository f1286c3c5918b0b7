// Wave table (wave_info): the monsters of each battle wave, keyed by wave number.
using System.Collections.Generic;

public class DataWave
{
	private Dictionary<int, DataFormWave> list = new Dictionary<int, DataFormWave>();

	public bool Add(DataFormWave form)
	{
		if (list.ContainsKey(form.waveNo))
		{
			return false;
		}
		list.Add(form.waveNo, form);
		return true;
	}

	// 없는 웨이브는 null.
	public DataFormWave GetWave(int wave_no)
	{
		DataFormWave form;
		list.TryGetValue(wave_no, out form);
		return form;
	}
}
