// Result of the old Connector query: the request text and the decrypted reply parsed as JSON.
using LitJson;

public class Result
{
	public string input;
	public JsonData output;
	public long delta;

	public Result(string input, string data, long delta)
	{
		this.input = input;
		this.output = JsonMapper.ToObject(data);
		this.delta = delta;
	}
}
