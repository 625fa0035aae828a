/*
 * Hands out disposable stream context handles through LockContext, and is disposable itself.
 */
using System;

namespace ObneNex.Interfaces
{
	public interface ILadybugStreamContextProvider : IDisposable
	{
		ILadybugStreamContextHandle LockContext();
	}
}
