/*
 * Holds one unmanaged block from Module1.@new for the given size, or null for size 0, and hands it
 * with the size narrowed to ushort to Module1.mbw_init through GetMbw. Dispose(true) frees it
 * through Module1.delete and nulls the pointer.
 */
using System;

/*-------------------------------------------------------------------------*/

public class MemBuffer
	: IDisposable
{
	unsafe private byte* f_memory;
	private uint f_size;

	unsafe public MemBuffer(uint aSize)
	{
		if (aSize != 0)
			this.f_memory = (byte*)Module1.@new(aSize);
		else
			this.f_memory = null;

		this.f_size = aSize;
	}

	unsafe private MemBuffer(MemBuffer other)
	{
	}

	unsafe private void Release()
	{
		void* a;
		a = (void*)this.f_memory;
		if (a != null)
			Module1.delete(a);
	}

	/*-------------------------------------------------------------------------*/

	unsafe public void GetMbw(mbw_t* pmbw)
	{
		if (pmbw != null)
			Module1.mbw_init(pmbw, (void*)f_memory, (ushort)f_size);
	}

	public uint Size { get { return this.f_size; } }

	unsafe protected virtual void Dispose(Boolean disposing)
	{
		if (disposing)
		{
			void* b;
			b = (void*)this.f_memory;
			if (b != null)
				Module1.delete(b);
			// With the pointer nulled, a second Dispose frees nothing.
			this.f_memory = null;
		}
	}
	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}
}
