/*
 * Builds a descriptor for a type by making one member descriptor for each public property. Each
 * member is flagged as spatial when TypeHelper says its property type is a geography.
 */
using System.Reflection;

namespace Telviren.DataHandling.Metadata
{
	public static class PersistableDescriptorFactory
	{
		public static PersistableDescriptor<TPersistable> ForPersistable<TPersistable>()
		{
			var descriptor = new PersistableDescriptor<TPersistable>();

			// The parameterless GetProperties returns both public instance and public static
			// properties, in no guaranteed order.
			foreach (var property in typeof (TPersistable).GetProperties())
			{
				var memberDescriptor = new PersistedMemberDescriptor<TPersistable>(property);
				memberDescriptor.IsSpatialType = TypeHelper.IsSpatialType(property.PropertyType);
				descriptor.PersistedMembers.Add(memberDescriptor);
			}

			return descriptor;
		}
	}
}
