/*
 * Opens one non-modal attribute form for features selected on map layers, and writes the edits
 * back to those layers. ShowForm and TryReOpenAnnotationPopup both lead to CreateAnnotationPopup,
 * which picks the feature to edit and builds an EntityDescription for it. For annotation layers
 * that description comes from the layer; for other layers it comes from the layer's entity file
 * plus the layer's own attribute definitions. CreateAnnotationPopup then connects the form's
 * events to handlers here and shows the form. The _annotationForm field is the shared state: while
 * it is set, no other popup opens, and closing the form clears it. The handlers cover measuring,
 * snapshots saved next to the current recording, clipboard copy and paste of attributes, and
 * saving through IEditLayer, while the auto-fill methods registered in the constructor compute
 * lengths, areas and heights from the feature geometry.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

using GeoAPI.Geometries;

using ObneNex.Interfaces;

using Core.Layers.Interfaces;
using Core.Layers.Types;
using Core.Layers.Utils;
using Core.Utils.Gis;
using static Core.Utils.Gis.Calculations;
using Core.Utils.Types;
using Core.Utils.UserControls;

using Ninject;

using NetTopologySuite.Features;

namespace ObneNex
{
    /// <summary>
    /// Class that takes care of the display of the annotation and measurement form
    /// </summary>
    public class FeatureAttributesFormManager : IFeatureAttributesFormManager
    {
        #region Data members

        /// <summary>
        /// The one form that is open, or null. CreateAnnotationPopup returns at once while this is
        /// set, and _annotationForm_FormClosed sets it back to null.
        /// </summary>
        private ConfigurableGUIForm _annotationForm;
        /// <summary>
        /// Kept for the lifetime of this manager, because the constructor subscribes to its
        /// MeasurementCompleted event. Its MeasurementMode is switched by the form's measurement
        /// requests.
        /// </summary>
        private IMeasurementManager _measurementManager;
        /// <summary>
        /// Lowest number that generated snapshot names count from, set through the form's
        /// SnapShotStartNumberChanged event. The value is shared by all layers and kept after the
        /// form closes.
        /// </summary>
        private int _snapshotStartNumber;

        private readonly IFeatureSelectionGroupManager _selectionGroupManager;
        private readonly IFeatureSelectionManager _selectionManager;
        private readonly IRecordingInfoProvider _recordingInfoProvider;
        private readonly IScreenCaptureProvider _screenCaptureProvider;
        private readonly IPositionProvider _positionProvider;
        private readonly IMediator _mediator;

        #endregion Data members

        #region Constructors

        /// <summary>
        /// Both managers and all the providers arrive through the constructor. LayerEntitiesManager
        /// is set later by Ninject property injection, so it must not be used inside this
        /// constructor.
        /// </summary>
        public FeatureAttributesFormManager(IMeasurementManager measurementManager, IAutoFillMethodManager autoFillManager, IFeatureSelectionGroupManager selectionGroupManager,
            IFeatureSelectionManager selectionManager, IRecordingInfoProvider recordingInfoProvider, IScreenCaptureProvider screenCaptureProvider, IPositionProvider positionProvider, IMediator mediator)
        {
            AutoFillMethodManager = autoFillManager;

            _measurementManager = measurementManager;
            // Measurement results reach the open form only through this subscription; see
            // _measurementManager_MeasurementCompleted.
            _measurementManager.MeasurementCompleted += _measurementManager_MeasurementCompleted;

            _selectionGroupManager = selectionGroupManager;
            _selectionManager = selectionManager;
            _recordingInfoProvider = recordingInfoProvider;
            _screenCaptureProvider = screenCaptureProvider;
            _positionProvider = positionProvider;
            _mediator = mediator;

            // Each name is tied to a method with the signature (attribute, entity description,
            // feature) that returns a string. CreateAnnotationPopup passes every registered method
            // to the form. Methods registered with true get it as NewOnly.
            AutoFillMethodManager.RegisterAutoFillMethod("FrameNumber", AF_FrameNumber, true);
            AutoFillMethodManager.RegisterAutoFillMethod("Geometry:Length", AF_GEOMETRY_LENGTH);
            AutoFillMethodManager.RegisterAutoFillMethod("Geometry:Length3D", AF_GEOMETRY_LENGTH3D);
            AutoFillMethodManager.RegisterAutoFillMethod("Geometry:Width", AF_GEOMETRY_WIDTH);
            AutoFillMethodManager.RegisterAutoFillMethod("Geometry:Area", AF_GEOMETRY_AREA);
            AutoFillMethodManager.RegisterAutoFillMethod("Geometry:Area3D", AF_GEOMETRY_AREA3D);
            AutoFillMethodManager.RegisterAutoFillMethod("Geometry:Height", AF_GEOMETRY_HEIGHT);
            AutoFillMethodManager.RegisterAutoFillMethod("Geometry:COG", AF_GEOMETRY_COG);
            AutoFillMethodManager.RegisterAutoFillMethod("Geometry:GetUnits", AF_GEOMETRY_GETUNITS, true);
            AutoFillMethodManager.RegisterAutoFillMethod("Geometry:GetAmount", AF_GEOMETRY_GETAMOUNT, true);
            AutoFillMethodManager.RegisterAutoFillMethod("Geometry:GetAmount3D", AF_GEOMETRY_GETAMOUNT3D, true);
            AutoFillMethodManager.RegisterAutoFillMethod(@"DateTime:Now", AF_DATETIME_NOW, true);
        }

        #endregion Constructors

        #region Non-public members

        /// <summary>
        /// Filled in by Ninject after construction. CreateAnnotationPopup and
        /// CreateFeatureEntityDescription use it to look up entity descriptions by layer name.
        /// </summary>
        [Inject]
        public ILayerEntitiesManager LayerEntitiesManager { get; set; }

        public IAutoFillMethodManager AutoFillMethodManager { get; set; }

        /// <summary>
        /// The attribute names to copy, remembered per layer name for as long as this manager
        /// lives. ShowAttributesToCopyDialog writes it, and form_CopyButtonClicked reads it so the
        /// dialog only appears the first time for a layer.
        /// </summary>
        private Dictionary<string, List<string>> _fieldsToCopyPerLayer = new Dictionary<string, List<string>>();

        /// <summary>
        /// Passes the geometry of a finished measurement to the open form. A cancelled measurement,
        /// or one without a feature, is passed on as null so the form can end its measuring state.
        /// When no form is open the result is dropped.
        /// </summary>
        private void _measurementManager_MeasurementCompleted(object sender, MeasurementCompletedEventArgs e)
        {
            if (_annotationForm != null)
            {
                _annotationForm.SupplyMeasurement(e.Cancelled || e.Feature == null ? null : e.Feature.Geometry);
            }
        }

        /// <summary>
        /// Reopens the form for the selection stored under a named group. The group's selection is
        /// first copied into the main selection manager, then one popup is requested per layer
        /// found in that selection.
        /// </summary>
        public void TryReOpenAnnotationPopup(string group)
        {
            // This call does not wait. If another thread holds the lock on the group manager, the
            // method returns without doing anything. The lock is re-entrant, so the same thread
            // gets through.
            if (!Monitor.TryEnter(_selectionGroupManager))
            {
                return;
            }

            try
            {
                IFeatureSelectionManager selectionManager;

                // s is the main selection manager, the one every save and dialog works against.
                // The group's manager is only a source to copy from.
                var s = _selectionManager;
                if (_selectionGroupManager.TryGetGroup(group, out selectionManager))
                {
                    // When the group's manager is the main one, nothing needs copying. Otherwise
                    // the main selection is cleared first so the copy replaces it rather than
                    // adding to it.
                    if (s != selectionManager)
                    {
                        s.ClearSelection();
                        _selectionGroupManager.Copy(selectionManager, s);
                    }

                    if (s != null && s.SelectedFeatures.Count() != 0)
                    {
                        // Collects each distinct layer among the selected features, so features
                        // are grouped per layer before a popup is requested.
                        var layers = new HashSet<ILayer>();
                        s.SelectedFeatures.ToList()
                            .ForEach(x => layers.Add(x.ContainingLayer));

                        var layersEnum = layers.GetEnumerator();
                        try
                        {
                            // CreateAnnotationPopup returns while a form is open, so at most one
                            // layer ends up with a popup. It is the first layer, in the set's
                            // order, that leads to a form; if the user cancels the choice dialog
                            // for one layer, the next layer gets its turn.
                            while (layersEnum.MoveNext())
                            {
                                var l = layersEnum.Current;
                            
                                // Builds single-selection LayerFeature wrappers for just this
                                // layer's features. Several features on one layer open the
                                // SelectFeatureDialog rather than a multi-edit form.
                                CreateAnnotationPopup(s.SelectedFeatures.Where(x => (x.ContainingLayer == l)).Select(x=>new LayerFeature(x.Feature, l)).Cast<Interfaces.ILayerFeature>().ToList(), s);
                            }
                        }
                        finally
                        {
                            layersEnum.Dispose();
                        }
                    }
                }
            }
            catch (Exception) { }
            finally
            {
                // Runs only after TryEnter succeeded, so each exit matches an enter. Any exception
                // from the block above is swallowed by the empty catch before this point.
                Monitor.Exit(_selectionGroupManager);
            }
        }

        private class ShadowFeature : ILayerFeature
        {
            public Feature Feature { get; set; }
            public ILayer Layer { get; set; }
            public HashSet<string> Different { get; set; }
        }

        /// <summary>
        /// Builds a ShadowFeature from a copy of the first feature's geometry and attributes, then
        /// compares every other feature against it. Example: A{x=1,y=2} and B{x=1,y=3,z=4} give
        /// Different = {z, y}. Here z is present on one only and y has unequal values; x stays
        /// shared. An empty or null list returns null.
        /// </summary>
        private ShadowFeature EditableShadowFeature(List<ILayerFeature> features)
        {
            if (features == null ||
                features.Count == 0)
            {
                return null;
            }

            // A new table is filled instead of reusing the first feature's, so edits to the shadow
            // feature do not write into features[0].
            var attributes = new AttributesTable();
            foreach (var att in features[0].Feature.Attributes.GetNames())
            {
                attributes.AddAttribute(att, features[0].Feature.Attributes[att]);
            }
            Feature first = new Feature((IGeometry)features[0].Feature.Geometry.Copy(), attributes);

            var res = new ShadowFeature { Feature = first, Layer = features[0].Layer, Different = new HashSet<string>()};
            for (int i = 1; i < features.Count; i++)
            {
                var second = features[i].Feature;

                // Names found on only one side of the comparison, in either direction, are marked
                // different straight away.
                var diffInDef = second.Attributes.GetNames().Except(first.Attributes.GetNames()).ToList();
                diffInDef.AddRange(first.Attributes.GetNames().Except(second.Attributes.GetNames()));
                
                foreach (var d in diffInDef)
                {
                    res.Different.Add(d);
                }

                var compareAttribs = second.Attributes.GetNames();
                foreach (var attrib in compareAttribs)
                {
                    // Skips names already marked, and names the shadow feature lacks. The first
                    // check already covers the latter, because missing names were added to
                    // Different just above.
                    if (res.Different.Contains(attrib) ||
                        !first.Attributes.Exists(attrib))
                    {
                        continue;
                    }

                    var f1 = first.Attributes[attrib];
                    var f2 = second.Attributes[attrib];

                    // Two nulls count as equal. Otherwise object.Equals is used, so boxed values
                    // of different types (an int 1 and a long 1, say) compare as different.
                    var sameValues = (f1 == null && f2 == null) ||
                        (f1 != null && f1.Equals(f2));

                    if (!sameValues)
                    {
                        res.Different.Add(attrib);
                    }
                }
            }
            
            return res;
        }

        /// <summary>
        /// Single-selection overload, used when reopening a group.
        /// </summary>
        private void CreateAnnotationPopup(List<ILayerFeature> features, IFeatureSelectionManager selectionManager)
        {
            CreateAnnotationPopup(features, selectionManager, false); 
        }
        /// <summary>
        /// Opens the form unless one is already open. With multipleSelection, every feature must
        /// share one layer and that layer must have an entity description, and a ShadowFeature
        /// stands for all of them. Without it, a single feature is used as is and several features
        /// go through SelectFeatureDialog. Any null along the way ends the call without opening a
        /// form.
        /// </summary>
        private void CreateAnnotationPopup(List<ILayerFeature> features, IFeatureSelectionManager selectionManager, bool multipleSelection)
        {
            if (_annotationForm != null)
            {
                return;
            }

            if (features == null || features.Count == 0)
            {
                return;
            }

            ILayerFeature feature = null;

            if (multipleSelection)
            {
                // Multi-editing mixes no layers. A single feature on a different layer cancels the
                // whole request without a message.
                for (int i = 1; i != features.Count; i++)
                {
                    if (features[0].Layer != features[i].Layer)
                    {
                        return;
                    }
                }
                var description = this.LayerEntitiesManager.Get(features[0].Layer.Name);
                if (description == null)
                {
                    MessageBox.Show("Multiple edit sessions are not allowed without the propper entity file.");
                    return;
                }
                // The form edits this shadow copy. form_SaveButtonMultpleEditSessionClicked later
                // applies the values to the selected features themselves.
                feature = EditableShadowFeature(features);
            }
            else
            {
                if (features.Count == 1)
                {
                    feature = features[0];
                }
                else
                {
                    feature = ShowSelectFeatureDialog(features, selectionManager);
                }
            }

            if (feature == null)
            {
                return;
            }

            var layer = feature.Layer;

            // In multi mode the third argument limits non-annotation layers to the attributes from
            // the entity file, leaving out attributes that only the layer defines.
            var ed = CreateEntityDescription(layer, feature.Feature, multipleSelection);
            if (ed == null)
            {
                return;
            }
            else if (ed.Layout == null)
            {
                // Default layout when the entity description brings none: a 500-pixel-wide form in
                // which names take 0.2 of the row width.
                ed.Layout = new EntityLayout { FormWidth = 500, LayoutVerticalMargin = 5, LayoutHorizontalSplitNameValueFactor = 0.2M };
            }

            _annotationForm = new ConfigurableGUIForm { ShowInTaskbar = true, Icon = _mediator.MainIcon };

            if (multipleSelection && feature is ShadowFeature)
            {
                // Lets the form know which attributes do not share one value across the selection.
                _annotationForm.DifferentAttributes = (feature as ShadowFeature).Different;
            }

            // Subscribed before the other handlers. It is the handler that clears _annotationForm;
            // form_FormClosed, added after Init, raises RenderDisplayRequested.
            _annotationForm.FormClosed += _annotationForm_FormClosed;
            _annotationForm.DesktopLocation = new Point(5, 5);
            if (multipleSelection)
            {
                // Multi-edit titles carry the feature count, for example "Tree[3]" for three
                // selected features.
                _annotationForm.Text = ed.DisplayName + "[" + features.Count + "]";
            }
            else
            {
                _annotationForm.Text = ed.DisplayName;
            }

            _annotationForm.LayerBeingEdited = layer;

            // Every registered auto-fill method is offered to each new form, including the ones
            // registered in the constructor.
            foreach (var method in AutoFillMethodManager.RegisteredMethods)
            {
                _annotationForm.AddAutoFillMethod(method.Name, method.Method, method.NewOnly);
            }

            _annotationForm.AutoCompleteValuesRequested += form_AutoCompleteValuesRequested;
            _annotationForm.SnapShotRequested += form_SnapShotRequested;
            _annotationForm.SnapShotClicked += form_SnapShotClicked;
            _annotationForm.DeleteSnapShotClicked += form_DeleteSnapShotClicked;
            _annotationForm.SnapShotStartNumberChanged += form_SnapShotStartNumberChanged;

            // Init receives the layer, the feature to edit and the entity description built above.
            // The handlers below are subscribed after it.
            _annotationForm.Init(layer, feature.Feature, ed);
            _annotationForm.FormClosed += form_FormClosed;
            _annotationForm.CurrentRecordingPathRequested += _annotationForm_CurrentRecordingPathRequested;
            // The save handler depends on the mode. In multi mode the values go to every selected
            // feature; otherwise only the form's own feature is written.
            if (multipleSelection)
            {
                _annotationForm.SaveButtonClicked += form_SaveButtonMultpleEditSessionClicked;
            }
            else
            {
                _annotationForm.SaveButtonClicked += form_SaveButtonClicked;
            }
            _annotationForm.CancelButtonClicked += form_CancelButtonClicked;
            _annotationForm.CopyButtonClicked += form_CopyButtonClicked;
            _annotationForm.PasteButtonClicked += form_PasteButtonClicked;
            _annotationForm.SettingsButtonClicked += form_SettingsButtonClicked;
            _annotationForm.CloneClicked += form_CloneClicked;
            _annotationForm.MeasurementRequested += _annotationForm_MeasurementRequested;

            _annotationForm.Show();
        }

        /// <summary>
        /// Lets the form ask for the path of the recording that is open right now.
        /// </summary>
        private string _annotationForm_CurrentRecordingPathRequested()
        {
            return _recordingInfoProvider.CurrentFile;
        }

        /// <summary>
        /// Maps the type of attribute being measured to a measurement mode: length gives Line, area
        /// gives Polygon, height gives HeightLine, and any other type falls back to Polygon. A
        /// cancelled request turns measuring off.
        /// </summary>
        private void _annotationForm_MeasurementRequested(object sender, MeasurementRequestedEventArgs e)
        {
            if (e.Cancelled)
            {
                _measurementManager.MeasurementMode = MeasurementMode.None;
                return;
            }

            switch (e.MeasurementType)
            {
                case Core.Utils.Types.AttributeType.LengthMeasurement: _measurementManager.MeasurementMode = MeasurementMode.Line; break;
                case Core.Utils.Types.AttributeType.AreaMeasurement: _measurementManager.MeasurementMode = MeasurementMode.Polygon; break;
                case Core.Utils.Types.AttributeType.HeightMeasurement: _measurementManager.MeasurementMode = MeasurementMode.HeightLine; break;
                default: _measurementManager.MeasurementMode = MeasurementMode.Polygon; break;
            }
        }

        /// <summary>
        /// Turns measuring off if the form closes in the middle of a measurement. Then it clears
        /// the field so the next popup can open.
        /// </summary>
        void _annotationForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (_annotationForm.IsMeasuring)
            {
                // for good measure.
                _measurementManager.MeasurementMode = MeasurementMode.None;
            }
            _annotationForm = null;
        }

        /// <summary>
        /// Copies the form's feature into its layer through FeatureUtilities.CloneFeature. This
        /// needs the layer to be an IEditLayer, and the user is told whether it worked.
        /// </summary>
        private void form_CloneClicked(object sender, EventArgs e)
        {
            var form = (ConfigurableGUIForm)sender;
            var editLayer = form.LayerBeingEdited as IEditLayer;
            if (editLayer != null && form.Feature != null)
            {
                if (FeatureUtilities.CloneFeature(form.Feature, editLayer))
                {
                    MessageBox.Show("Feature cloned successfully!");
                }
                else
                {
                    MessageBox.Show("Cloning feature failed", "Error");
                }
                return;
            }
            MessageBox.Show("Could not clone feature, layer is not editable");
        }

        /// <summary>
        /// Fills the form's auto-complete list with values already used in the layer. Nulls are
        /// dropped, values are turned into strings, and duplicates are removed, so {"A", null, "A",
        /// 5} gives "A" and "5".
        /// </summary>
        private void form_AutoCompleteValuesRequested(object sender, AutoCompleteValuesRequestedEventArgs e)
        {
            var values = e.Layer.FeatureCollection.CollectAttributeValues(e.Description.DisplayName).Where(x => x != null).Select(x => x.ToString()).Distinct().ToList();
            e.Values.AddRange(values);
        }

        /// <summary>
        /// Modal choice between several features. Anything but OK returns null, and the caller then
        /// opens no form.
        /// </summary>
        private ILayerFeature ShowSelectFeatureDialog(List<ILayerFeature> features, IFeatureSelectionManager selectionManager)
        {
            var dialog = new SelectFeatureDialog(features, selectionManager);
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                return dialog.SelectedFeature;
            }
            return null;
        }

        private void form_SnapShotStartNumberChanged(object sender, int number)
        {
            _snapshotStartNumber = number;
        }

        /// <summary>
        /// Opens a stored snapshot with the shell's default program. A relative value is resolved
        /// against the snapshot folder of the layer, and a file that does not exist is ignored.
        /// </summary>
        private void form_SnapShotClicked(object sender, AttributeDescription ad)
        {
            var form = (ConfigurableGUIForm)sender;
            var layer = (ILayer)form.LayerBeingEdited;

            var imageFileName = Path.IsPathRooted(ad.Value) ? ad.Value : Path.Combine(GetSnapShotPath(layer), ad.Value);

            if (File.Exists(imageFileName))
            {
                System.Diagnostics.Process.Start(imageFileName);
            }
        }

        /// <summary>
        /// Deletes the snapshot file if it exists. The attribute value is cleared either way, so an
        /// entry pointing to a missing file is removed too.
        /// </summary>
        private void form_DeleteSnapShotClicked(object sender, AttributeDescription ad)
        {
            ConfigurableGUIForm form = (ConfigurableGUIForm)sender;
            var layer = (ILayer)form.LayerBeingEdited;

            var imageFileName = Path.IsPathRooted(ad.Value) ? ad.Value : Path.Combine(GetSnapShotPath(layer), ad.Value);

            if (File.Exists(imageFileName))
            {
                File.Delete(imageFileName);
            }
            (sender as ConfigurableGUIForm).SetValue(ad, "");
        }

        /// <summary>
        /// Matches {name} placeholders, as few characters as possible each. In "{ID}_{Kind}.png"
        /// the two matches capture ID and Kind.
        /// </summary>
        private static readonly Regex SnapshotFormatPattern = new Regex(@"{(.*?)}", RegexOptions.Compiled);
        /// <summary>
        /// Matches names like "snapshot-12" (in any case) and captures the number, 12.
        /// </summary>
        private static readonly Regex SnapshotPattern = new Regex(@"^snapshot-(\d+)$", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// Annotation layers keep snapshots in an "entities" folder beside the recording file.
        /// Other layers use "Snapshots\&lt;layer name&gt;", where characters not allowed in a
        /// folder name are replaced. Layer "Roads/Main" with a recording in D:\rec gives
        /// D:\rec\Snapshots\Roads_Main.
        /// </summary>
        private string GetSnapShotPath(ILayer layer)
        {
            var recordingPath = Path.GetDirectoryName(_recordingInfoProvider.CurrentFile);

            if (layer is Core.Layers.Types.AnnotationLayer)
            {
                var p = Path.Combine(recordingPath, "entities");

                return p;
            }
            var snapShotPath = Path.Combine(Path.Combine(recordingPath, "Snapshots"), FixDirectoryName(layer.Name));
            
            return snapShotPath;
        }
        /// <summary>
        /// Replaces each character that is invalid in a path or a file name with the replacement
        /// character, '_' by default. Example: "a:b" becomes "a_b".
        /// </summary>
        private string FixDirectoryName(string name, char replacement = '_')
        {
            var sb = new StringBuilder();
            var invalidChars = Path.GetInvalidPathChars().Union(Path.GetInvalidFileNameChars()).ToList();
            foreach (var c in name)
            {
                sb.Append(invalidChars.Contains(c) ? replacement : c);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Takes a snapshot for the attribute ad and stores where it went. The folder is created if
        /// needed and a name is generated. The user confirms before an existing file is
        /// overwritten. Then the image is captured and the attribute value is set.
        /// </summary>
        private void form_SnapShotRequested(object sender, AttributeDescription ad)
        {
            var form = (ConfigurableGUIForm)sender;
            var layer = (ILayer)form.LayerBeingEdited;

            var snapPath = GetSnapShotPath(layer);
            if (!Directory.Exists(snapPath))
            {
                Directory.CreateDirectory(snapPath);
            }

            var snapName = GenerateSnapShotName(layer, form.Feature, form.EntityDescription, ad);

            // Only the file-name part of the generated name is used. This drops a leading ".\"
            // from annotation names, and any folder a format string may add, so the image is
            // always written inside snapPath.
            var imageFileName = Path.Combine(snapPath, Path.GetFileName(snapName));

            if (File.Exists(imageFileName))
            {
                var result = MessageBox.Show(string.Format(CultureInfo.CurrentCulture, "{0} already exists. Overwrite?", imageFileName), "Warning", MessageBoxButtons.YesNo);
                if (result != DialogResult.Yes)
                {
                    return;
                }
            }

            switch (ad.SnapShotType)
            {
                // Camera takes its image from the screen capture provider. FullScreen hides the
                // form, copies the screen that contains point (0,0), and then shows the form
                // again. Other snapshot types write no file, but the value is still set below.
                case SnapShotType.Camera:
                    using (var bitmap = _screenCaptureProvider.CaptureScreen())
                    {
                        bitmap.Save(imageFileName);
                    }
                    break;
                case SnapShotType.FullScreen:
                    _annotationForm.Visible = false;

                    var rc = Screen.GetBounds(Point.Empty);
                    using (var bitmap = new Bitmap(rc.Width, rc.Height))
                    {
                        using (var g = Graphics.FromImage(bitmap))
                        {
                            g.CopyFromScreen(Point.Empty, Point.Empty, rc.Size);
                        }
                        bitmap.Save(imageFileName);
                    }

                    _annotationForm.Visible = true;
                    break;
            }

            // Annotation layers store the name as generated, for example ".\snapshot-4.png". Other
            // layers store the full path. A rooted name from a format string is kept as it is by
            // Path.Combine.
            var newValue = (layer is AnnotationLayer) ? snapName : Path.Combine(snapPath, snapName);

            (sender as ConfigurableGUIForm).SetValue(ad, newValue);
        }

        private static string MakeRelativePath(string parent, string path)
        {
            var c = Path.GetFullPath(Path.GetDirectoryName(parent));
            var fp = Path.GetFullPath(path);

            if (!fp.StartsWith(c, StringComparison.OrdinalIgnoreCase))
            {
                return fp;
            }

            return fp.Substring(c.Length).TrimStart(new[] { '\\', '/' });
        }

        /// <summary>
        /// Picks a snapshot name in this order. A SnapshotFileNameFormat on the attribute wins for
        /// any layer. Annotation layers next get ".\snapshot-N.png". Other layers use
        /// GenerateNonAnnotationSnapShotName.
        /// </summary>
        private string GenerateSnapShotName(ILayer layer, Feature feature, EntityDescription entity, AttributeDescription attribute)
        {
            var snapPath = GetSnapShotPath(layer);

            if (!string.IsNullOrEmpty(attribute.SnapshotFileNameFormat))
            {
                return ParseSnapshotFileNameFormat(attribute.SnapshotFileNameFormat, feature, entity);
            }

            if (layer is Core.Layers.Types.AnnotationLayer)
            {
                int highestSnapshotNumber = GetCurrentHighestSnapshotNumber(snapPath);
                // N is one more than the highest number already taken. With snapshot-3 and
                // snapshot-10 on disk and a start number of 5, the name is ".\snapshot-11.png".
                var relative = string.Format(CultureInfo.InvariantCulture, @".\snapshot-{0}.png", highestSnapshotNumber + 1);

                return relative;
            }

            return GenerateNonAnnotationSnapShotName(layer, feature, attribute);
        }

        /// <summary>
        /// Replaces each {name} with that attribute's value from
        /// FeatureUtilities.GetFeatureAttributes. Unknown names stay as written, braces included.
        /// With Nr=7 and no X, "{Nr}-{X}.png" becomes "7-{X}.png".
        /// </summary>
        private string ParseSnapshotFileNameFormat(string format, Feature feature, EntityDescription entity)
        {
            var attributes = FeatureUtilities.GetFeatureAttributes(feature, entity);

            return SnapshotFormatPattern.Replace(format, match =>
            {
                string value;

                return !attributes.TryGetValue(match.Groups[1].Value, out value) ? match.Groups[0].Value : value;
            });
        }

        /// <summary>
        /// Returns the highest N among files snapshot-N.png in the folder, 0 when there are none or
        /// the folder is missing. The result is never below _snapshotStartNumber. Names like
        /// "snapshot-2b.png" fail the pattern and are ignored.
        /// </summary>
        private int GetCurrentHighestSnapshotNumber(string snapshotPath)
        {
            var highest = 0;
            if (Directory.Exists(snapshotPath))
            {
                var numbers = Directory.GetFiles(snapshotPath, "snapshot-*.png")
                    .Select(x => SnapshotPattern.Match(Path.GetFileNameWithoutExtension(x)))
                    .Where(x => x.Success)
                    .Select(x => int.Parse(x.Groups[1].Value))
                    .ToList();
                if (numbers.Any())
                {
                    highest = numbers.Max();
                }
            }

            if (highest < _snapshotStartNumber)
            {
                highest = _snapshotStartNumber;
            }
            return highest;
        }

        /// <summary>
        /// When the attribute names a column and the feature has a non-empty value there, that
        /// value becomes the name, with invalid file-name characters replaced by '_' and ".png"
        /// added: "A/12" gives "A_12.png". Otherwise the next numbered name "snapshot-N.png" is
        /// used, without the ".\" prefix.
        /// </summary>
        private string GenerateNonAnnotationSnapShotName(ILayer layer, Feature feature, AttributeDescription attribute)
        {
            if (!string.IsNullOrEmpty(attribute.SnapshotFileNameColumn) && feature.Attributes[attribute.SnapshotFileNameColumn] != null && !string.IsNullOrEmpty(feature.Attributes[attribute.SnapshotFileNameColumn].ToString()))
            {
                var sb = new StringBuilder();
                var invalidChars = Path.GetInvalidFileNameChars();
                foreach (var c in feature.Attributes[attribute.SnapshotFileNameColumn].ToString())
                {
                    sb.Append(invalidChars.Contains(c) ? '_' : c);
                }

                return string.Format("{0}.png", sb.ToString());
            }
            var snapPath = GetSnapShotPath(layer);
            int highestSnapshotNumber = GetCurrentHighestSnapshotNumber(snapPath);

            var relative = string.Format(CultureInfo.InvariantCulture, @"snapshot-{0}.png", highestSnapshotNumber + 1);

            return relative;
        }

        /// <summary>
        /// Auto-fill value: the current index from the position provider's GPS info.
        /// </summary>
        string AF_FrameNumber(string attribute, EntityDescription ed, Feature feature)
        {
            return _positionProvider.GPSInfo.index.ToString();
        }

        string AF_SnapshotName(string attribute, EntityDescription ed, Feature feature)
        {
            if (feature == null)
            {
                return "NA";
            }
            var attachment = feature.Attributes["attachments"] as string;
            if (attachment == null)
            {
                return "NA";
            }
            var path = feature.Attributes["directory"] as string;
            if (path == null)
            {
                return "NA";
            }
            return path + Path.DirectorySeparatorChar + attachment;
        }

        /// <summary>
        /// Auto-fill value for lines: the sum of GetDistance over consecutive coordinates, with X
        /// as longitude and Y as latitude. It is written with two decimals and " m". Three points
        /// give two segments added up. Other geometries get the fixed placeholder text.
        /// </summary>
        string AF_GEOMETRY_LENGTH(string attribute, EntityDescription ed, Feature feature)
        {
            if (feature == null || feature.Geometry == null)
            {
                return "niet beschikbaar";
            }
            var polygon = feature.Geometry;

            if (polygon is ILineString)
            {
                double length = 0;
                for (int i = 0; i < polygon.Coordinates.Length - 1; i++)
                {
                    var p1 = new GisPoint { Lon = polygon.Coordinates[i].X, Lat = polygon.Coordinates[i].Y };
                    var p2 = new GisPoint { Lon = polygon.Coordinates[i + 1].X, Lat = polygon.Coordinates[i + 1].Y };
                    length += GetDistance(p1, p2);
                }
                return length.ToString(@"F2") + " m";
            }
            return "niet beschikbaar";
        }

        /// <summary>
        /// Same as AF_GEOMETRY_LENGTH, except each coordinate's Z is used as altitude and the
        /// segments are measured with GetDistance3D.
        /// </summary>
        string AF_GEOMETRY_LENGTH3D(string attribute, EntityDescription ed, Feature feature)
        {
            if (feature == null || feature.Geometry == null)
            {
                return "niet beschikbaar";
            }
            var polygon = feature.Geometry;

            if (polygon is ILineString)
            {
                double length = 0;
                for (int i = 0; i < polygon.Coordinates.Length - 1; i++)
                {
                    var p1 = new GisPoint
                    {
                        Lon = polygon.Coordinates[i].X,
                        Lat = polygon.Coordinates[i].Y,
                        Alt = polygon.Coordinates[i].Z
                    };
                    var p2 = new GisPoint
                    {
                        Lon = polygon.Coordinates[i + 1].X,
                        Lat = polygon.Coordinates[i + 1].Y,
                        Alt = polygon.Coordinates[i + 1].Z
                    };
                    length += GetDistance3D(p1, p2);
                }
                return length.ToString(@"F2") + " m";
            }
            return "niet beschikbaar";
        }

        /// <summary>
        /// Always returns the placeholder text, whatever the feature.
        /// </summary>
        string AF_GEOMETRY_WIDTH(string attribute, EntityDescription ed, Feature feature)
        {
            return "niet beschikbaar";
        }

        /// <summary>
        /// Centroid written as "Y, X", which puts latitude first under the X-longitude convention
        /// used in this class. It is formatted with the current culture.
        /// </summary>
        string AF_GEOMETRY_COG(string attribute, EntityDescription ed, Feature feature)
        {
            if (feature == null || feature.Geometry == null)
            {
                return "niet beschikbaar";
            }
            var polygon = feature.Geometry;
            if (polygon == null || polygon.Centroid == null)
            {
                return "niet beschikbaar";
            }

            return polygon.Centroid.Y + ", " + polygon.Centroid.X;
        }

        /// <summary>
        /// Height is the highest Z minus the lowest Z over all coordinates, formatted "0.00". Z
        /// values 2, 5 and 3.5 give "3.00". No coordinates give "0.00", and a missing feature or
        /// geometry gives an empty string.
        /// </summary>
        string AF_GEOMETRY_HEIGHT(string attribute, EntityDescription ed, Feature feature)
        {
            if (feature == null || feature.Geometry == null)
            {
                return "";
            }
            var polygon = feature.Geometry;
            var heights = polygon.Coordinates.Select(x => x.Z).OrderBy(x => x).ToList();
            var res = heights.Any() ? heights[heights.Count - 1] - heights[0] : 0;

            return string.Format("{0:0.00}", res);
        }

        /// <summary>
        /// Polygon area: every polygon coordinate becomes a point without altitude, then GetArea3D
        /// runs. The result is written with four decimals and " m²". Other geometries get the
        /// placeholder text.
        /// </summary>
        string AF_GEOMETRY_AREA(string attribute, EntityDescription ed, Feature feature)
        {
            if (feature == null || feature.Geometry == null)
            {
                return "niet beschikbaar";
            }
            var polygon = feature.Geometry;

            if (polygon is IPolygon)
            {
                var p = polygon as IPolygon;
                var points = new List<GisPoint>();

                foreach (var c in p.Coordinates)
                {
                    points.Add(new GisPoint { Lat = c.Y, Lon = c.X });
                }
                return points.GetArea3D().ToString(@"F4") + " m²";
            }
            return "niet beschikbaar";
        }

        /// <summary>
        /// Same as AF_GEOMETRY_AREA, except Z is kept as altitude for GetArea3D.
        /// </summary>
        string AF_GEOMETRY_AREA3D(string attribute, EntityDescription ed, Feature feature)
        {
            if (feature == null || feature.Geometry == null)
            {
                return "niet beschikbaar";
            }
            var polygon = feature.Geometry;

            if (polygon is IPolygon)
            {
                var p = polygon as IPolygon;
                var points = new List<GisPoint>();

                foreach (var c in p.Coordinates)
                {
                    points.Add(new GisPoint { Lat = c.Y, Lon = c.X, Alt = c.Z });
                }
                return points.GetArea3D().ToString(@"F4") + " m²";
            }
            return "niet beschikbaar";
        }

        /// <summary>
        /// The bare number without a unit: area with four decimals for polygons, 2D length with two
        /// decimals for lines, and an empty string for anything else. AF_GEOMETRY_GETUNITS supplies
        /// the matching unit text.
        /// </summary>
        string AF_GEOMETRY_GETAMOUNT(string attribute, EntityDescription ed, Feature feature)
        {
            if (feature == null || feature.Geometry == null)
            {
                return string.Empty;
            }
            var polygon = feature.Geometry;

            if (polygon is IPolygon)
            {
                var p = polygon as IPolygon;
                var points = new List<GisPoint>();

                foreach (var c in p.Coordinates)
                {
                    points.Add(new GisPoint { Lat = c.Y, Lon = c.X });
                }
                return points.GetArea3D().ToString(@"F4");
            }
            if (polygon is ILineString)
            {
                double length = 0;
                for (int i = 0; i < polygon.Coordinates.Length - 1; i++)
                {
                    var p1 = new GisPoint { Lon = polygon.Coordinates[i].X, Lat = polygon.Coordinates[i].Y };
                    var p2 = new GisPoint { Lon = polygon.Coordinates[i + 1].X, Lat = polygon.Coordinates[i + 1].Y };
                    length += GetDistance(p1, p2);
                }
                return length.ToString(@"F2");
            }

            return "";
        }

        /// <summary>
        /// 3D variant of AF_GEOMETRY_GETAMOUNT. It uses Z as altitude for both the area and the
        /// line length.
        /// </summary>
        string AF_GEOMETRY_GETAMOUNT3D(string attribute, EntityDescription ed, Feature feature)
        {
            if (feature == null || feature.Geometry == null)
            {
                return string.Empty;
            }
            var polygon = feature.Geometry;

            if (polygon is IPolygon)
            {
                var p = polygon as IPolygon;
                var points = new List<GisPoint>();

                foreach (var c in p.Coordinates)
                {
                    points.Add(new GisPoint { Lat = c.Y, Lon = c.X, Alt = c.Z });
                }
                return points.GetArea3D().ToString(@"F4");
            }
            if (polygon is ILineString)
            {
                double length = 0;
                for (int i = 0; i < polygon.Coordinates.Length - 1; i++)
                {
                    var p1 = new GisPoint { Lon = polygon.Coordinates[i].X, Lat = polygon.Coordinates[i].Y, Alt = polygon.Coordinates[i].Z };
                    var p2 = new GisPoint { Lon = polygon.Coordinates[i + 1].X, Lat = polygon.Coordinates[i + 1].Y, Alt = polygon.Coordinates[i + 1].Z };
                    length += GetDistance3D(p1, p2);
                }
                return length.ToString(@"F2");
            }

            return "";
        }

        /// <summary>
        /// Unit text matching GetAmount: "m2" for polygons, "m1" for lines, and empty otherwise,
        /// including when the feature or geometry is missing.
        /// </summary>
        string AF_GEOMETRY_GETUNITS(string attribute, EntityDescription ed, Feature feature)
        {
            if (feature == null || feature.Geometry == null)
            {
                return string.Empty;
            }
            var polygon = feature.Geometry;


            if (polygon is IPolygon)
            {
                return "m2";
            }
            if (polygon is ILineString)
            {
                return "m1";
            }

            return "";
        }

        /// <summary>
        /// Local current time in the current culture's default format.
        /// </summary>
        string AF_DATETIME_NOW(string attribute, EntityDescription ed, Feature feature)
        {
            return DateTime.Now.ToString();
        }

        private void UpdateAnnotationFeaturesWithEntityCollection(List<Feature> features, EntityDescriptionCollection collection)
        {
            var descriptions = new Dictionary<string, EntityDescription>();
            foreach (var entityDescription in collection.EntityDescriptions)
            {
                descriptions[entityDescription.ID] = entityDescription;
            }

            foreach (var f in features)
            {
                var id = f.Attributes["title"] as string;

                if (!descriptions.ContainsKey(id))
                {
                    continue;
                }

                UpdateAnnotationFeatureWithEntity(f, descriptions[id]);
            }
        }
        /// <summary>
        /// Overload that excludes no attributes. The single-feature save uses it, so every
        /// attribute in the description is written.
        /// </summary>
        private void UpdateAnnotationFeatureWithEntity(Feature f, EntityDescription e)
        {
            UpdateAnnotationFeatureWithEntity(f, e, new HashSet<string>());
        }

        /// <summary>
        /// Writes each attribute of the description into the feature under its DisplayName, as its
        /// TypedValue. Existing attributes are overwritten, missing ones are added, and names in
        /// exclude are skipped. Feature attributes that the description does not mention keep their
        /// values. A null exclude skips nothing.
        /// </summary>
        private void UpdateAnnotationFeatureWithEntity(Feature f, EntityDescription e, HashSet<string> exclude)
        {
            var attributeNames = f.Attributes.GetNames().ToList();

            foreach (var attribute in e.Attributes)
            {
                if (exclude != null && exclude.Contains(attribute.DisplayName))
                {
                    continue;
                }

                if (!attributeNames.Contains(attribute.DisplayName))
                {
                    f.Attributes.AddAttribute(attribute.DisplayName, attribute.TypedValue);
                }
                else
                {
                    f.Attributes[attribute.DisplayName] = attribute.TypedValue;
                }
            }
        }

        private EntityDescriptionCollection CreateFeatureEntityCollection(ILayer layer)
        {
            return new EntityDescriptionCollection
                   {
                       EntityDescriptions = new List<EntityDescription>(LayerEntitiesManager.CopyEntityDescriptions())
                   };
        }

        private EntityDescriptionCollection CreateAnotationEntityCollection()
        {
            var path = Path.Combine(Path.GetDirectoryName(_recordingInfoProvider.CurrentFile), @"entities\entities.xml");
            if (File.Exists(path))
            {
                return EntityDescriptionCollection.FromXmlFile(path);
            }
            return new EntityDescriptionCollection();
        }

        private EntityDescription CreateEntityDescription(ILayer layer, Feature feature)
        {
            return CreateEntityDescription(layer, feature, false);
        }

        /// <summary>
        /// Annotation layers take their description from the layer itself. Every other layer gets
        /// one built from the entity file and the layer's attribute definitions. layerEntiesOnly
        /// only affects that second path.
        /// </summary>
        private EntityDescription CreateEntityDescription(ILayer layer, Feature feature, bool layerEntiesOnly)
        {
            if (layer is AnnotationLayer)
            {
                return CreateAnnotationEntityDescription((AnnotationLayer)layer, feature);
            }

            // create new entity from scratch
            return CreateFeatureEntityDescription(layer, feature, layerEntiesOnly);
        }

        private EntityDescription CreateFeatureEntityDescription(ILayer layer, Feature feature)
        {
            return CreateFeatureEntityDescription(layer, feature, false);
        }

        /// <summary>
        /// Builds a description for a feature on an ordinary layer. The entity-file attributes for
        /// the layer come first, filled from the feature. Unless layerEntiesOnly is set, the
        /// layer's other defined attributes follow, and hidden ones are removed at the end. If the
        /// layer has no attribute definitions, the description has no attributes.
        /// </summary>
        private EntityDescription CreateFeatureEntityDescription(ILayer layer, Feature feature, bool layerEntiesOnly)
        {
            var entityLayer = LayerEntitiesManager.Get(layer.Name);

            var description = new EntityDescription
            {
                GeometryString = feature.Geometry.ToString(),
                FrameNumber = -1,
                ID = string.Empty,
                Attributes = new List<AttributeDescription>(),
                DisplayName = (entityLayer != null) ? entityLayer.DisplayName : string.Empty
            };

            // A feature without an attribute table is treated as having no values, so every
            // attribute starts at null.
            var attributeNames = feature.Attributes != null ? feature.Attributes.GetNames() : new string[0];
            if (layer.AttributeDefinitions != null)
            {
                if (entityLayer != null)
                {
                    foreach (var desc in entityLayer.Attributes)
                    {
                        // Each attribute from the entity file is copied, with its value taken from
                        // the feature under the same DisplayName. Dirty is then set to false, so
                        // attributes start out as unedited, and saves of non-annotation layers
                        // write only the ones the user changes.
                        var attDesc = new AttributeDescription(desc)
                        {
                            Value = attributeNames.Contains(desc.DisplayName) ? ConvertValue(desc.Type, feature.Attributes[desc.DisplayName]) : null,
                        };
                        description.Attributes.Add(attDesc);
                        attDesc.Dirty = false;

                    }
                }

                if (!layerEntiesOnly)
                {
                    foreach (var pair in layer.AttributeDefinitions)
                    {
                        // Adds layer-defined attributes that the entity file does not cover. The
                        // type comes from TypeMapping, with String as the fallback. With
                        // definitions Name:string, Count:int and Flag:bool, and only Name in the
                        // entity file, Count becomes Int and Flag becomes String.
                        if (!description.Attributes.Any(x => x.DisplayName.Equals(pair.Key)))
                        {
                            AttributeType attType;
                            if (!TypeMapping.TryGetValue(pair.Value, out attType))
                            {
                                attType = AttributeType.String;
                            }

                            var att = new AttributeDescription
                            {
                                DisplayName = pair.Key,
                                Type = attType,
                                Value = attributeNames.Contains(pair.Key) ? ConvertValue(attType, feature.Attributes[pair.Key]) : null
                            };
                            description.Attributes.Add(att);
                        }
                    }
                }

                // removes EntityDescription's Attributes if it is marked as hidden
                description.Attributes.RemoveAll(x => x.Hidden);
            }
            return description;
        }
        /// <summary>
        /// Maps the CLR type of a column to a form attribute type. All integer sizes become Int,
        /// and decimal, float and double become Float. Types not listed are turned into String by
        /// the caller.
        /// </summary>
        private static readonly Dictionary<Type, AttributeType> TypeMapping
            = new Dictionary<Type, AttributeType>
              {
                  { typeof(string), AttributeType.String },
                  { typeof(int), AttributeType.Int },
                  { typeof(short), AttributeType.Int },
                  { typeof (long), AttributeType.Int },
                  { typeof(DateTime), AttributeType.Date },
                  { typeof(decimal), AttributeType.Float },
                  { typeof(float), AttributeType.Float },
                  { typeof(double), AttributeType.Float },
              };

        /// <summary>
        /// Ignores attributeType. Null stays null, and any other value becomes its ToString text.
        /// </summary>
        private string ConvertValue(AttributeType attributeType, object value)
        {
            if (value == null)
            {
                return null;
            }

            return value.ToString();
        }

        private void CopyFeatureValuesToEntityDescription(Feature feature, EntityDescription description)
        {
            description.GeometryString = feature.Geometry.ToString();
            description.FrameNumber = -1;

            var atts = feature.Attributes.GetNames();

            foreach (var attName in atts)
            {
                var attDesc = description.Attributes.FirstOrDefault(x => x.DisplayName == attName);

                if (attDesc == null)
                {
                    continue;
                }

                var value = feature.Attributes[attName];

                if (value is string)
                {
                    attDesc.Value = (string)value;
                    attDesc.Type = AttributeType.String;
                }
                else
                {
                    if (value is int)
                    {
                        attDesc.Value = ((int)value).ToString();
                        attDesc.Type = AttributeType.Int;
                    }
                }
                attDesc.Type = AttributeType.String;
            }
        }

        /// <summary>
        /// Gets the description for an annotation feature from the layer. A frame number that is
        /// not positive is set to the current frame, and a default timestamp is set to the GPS
        /// stamp. Hidden attributes are removed, and a new EntityDescription built by the copy
        /// constructor is returned, or null when the layer returns none.
        /// </summary>
        private EntityDescription CreateAnnotationEntityDescription(Core.Layers.Types.AnnotationLayer layer, Feature feature)
        {
            var id = feature.Attributes["title"];
            var ed = layer.GetOrCreateEntityDescription(feature);

            if (ed != null)
            {
                if (ed.FrameNumber <= 0)
                {
                    ed.FrameNumber = _recordingInfoProvider.CurrentFrameNr;
                }

                if (ed.RecordingTimeStamp == default(DateTime))
                {
                    ed.RecordingTimeStamp = _positionProvider.GPSInfo.stamp;
                }

                // removes EntityDescription's Attributes if it is marked as hidden
                ed.Attributes.RemoveAll(x => x.Hidden);
            }

            return ed != null ? new EntityDescription(ed) : null;
        }

        /// <summary>
        /// Raised after the form closes so listeners can redraw the display.
        /// </summary>
        private void form_FormClosed(object sender, FormClosedEventArgs e)
        {
            if(this.RenderDisplayRequested != null)
            {
                this.RenderDisplayRequested(this, EventArgs.Empty);
            }
        }

        private bool IsEntityDefinitionAvailable()
        {
            return FindEntityDefinition() != null;
        }

        private string FindEntityDefinition()
        {
            var path = Path.Combine(Path.GetDirectoryName(_recordingInfoProvider.CurrentFile), "entity.xml");
            if (File.Exists(path))
            {
                return path;
            }
            var alternatePaths = new List<string> {
                @"c:\telviren"
            };

            foreach (var alternatePath in alternatePaths)
            {
                path = Path.Combine(alternatePath, "entity.xml");

                if (File.Exists(path))
                {
                    return path;
                }
            }

            return null;
        }

        private bool IsEntityDataAvailable()
        {
            var path = Path.Combine(Path.GetDirectoryName(_recordingInfoProvider.CurrentFile), @"entities\entities.xml");

            return File.Exists(path);
        }

        /// <summary>
        /// Shows the field chooser only to update the remembered per-layer selection. The selected
        /// list returned here is not used.
        /// </summary>
        private void form_SettingsButtonClicked(object sender, EventArgs e)
        {
            var form = (sender as ConfigurableGUIForm);
            var layer = (form.LayerBeingEdited as ILayer);

            List<string> selected;

            ShowAttributesToCopyDialog(form, layer, out selected);
        }

        /// <summary>
        /// Lists the form's attribute names, with the layer's remembered selection pre-checked. On
        /// OK the choice is stored for the layer and true is returned. Cancel returns false and
        /// keeps the previous choice. A null layer returns false with an empty list.
        /// </summary>
        private bool ShowAttributesToCopyDialog(ConfigurableGUIForm form, ILayer layer, out List<string> selected)
        {
            var res = false;
            selected = new List<string>();
            if (layer != null)
            {
                var fields = form.EntityDescription.Attributes.Select(x=>x.DisplayName).ToList();

                List<string> preSelected;
                if (!_fieldsToCopyPerLayer.TryGetValue(layer.Name, out preSelected))
                {
                    preSelected = new List<string>();
                }

                var dialog = new CheckboxListDialog(fields, preSelected, "Select fields to copy");

                if (res = (dialog.ShowDialog(form) == DialogResult.OK))
                {
                    // Assigns the dictionary entry and the out parameter in one step, so both
                    // refer to the same new list.
                    selected = _fieldsToCopyPerLayer[layer.Name] = dialog.SelectedOptions.ToList();
                }
            }
            return res;
        }

        /// <summary>
        /// Puts the chosen attributes of the form on the clipboard as XML, in the custom format
        /// "EntityDescription.Attributes". The dialog only appears when the layer has no stored
        /// choice yet. Cancelling it, or a choice that matches nothing, copies nothing.
        /// </summary>
        private void form_CopyButtonClicked(object sender, EventArgs e)
        {
            var form = (sender as ConfigurableGUIForm);
            var layer = (form.LayerBeingEdited as ILayer);
            if (layer == null)
            {
                return;
            }

            List<string> selectedAttributes = new List<string>();

            if(!_fieldsToCopyPerLayer.TryGetValue(layer.Name, out selectedAttributes) && !ShowAttributesToCopyDialog(form, layer, out selectedAttributes))
            {
                return;
            }

            var attributesToCopy = form.EntityDescription.Attributes.Where(x => selectedAttributes.Contains(x.DisplayName)).ToList();
            if (!attributesToCopy.Any())
            {
                return;
            }

            // Serialize the attributes and ship them off to the Clipboard
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<AttributeDescription>));
            using (TextWriter textWriter = new StringWriter())
            {
                xmlSerializer.Serialize(textWriter, attributesToCopy);
                Clipboard.SetData("EntityDescription.Attributes", textWriter.ToString());
            }
        }

        /// <summary>
        /// Reads the XML from the clipboard and gives the attributes to the form. When the
        /// clipboard holds no such data, GetData returns null, the StringReader constructor throws,
        /// and the empty catch turns the paste into a no-op, as it does for XML that will not
        /// parse.
        /// </summary>
        private void form_PasteButtonClicked(object sender, EventArgs e)
        {
            List<AttributeDescription> attribs = null;
            try
            {
                ConfigurableGUIForm form = sender as ConfigurableGUIForm;
                // Retrieve the Clipboard data
                string retrievedClipboard = (string)Clipboard.GetData("EntityDescription.Attributes");

                // Deserialize the object
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<AttributeDescription>));
                // The reader prohibits DTDs and has no resolver, so the pasted text cannot pull in
                // external documents.
                using (TextReader textReader = new StringReader(retrievedClipboard))
                using (XmlReader xmlReader = XmlReader.Create(textReader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                {
                    attribs = (List<AttributeDescription>)xmlSerializer.Deserialize(xmlReader);
                    UpdateForm(form, attribs);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// How the pasted attributes are matched with the form's own is left to the form.
        /// </summary>
        private void UpdateForm(ConfigurableGUIForm form, List<AttributeDescription> attribs)
        {
            form.UpdateAttributeDescriptionValue(attribs);
        }

        /// <summary>
        /// Applies the edited form values to every feature currently in the selection manager, not
        /// only the features the form was opened with. Each feature is edited, saved and committed
        /// on its own layer. Features on non-editable layers are skipped silently.
        /// </summary>
        private void form_SaveButtonMultpleEditSessionClicked(object sender, EventArgs e)
        {
            // form.Feature here is the ShadowFeature copy. It is only checked for null; the values
            // come from form.EntityDescription.
            ConfigurableGUIForm form = sender as ConfigurableGUIForm;
            if (form.Feature != null)
            {
                // ToList takes a snapshot of the selection before any feature is edited, so edits
                // and commits during the loop do not affect which features are visited.
                var features = _selectionManager.SelectedFeatures.ToList();
                foreach (var selectedFeature in features)
                {
                    var layer = selectedFeature.ContainingLayer as IEditLayer;
                    if (layer != null)
                    {
                        // Edit must come before the attributes are changed. A null result means
                        // the feature cannot be edited, and it is skipped without saving or
                        // committing.
                        var editFeature = layer.Edit(selectedFeature.Feature);
                        if (editFeature != null)
                        {
                            if (layer is Core.Layers.Types.AnnotationLayer)
                            {
                                // The source feature is updated in place after Edit, and
                                // editFeature.Save and Commit then persist it. Keep this order.
                                // Attributes not edited, or unchecked, keep each feature's value.
                                UpdateAnnotationFeatureWithEntity(selectedFeature.Feature, form.EntityDescription,
                                    new HashSet<string>(form.EntityDescription.Attributes.Where(x => !x.Dirty || x.CancelUpdate).Select(x => x.DisplayName)));
                            }
                            else
                            {
                                // An empty exclude set is passed because
                                // UpdateNonAnnotationFeature already skips attributes that are
                                // unedited or have CancelUpdate set.
                                UpdateNonAnnotationFeature(form, selectedFeature.Feature, layer, new HashSet<string>());
                            }

                            editFeature.Save();

                            // Commit runs once per feature, inside the loop, so each feature is
                            // committed on its own layer before the next one is edited.
                            layer.Commit();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the form's values into its one feature through Edit, then the update, then Save,
        /// then Commit. Annotation features receive every attribute of the description. Other
        /// layers receive only the edited ones. The form stays open afterwards.
        /// </summary>
        private void form_SaveButtonClicked(object sender, EventArgs e)
        {
            ConfigurableGUIForm form = sender as ConfigurableGUIForm;
            if (form.Feature != null)
            {
                var f = form.Feature;
                var layer = (ILayer) form.LayerBeingEdited;

                var editLayer = layer as IEditLayer;
                if (editLayer != null)
                {
                    var editFeature = editLayer.Edit(f);
                    if (editFeature != null)
                    {
                        if (layer is Core.Layers.Types.AnnotationLayer)
                        {
                            UpdateAnnotationFeatureWithEntity(f, form.EntityDescription);
                        }
                        else
                        {
                            UpdateNonAnnotationFeature(form, f, layer);
                        }

                        editFeature.Save();

                        editLayer.Commit();
                    }
                }
            }
        }

        private void form_CancelButtonClicked(object sender, EventArgs e)
        {
            // Closing the form triggers both FormClosed handlers: one clears _annotationForm and
            // ends any measuring, the other asks for a redraw.
            _annotationForm.Close();
        }

        private static void UpdateNonAnnotationFeature(ConfigurableGUIForm form, Feature f, ILayer layer)
        {
            UpdateNonAnnotationFeature(form, f, layer, new HashSet<string>());
        }

        /// <summary>
        /// Turns each edited form value into a typed value and writes it into the feature. Excluded
        /// attributes, unedited ones and those with CancelUpdate are skipped. A value that fails to
        /// convert shows a message box, and the loop goes on with the next attribute.
        /// </summary>
        private static void UpdateNonAnnotationFeature(ConfigurableGUIForm form, Feature f, ILayer layer, HashSet<string> exclude)
        {
            string errorMessage;
            foreach (var ad in form.EntityDescription.Attributes)
            {
                if (exclude != null && exclude.Contains(ad.DisplayName))
                {
                    continue;
                }
                if (!ad.Dirty || ad.CancelUpdate)
                {
                    continue;
                }
                object newValue = null;
                try
                {
                    switch (ad.Type)
                    {
                        case AttributeType.Int:
                            if (!string.IsNullOrEmpty(ad.Value))
                            {
                                // Integers are stored as long whatever the source column type.
                                // Parsing uses the invariant culture, so "1.234" fails.
                                newValue = long.Parse(ad.Value, CultureInfo.InvariantCulture);
                            }
                            else
                            {
                                // An empty Int leaves the stored value as it is, with no write to
                                // the feature.
                                continue;
                            }
                            break;
                        case AttributeType.Float:
                        case AttributeType.HeightMeasurement:
                        case AttributeType.AreaMeasurement:
                        case AttributeType.LengthMeasurement:
                            if (!string.IsNullOrEmpty(ad.Value))
                            {
                                // Float and all three measurement types are stored as float,
                                // parsed with the invariant culture: "12.5" gives 12.5f. An empty
                                // value leaves the stored value as it is.
                                newValue = float.Parse(ad.Value, CultureInfo.InvariantCulture);
                            }
                            else
                            {
                                continue;
                            }
                            break;
                        case AttributeType.Date:
                            if (!string.IsNullOrEmpty(ad.Value))
                            {
                                // Dates are parsed with the current culture. Unlike the numeric
                                // cases, an empty date does not skip the write: it leaves newValue
                                // null, which is then stored.
                                newValue = DateTime.Parse(ad.Value);
                            }
                            break;
                        case AttributeType.String:
                            // A null string is stored as null, and any other string, empty
                            // included, is stored as is.
                            if (ad.Value != null)
                            {
                                newValue = ad.Value;
                            }
                            break;
                        default:
                            // Other attribute types keep the raw text from the form.
                            newValue = ad.Value;
                            break;
                    }
                }
                catch (Exception ex)
                {
                    errorMessage = "Error converting " + ad.DisplayName + " of AttributeType " + ad.Type.ToString() + "\n";
                    errorMessage += "with value [" + ad.Value + "] of native type " + (ad.Value == null ? "NULL" : ad.Value.GetType().ToString()) + "\n";
                    errorMessage += "Stacktrace [" + ex.ToString() + "]";
                    MessageBox.Show(errorMessage, "Error occured while saving Feature Data.");
                    continue;
                }

                // A new attribute is added only if the layer defines it. A value that failed to
                // convert is reported above and leaves the stored one as it is.
                if (!f.Attributes.Exists(ad.DisplayName) && layer != null)
                {
                    if (layer.AttributeDefinitions.Any(x => x.Key == ad.DisplayName))
                    {
                        f.Attributes.AddAttribute(ad.DisplayName, newValue);
                    }
                }
                else
                {
                    f.Attributes[ad.DisplayName] = newValue;
                }
            }
        }

        #endregion Non-public members

        #region IFeatureAttributesFormManager implementation

        /// <summary>
        /// Public entry point. It opens the form against the main selection manager passed to the
        /// constructor.
        /// </summary>
        public void ShowForm(List<Interfaces.ILayerFeature> features, bool multipleSelection)
        {
            CreateAnnotationPopup(features, _selectionManager, multipleSelection);
        }

        /// <summary>
        /// Raised by form_FormClosed each time the attribute form closes.
        /// </summary>
        public event EventHandler RenderDisplayRequested;

        #endregion IFeatureAttributesFormManager implementation
    }
}
