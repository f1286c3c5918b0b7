#region using
#endregion

/// <summary>
/// Sound row played when the named popup opens.
/// </summary>
public class DataFormPopupSound : IDataForm
{
	public string popup_name;		// 팝업 이름
	public int bgm_sound;			// 팝업 BGM
	public int effect_sound;		// 이펙트 사운드
}
