// One waiting request in cNetworkManager's queue: the JSON to send and its receiver.
public class tRequestQueueItem
{
	public string Input;
	public tNetworkReceiver NetworkReceiver;

	public tRequestQueueItem(string input, tNetworkReceiver receiver)
	{
		Input = input;
		NetworkReceiver = receiver;
	}
}
