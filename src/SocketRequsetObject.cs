/*
 * Pairs an outgoing protocol message id with its serialized bytes; both are fixed at construction.
 */
using WR3.Protocol;

public class SocketRequsetObject
{
	private readonly MessageId _id;
	private readonly byte[] _byteArray;

	public SocketRequsetObject(MessageId id_p, byte[] byteArray_p)
	{
		this._id = id_p;
		this._byteArray = byteArray_p;
	}

	public MessageId id { get => this._id; }

	public byte[] byteArray { get => this._byteArray; }
}
