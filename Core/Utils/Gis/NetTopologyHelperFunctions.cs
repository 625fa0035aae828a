using System;
using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;

namespace Core.Utils.Gis
{
    public static  class NetTopologyHelperFunctions
    {
        /// <summary>
        /// Return true if all features have the same attribute names.
        /// </summary>
        public static bool HaveSameAttributeNames( IEnumerable<Feature> features )
        {
            // A null or empty sequence gives false. The sequence is enumerated several times, so a
            // lazy source runs more than once.
            if ( features == null || features.Count() == 0 )
                return false;

            // Any exception, such as a feature with null Attributes, is reported as false.
            try
            {
                var attributeNames1 = features.First().Attributes.GetNames();
                var nrOfAttrNames = attributeNames1.Count();

                foreach ( var f in features )
                {
                    var attrNames = f.Attributes.GetNames();
                    if ( attrNames.Count() != nrOfAttrNames )
                        return false;

                    // Names are compared by position, so the same names in a different order count
                    // as different.
                    for ( int i = 0 ; i != nrOfAttrNames ; i++ )
                    {
                        if ( attrNames[i] != attributeNames1[i] )
                            return false;
                    }
                }
            }
            catch ( Exception e )
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Return a new list of features where all features have homogeneous attribute names. An AttributesTable is returned
        /// where all the attribute names are present but have no attribute values associated with them is they are not included
        /// in the source.
        /// </summary>
        public static List<Feature> HomogeneousAttributeNames( IEnumerable<Feature> features )
        {
            // The union of names across all features. HashSet order is unspecified, so output
            // order may differ from every source.
            var allAttributeNames = new HashSet<string>();
            foreach ( var f in features )
            {
                foreach ( var attrName in f.Attributes.GetNames() )
                {
                    allAttributeNames.Add( attrName );
                }
            }

            var result = new List<Feature>();
            foreach ( var f in features )
            {
                var attr = new AttributesTable();
                foreach ( var attrName in allAttributeNames )
                {
                    var names = f.Attributes.GetNames();
                    var hasAttr = names.Contains( attrName );
                    if ( hasAttr )
                    {
                        attr.AddAttribute( attrName, f.Attributes[attrName] );
                    }
                    else
                    {
                        // Missing attributes get an empty string, not null.
                        attr.AddAttribute( attrName, "" );
                    }
                }

                Feature f2 = new Feature();
                f2.Attributes = attr;
                // The geometry instance is shared with the source feature, not copied.
                f2.Geometry = f.Geometry;
                result.Add( f2 );
            }


            return result;
        }


    }
}
