/// <summary>
/// Converts eight-column mal_info rows into records with a number, a name and six integer fields,
/// adding each to mData. A wrong width returns false without calling ShowLengthError.
/// </summary>
public class DBReaderMal : DBReader<DataMal>
{
	public DBReaderMal(DataMal data) : base(data) {}

	public override string file_name { get {return "mal_info";}}

	protected override bool MakeData(string[] arr)
	{
		if(arr.Length != 8)		
			return false;
		
		DataFormMal data = new DataFormMal();
		data.infoNo = int.Parse(arr[0]);              	
		data.name = arr[1];                       
		data.type = int.Parse(arr[2]);                
		data.lobby = int.Parse(arr[3]);               
		data.attack = int.Parse(arr[4]);              
		data.damage = int.Parse(arr[5]);              
		data.evasion = int.Parse(arr[6]);             
		data.die = int.Parse(arr[7]);                 
		 
		return mData.Add(data);
	}
}
