/*
 * Disposable handle wrapping the native stream context pointer from LockContext.
 */
using System;

namespace ObneNex.Interfaces
{
	public interface ILadybugStreamContextHandle : IDisposable
	{
		IntPtr Context { get; }
	}
}
