/*
 * Holds the active screen-to-world transformation, which is settable and has a change event, plus
 * a read-only map transformation.
 */
using System;

namespace ObneNex.Interfaces
{
	public interface IScreenToWorldTransformationManager
	{
		event EventHandler CurrentTransformationChanged;

		IScreenToWorldTransformation CurrentTransformation { get; set;}
		IMapScreenToWorldTransformation CurrentMapTransformation { get; }
	}
}
