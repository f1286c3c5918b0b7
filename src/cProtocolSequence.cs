// One command of a batched request (cmd 70000): its cmd and its JSON text.
public class cProtocolSequence
{
	public int nCmd;
	public string strJsonData;

	public cProtocolSequence(int cmd, string json_data)
	{
		nCmd = cmd;
		strJsonData = json_data;
	}
}
