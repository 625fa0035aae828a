/*
 * Disposable handle wrapping the native context pointer that a LockContext call returns.
 */
using System;

namespace ObneNex.Interfaces
{
	public interface ILadybugContextHandle:IDisposable
	{
		IntPtr Context { get; }
	}
}
