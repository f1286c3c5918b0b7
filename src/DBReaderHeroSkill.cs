/// <summary>
/// Turns three-column HeroSkill rows (hero number, slot, skill number) into DataFormHeroSkill
/// entries of DataHeroSkill.
/// </summary>
public class DBReaderHeroSkill : DBReader<DataHeroSkill>
{
	public DBReaderHeroSkill(DataHeroSkill data) : base(data) { }

    public override string file_name { get { return "HeroSkill"; } }

	protected override bool MakeData(string[] arr)
	{
		if (arr.Length != 3)
		{
			ShowLengthError(arr);
			return false;
		}

		int skillInfoNo = int.Parse(arr[2]);

		// A row whose skill number is 0 is not added but still returns true.
		if (skillInfoNo == 0)
		{
			return true;
		}

		DataFormHeroSkill form = new DataFormHeroSkill();
		form.heroNo = int.Parse(arr[0]);
		form.slotNo = int.Parse(arr[1]);
		form.skillInfoNo = skillInfoNo;
		return mData.Add(form);
	}
}
