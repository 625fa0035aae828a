/*
 * Registry of auto-fill methods; the name-and-delegate overload defaults newOnly to false.
 */
using System.Collections.Generic;

namespace ObneNex.Interfaces
{
	public interface IAutoFillMethodManager
	{
		IEnumerable<AutoFillMethod> RegisteredMethods { get; }
		void RegisterAutoFillMethod(string name, AutoFillMethodDelegate method, bool newOnly = false);
		void RegisterAutoFillMethod(AutoFillMethod method);
	}
}
