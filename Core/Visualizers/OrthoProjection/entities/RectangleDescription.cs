/*
 * Data holder for a rectangle: x, y and z give its starting corner, and width and height its size
 * along x and y, as PolygonCapturer.RectangleHorizontalPlane reads them.
 * GeometryFromControlSettings always sets Type to HORIZONTAL.
 */
using Core.Visualizers.OrthoProjection.interfaces;
using System;

namespace Core.Visualizers.OrthoProjection.entities
{
    public class RectangleDescription : IRectangleDescription
    {
        public RectangleDescriptionType Type
        {
            get;
            set;
        }

        public double x
        {
            get;
            set;
        }

        public double y
        {
            get;
            set;
        }

        public double z
        {
            get;
            set;
        }

        public double width
        {
            get;
            set;
        }

        public double height
        {
            get;
            set;
        }
    }
}
