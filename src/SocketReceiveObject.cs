/*
 * Carries one received socket message as read-only properties: its protocol message id, the
 * FlatBuffers byte buffer holding the payload, a type string and an optional event name that
 * defaults to empty.
 */
using WR3.Protocol;

class SocketReceiveObject
{
	private MessageId _messageId;
	private Google.FlatBuffers.ByteBuffer _buffer;
	private string _eventName;
	private string _type;

	public SocketReceiveObject(MessageId messageId_p, Google.FlatBuffers.ByteBuffer buffer_p, string type_p, string eventName_p = "")
	{
		this._messageId = messageId_p;
		this._buffer = buffer_p;
		this._eventName = eventName_p;
		this._type = type_p;
	}

	public MessageId messageId { get => this._messageId; }
	public Google.FlatBuffers.ByteBuffer buffer { get => this._buffer; }

	public string eventName { get => this._eventName; }
	public string type { get => this._type; }
}
