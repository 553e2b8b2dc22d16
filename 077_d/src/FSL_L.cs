/*
 * Splits an incoming byte stream into frames that each start with a two-byte little-endian length,
 * and builds such frames for sending. OnBytesReceived feeds bytes one at a time into OnRxbyte,
 * whose state fields persist between calls, so a frame may arrive across several calls. When the
 * last data byte arrives, OnFrameReceived gets the filled buffer and the receiver goes back to
 * waiting for a length.
 */
using System;
using _uint = System.UInt32;
using _int = System.Int32;
using _byte_t = System.Byte;
using System.Runtime.CompilerServices;

public class FSL_L
{
	private FSL_L.RxState rx_state;
	
	private uint rx_counter;
	
	private uint rx_length;
	
	private byte[] rx_data;
	
	private FSL_L.OnFrameReceivedDlg f_OnFrameReceived;
	
	private void Reset()
	{
		this.rx_state = FSL_L.RxState.LENGTH;
		this.rx_counter = 0;
		this.rx_length = 0;
		this.rx_data = null;
	}
	
	public FSL_L()
	{
		this.rx_state = FSL_L.RxState.LENGTH;
		this.rx_counter = 0;
		this.rx_length = 0;
		this.rx_data = null;
	}
	
	private enum RxState
	{
		DATA = 1,
		LENGTH = 0
	}
	
	public FSL_L.OnFrameReceivedDlg OnFrameReceived
	{
		get
		{
			return this.f_OnFrameReceived;
		}
		set
		{
			this.f_OnFrameReceived = value;
		}
	}
	
	public void OnRxbyte(byte b)
	{
		uint lengthByteIndex;
        uint nextCounter;
		
		// Trace for bytes 03 00 41 42 43: the first two give rx_length 3 and a three-byte buffer,
		// and the fifth byte completes the frame.
		FSL_L.RxState rxState = this.rx_state;
		if (rxState != FSL_L.RxState.LENGTH)
		{
			if (rxState != FSL_L.RxState.DATA)
			{
				this.rx_state = FSL_L.RxState.LENGTH;
				this.rx_counter = 0;
				this.rx_length = 0;
				this.rx_data = null;
			}
			else
			{
				this.rx_data[(int)this.rx_counter] = b;
				this.rx_counter += 1;
			}
		}
		else
		{
			lengthByteIndex = this.rx_counter;
			this.rx_length |= (uint)b << (int)lengthByteIndex * 8;
			nextCounter = lengthByteIndex + 1;
            this.rx_counter = nextCounter;
            if (nextCounter == 2)
			{
				this.rx_counter = 0;
				uint rxLen = this.rx_length;
				// A zero length carries no data, so the receiver stays in LENGTH instead of
				// allocating an empty frame.
				if (rxLen != 0)
				{
					this.rx_state = FSL_L.RxState.DATA;
					this.rx_data = new byte[rxLen];
				}
				else
				{
					this.rx_state = FSL_L.RxState.LENGTH;
					this.rx_counter = 0;
					this.rx_length = 0;
					this.rx_data = null;
				}
			}
		}
		if (this.rx_state == FSL_L.RxState.DATA && this.rx_counter == this.rx_length)
		{
			if (this.f_OnFrameReceived != null)
			{
				// rx_data is set to null right after this call, so the callback holds the only
				// reference to the array.
				this.f_OnFrameReceived(this.rx_data, 0, this.rx_length);
			}
			this.rx_state = FSL_L.RxState.LENGTH;
			this.rx_counter = 0;
			this.rx_length = 0;
			this.rx_data = null;
		}
	}
	
	public void OnBytesReceived(byte[] rx, uint offset, uint count)
	{
		while (count != 0)
		{
			count--;
			byte b = rx[(int)offset];
			offset++;
			this.OnRxbyte(b);
		}
	}

	public byte[] EncodeFrame(byte[] dta)
	{
		byte[] res;

		uint dtalen = (uint) dta.Length;
		res = new byte[dtalen + 2];
		// Low byte first, as OnRxbyte reads it: a 300-byte payload gives 0x2C then 0x01.
		res[0] = (byte) (dtalen);
		res[1] = (byte) (dtalen >> 8);
		System.Array.Copy(dta, 0, res, 2, dtalen);
		return res;
	}
	
	public delegate void OnFrameReceivedDlg(byte[] frame, uint offset, uint count);
}
