/*
 * Reads now_point and limit_point from a JSON object into two integer fields.
 */
using LitJson;

public class cNetherWorldValue
{
	public int now_point;
	public int limit_point;

    public void Build(JsonData json_data)
	{
        now_point					= (int)json_data["now_point"];
        limit_point				= (int)json_data["limit_point"];
	}
}
