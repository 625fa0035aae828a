/*
 * Helpers that read, copy and convert the attribute tables of NetTopologySuite features. Lookups
 * by name ignore case, except in Update, which checks exact field names. Both CloneFeature
 * overloads copy the geometry and build a new attribute table through CloneAttributes. The
 * edit-layer overload then passes that copy through ResetIdAttributes before saving and
 * committing, so the source feature keeps its own table. Update copies altitude, heading, roll and
 * pitch fields onto a GPS info object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Core.Layers.Interfaces;
using Core.Utils.Types;
using GeoAPI.Geometries;
using NetTopologySuite.Features;

namespace Core.Layers.Utils
{
    public static class FeatureUtilities
    {
        public static Dictionary<string, string> GetFeatureAttributes(Feature feature, EntityDescription entity)
        {
            // Keys ignore case, so an entity attribute whose display name differs only in case
            // replaces the feature's value: a feature Name=A with an entity name=B gives one key
            // holding B.
            var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (feature.Attributes != null)
            {
                foreach (var name in feature.Attributes.GetNames())
                {
                    var attribute = feature.Attributes[name];
                    // Null values are left out rather than stored as text.
                    if (attribute != null)
                        result[name] = attribute.ToString();
                }
            }
            if (entity != null && entity.Attributes != null)
            {
                foreach (var at in entity.Attributes)
                {
                    result[at.DisplayName] = at.Value;
                }
            }
            return result;
        }       

        public static bool CloneFeature(Feature feature, IEditLayer editLayer)
        {
            // The layer receives its own geometry copy, so edits to the clone do not move the
            // source feature.
            var geo = feature.Geometry.Copy();


            var cloned = editLayer.New(geo);

            if (cloned!=null && cloned.Feature != null)
            {
                cloned.Feature.Attributes = CloneAttributes(feature.Attributes);
                // Runs on the copied table after it is assigned, so the source feature keeps its
                // id and title.
                ResetIdAttributes(cloned.Feature);
        

                // Save comes before Commit. A null result from New returns false and nothing is
                // committed.
                cloned.Save();
                editLayer.Commit();
                return true;
            }
            return false;
        }

        public static object GetAttributeValue(Feature feature, string attribute)
        {
            if (feature.Attributes != null)
            {
                // The first name equal to the requested one, ignoring case, wins. Null is returned
                // when there is no table or no match.
                var fldMatch = feature.Attributes.GetNames().FirstOrDefault(x => x.Equals(attribute, StringComparison.OrdinalIgnoreCase));
                if (fldMatch != null)
                    return feature.Attributes[fldMatch];
            }
            return null;
        }

        public static IEnumerable<T> GetAttributeValues<T>(IEnumerable<Feature> features, string attribute) where T:class
        {
            foreach (var feature in features)
            {
                if (feature!= null && feature.Attributes != null)
                {
                    var fldMatch = feature.Attributes.GetNames().FirstOrDefault(x => x.Equals(attribute, StringComparison.OrdinalIgnoreCase));
                    if (fldMatch != null)
                    {
                        // The as-cast yields null when the stored value is not a T.
                        yield return feature.Attributes[fldMatch] as T;
                        continue;
                    }
                }                
                // Exactly one item is yielded per input feature, null for a null feature or a
                // missing attribute, so results line up with the input by position. The sequence
                // is lazy and reads features only as it is enumerated.
                yield return null;
            }            
        }

        public static Feature CloneFeature(Feature feature)
        {
            var attr = CloneAttributes(feature.Attributes);
            // A null geometry stays null instead of failing on Copy.
            var g = feature.Geometry != null ? feature.Geometry.Copy() : null;
            return new Feature(g, attr);
        }

        public static IAttributesTable CloneAttributes(IAttributesTable attributes)
        {
            if (attributes == null)
                return null;

            IAttributesTable attr = new AttributesTable();
            foreach (string name in attributes.GetNames())
            {
                // Names are added in source order into a fresh table, so adding or removing
                // entries on the copy leaves the source table unchanged.
                attr.AddAttribute(name, attributes[name]);
            }
            return attr;
        }

        public static void ResetIdAttributes(Feature cloned)
        {
            if (cloned.Attributes == null)
                return;

            if (cloned.Attributes.Exists("TELVIREN_DB_ID"))
            {
                // The clone must not carry the source's stored id.
                cloned.Attributes.DeleteAttribute("TELVIREN_DB_ID");
            }
            if (cloned.Attributes.Exists("title"))
            {
                // The value is joined as text: a title of Pole 7 becomes Pole 7 clone.
                cloned.Attributes["title"] = cloned.Attributes["title"] + " clone";
            }
        }

        public static void Update(SerializebleGPSInfo gpsinfo, Feature f)
        {
            var fields = f.Attributes.GetNames();

            // Field names here are matched with exact case. A string value is parsed with the
            // invariant culture, so 12.5 reads as 12.5 whatever the system locale. Any other value
            // must be a boxed double for the cast to succeed. The same rule holds for each field
            // below.
            if (fields.Contains("Altitude"))
            {
                gpsinfo.altitude = (f.Attributes["Altitude"] is string)
                                       ? double.Parse((string)f.Attributes["Altitude"],
                                                      CultureInfo.InvariantCulture)
                                       : (double)f.Attributes["Altitude"];
            }
            if (fields.Contains("Heading"))
            {
                gpsinfo.heading = (f.Attributes["Heading"] is string)
                                      ? double.Parse((string)f.Attributes["Heading"],
                                                     CultureInfo.InvariantCulture)
                                      : (double)f.Attributes["Heading"];
            }
            if (fields.Contains("Roll"))
            {
                gpsinfo.roll = (f.Attributes["Roll"] is string)
                                   ? double.Parse((string)f.Attributes["Roll"],
                                                  CultureInfo.InvariantCulture)
                                   : (double)f.Attributes["Roll"];
            }
            if (fields.Contains("Pitch"))
            {
                gpsinfo.pitch = (f.Attributes["Pitch"] is string)
                                    ? double.Parse((string)f.Attributes["Pitch"],
                                                   CultureInfo.InvariantCulture)    
                                    : (double)f.Attributes["Pitch"];
            }
                
        }
    }
}
