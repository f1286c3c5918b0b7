/// <summary>
/// Pairs a hero number with a hero info number, both set by the constructor.
/// </summary>
public class cNetResSimpleHeroWithJson
{
    public int hero_no;
    public int hero_info_no;

    public cNetResSimpleHeroWithJson(int heroNo, int heroInfoNo)
    {
        hero_no = heroNo;
        hero_info_no = heroInfoNo;
    }
}
