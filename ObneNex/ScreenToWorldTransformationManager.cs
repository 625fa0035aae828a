/*
 * Keeps two screen-to-world transformations: a fixed one that asks the map to convert screen
 * points, and a swappable yaw-and-pitch one. The swappable one is reached through a forwarding
 * wrapper. Callers that hold Transformation or Wrapper therefore keep the same object, while
 * CurrentTransformation replaces what it forwards to and raises CurrentTransformationChanged. It
 * starts with DefaultScreenToWorldTransformation.
 */
using System;
using System.Drawing;
using Core.Layers.Interfaces;
using Core.Utils.Gis;
using GeoAPI.Geometries;
using ObneNex.Interfaces;

namespace ObneNex
{
	class ScreenToWorldTransformationManager : IScreenToWorldTransformationManager
	{
		public event EventHandler CurrentTransformationChanged;

		internal IScreenToWorldTransformation Wrapper
		{
			get { return _wrapper; }
		}

		public IScreenToWorldTransformation Transformation
		{
			get { return _wrapper; }
		}

		public IScreenToWorldTransformation CurrentTransformation
		{
			get { return _wrapper.Transformation; }
			// Only a different reference replaces the target and raises the event; setting the
			// same object again does nothing.
			set
			{
				if (value != _wrapper.Transformation)
				{
					_wrapper.Transformation = value;

					if (CurrentTransformationChanged != null)
						CurrentTransformationChanged(this, EventArgs.Empty);
				}
			}
		}

		public IMapScreenToWorldTransformation CurrentMapTransformation
		{
			get { return _mapTransformation; }
		}

		private readonly ForwardingScreenToWorldTransformation _wrapper;
		private readonly MapToWorldTransformation _mapTransformation;

		public ScreenToWorldTransformationManager(IMap map)
		{
			_wrapper = new ForwardingScreenToWorldTransformation(new DefaultScreenToWorldTransformation());
			_mapTransformation = new MapToWorldTransformation(map);
		}

		private class MapToWorldTransformation : IMapScreenToWorldTransformation
		{
			private readonly IMap _map;

			public MapToWorldTransformation(IMap map)
			{
				_map = map;
			}

			public Coordinate ScreenToWorld(Point screenCoodinate)
			{
				return _map.ScreenToWorld(screenCoodinate);
			}
		}

		private class ForwardingScreenToWorldTransformation : IScreenToWorldTransformation
		{
			public IScreenToWorldTransformation Transformation { get; set; }

			public ForwardingScreenToWorldTransformation(
				IScreenToWorldTransformation transformation)
			{
				Transformation = transformation;
			}

			/// <summary>
			/// Delegates each call to whichever target is current at call time.
			/// </summary>
			public WorldCoordinate YawPitchToWorld(IPosition position, double yaw, double pitch, double height)
			{
				return Transformation.YawPitchToWorld(position, yaw, pitch, height);
			}
		}
	}
}
