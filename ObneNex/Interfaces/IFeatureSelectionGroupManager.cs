/*
 * Holds named selection managers beside a default one; lookups, reads and copies report success
 * through a bool return.
 */
using System;

namespace ObneNex.Interfaces
{
	public interface IFeatureSelectionGroupManager
	{
		IFeatureSelectionManager Default { get; set; }
		bool TryGetGroup(String name, out IFeatureSelectionManager manager);
		bool Read(String name);
		bool Copy(String name);
		bool Copy(IFeatureSelectionManager source, IFeatureSelectionManager destination);
	}
}
