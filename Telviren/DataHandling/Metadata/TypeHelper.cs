/*
 * Treats a type as spatial when it is IGeography or can be assigned to it. The list of spatial
 * types holds a single entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telviren.DataHandling.Interfaces.Data;

namespace Telviren.DataHandling.Metadata
{
	public static class TypeHelper
	{
		private static readonly IEnumerable<Type> SpatialTypes = new List<Type>()
					{
						typeof (IGeography),
					};


		public static bool IsSpatialType(Type type)
		{
			return SpatialTypes.Any(t => t.IsAssignableFrom(type));
		}
	}
}
