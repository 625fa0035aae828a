/*
 * Maps stored SURF feature records to in-memory features and back, so features can be saved per
 * camera and frame and reloaded as a list.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Telviren.DataHandling.ORM.BasicTypes;
using Telviren.MachineLearning.BasicTypes;
using Telviren.MachineLearning.SURFTracking;

namespace Telviren.DataHandling.ORM.Converters
{
	public static class IFeaturePersistableSurfFeatures
	{
		/// <summary>
		/// Each record becomes a SURFFeature with Location rebuilt from X and Y; CamId and FrameId
		/// are dropped, and empty input gives an empty list.
		/// </summary>
		public static List<IFeature> ConvertTo(this List<PersistableSurfFeature> input)
		{
			return input
				.Select(
					x =>
						new SURFFeature
						{
							Location = new PointF(x.X, x.Y),
							Descriptor = x.Descriptor,
							Angle = x.Angle,
							ClassId = x.ClassId,
							Octave = x.Octave,
							Size = x.Size,
							Response = x.Response,
							Red = x.Red,
							Green = x.Green,
							Blue = x.Blue
						})
					.Cast<IFeature>()
					.ToList();
		}

		/// <summary>
		/// The caller supplies camId and frameId because the feature carries neither; Location is
		/// split into X and Y.
		/// </summary>
		public static PersistableSurfFeature ConvertTo(this IFeature feature, int camId, int frameId)
		{
			return new PersistableSurfFeature
			{
				Descriptor = feature.Descriptor,
				X = feature.Location.X,
				Y = feature.Location.Y,
				CamId = camId,
				FrameId = frameId,
				Angle = feature.Angle,
				ClassId = feature.ClassId,
				Octave = feature.Octave,
				Response = feature.Response,
				Size = feature.Size,
				Red = feature.Red,
				Green = feature.Green,
				Blue = feature.Blue
			};
		}
	}
}
