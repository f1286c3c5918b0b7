// Replacement of SocketIOClient's message types: a received socket.io event (its name and arguments).
namespace SocketIOClient.Messages
{
	public interface IMessage
	{
		JsonEncodedEventMessage Json { get; }
	}

	public class JsonEncodedEventMessage
	{
		public string name;
		/// <summary>String arguments as strings, any other JSON value as its JSON text.</summary>
		public object[] args;

		public JsonEncodedEventMessage(string name, object[] args)
		{
			this.name = name;
			this.args = args;
		}
	}

	public class EventMessage : IMessage
	{
		public JsonEncodedEventMessage Json { get; private set; }

		public EventMessage(JsonEncodedEventMessage json)
		{
			Json = json;
		}
	}
}
