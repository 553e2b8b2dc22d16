/*
 * Runs one encrypted TCP connection on its own task thread, either dialing a host (active) or
 * using a TcpClient handed in through Client (passive). Initial connects, records both endpoints
 * and runs Authorize, a challenge exchange under the pre-shared key in ECB mode that picks which
 * side runs AuthActive or AuthPassive and ends in CreateSession, which swaps in CBC transforms
 * keyed from the exchanged bytes. Loop then repeatedly moves socket bytes into raw_rxbuf, calls
 * manage_rawrx, executes at most one posted CConnThreadMsg and calls Manage. Other threads take
 * received data from rxbuf_unciphered through Read and send through Write, which posts itself to
 * the connection thread when called from elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Net.Sockets;
using System.Threading;

using System.Security.Cryptography;

/*-------------------------------------------------------------------------*/
/*-------------------------------------------------------------------------*/

public partial class ConnThread
	: MyTask
{
	/// <summary>
	/// Milliseconds applied as NetworkStream.ReadTimeout while waiting for each authorization
	/// message.
	/// </summary>
	private static uint auth_message_read_timeout = 10000;

	public delegate void OnLogDlg(ConnThread ct, string msg);
	public delegate void ConnThreadDlg(ConnThread ct);
	public delegate void OnApduDlg(ConnThread ct, UalpApdu apdu);
	

	/// <summary>
	/// Pre-shared key used only by the ECB transforms that Authorize builds; CreateSession later
	/// keys the session from the exchanged bytes instead.
	/// </summary>
	private byte[] f_crypto_key;

	private TcpClient f_Client = null;

	private OnLogDlg f_OnLog = null;
	private ConnThreadDlg f_OnConnected = null;
	private ConnThreadDlg f_OnDisconnected = null;
	private ConnThreadDlg f_OnThreadStart = null;

	private ConnMode f_connMode = ConnMode.Active;
	private bool f_isConnected = false;
	private bool f_isAuthorized = false;

	private string f_remote_host = null;
	private int f_remote_port = 0;

	private string f_remote_endpoint;
	private string f_local_endpoint;

	/// <summary>
	/// These cipher objects and transforms are replaced twice: Authorize installs ECB ones under
	/// f_crypto_key, then CreateSession installs CBC ones, and AuthActive and AuthPassive rely on
	/// the ECB set still being current.
	/// </summary>
	RijndaelManaged aes_rx;
	RijndaelManaged aes_tx;
	protected NetworkStream nstream;
	ICryptoTransform decryptor;
	ICryptoTransform encryptor;

	protected RandomNumberGenerator rng;

	/// <summary>
	/// Both counters are reset to 0 each time a session is created.
	/// </summary>
	private byte tx_snum = 0;
	private byte rx_snum = 0;

	private CCircBuffer raw_rxbuf;
	private CMbw curr_rxframe = null;
	private CMbw head_buffer;

	private CCircBuffer rxbuf_unciphered;

	private OnApduDlg f_OnRxApdu = null;

	//FSL, layer wykrywajcy synchronizacj i odcinajcy kade ramk

	FSL_L framesynclayer;

	/// <summary>
	/// Set by send_idle_msg from any thread and cleared by Loop, which sends one idle APDU per
	/// request and only on a pass with no input and no message.
	/// </summary>
	bool send_idle_req = false;

	//-------------------------------------------------------------------------

	private byte gen_random()
	{
		byte[] ba = new byte[1];
		this.rng.GetBytes(ba);
		return ba[0];
	}

	private void gen_random(byte[] arr, int offset, int count)
	{
		// Fills arr from offset for count bytes through a temporary array, leaving the rest of arr
		// untouched.
		byte[] ba = new byte[count];
		this.rng.GetBytes(ba);
		Array.Copy(ba, 0, arr, offset, count);
	}

	/*-------------------------------------------------------------------------*/
	/*-- PROTOKUS AUTORYZACJI -------------------------------------------------*/
	/* 
	 Komunikat auth message
	 | msgsize (2) |  type (1)   | subtype (1) |  auth data  |
	|     0  ...  |      2      |      3      |  ...     
	
	 Komunikat consecutive frame lub first frame:
	 | msgsize (2) |type(1)=0xFF |writer snum  |           frame data            |
	 */
	/*-------------------------------------------------------------------------*/


	//odczyt caego komunikatu z socketu, funkcja blokujca, async timeout

	private byte[] ReadMessage(uint timeout)
	{
		// Reads one framed message: a 3-byte header whose first two bytes give, little-endian, how
		// many bytes follow it, then that body. Example: header 12 00 04 gives msgsize 18 and a
		// returned 21-byte array of header plus body. A stream that ends early throws here.
		UInt32 msgsize, res_read_count;
		byte[] msg_hdr = new byte[3];

		nstream.ReadTimeout = (int)timeout;

		res_read_count = read_full(msg_hdr, 0, 3);
		if (res_read_count < 3)
			throw new Exception("Nie odebrano spodziewanego nag³ówka komunikatu");

		msgsize = (uint)(msg_hdr[1] << 8 | msg_hdr[0]);
		byte[] msg_buf = new byte[msgsize + 3];
		msg_hdr.CopyTo(msg_buf, 0);

		res_read_count = read_full(msg_buf, 3, msgsize);
		if (res_read_count < msgsize)
		{
			UInt32 sz = msgsize;
			UInt32 cnt = res_read_count;
			throw new Exception("Nie odebrano traœci komunikatu (oczekiwano " + sz + " bajtów, odebrano " + cnt + " bajtów)");
		}

		return msg_buf;
	}

	private UInt32 read_full(byte[] buf, int offset, UInt32 count)
	{
		// Keeps calling Read until count bytes have arrived or Read returns 0 at end of stream,
		// and returns the total, so callers detect a short message by comparing it with count.
		UInt32 total = 0;
		while (total < count)
		{
			int n = nstream.Read(buf, offset + (int)total, (int)(count - total));
			if (n <= 0)
				break;
			total += (UInt32)n;
		}
		return total;
	}

	private void AuthPassive(byte[] auth1_unc)
	{
		// Passive role: auth1_unc is the peer's challenge already decrypted. The reply keeps the
		// peer's first 8 challenge bytes at 5..12, sets subtype byte 4 to 2 and puts 8 new random
		// bytes at 13..20.
		byte[] auth2_unc = copy_array(auth1_unc);
		auth2_unc[4] = 2;

		gen_random(auth2_unc, 13, 8);

		byte[] auth2;
		auth2 = copy_array(auth2_unc);
		// Bytes 5..20 go out through the decryptor, which the active side undoes with its
		// encryptor because both hold the same ECB key.
		decryptor.TransformBlock(auth2_unc, 5, 16, auth2, 5);

		nstream.Write(auth2, 0, auth2.Length);

		byte[] auth3_unc;
		auth3_unc = ReadMessage(auth_message_read_timeout);

		// A valid answer is at least 21 bytes with 4 and 1 at offsets 2 and 3 and subtype 3 at
		// offset 4.
		if (auth3_unc.Length < 1 + 2 + 1 + 1 + 16)
			throw new Exception("Odebrano niespodziewany komunikat (3)");
		if (auth3_unc[2] != 4 || auth3_unc[3] != 1 || auth3_unc[4] != 3)
			throw new Exception("Odebrano niespodziewany komunikat (4)");

		byte[] readback = copy_array(auth3_unc);
		decryptor.TransformBlock(auth3_unc, 5, 16, readback, 5);

		// Accepts only if the answer's bytes 13..20 echo the random bytes just sent and its bytes
		// 5..12 still equal the peer's original challenge; any mismatch falls through to the
		// exception.
		int lcnt = 8;
		int i = 13;
		do
		{
			lcnt--;
			byte c = (readback[i]);
			byte d = (auth2_unc[i]);
			i++;
			if (c < d)
				break;
			if (c > d)
				break; //odczyt zaszyfrowany nie zgadza si -- 
			if (lcnt == 0)
			{
				if (compare_array(readback, 5, auth1_unc, 5, 8) != 0)
					break;
				// readback now holds the same 16 bytes as the active side's auth3_unc, so both
				// sides derive identical session parameters.
				CreateSession(readback);
				return; 
			}
		} while (true);

		throw new Exception("Autoryzacja nie powiod³a siê (niezgodnoœæ kluczy)");
	}

	private void AuthActive(byte[] auth1_unc)
	{
		// Active role: waits for the peer's subtype-2 reply and undoes its transform with the
		// encryptor.
		byte[] auth2_unc;
		auth2_unc = ReadMessage(auth_message_read_timeout);

		if (auth2_unc.Length < 1 + 2 + 1 + 1 + 16)
			throw new Exception("Odebrano niespodziewany komunikat (5)");
		if (auth2_unc[2] != 4 || auth2_unc[3] != 1 || auth2_unc[4] != 2)
			throw new Exception("Odebrano niespodziewany komunikat (6)");

		byte[] auth2_readback = copy_array(auth2_unc);
		encryptor.TransformBlock(auth2_unc, 5, 16, auth2_readback, 5);

		// The reply's first 8 bytes must equal our challenge bytes 5..12; a single differing byte,
		// say at offset 9, ends the loop and fails authorization.
		bool keys_match = false;
		int lcnt = 8;
		int i = 5;
		do
		{
			lcnt--;
			byte c = auth1_unc[i];
			byte d = auth2_readback[i];
			i++;
			if (c < d)
				break;
			if (c > d)
				break; //odczyt zaszyfrowany nie zgadza si -- 
			if (lcnt == 0)
			{
				keys_match = true;
				break;
			}
		} while (true);

		if (!keys_match)
			throw new Exception("Autoryzacja nie powiod³a siê (niezgodnoœæ kluczy)");

		byte[] auth3_unc;
		byte[] auth3;

		// auth3 sends our challenge half and the peer's random half back as subtype 3, transformed
		// again with the encryptor; the plain copy keys this side's session.
		auth3_unc = copy_array(auth2_readback);
		auth3_unc[4] = 3;
		auth3 = copy_array(auth3_unc);
		encryptor.TransformBlock(auth3_unc, 5, 16, auth3, 5);
		nstream.Write(auth3, 0, auth3.Length);
		CreateSession(auth3_unc);
	}

	private void CreateSession(byte[] auth3_unc)
	{
		//inicjalizuj kryptografi

		byte[] iv = new byte[16];
		// Key is bytes 5..20 of the final exchange message and the IV is those same bytes
		// interleaved as the mapping below shows, so both sides derive them with no further
		// traffic.
		byte[] key = new byte[16];

		Array.Copy(auth3_unc, 5, key, 0, 16);

		// 00 01 02 03 <- tx first @ 05
		// 09 0A 0B 0C <- tx second @ 13
		// 05 06 07 08 <- rx first @ 09
		// 0D 0E 0F 10 <- rx second @ 17

		Array.Copy(auth3_unc, 5, iv, 0, 4);
		Array.Copy(auth3_unc, 13, iv, 4, 4);
		Array.Copy(auth3_unc, 9, iv, 8, 4);
		Array.Copy(auth3_unc, 17, iv, 12, 4);

		// Send and receive share key and IV but use separate transforms, so each direction keeps
		// its own CBC chaining state.
		aes_tx = new RijndaelManaged();
		aes_tx.BlockSize = 128;
		aes_tx.KeySize = 128;
		aes_tx.Mode = CipherMode.CBC;
		aes_tx.Padding = PaddingMode.Zeros;
		aes_tx.Key = key;
		aes_tx.IV = iv;
		encryptor = aes_tx.CreateEncryptor(aes_tx.Key, aes_tx.IV);

		aes_rx = new RijndaelManaged();
		aes_rx.BlockSize = 128;
		aes_rx.KeySize = 128;
		aes_rx.Mode = CipherMode.CBC;
		aes_rx.Padding = PaddingMode.Zeros;
		aes_rx.Key = key;
		aes_rx.IV = iv;
		decryptor = aes_tx.CreateDecryptor(aes_rx.Key, aes_rx.IV);

		tx_snum = 0;
		rx_snum = 0;

		if (f_OnLog != null)
			f_OnLog(this, "Autoryzacja pomyœlna, nawi¹zano szyfrowane po³¹czenie");
	}

	/*-------------------------------------------------------------------------*/
	/*-------------------------------------------------------------------------*/

	protected override Boolean Initial(Object obj)
	{
		// Start hook first, then a blocking connect for an active connection; a passive one must
		// already have Client set, since the endpoint lines below dereference f_Client.
		if (this.f_OnThreadStart != null)
			this.f_OnThreadStart(this);

		if (f_remote_host != null)
		{
			if (f_OnLog != null)
				f_OnLog(this, "£¹czenie z hostem " + f_remote_host + ":" + f_remote_port + "...");

			f_Client = new TcpClient();
			try
			{
				f_Client.Connect(f_remote_host, f_remote_port);
			}
			catch (Exception e)
			{
				if (f_OnLog != null)
					f_OnLog(this, "B£¥D, wyj¹tek " + e.Message);
				return false;
			}

			if (f_OnLog != null)
				f_OnLog(this, "Po³¹czono z hostem " + f_remote_host + ":" + f_remote_port);
		}

		int i;
		i = ((System.Net.IPEndPoint)f_Client.Client.RemoteEndPoint).Port;
		f_remote_endpoint = System.Net.IPAddress.Parse(((System.Net.IPEndPoint)f_Client.Client.RemoteEndPoint).Address.ToString()) + ":" + i;
		i = ((System.Net.IPEndPoint)f_Client.Client.LocalEndPoint).Port;
		f_local_endpoint = System.Net.IPAddress.Parse(((System.Net.IPEndPoint)f_Client.Client.LocalEndPoint).Address.ToString()) + ":" + i;

		// IsConnected becomes true before authorization, so if Authorize throws this returns false
		// with the flag still set.
		f_isConnected = true;

		try
		{
			nstream = f_Client.GetStream();
			Authorize();
		}
		catch (Exception e)
		{
			if (f_OnLog != null)
				f_OnLog(this, "B£¥D podczas autoryzacji. Opis b³êdu: " + e.Message);
			return false;
		}

		// OnConnected fires only after authorization succeeds.
		f_isAuthorized = true;

		if (this.f_OnConnected != null)
			this.f_OnConnected(this);

		return true; 
	}

	protected override Boolean Loop(Object obj)
	{
		try
		{
			uint res_read_count = 0, res_msg_count = 0;

			//jeli jest wolne miejsce w bufferze_od_syncchro_layera -> czytaj !
			if (RxBuffer.FreeCount >= 128 && this.nstream.DataAvailable)
			{
				//odbieranie nieprzetworzonych na brzegu danych (fizyczne)
				res_read_count = this.raw_rxbuf.DirectWriteCount;
				// DirectWriteCount is the free space raw_rxbuf can take in one piece, so the
				// socket read lands straight in the circular buffer; 0 means no room and skips the
				// read.
				if (res_read_count != 0)
				{
					nstream.ReadTimeout = 1;
					CCircBuffer x = this.raw_rxbuf;
					res_read_count = (uint)nstream.Read(x.DirectWriteBuffer, (int)x.DirectWriteOffset, (int)res_read_count);
					if (res_read_count != 0)
						this.raw_rxbuf.DirectWriteFinish(res_read_count);
				}
			}

			//przetworzenie nieprzetworzonych danych z raw_rxbuf
			this.manage_rawrx();

			CConnThreadMsg msg;

			res_msg_count = 0;
			// At most one posted message runs per pass, such as a CConnThreadMsgWrite from another
			// thread, so socket input and queued work alternate.
			msg = (CConnThreadMsg)ReceiveMsg(0);
			if (msg != null)
			{
				res_msg_count = 1;
				msg.Execute();
			}

			// A false from Manage ends the thread's loop.
			if (this.Manage() == false)
				return false;

			UalpApdu idle_req_apdu;

			// Sleeping 1 ms only on a pass that read nothing and ran no message keeps an idle loop
			// from spinning while busy passes run without delay.
			if (res_read_count == 0 && res_msg_count == 0)
				Thread.Sleep(1);

			if (send_idle_req && res_read_count == 0 && res_msg_count == 0)
			{
				this.send_idle_req = false;

				if (this.f_OnLog != null) this.f_OnLog(this, "\nCONN: idle activity");

				idle_req_apdu = new UalpApdu();
				idle_req_apdu.trt = 1;
				idle_req_apdu.pno = 3;
				idle_req_apdu.timeout = 500;
				this.SendApdu(idle_req_apdu);
				System.Threading.Thread.Sleep(1);
			}
		}
		catch (Exception e)
		{
			// Any exception in a pass is logged and ends the loop.
			if (f_OnLog != null)
				f_OnLog(this, "B£¥D, wyj¹tek " + e.Message);
			return false;
		}
		
		return true;
	}

	protected override void Final(Object obj)
	{
		// Clears both flags, then closes the stream; a failure while closing is only logged, and
		// OnDisconnected still fires last.
		this.f_isAuthorized = false;
		this.f_isConnected = false;
		try
		{
			if (nstream != null)
				nstream.Close();
		}
		catch (Exception e)
		{
			if (f_OnLog != null)
				f_OnLog(this, "B£¥D, wyj¹tek " + e.Message);
		}

		if (this.f_OnDisconnected != null)
			this.f_OnDisconnected(this);
	}

	protected Int32 compare_array(Byte[] a, Int32 aidx, Byte[] b, Int32 bidx, Int32 cnt)
	{
		// Compares cnt bytes like memcmp, returning -1 or 1 at the first differing byte by
		// unsigned value and 0 if all match or cnt is 0.
		if (cnt != 0)
		{
			Byte n, m;
			do
			{
				cnt--;
				m = a[aidx++];
				n = b[bidx++];
				if (m < n)
					return -1;
				if (m > n)
					return 1;
			} while (cnt != 0);
		}
		return 0;
	}

	protected byte[] copy_array(byte[] a)
	{
		// Returns a new array of the same length with a's bytes, letting the auth steps transform
		// a copy while keeping the plain original.
		byte[] b;
		b = new byte[a.Length];
		Array.Copy(a, b, b.Length);
		return b;
	}

	protected string stringify_array(byte[] a)
	{
		return this.stringify_array(a, 0, (uint)a.Length);
	}

	protected string stringify_array(byte[] a, uint offset, uint count)
	{
		// Appends two uppercase hex digits per byte, e.g. 0x0A, 0xFF gives 0AFF; count 0 gives an
		// empty string.
		String ret = "";
		if (count != 0)
		{
			do
			{
				count--;
				byte b = a[offset++];
				ret = ret + b.ToString("X2");
			} while (count != 0);
		}
		return ret;
	}

	protected void Authorize()
	{
		int tries = 0;

		if (f_OnLog != null)
			f_OnLog(this, "Autoryzacja...");

		while (true)
		{
			byte[] auth1, auth1_unc, read_back;
			// auth1 holds the little-endian size 18, bytes 4 and 1, subtype 1, then a 16-byte
			// random challenge at offset 5: 21 bytes in all.
			auth1_unc = new byte[5 + 16];

			CMbw cmb = new CMbw(auth1_unc);
			cmb.Put(18, 2, CMbw.Endianness.Little);
			cmb.Put((byte)4);
			cmb.Put((byte)1);
			cmb.Put((byte)1);
			gen_random(cmb.DirectBuffer, (int)cmb.DirectOffset, 16);

			// Each attempt rebuilds the ECB transforms under the pre-shared key; AuthActive and
			// AuthPassive keep using them.
			aes_tx = new RijndaelManaged();
			aes_tx.BlockSize = 128;
			aes_tx.KeySize = 128;
			aes_tx.Mode = CipherMode.ECB;
			aes_tx.Padding = PaddingMode.Zeros;
			aes_tx.Key = f_crypto_key;
			aes_tx.IV = new byte[16];	//luzem, ECB
			encryptor = aes_tx.CreateEncryptor(aes_tx.Key, aes_tx.IV);

			aes_rx = new RijndaelManaged();
			aes_rx.BlockSize = 128;
			aes_rx.KeySize = 128;
			aes_rx.Mode = CipherMode.ECB;
			aes_rx.Padding = PaddingMode.Zeros;
			aes_rx.Key = f_crypto_key;
			aes_rx.IV = new byte[16];	//luzem, ECB
			decryptor = aes_tx.CreateDecryptor(aes_rx.Key, aes_rx.IV);

			auth1 = new byte[auth1_unc.Length];
			Array.Copy(auth1_unc, auth1, auth1.Length);

			// Only the 16 challenge bytes at 5..20 are encrypted; the 5-byte header goes out as
			// is.
			encryptor.TransformBlock(auth1_unc, 5, 16, auth1, 5);

			nstream.WriteTimeout = 10000;
			nstream.Write(auth1, 0, auth1.Length);

			byte[] auth2_unc;
			auth2_unc = this.ReadMessage(auth_message_read_timeout);

			int auth2_unc_length = auth2_unc.Length;

			// Both sides run Authorize and send subtype 1 first, so the message read here is the
			// peer's own challenge.
			if (auth2_unc_length < 1 + 2 + 1 + 1 + 16)
				throw new Exception("Odebrano niespodziewany komunikat (1)");

			if (auth2_unc[2] != 4 || auth2_unc[3] != 1 || auth2_unc[4] != 1)
				throw new Exception("Odebrano niespodziewany komunikat (2)");

			read_back = new byte[auth2_unc_length];
			Array.Copy(auth2_unc, read_back, read_back.Length);
			decryptor.TransformBlock(auth2_unc, 5, 16, read_back, 5);

			// Compares our encrypted challenge with the peer's as received: the smaller takes
			// AuthActive with our plain challenge, the larger AuthPassive with the peer's
			// decrypted one. If ours starts 3A and the peer's 7F, this side is active and the
			// peer, seeing the reverse, passive. Equal challenges retry with new random bytes, up
			// to 10 attempts.
			int lcnt = 16;
			int i = 5;
			do
			{
				lcnt--;
				byte c = auth1[i];
				byte d = auth2_unc[i];
				i++;
				if (c < d)
				{
					AuthActive(auth1_unc);
					return;
				}
				if (c > d)
				{
					AuthPassive(read_back);
					return;
				}
			} while (lcnt != 0);

			tries++;
			if (tries >= 10)
				throw new Exception("Nie mo¿na zestawiæ sesji, przekroczono dopuszczaln¹ liczbê prób negocjacji");
		}
	}

	protected CCircBuffer RxBuffer { get { return this.rxbuf_unciphered; } }

	/*-------------------------------------------------------------------------*/

	protected uint apdu_mid = 0;

	public uint GenApduMid()
	{
		// Increments under the lock and wraps to 0 on reaching 16384, so calls yield 1, 2, ...,
		// 16383, 0, 1 and so on.
		uint res;
		lock (this)
		{
			apdu_mid++;
			if (apdu_mid >= 16384)
				apdu_mid = 0;
			res = apdu_mid;
		}
		return res;
	}


	/*-------------------------------------------------------------------------*/
	/*-------------------------------------------------------------------------*/


	public ConnThread(byte[] aCryptoKey, string aRemoteHost, int port)
	{
		// Active constructor: keeps host and port for Initial to dial, with a 4 KiB raw buffer and
		// 16 KiB receive buffer; both constructors route framesynclayer frames to
		// OnFSLFrameReceived.
		this.rng = RandomNumberGenerator.Create();
		this.raw_rxbuf = new CCircBuffer(4096);
		this.head_buffer = new CMbw(3);
		this.curr_rxframe = null;
		this.f_crypto_key = aCryptoKey;
		this.f_remote_host = aRemoteHost;
		this.f_remote_port = port;
		this.f_connMode = ConnMode.Active;

		this.f_isConnected = false;
		this.f_isAuthorized = false;

		this.rxbuf_unciphered = new CCircBuffer(16 * 1024);
		this.framesynclayer = new FSL_L();
		this.framesynclayer.OnFrameReceived += new FSL_L.OnFrameReceivedDlg(this.OnFSLFrameReceived);
	}
	public ConnThread(byte[] aCryptoKey)
	{
		// Passive constructor: no host, so Initial uses the TcpClient set through Client; both
		// buffers are 64 KiB.
		this.rng = RandomNumberGenerator.Create();
		this.raw_rxbuf = new CCircBuffer(64 * 1024);
		this.head_buffer = new CMbw(3);
		this.curr_rxframe = null;
		this.f_crypto_key = aCryptoKey;
		this.f_remote_host = null;
		this.f_remote_port = 0;
		this.f_connMode = ConnMode.Passive;

		this.f_isConnected = false;
		this.f_isAuthorized = false;

		this.rxbuf_unciphered = new CCircBuffer(64 * 1024);
		this.framesynclayer = new FSL_L();
		this.framesynclayer.OnFrameReceived += new FSL_L.OnFrameReceivedDlg(this.OnFSLFrameReceived);
	}

	/*-------------------------------------------------------------------------*/

	public void send_idle_msg()
	{
		// Only sets the flag; Loop sends the idle APDU on its next pass with no input.
		this.send_idle_req = true;
	}

	public Int32 Read(byte[] arr, uint offset, uint cnt, uint timeout)
	{
		uint u;
		uint copy_count;

		// Blocks until cnt bytes are copied, taking whatever is available under the lock each
		// time, so data may come in several parts. timeout counts 1 ms sleeps without data, and
		// bytes already copied stay consumed if it later throws. Always returns 0.
		copy_count = cnt;
		if (cnt != 0)
		{
			do
			{
				lock (this)
				{
					CCircBuffer x = this.RxBuffer;
					u = x.UsedCount;
					if (u > copy_count)
						u = copy_count;
					if (u != 0)
						x.Get(arr, offset, u);
				}
				if (u != 0)
				{
					copy_count -= u;
					offset += u;
					continue;
				}
				// Throws once the thread has left Startup and Running and no data is left.
				if (MyTask.ThreadState.Startup != this.State && MyTask.ThreadState.Running != this.State)
					throw new Exception("Próba odczytu z zakoñczonego po³¹czenia");
				if (timeout == 0)
					throw new Exception("Przekroczono czas oczekiwania na dane");
				timeout--;
				Thread.Sleep(1);
			} while (copy_count != 0);
		}
		return 0;
	}
	public void Write(byte[] arr, uint offset, uint cnt)
	{
		uint u, bytes_left;

		if (MyTask.ThreadState.Startup != this.State && MyTask.ThreadState.Running != this.State)
			throw new Exception("Próba zapisu do zakoñczonego po³¹czenia");

		// Calls from other threads are queued as a CConnThreadMsgWrite and return at once; Loop
		// later runs it on the connection thread, where this method sends directly.
		if (!this.IsInMyThread)
		{
			CConnThreadMsg msg;
			msg = new CConnThreadMsgWrite(this, arr, offset, cnt);
			this.PostMsg(msg);
			return;
		}

		bytes_left = cnt;
		if (cnt != 0)
		{
			do
			{
				// Splits data into frames of at most 122 bytes, e.g. 300 bytes go as 122, 122 and
				// 56.
				u = bytes_left;
				if (bytes_left > 122)
					u = 122;
				this.SendDataFrame(arr, offset, u);
				offset += u;
				bytes_left -= u;
			} while (bytes_left != 0);
		}
	}

	/// <summary>
	/// For a passive connection this must be set before the thread starts, since Initial reads its
	/// endpoints.
	/// </summary>
	public TcpClient Client { get { return this.f_Client; } set { this.f_Client = value; } }

	public OnLogDlg OnLog { get { return this.f_OnLog; } set { this.f_OnLog = value; } }
	public ConnThreadDlg OnThreadStart { get { return this.f_OnThreadStart; } set { this.f_OnThreadStart = value; } }
	public ConnThreadDlg OnConnected { get { return this.f_OnConnected; } set { this.f_OnConnected = value; } }
	public ConnThreadDlg OnDisconnected { get { return this.f_OnDisconnected; } set { this.f_OnDisconnected = value; } }
	public OnApduDlg OnRxApdu { get { return this.f_OnRxApdu; } set { this.f_OnRxApdu = value; } }
	
	public enum ConnMode { Active = 0, Passive = 1, }
	public ConnMode connMode { get { return this.f_connMode; } }

	public Boolean IsConnected { get { return this.f_isConnected; } set { this.f_isConnected = value; } }
	public Boolean IsAuthorized { get { return this.f_isAuthorized; } set { this.f_isAuthorized = value; } }

	public string RemoteEndpoint { get { return this.f_remote_endpoint; } }
	public string LocalEndpoint { get { return this.f_local_endpoint; } }

	/*-------------------------------------------------------------------------*/

	public UalpApdu ApduCall(UalpApdu apdu)
	{
		return null;
	}

	/*-------------------------------------------------------------------------*/
}

/// <summary>
/// Base for work posted to the connection thread; Loop calls Execute there, one message per pass.
/// </summary>
internal abstract class CConnThreadMsg
{
	public ConnThread thr;

	public CConnThreadMsg(ConnThread aThr)
	{
		this.thr = aThr;
	}

	public abstract void Execute();
}

internal partial class CConnThreadMsgWrite
	: CConnThreadMsg
{
	private byte[] arr;
	private uint cnt;

	/// <summary>
	/// Runs on the connection thread, where Write sends at once instead of posting again.
	/// </summary>
	public override void Execute()
	{
		this.thr.Write(this.arr, 0, this.cnt);
	}
}
