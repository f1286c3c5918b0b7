// Notice of a chat channel's connection state.
public class cChatChannelConnectParam : cSubjectParam
{
	public enum EConnectState
	{
		NotConnect = 0,
		Connecting,
		Connected,
	}

	public string ChannelNo;
	public EConnectState ConnectState;

	/// <summary>
	/// Returns this, so a reused parameter object can be filled and passed on in one expression.
	/// </summary>
	public cChatChannelConnectParam Set(string channel_no, EConnectState connect_state)
	{
		ChannelNo = channel_no;
		ConnectState = connect_state;
		return this;
	}
}
