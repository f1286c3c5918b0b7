// The costume a hero wears: costume info number and its enchant (0 = none worn).
public class cHeroCostumeData
{
	public int costume_info_no;
	public int costume_enchant_cnt;

	public int enchant_cnt { get { return costume_enchant_cnt; } }

	public bool IsWearing { get { return costume_info_no > 0; } }

	public void SetCostumeData(int info_no, int enchant)
	{
		costume_info_no = info_no;
		costume_enchant_cnt = enchant;
	}

	public void RemoveCostumeData()
	{
		costume_info_no = 0;
		costume_enchant_cnt = 0;
	}
}
