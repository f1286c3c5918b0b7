/// <summary>
/// Hands the whole hero_effect text asset to cHeroEffectData.Load in one call, and MakeData returns
/// false for every row.
/// </summary>
public class DBReaderHeroEffectData : DBReader<cHeroEffectData>
{
	public DBReaderHeroEffectData(cHeroEffectData data) : base(data) { }

    public override string file_name { get { return "hero_effect"; } }
    public override void Load(UnityEngine.TextAsset txt)
	{
		mData.Load(txt.text);
	}

	protected override bool MakeData(string[] arr)
	{
		return false;
	}
}
