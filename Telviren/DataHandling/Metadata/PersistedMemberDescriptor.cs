/*
 * Records the name and type of a property. The generic subclass adds a way to read that property's
 * value from an entity through reflection. IsSpatialType stays settable because the factory fills
 * it in after construction.
 */
using System;
using System.Reflection;

namespace Telviren.DataHandling.Metadata
{
	public class PersistedMemberDescriptor
	{
		public bool IsSpatialType { get; set; }

		public Type MemberType { get; private set; }

		public string Name { get; private set; }

		public PersistedMemberDescriptor(PropertyInfo property)
		{
			MemberType = property.PropertyType;
			Name = property.Name;
		}
	}

	public class PersistedMemberDescriptor<TParent> : PersistedMemberDescriptor
	{
		private Func<TParent, object> _retriever;

		public PersistedMemberDescriptor(PropertyInfo property)
			: base(property)
		{
			// The closure captures the PropertyInfo, so every GetValue call performs a reflective
			// read; the null argument means the property takes no index.
			_retriever = e => property.GetValue(e, null);
		}

		public object GetValue(TParent entity)
		{
			return _retriever(entity);
		}
	}
}
