using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;

// The other half of ConnThread: the data-frame layer under the handshake. A data frame is
//   | msgsize (2, little-endian) | type (1) = 0xFF | AES-CBC ciphertext (msgsize bytes) |
// and its plain text is | writer snum (1) | count (1) | count bytes of the stream | zero padding |
// to a whole number of 16-byte blocks (Write cuts the stream into pieces of at most 122 bytes, so
// one frame is at most 8 blocks). The stream carries FSL_L frames, each one UALP APDU written by
// the USL library (mid, trt, pno, then the param record).

public partial class ConnThread
{
	private const byte DATA_FRAME_TYPE = 0xFF;
	private const uint APDU_BUFFER_SIZE = 65535;

	// Moves whole frames from raw_rxbuf, deciphered, into the stream buffer while it has room.
	private void manage_rawrx()
	{
		while (true)
		{
			if (this.curr_rxframe == null)
			{
				uint n = Math.Min(this.head_buffer.Remaining, this.raw_rxbuf.UsedCount);
				if (n != 0)
				{
					this.raw_rxbuf.Get(this.head_buffer.DirectBuffer, this.head_buffer.DirectOffset, n);
					this.head_buffer.DirectWriteFinish(n);
				}
				if (this.head_buffer.Remaining != 0)
					return;

				byte[] h = this.head_buffer.DirectBuffer;
				uint size = (uint)(h[1] << 8 | h[0]);
				this.head_buffer.Reset();
				if (h[2] != DATA_FRAME_TYPE || size == 0 || size % 16 != 0)
					throw new Exception("Odebrano nieprawidlowy naglowek ramki (typ " + h[2] + ", dlugosc " + size + ")");
				this.curr_rxframe = new CMbw(size);
			}

			uint m = Math.Min(this.curr_rxframe.Remaining, this.raw_rxbuf.UsedCount);
			if (m != 0)
			{
				this.raw_rxbuf.Get(this.curr_rxframe.DirectBuffer, this.curr_rxframe.DirectOffset, m);
				this.curr_rxframe.DirectWriteFinish(m);
			}
			if (this.curr_rxframe.Remaining != 0 || this.RxBuffer.FreeCount < this.curr_rxframe.Size)
				return;

			byte[] plain = new byte[this.curr_rxframe.Size];
			this.decryptor.TransformBlock(this.curr_rxframe.DirectBuffer, 0, plain.Length, plain, 0);
			this.curr_rxframe = null;

			if (plain[0] != this.rx_snum)
				throw new Exception("Niezgodny numer ramki (oczekiwano " + this.rx_snum + ", odebrano " + plain[0] + ")");
			this.rx_snum++;
			uint cnt = plain[1];
			if (cnt > plain.Length - 2)
				throw new Exception("Nieprawidlowa dlugosc danych ramki (" + cnt + ")");
			lock (this)
			{
				this.RxBuffer.Put(plain, 2, cnt);
			}
		}
	}

	// Hands the received stream to the frame layer (when APDUs are listened for; otherwise Read
	// takes it) and ends the thread once the peer has closed the connection.
	private Boolean Manage()
	{
		if (this.f_OnRxApdu != null)
		{
			byte[] b = null;
			lock (this)
			{
				uint n = this.RxBuffer.UsedCount;
				if (n != 0)
				{
					b = new byte[n];
					this.RxBuffer.Get(b, 0, n);
				}
			}
			if (b != null)
				this.framesynclayer.OnBytesReceived(b, 0, (uint)b.Length);
		}

		Socket s = this.f_Client.Client;
		if (s.Poll(0, SelectMode.SelectRead) && s.Available == 0)
		{
			if (this.f_OnLog != null)
				this.f_OnLog(this, "Polaczenie zamkniete przez druga strone");
			return false;
		}
		return true;
	}

	private void SendDataFrame(byte[] arr, uint offset, uint count)
	{
		int plainLen = (int)((count + 2 + 15) / 16 * 16);
		byte[] plain = new byte[plainLen];
		plain[0] = this.tx_snum;
		plain[1] = (byte)count;
		Array.Copy(arr, offset, plain, 2, count);

		byte[] msg = new byte[3 + plainLen];
		msg[0] = (byte)plainLen;
		msg[1] = (byte)(plainLen >> 8);
		msg[2] = DATA_FRAME_TYPE;
		this.encryptor.TransformBlock(plain, 0, plainLen, msg, 3);
		this.nstream.Write(msg, 0, msg.Length);
		this.tx_snum++;
	}

	/// <summary>
	/// Writes the APDU as one FSL frame; false when it does not serialize or the link is gone (the
	/// caller handles that: nothing is logged, the connection may already be closed). From another
	/// thread the write is queued to the connection's own thread.
	/// </summary>
	public unsafe Boolean SendApdu(UalpApdu apdu)
	{
		try
		{
			byte[] data;
			using (MemBuffer mb = new MemBuffer(APDU_BUFFER_SIZE))
			{
				mbw_t mbw;
				mb.GetMbw(&mbw);
				if (!apdu.serialize(&mbw))
					return false;
				data = new byte[mbw.pos];
				Marshal.Copy((IntPtr)mbw.buf, data, 0, mbw.pos);
			}
			byte[] frame = this.framesynclayer.EncodeFrame(data);
			this.Write(frame, 0, (uint)frame.Length);
			return true;
		}
		catch (Exception)
		{
			return false;
		}
	}

	// One FSL frame is one APDU; a frame that does not decode is logged and dropped.
	private unsafe void OnFSLFrameReceived(byte[] frame, uint offset, uint count)
	{
		UalpApdu apdu = new UalpApdu();
		try
		{
			fixed (byte* p = frame)
			{
				mbw_t mbw;
				Module1.mbw_init(&mbw, p + offset, (ushort)count);
				apdu.mid = UslUint.deserialize(&mbw).Value;
				apdu.trt = UslUint.deserialize(&mbw).Value;
				apdu.pno = UslUint.deserialize(&mbw).Value;
				apdu.param = UslRecord.deserialize(&mbw);
			}
		}
		catch (EConvertException e)
		{
			if (this.f_OnLog != null)
				this.f_OnLog(this, "BLAD dekodowania APDU: " + e.Message);
			return;
		}
		if (this.f_OnRxApdu != null)
			this.f_OnRxApdu(this, apdu);
	}
}

internal partial class CConnThreadMsgWrite
{
	public CConnThreadMsgWrite(ConnThread aThr, byte[] aArr, uint aOffset, uint aCnt)
		: base(aThr)
	{
		this.arr = new byte[aCnt];
		Array.Copy(aArr, aOffset, this.arr, 0, aCnt);
		this.cnt = aCnt;
	}
}
