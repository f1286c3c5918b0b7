/// <summary>
/// Reads scene_sound rows mapping a scene name to a sound number.
/// </summary>
public class DBReaderSceneSound : DBReader<DataSceneSound>
{
	public DBReaderSceneSound(DataSceneSound data) : base(data) {}

	public override string file_name { get {return "scene_sound";}}

	protected override bool MakeData(string[] arr)
	{
        // No width check is made here, so a short row ends in an index exception.
        DataFormSceneSound data = new DataFormSceneSound ();
        data.scene_name = arr[0];
        data.sound_info_no = int.Parse(arr[1]);

		return mData.Add(data);
	}
}
