/*
 * Holds the member descriptors of a persistable type; the non-generic base type lets descriptors
 * of different types share one static type.
 */
using System.Collections.Generic;

namespace Telviren.DataHandling.Metadata
{
	public class PersistableDescriptor
	{
	}

	public class PersistableDescriptor<TPersistable> : PersistableDescriptor
	{
		private readonly List<PersistedMemberDescriptor<TPersistable>> _persistedMembers =
			new List<PersistedMemberDescriptor<TPersistable>>();

		/// <summary>
		/// This returns the live list, so the factory fills the descriptor by adding to it
		/// directly.
		/// </summary>
		public IList<PersistedMemberDescriptor<TPersistable>> PersistedMembers { get { return _persistedMembers; } }
	}
}
