/*
 * Defines an attribute whose constructor takes a Type argument.
 */
#region Using Directives

using System;

#endregion

namespace Telviren.DataHandling.Annotations
{
	public class ReferencesAttribute : Attribute
	{
		public ReferencesAttribute(Type referencedType)
		{

		}
	}
}
