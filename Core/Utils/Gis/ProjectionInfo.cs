/*
 * Pairs a spatial reference id and its definition text with a coordinate transform delegate; the
 * two-argument constructor supplies an identity transform that copies x, y and z to the outputs.
 */
using System;

namespace Core.Utils.Gis
{
    public class ProjectionInfo
    {
        /// <summary>
        /// Stores the given delegate as it is, with no identity fallback.
        /// </summary>
        public ProjectionInfo(int srid, String definition, ProjectionTransformDelegate transformationMethod)
        {
            Definition = definition;
            TransformationMethod = transformationMethod;
            SRID = srid;
        }

        public ProjectionInfo(int srid, String definition)
        {
            Definition = definition;
            // Without a transform, coordinates are passed through unchanged.
            TransformationMethod = UnitTransform;
            SRID = srid;
        }

        private void UnitTransform(double x, double y, double z, ref double xOut, ref double yOut, ref double zOut)
        {
            xOut = x;
            yOut = y;
            zOut = z;
        }

        public String Definition { get; set; }
        /// <summary>
        /// Being settable, the transform can be swapped after construction.
        /// </summary>
        public ProjectionTransformDelegate TransformationMethod { get; set; }
        public int SRID { get; set; }
    }
}
