// One packet received from the socket server: its command and JSON body.
public class cSocketReceiveParam : cSubjectParam
{
	public SocketIOController.ESocketCmd Cmd;
	public LitJson.JsonData JsonData;

	public cSocketReceiveParam Set(SocketIOController.ESocketCmd cmd, LitJson.JsonData json_data)
	{
		Cmd = cmd;
		JsonData = json_data;
		return this;
	}
}
