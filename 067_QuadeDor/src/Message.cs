/*
 * Represents one protocol frame: a two-byte id, a two-byte length, one type byte, then the
 * payload, with multi-byte fields in BitConverter's machine byte order. Frames are either parsed
 * from received bytes or built for sending and then flattened by ToArrayByte.
 */
using System.Linq;

namespace QuadeDor
{
	class Message
	{
		internal ushort IdMessage { get; private set; }
		internal ushort LengthData { get; private set; }
		internal MessageType TypeMessage { get; private set; }
		internal byte[] Data { get; private set; }

		internal Message(byte[] data)
		{
			IdMessage = System.BitConverter.ToUInt16(data.Take(2).ToArray(), 0);
			LengthData = System.BitConverter.ToUInt16(data.Skip(2).Take(2).ToArray(), 0);
			TypeMessage = (MessageType)data.Skip(4).Take(1).ToArray()[0];
			// The payload is every byte after the type byte, whatever LengthData says.
			Data = data.Skip(5).ToArray();
		}

		internal Message(ushort idMessage, MessageType typeMessage, byte[] data, ushort lengthData)
		{
			IdMessage = idMessage;
			LengthData = lengthData;
			TypeMessage = typeMessage;
			Data = data;
		}

		internal Message(MessageType typeMessage, byte[] data, ushort idMessage = 0x31E0)
		{
			IdMessage = idMessage;
			// The length counts the type byte plus the payload: a two-byte payload gives a length
			// of 3 and a 7-byte frame.
			LengthData = (ushort)(data.Length + 1);
			TypeMessage = typeMessage;
			Data = data;
		}

		internal byte[] ToArrayByte()
		{
			var idBytes = new byte[2];
			System.Array.Copy(System.BitConverter.GetBytes(IdMessage).ToArray(), 0, idBytes, 0, 2);

			var lengthBytes = new byte[2];
			System.Array.Copy(System.BitConverter.GetBytes(LengthData).ToArray(), 0, lengthBytes, 0, 2);

			return idBytes
				.Concat(lengthBytes)
				.Concat(new byte[] { (byte)TypeMessage })
				.Concat(Data)
				.ToArray();
		}
	}
}
