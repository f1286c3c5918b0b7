/*
 * Copies three optional integer keys from a LitJson object into public fields; any key the object
 * lacks leaves its field at zero.
 */
using System.Collections;

public class cCardSelectInfo
{
    public int mercenary_info_no = 0;
    public int mercenary_no = 0;
    public int gold = 0;

	public cCardSelectInfo(LitJson.JsonData json)
	{
        // Casting to IDictionary gives a key test, so each field is read only when present.
        if (((IDictionary)json).Contains("mercenary_info_no"))
        {
            mercenary_info_no = (int)json["mercenary_info_no"];
        }

        if (((IDictionary)json).Contains("mercenary_no"))
        {
            mercenary_no = (int)json["mercenary_no"];
        }

        if (((IDictionary)json).Contains("gold"))
        {
            gold = (int)json["gold"];
        }

	}

}
