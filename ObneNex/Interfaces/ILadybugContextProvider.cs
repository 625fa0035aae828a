/*
 * Hands out context handles through LockContext; the provider is itself disposable.
 */
using System;

namespace ObneNex.Interfaces
{
	public interface ILadybugContextProvider:IDisposable
	{
		ILadybugContextHandle LockContext();
	}
}
