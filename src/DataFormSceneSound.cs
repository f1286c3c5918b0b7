#region using
#endregion

/// <summary>
/// Maps a scene name to the sound row played there.
/// </summary>
public class DataFormSceneSound : IDataForm
{
    public string scene_name;		// Scene 이름
    public int sound_info_no;       // Sound Table info
}
