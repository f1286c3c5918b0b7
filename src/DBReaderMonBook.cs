/// <summary>
/// Reads fourteen-column monster_book_group_info rows into monster book group records. Only rows
/// whose last column is "A" become records; every other status returns true without adding
/// anything.
/// </summary>
public class DBReaderMonBook : DBReader<DataMonBook>
{
	public DBReaderMonBook(DataMonBook data) : base(data) {}

	public override string file_name { get {return "monster_book_group_info";}}

	protected override bool MakeData(string[] arr)
	{
		if(arr.Length != 14)
			return false;
		
		if(arr[13] != "A")
			return true;

		DataFormMonBook data = new DataFormMonBook();
		data.groupInfoNo = int.Parse(arr[0]);    
		data.heroCount = int.Parse(arr[1]);		
		// Five hero numbers are always read from columns 2–6, whatever heroCount says; heroInfoNos
		// is not allocated here.
		for (int i = 0; i < 5; i++) {
			data.heroInfoNos[i] = int.Parse(arr[2+i]);
		}
		data.target_type = int.Parse(arr[7]);		
		data.target_info_no = int.Parse(arr[8]);		
		data.target_cnt = int.Parse(arr[9]);		
		data.icon_name = arr[10];		
		int comboskill_no = 0;
		// TryParse leaves 0 when the combo skill cell is blank or non-numeric, so that column may
		// be empty; the other integer columns throw.
		int.TryParse(arr[11], out comboskill_no);
		data.comboskill_info_no = comboskill_no;	
		data.sort_no = int.Parse(arr[12]);		
		return mData.Add(data);
	}
}
