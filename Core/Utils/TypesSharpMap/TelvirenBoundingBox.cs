/*
 * Holds a WFS bounding box as four longitude/latitude fields inherited from the base class. The
 * fields can be filled from another box, from four numbers, from two corner points or from an
 * envelope. They are read back as NetTopologySuite points, an envelope or a centre point, with X
 * always mapped to longitude and Y to latitude. Each getter builds a new object from the fields on
 * every call, so changing a returned point does not change the box.
 */
namespace Core.Utils.TypesSharpMap
    {
        using Geometries=global::NetTopologySuite.Geometries;   
        public class TelvirenBoundingBox:SharpMap.Utilities.Wfs.WfsFeatureTypeInfo.BoundingBox
        {
            /// <summary>
            /// Copies the four coordinate values, so later changes to the source box do not reach
            /// this one.
            /// </summary>
            public TelvirenBoundingBox (SharpMap.Utilities.Wfs.WfsFeatureTypeInfo.BoundingBox box)
                :base()
            {
                base._MaxLat  = box._MaxLat;
                base._MaxLong = box._MaxLong;          
                base._MinLat = box._MinLat;            
                base._MinLong = box._MinLong;          
            }

            /// <summary>
            /// The parameters run west, south, east, north, which differs from the order the fields
            /// are assigned in, and nothing checks that each min is below its max.
            /// </summary>
            public TelvirenBoundingBox(double minLong, double minLat, double maxLong,double maxLat)
                :base()
            {
                base._MaxLat = maxLat;
                base._MaxLong = maxLong;          
                base._MinLat = minLat;            
                base._MinLong = minLong;          
            }
          
            public TelvirenBoundingBox(Geometries.Point bottomleft, Geometries.Point upperright)
                :base()
            {
                base._MinLong = bottomleft.X;
                base._MinLat = bottomleft.Y;
                base._MaxLong = upperright.X;
                base._MaxLat = upperright.Y;
            }
          
            public TelvirenBoundingBox(Envelope envelope)
                :base()
            {
                base._MaxLat = envelope.MaxY;
                base._MaxLong = envelope.MaxX;
                base._MinLat = envelope.MinY;
                base._MinLong = envelope.MinX;
            }
          
            public Geometries.Point Min { 
                get
                {
                    return new Geometries.Point(base._MinLong, base._MinLat);
                }
            }
          
            public Geometries.Point Max { 
                get
                {
                    return new Geometries.Point(base._MaxLong, base._MaxLat);
                }
            }
          
            public Geometries.Point BottomLeft {
                get
                {
                    return Min;
                }
                set
                {
                    // Only the min corner changes; the setter does not compare the new value with
                    // Max.
                    base._MinLong = value.X;
                    base._MinLat = value.Y;
                }
            }
          
            public Geometries.Point TopRight {
                get 
                {
                    return Max;
                }
                set
                {
                    base._MaxLong = value.X;
                    base._MaxLat = value.Y;
                }
            }
          
            public Envelope Envelope()
            {
                // The NetTopologySuite Envelope takes x1, x2, y1, y2 and sorts each pair, so
                // MinLong 10 with MaxLong 2 still gives MinX 2 and MaxX 10.
                return new Envelope(Min.X,Max.X,Min.Y,Max.Y);
            }
          
            public Geometries.Point CenterPoint
            {
                get { 
                    // The centre comes from that sorted envelope, so corners (0,0) and (4,2) give
                    // (2,1).
                    Envelope envelope = Envelope();
                    Coordinate output = envelope.Centre;
                    return new Geometries.Point(output);
                }
            }
        }
    }
