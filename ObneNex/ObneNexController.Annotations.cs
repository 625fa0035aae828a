/*
 * Handles the attribute form's requests for a map editor: capturing snapshot images, building the
 * entity descriptions the form edits, computing derived geometry values, and copying attribute
 * values between features through the clipboard. A snapshot request picks a file name (a
 * configured format, a sanitized attribute value, or the next free number), captures either the
 * map view or the whole screen, and writes the chosen name back into the form. Entity descriptions
 * are built one way for annotation layers, whose descriptions come from the layer, and another way
 * for other layers, which merge a template with the layer's attribute definitions. Copy and paste
 * share the per-layer field selection in _fieldsToCopyPerLayer. The selection is set by the
 * settings dialog, or by the first copy on that layer.
 */
namespace ObneNex
{
    using Core.Controllers.AlsaLia;
    using Core.Layers.Interfaces;
    using Core.Layers.Utils;
    using Core.Models.Interfaces;
    using Core.Utils.Annotation;
    using static Core.Utils.Gis.Calculations;
    using Core.Utils.Types;
    using Core.Utils.UserControls;
    using GeoAPI.Geometries;
    using NetTopologySuite.Features;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using System.Xml;
    using System.Xml.Serialization;
    using Core.Layers.Types;

    public partial class ObneNexController : AlsaLia, ObneNex.Interfaces.IObneNexController
    {
        private void form_SnapShotRequested(object sender, AttributeDescription ad)
        {
            // The sender must be the form raising the event; its edited layer decides both the
            // folder and the naming rule.
            ConfigurableGUIForm form = (ConfigurableGUIForm)sender;
            ILayer layer = (ILayer)form.LayerBeingEdited;
            string snapshotPath = GetSnapShotPath(layer);

            // The folder is created first so that both the numbering scan and the save below work
            // on a path that exists.
            if (!Directory.Exists(snapshotPath))
            {
                Directory.CreateDirectory(snapshotPath);
            }

            string snapshotFileName = GenerateSnapShotName(layer, form.Feature, form.EntityDescription, ad);
            // Path.GetFileName drops any folder part of the generated name, such as the leading
            // ".\", so the image always lands directly in the snapshot folder.
            string snapshotFileNameFull = Path.Combine(snapshotPath, Path.GetFileName(snapshotFileName));
			
			if (File.Exists(snapshotFileNameFull))
			{
				// Declining the overwrite prompt leaves the existing file and the form value
				// untouched.
				if (MessageBox.Show(string.Format(CultureInfo.CurrentCulture, "{0} already exists. Overwrite?", snapshotFileNameFull), "Warning", MessageBoxButtons.YesNo) != DialogResult.Yes)
				{
					return;
				}
			}

			// take screen shot of map and panel
			switch (ad.SnapShotType)
			{
			case SnapShotType.Camera:
                // Camera mode captures only the map view.
                using (var bitmapMapOnly = this.Display.View.CaptureScreen())
                {
                    bitmapMapOnly.Save(snapshotFileNameFull);
                }
				break;
			case SnapShotType.FullScreen:
                //hide window containing the attributform information
                _annotationForm.Visible = false;
                // Takes the bounds of the screen that contains the origin point. For a 1920x1080
                // primary display this gives a 1920x1080 bitmap copied pixel for pixel from the
                // top left.
                var bounds = Screen.GetBounds(Point.Empty);
                using (var bitmapMapAndPanel = new Bitmap(bounds.Width, bounds.Height))
                {
                    using (var g = Graphics.FromImage(bitmapMapAndPanel))
                    {
                        g.CopyFromScreen(Point.Empty, Point.Empty, bounds.Size);
                    }

                    bitmapMapAndPanel.Save(snapshotFileNameFull);
                }
                //show the window with attribute window again
                _annotationForm.Visible = true;
				break;
			}
			// Annotation layers store the name as generated (".\snapshot-N.png", relative to the
			// snapshot folder); other layers store the full path the image was saved to.
			string fileName = (layer is AnnotationLayer) ? snapshotFileName : snapshotFileNameFull;

			// update snapshot
			(sender as ConfigurableGUIForm).SetValue(ad, fileName);
        }

        /// <summary>
        /// helper method for converting full to relative path
        /// </summary>
        private static string MakeRelativePath(string parent, string path)
        {
            string parentpath = Path.GetFullPath(Path.GetDirectoryName(parent));
            string p = Path.GetFullPath(path);
            if (!p.StartsWith(parentpath, StringComparison.OrdinalIgnoreCase))
            {
                return p;
            }
            return p.Substring(parentpath.Length).TrimStart('\\', '/');
        }

        /// <summary>
        /// The name is chosen in priority order: an attribute-level file name format wins, then
        /// annotation layers get a numbered ".\snapshot-N.png", and every other layer falls through
        /// to GenerateNonAnnotationSnapShotName.
        /// </summary>
        private string GenerateSnapShotName(ILayer layer, Feature feature, EntityDescription entity, AttributeDescription attribute)
        {
            string snapshotPath = GetSnapShotPath(layer);
            if (!string.IsNullOrEmpty(attribute.SnapshotFileNameFormat))
            {
                return ParseSnapshotFileNameFormat(attribute.SnapshotFileNameFormat, feature, entity);
            }

            if (layer is AnnotationLayer)
            {
                int id = GetCurrentHighestSnapshotNumber(snapshotPath);
                return String.Format(CultureInfo.InvariantCulture, @".\snapshot-{0}.png", id + 1);
            }
            else
			{
				return GenerateNonAnnotationSnapShotName(layer, feature, attribute);
			}
        }

        /// <summary>
        /// Each match of SnapshotFormatPattern is replaced by the feature attribute whose name is
        /// the match's first group. A match whose key is not among the attributes stays in the
        /// result as written. For example, a token whose group names "id" becomes "42" when the
        /// feature's id attribute is 42.
        /// </summary>
        private string ParseSnapshotFileNameFormat(string format, Feature feature, EntityDescription entity)
        {
            Dictionary<string, string> attributes = FeatureUtilities.GetFeatureAttributes(feature, entity);

            string resultName = SnapshotFormatPattern.Replace(format, match =>
            {
                string result;
                bool success = attributes.TryGetValue(match.Groups[1].Value, out result);
                if (success)
                {
                    return result;
                }
                return match.Groups[0].Value;
            }
            );
            return resultName;
        }

        /// <summary>
        /// Scans the folder for snapshot-*.png, keeps names that SnapshotPattern matches, and
        /// parses group 1 as an integer. The highest value is then raised to at least
        /// _snapshotStartNumber. With files numbered 3 and 7 and a start number of 0 it returns 7,
        /// so callers name the next image 8. With an empty or missing folder it returns the start
        /// number.
        /// </summary>
        private int GetCurrentHighestSnapshotNumber(string snapshotPath)
        {
            int id = 0;

            if (Directory.Exists(snapshotPath))
            {
                List<int> snapshotNumbers = Directory
                    .GetFiles(snapshotPath, "snapshot-*.png")
                    .Select(x => SnapshotPattern.Match(Path.GetFileNameWithoutExtension(x)))
                    .Where(x => x.Success)
                    .Select(x => Int32.Parse(x.Groups[1].Value)).ToList();

                if (snapshotNumbers.Any())
                {
                    id = snapshotNumbers.Max();
                }
            }

            if (id < _snapshotStartNumber)
            {
                id = _snapshotStartNumber;
            }
            return id;
        }

        private string GenerateNonAnnotationSnapShotName(
            ILayer layer, Feature feature, AttributeDescription attribute)
        {
            // The attribute value is used only when the column is configured, present on the
            // feature, and not empty as text; otherwise a numbered name is generated.
            if (
                !String.IsNullOrEmpty(attribute.SnapshotFileNameColumn)
                && feature.Attributes[attribute.SnapshotFileNameColumn] != null
                && !String.IsNullOrEmpty((feature.Attributes[attribute.SnapshotFileNameColumn].ToString())))
            {
                var sanitizedFileName = new StringBuilder(); //sanitize input from attributes
                var invalid = Path.GetInvalidFileNameChars();
                var splitAttr = feature.Attributes[attribute.SnapshotFileNameColumn].ToString();
                for (int i = 0; i < splitAttr.Length; i++)
                {
                    var ch = splitAttr[i];
                    // Every character that is invalid in a file name becomes an underscore, so a
                    // value "A/B:1" yields "A_B_1.png".
                    sanitizedFileName.Append(invalid.Contains(ch) ? '_' : ch);
                }
                return String.Format("{0}.png", sanitizedFileName.ToString());
            }
            else
            {
                string snapshotPath = GetSnapShotPath(layer);
                int id = GetCurrentHighestSnapshotNumber(snapshotPath);
                // Unlike the annotation form, this name has no ".\" prefix. It shares the
                // numbering scan with annotation snapshots in the same folder.
                return String.Format(CultureInfo.InvariantCulture, "snapshot-{0}.png", id + 1);
            }
        }

        #region attribute functions
        /// <summary>
        /// The attribute functions share one signature and return display text. Most of them ignore
        /// the attribute name and entity description and work from the feature alone.
        /// </summary>
        private string AF_Recording(string attribute, EntityDescription ed, Feature feature) { return _controller.CurrentFile; }

        /// <summary>
        /// Formats the index of the last GPS position with the current culture.
        /// </summary>
        private string AF_FrameNumber(string attribute, EntityDescription ed, Feature feature) { return LastGPSPosition.index.ToString(); }

        /// <summary>
        /// Joins the feature's "directory" and "attachments" attributes with the platform
        /// separator. A null feature, or either value missing or not a string, gives "NA".
        /// </summary>
        private string AF_SnapshotName(string attribute, EntityDescription ed, Feature feature)
        {
            if (feature == null)
            {
                return "NA";
            }

            string filename = feature.Attributes["attachments"] as string;
            if (filename == null)
            {
                return "NA";
            }

            string layerName = feature.Attributes["directory"] as string;

            if (layerName == null)
            {
                return "NA";
            }

            return layerName + Path.DirectorySeparatorChar + filename;
        }

        /// <summary>
        /// Sums the GetDistance results between consecutive vertices, reading X as longitude and Y
        /// as latitude. A line with one vertex gives "0.00 m". Geometries other than line strings
        /// give the fixed "niet beschikbaar" text.
        /// </summary>
        private string AF_GEOMETRY_LENGTH(string attribute, EntityDescription ed, Feature feature)
        {
            if (feature == null || feature.Geometry == null)
            {
                return "niet beschikbaar";
            }
            IGeometry geometry = feature.Geometry;
            if (geometry is ILineString)
            {
                double lineLength = 0;
                for (int i = 0; i < geometry.Coordinates.Length - 1; i++)
                {
                    var point1 = new GisPoint() { Lon = geometry.Coordinates[i].X, Lat = geometry.Coordinates[i].Y };
                    var point2 = new GisPoint() { Lon = geometry.Coordinates[i + 1].X, Lat = geometry.Coordinates[i + 1].Y };
                    lineLength += point1.GetDistance(point2);
                }
                return lineLength.ToString("F2") + " m";
            }
            return "niet beschikbaar";
        }

        private string AF_GEOMETRY_WIDTH(string attribute, EntityDescription ed, Feature feature)
        {
            return "niet beschikbaar";
        }

        /// <summary>
        /// Returns the centroid as "Y, X", which puts latitude before longitude when X is
        /// longitude. The numbers use current-culture formatting.
        /// </summary>
        private string AF_GEOMETRY_COG(string attribute, EntityDescription ed, Feature feature)
        {
            if (feature == null || feature.Geometry == null)
            {
                return "niet beschikbaar";
            }
            IGeometry geometry = feature.Geometry;
            if (geometry == null || geometry.Centroid == null)
            {
                return "niet beschikbaar";
            }
            return geometry.Centroid.Y + ", " + geometry.Centroid.X;
        }

        /// <summary>
        /// Reports the spread of the Z values, the highest minus the lowest. Vertex heights 2, 5
        /// and 3 give "3.00". A feature without geometry gives an empty string.
        /// </summary>
        private string AF_GEOMETRY_HEIGHT(string attribute, EntityDescription ed, Feature feature)
        {
            if (feature == null || feature.Geometry == null)
            {
                return "";
            }
            List<double> heights = feature.Geometry.Coordinates.Select(x => x.Z).OrderBy(x => x).ToList();
            double diffHeight = heights.Any() ? heights[heights.Count() - 1] - heights[0] : 0.0d;
            return String.Format("{0:0.00}", diffHeight);
        }

        /// <summary>
        /// Only polygons get an area. The figure carries four decimals and the " m²" suffix.
        /// </summary>
        private string AF_GEOMETRY_AREA(string attribute, EntityDescription ed, Feature feature)
        {
            if (feature == null || feature.Geometry == null)
            {
                return "niet beschikbaar";
            }
            IGeometry geometry = feature.Geometry;
            if (geometry is IPolygon)
            {
                var gp = geometry as IPolygon;
                var gisCollection = new List<GisPoint>();
                foreach (var tcoord in gp.ExteriorRing.Coordinates)
                {
                    gisCollection.Add(new GisPoint
                    {
                        Lat = tcoord.Y,
                        Lon = tcoord.X
                    }
                    );
                }
                // The exterior ring is passed to GetArea3D without Z; the areas of any holes are
                // subtracted.
                return (gisCollection.GetArea3D() - GetHolesArea(gp)).ToString("F4") + " m²";
            }
            return "niet beschikbaar";
        }

        /// <summary>
        /// Sum of the areas of the polygon's interior rings.
        /// </summary>
        private static double GetHolesArea(IPolygon polygon)
        {
            double area = 0;
            foreach (var hole in polygon.InteriorRings)
            {
                area += hole.Coordinates.Select(c => new GisPoint { Lat = c.Y, Lon = c.X }).ToList().GetArea3D();
            }
            return area;
        }

        /// <summary>
        /// Gives the same figures as the area and length functions but without units, so that
        /// AF_GEOMETRY_GETUNITS can supply the unit separately. Unsupported geometries give an
        /// empty string.
        /// </summary>
        private string AF_GEOMETRY_GETAMOUNT(string attribute, EntityDescription ed, Feature feature)
        {
            if (feature == null || feature.Geometry == null)
            {
                return string.Empty;
            }
            IGeometry geometry = feature.Geometry;
            if (geometry is IPolygon)
            {
                var gp = geometry as IPolygon;
                var gisCollection = new List<GisPoint>();
                foreach (var tcoord in gp.ExteriorRing.Coordinates)
                {
                    gisCollection.Add(
                    new GisPoint()
                    {
                        Lat = tcoord.Y,
                        Lon = tcoord.X
                    }
                    );
                }
                return (gisCollection.GetArea3D() - GetHolesArea(gp)).ToString("F4");
            }
            else if (geometry is ILineString)
            {
                double lineLength = 0;
                for (int i = 0; i < geometry.Coordinates.Length - 1; i++)
                {
                    var point1 = new GisPoint() { Lon = geometry.Coordinates[i].X, Lat = geometry.Coordinates[i].Y };
                    var point2 = new GisPoint() { Lon = geometry.Coordinates[i + 1].X, Lat = geometry.Coordinates[i + 1].Y };
                    lineLength += point1.GetDistance(point2);
                }
                return lineLength.ToString("F2");
            }
            return "";
        }

        /// <summary>
        /// Matches AF_GEOMETRY_GETAMOUNT case by case: "m2" for polygons, "m1" for line strings,
        /// and empty otherwise.
        /// </summary>
        private string AF_GEOMETRY_GETUNITS(string attribute, EntityDescription ed, Feature feature)
        {
            if (feature == null || feature.Geometry == null)
            {
                return string.Empty;
            }
            IGeometry geometry = feature.Geometry;
            if (geometry is IPolygon)
            {
                return "m2";
            }
            else if (geometry is ILineString)
            {
                return "m1";
            }
            return "";
        }
        #endregion

        private void UpdateAnnotationFeaturesWithEntityCollection(List<Feature> features, EntityDescriptionCollection collection)
        {
            // Descriptions are indexed by ID. If two share an ID, the later one replaces the
            // earlier.
            var coll = new Dictionary<string, EntityDescription>();
            foreach (EntityDescription ent in collection.EntityDescriptions)
            {
                coll[ent.ID] = ent;
            }

            // A feature is linked to a description when its "title" attribute equals that
            // description's ID.
            foreach (Feature feature in features)
            {
                var title = feature.Attributes["title"] as string;
                // A feature whose title is not a string yields a null key and is skipped.
                if (title != null && coll.ContainsKey(title))
                {
                    this.UpdateAnnotationFeatureWithEntity(feature, coll[title]);
                }
            }
        }

        /// <summary>
        /// Writes each described attribute onto the feature under its display name, adding it when
        /// missing and overwriting it when present, always using the typed value.
        /// </summary>
        private void UpdateAnnotationFeatureWithEntity(Feature f, EntityDescription e)
        {
            // The names are read once before the loop, so the check only sees attributes the
            // feature had on entry.
            List<string> fields = f.Attributes.GetNames().ToList();
            foreach (AttributeDescription desc in e.Attributes)
            {
                if (!fields.Contains(desc.DisplayName))
                {
                    f.Attributes.AddAttribute(desc.DisplayName, desc.TypedValue);
                }
                else
                {
                    f.Attributes[desc.DisplayName] = desc.TypedValue;
                }
            }
        }

        /// <summary>
        /// Builds the collection from a copy of every description LayerEntitiesManager holds, not
        /// just those for the given layer.
        /// </summary>
        private EntityDescriptionCollection CreateFeatureEntityCollection(ILayer layer)
        {
            var collection = new EntityDescriptionCollection
            {
                EntityDescriptions = new List<EntityDescription>(
                    LayerEntitiesManager.CopyEntityDescriptions()
                )
            };

            return collection;
        }

        private EntityDescriptionCollection CreateAnotationEntityCollection()
        {
            // Annotation entity data is read from entities\entities.xml beside the current file. A
            // missing file yields an empty collection rather than null.
            string entityFile = Path.Combine(Path.GetDirectoryName(CurrentFile), "entities\\entities.xml");
            if (File.Exists(entityFile))
            {
                return EntityDescriptionCollection.FromXmlFile(entityFile);
            }
            else
            {
                return new EntityDescriptionCollection();
            }
        }

        /// <summary>
        /// Annotation layers take their description from the layer itself. All other layers build
        /// one from the template and attribute definitions.
        /// </summary>
        private EntityDescription CreateEntityDescription(ILayer layer, Feature feature)
        {
            if (layer is AnnotationLayer)
            {
                return CreateAnnotationEntityDescription((AnnotationLayer)layer, feature);
            }
            return CreateFeatureEntityDescription(layer, feature);
        }

        private EntityDescription CreateFeatureEntityDescription(ILayer layer, Feature feature)
        {
            // The template is looked up by layer name and may be null. In that case only the
            // layer's attribute definitions contribute attributes and the display name stays
            // empty.
            var tempEntityDesc = LayerEntitiesManager.Get(layer.Name);

            var description = new EntityDescription();
            description.GeometryString = feature.Geometry.ToString();
            // Descriptions built here carry no frame number (-1) and an empty ID. This separates
            // them from annotation descriptions, which get a frame number and an ID.
            description.FrameNumber = -1;
            description.ID = string.Empty;
            description.Attributes = new List<AttributeDescription>();
            description.DisplayName = tempEntityDesc != null ? tempEntityDesc.DisplayName : string.Empty;

            var attNames = feature.Attributes != null ? feature.Attributes.GetNames() : new string[] { };
            // When the layer has no attribute definitions, the description keeps an empty
            // attribute list even if a template exists.
            if (layer.AttributeDefinitions != null)
            {
                if (tempEntityDesc != null)
                {
                    AttributeDescription ad;
                    foreach (var a in tempEntityDesc.Attributes)
                    {
                        ad = new AttributeDescription(a);
                        // Template attributes come first, keeping the template's order. Each one
                        // takes the feature's value when the feature has an attribute of the same
                        // name, and null otherwise.
                        ad.Value = attNames.Contains(ad.DisplayName) ? ConvertValue(ad.Type, feature.Attributes[ad.DisplayName]) : null;
                        description.Attributes.Add(ad);

                    }
                }
                foreach (var pair in layer.AttributeDefinitions)
                {
                    // Definitions already covered by a template attribute of the same display name
                    // are skipped, so a name never appears twice.
                    if (!description.Attributes.Any(x => x.DisplayName.Equals(pair.Key)))
                    {
                        AttributeType t;
                        // Definition types not found in TypeMapping fall back to String.
                        if (!TypeMapping.TryGetValue(pair.Value, out t))
                        {
                            t = AttributeType.String;
                        }

                        var ad = new AttributeDescription
                        {
                            Type = t,
                            DisplayName = pair.Key
                        };

                        ad.Value = attNames.Contains(pair.Key) ? ConvertValue(ad.Type, feature.Attributes[pair.Key]) : null;
                        description.Attributes.Add(ad);
                    }
                }
                description.Attributes.RemoveAll(x => x.Hidden); //do not include hidden attributes
            }
            return description;
        }

        /// <summary>
        /// A null value stays null; any other value becomes its string form.
        /// </summary>
        private string ConvertValue(AttributeType attributeType, object value)
        {
            if (value == null)
            {
                return null;
            }
            return value.ToString();
        }

        /// <summary>
        /// Only attributes that already exist in the description are updated. Feature attributes
        /// without a matching display name are ignored.
        /// </summary>
        private void CopyFeatureValuesToEntityDescription(Feature feature, EntityDescription description)
        {
            description.GeometryString = feature.Geometry.ToString();
            description.FrameNumber = -1;
            string[] attributeNames = feature.Attributes.GetNames();
            AttributeDescription attDescr;

            foreach (String attName in attributeNames)
            {
                attDescr = description.Attributes
                    .FirstOrDefault(x => x.DisplayName == attName);

                if (attDescr != null)
                {
                    feature.Attributes.GetType(attName);
                    var val = feature.Attributes[attName];

                    // String and int values are copied as text. A value of any other type leaves
                    // the existing Value unchanged.
                    if (val is string)
                    {
                        attDescr.Value = (string)val;
                        attDescr.Type = AttributeType.String;
                    }
                    else if (val is int)
                    {
                        attDescr.Value = ((int)val).ToString();
                        attDescr.Type = AttributeType.Int;
                    }
                    attDescr.Type = AttributeType.String;
                }
            }
        }

        private EntityDescription CreateAnnotationEntityDescription(AnnotationLayer layer, Feature feature)
        {
            object title = feature.Attributes["title"];
            // The layer supplies the description and may create one. A null result is passed on to
            // the caller.
            EntityDescription description = layer.GetOrCreateEntityDescription(feature);
            if (description == null)
            {
                return null;
            }

            // A missing frame number (zero or less) or an unset timestamp is filled from the
            // current frame and the last GPS position. These fills happen on the layer's own
            // description, before the copy below, so they stay with it.
            if (description.FrameNumber <= 0)
            {
                description.FrameNumber = CurrentFrameNr;
            }
            if (description.RecordingTimeStamp == default(DateTime))
            {
                description.RecordingTimeStamp = LastGPSPosition.stamp;
            }
            // A copy is returned, so form edits do not change the layer's own description; hidden
            // attributes are removed from the copy only.
            var copy = new EntityDescription(description);
            copy.Attributes.RemoveAll(x => x.Hidden); //do not include hidden attributes
            return copy;
        }

        private void form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Redraws the map after the form closes so that edits made in it appear.
            this.Display.View.RenderDisplay();
        }

        private bool IsEntityDefinitionAvailable()
        {
            return FindEntityDefinition() != null;
        }

        /// <summary>
        /// Looks for entity.xml beside the current file first, then in each fixed fallback folder
        /// in turn. It returns the first file that exists, or null if none does.
        /// </summary>
        private string FindEntityDefinition()
        {
            string entityXML = Path.Combine(Path.GetDirectoryName(CurrentFile), "entity.xml");
            if (File.Exists(entityXML))
            {
                return entityXML;
            }

            var searchPath = new List<string>
            {
                @"c:\telviren"
            };
            foreach (string dir in searchPath)
            {
                entityXML = Path.Combine(dir, "entity.xml");
                if (File.Exists(entityXML))
                {
                    return entityXML;
                }
            }
            return null;
        }

        /// <summary>
        /// Checks the same entities\entities.xml path that CreateAnotationEntityCollection reads.
        /// </summary>
        private bool IsEntityDataAvailable()
        {
            string path = Path.Combine(Path.GetDirectoryName(CurrentFile), "entities\\entities.xml");
            return File.Exists(path);
        }

        /// <summary>
        /// Only the dialog's side effect matters here: on OK it stores the new per-layer field
        /// selection that later copies use.
        /// </summary>
        private void form_SettingsButtonClicked(object sender, EventArgs e)
        {
            var form = sender as ConfigurableGUIForm;

            var layer = form.LayerBeingEdited as ILayer;
            List<string> selectedAttributes;
            ShowAttributesToCopyDialog(form, layer, out selectedAttributes);
        }

        /// <summary>
        /// Offers the form's attribute names with the layer's stored selection pre-checked. OK
        /// replaces the stored selection and returns true. Cancel keeps the old stored selection
        /// but hands back an empty list. A null layer returns false without showing anything.
        /// </summary>
        private bool ShowAttributesToCopyDialog(ConfigurableGUIForm form, ILayer layer, out List<string> selected)
        {
            bool resultOK = false;
            selected = new List<string>();
            if (layer != null)
            {
                List<string> attrs = form.EntityDescription.Attributes.Select(x => x.DisplayName).ToList();
                List<string> activeAttrs;
                if (!this._fieldsToCopyPerLayer.TryGetValue(layer.Name, out activeAttrs))
                {
                    activeAttrs = new List<string>();
                }
                var dialog = new CheckboxListDialog(attrs, activeAttrs, "Select fields to copy");
                if (resultOK = dialog.ShowDialog(form) == DialogResult.OK)
                {
                    selected = this._fieldsToCopyPerLayer[layer.Name] = dialog.SelectedOptions.ToList();

                }
            }
            return resultOK;
        }

        private void form_CopyButtonClicked(object sender, EventArgs e)
        {
            var form = sender as ConfigurableGUIForm;

            var layer = form.LayerBeingEdited as ILayer;
            if (layer == null)
            {
                return;
            }
            List<string> selectedAttributes = new List<string>();

            // The first copy on a layer with no stored selection asks for one. Cancelling that
            // dialog aborts the copy.
            if (!this._fieldsToCopyPerLayer.TryGetValue(layer.Name, out selectedAttributes))
            {
                if (!ShowAttributesToCopyDialog(form, layer, out selectedAttributes))
                {
                    return;
                }
            }
            // Attributes keep the form's order, not the order in which they were selected. When
            // none of the selected names exist on the form, nothing is copied.
            var attrsToCopy = form.EntityDescription.Attributes.Where(x => selectedAttributes.Contains(x.DisplayName)).ToList();
            if (!attrsToCopy.Any())
            {
                return;
            }

            //serialize attributes into xml and copy to clipboard
            var xmlizer = new XmlSerializer(typeof(List<AttributeDescription>));
            using (var writer = new StringWriter())
            {
                xmlizer.Serialize(writer, attrsToCopy);
                // The XML text is stored under a custom clipboard format name, which the paste
                // handler reads back.
                Clipboard.SetData("EntityDescription.Attributes", writer.ToString());
            }

        }

        /// <summary>
        /// Any failure, such as no data in that format, a null or non-string value, or XML that
        /// does not deserialize, ends the paste silently and leaves the form unchanged.
        /// </summary>
        private void form_PasteButtonClicked(object sender, EventArgs e)
        {
            List<AttributeDescription> attrs = null;
            //try to read clipboard
            try
            {
                var form = sender as ConfigurableGUIForm;

                var xmlized = (string)Clipboard.GetData("EntityDescription.Attributes");

                var xmlizer = new XmlSerializer(typeof(List<AttributeDescription>));
                // The reader refuses DTDs and resolves no external resources while the clipboard
                // text is parsed.
                using (TextReader reader = new StringReader(xmlized))
                using (XmlReader xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                {
                    attrs = (List<AttributeDescription>)xmlizer.Deserialize(xmlReader);
                    UpdateForm(form, attrs);
                }
            }
            catch (Exception)
            {
                return;
            }
        }

        /// <summary>
        /// Hands the pasted attributes to the form, which applies the values itself.
        /// </summary>
        private void UpdateForm(ConfigurableGUIForm form, List<AttributeDescription> attribs)
        {
            form.UpdateAttributeDescriptionValue(attribs);
        }
    }
}
