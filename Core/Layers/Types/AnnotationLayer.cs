/*
 * Keeps map annotations as editable point or geometry features and stores them as an annotation
 * XML file in an "annotations" folder beside a recording, with one subfolder per annotation for
 * its attachments. Each annotation is converted to a feature whose attribute table holds its
 * fields, and converted back when the layer is committed. A second XML collection of entity
 * descriptions, keyed by annotation title, is loaded first so that its attributes can be merged
 * into features as they are built. Edits run through EditFeature objects: New or Edit creates one,
 * and Save or Cancel ends it and clears it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Core.Layers.FeatureLabeling;
using Core.Layers.GenericOverlay;
using Core.Layers.Interfaces;
using Annotation = Core.Utils.Annotation;
using Core.Utils.Types;
using GeoAPI.Geometries;
using log4net;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;

namespace Core.Layers.Types
{
    public class AnnotationLayer : AbstractEditLayer, ILabelingLayer, IDisposable
    {
        private static ILog log = LogManager.GetLogger(typeof(AnnotationLayer));

        /// <summary>
        /// Starts out as the composite labeler created below; assigning a new value does not change
        /// the private field that AvailableLabelers returns.
        /// </summary>
        public IFeatureLabeler FeatureLabeler { get; set; }
        /// <summary>
        /// Composite labeler with an empty child list, shared by FeatureLabeler and
        /// AvailableLabelers.
        /// </summary>
        private IFeatureLabeler featureLabeler = new CompositeFeatureLabeler("anno-comp", new List<IFeatureLabeler>());

        public const string LAYERNAME = @"annotation";

        public const string FIELD_GPSINFO = @"gpsinfo";
        public const string FIELD_STAMP = @"stamp";
        public const string FIELD_ICON = @"icon";
        public const string FIELD_TITLE = @"title";
        public const string FIELD_TEXT = @"text";
        public const string FIELD_DIRECTORY = @"directory";
        public const string FIELD_ATTACHMENTS = @"attachments";
        /// <summary>
        /// Separator used to join the attachment file names into one attribute string and split
        /// them apart again.
        /// </summary>
        public const char FIELD_ATTACHMENTS_SEPERATOR = '|';

        public const string ANNOTATION_DIR = @"/annotations/";
        public const string ANNOTATION_FILE = @"/annotations/annotations.xml";

        private IMediator _mediator;
        private DirectoryInfo _path;
        private readonly string _entitiesPath; 
        private readonly string _recordingPath;

        public AnnotationLayer(FileInfo recording, IMediator mediator)
            : base(LAYERNAME)
        {
            FeatureLabeler = featureLabeler;

            // The annotation folder is the recording's directory plus ANNOTATION_DIR, so every
            // recording in the same directory shares it.
            _path = new DirectoryInfo(recording.Directory.FullName + ANNOTATION_DIR);
            _entitiesPath = System.IO.Path.Combine(recording.Directory.FullName, @"entities", @"entities.xml");
            _recordingPath = recording.FullName;
            _mediator = mediator;

            // Reading must come last because it uses both paths set above.
            ReadAnnotationsFromFiles();
        }

        /// <summary>
        /// Loads the entity collection before the annotations, because the Annotations setter
        /// converts each annotation through Convert, which looks titles up in _entityCollection.
        /// </summary>
        private void ReadAnnotationsFromFiles()
        {
            //ReadEntityDescriptionCollectionFromXML file.
            if (File.Exists(_entitiesPath))
            {
                _entityCollection = EntityDescriptionCollection.FromXmlFile(_entitiesPath);
            }

            // A missing entities file, or a read that yields null, leaves an empty collection, so
            // later lookups never see a null collection.
            if (_entityCollection == null)
            {
                _entityCollection = new EntityDescriptionCollection();
            }

            Annotations = Annotation.Annotation.ReadFromXMLFile(_path);
        }

        /// <summary>
        /// Re-reads the preset file on every access, so each newly created entity description
        /// starts from what is on disk at that moment; null when no preset file is found.
        /// </summary>
        private EntityDescription EntityDefinition
        {
            get
            {
                string definition = FindEntityDefinition(_recordingPath);
                if (definition != null && File.Exists(definition))
                {
                    return EntityDescription.FromXmlFile(definition);
                }                

                return null;
            }
        }

        /// <summary>
        /// The finalizer and Dispose only write a line to the console and release nothing.
        /// </summary>
        ~AnnotationLayer()
        {
            System.Console.WriteLine("AnnotationLayer Destroyed.");
        }

        public void Dispose()
        {
            System.Console.WriteLine("AnnotationLayer Disposed.");
        }

        public string Path
        {
            get
            {
                return _path.FullName;
            }
        }

        /// <summary>
        /// Saves the bitmap into the annotation's own subfolder under the given name and records
        /// that name, not the full path, in its attachment list.
        /// </summary>
        public void InsertBitmap(Annotation.Annotation annotation, System.Drawing.Bitmap bitmap, string filename)
        {
            if (log.IsDebugEnabled) log.Debug(@"CopyAttachment");
            FileInfo destinationFile = new FileInfo(System.IO.Path.Combine(_path.FullName, System.IO.Path.Combine(annotation.Directory, filename)));
            bitmap.Save(destinationFile.FullName);
            annotation.Attachments.Add(filename);
        }

        /// <summary>
        /// Returns the first entity.xml found, looking first in the recording's own directory and
        /// then in a fixed list of fallback directories; null when none exists.
        /// </summary>
        private string FindEntityDefinition(string recordingPath)
        {
            string local = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(recordingPath), @"entity.xml");
            if (File.Exists(local))
            {
                return local;
            }

            List<string> directories = new List<string>(); 
            directories.Add("c:\\telviren");

            foreach (var directory in directories)
            {
                string file = System.IO.Path.Combine(directory, @"entity.xml");
                if (File.Exists(file))
                {
                    return file;
                }
            }

            return null;
        }

        /// <summary>
        /// Copies an existing file into the annotation's subfolder and records its bare name; a
        /// missing source raises FileNotFoundException, and FileInfo.CopyTo without overwrite fails
        /// if a file of that name is already there.
        /// </summary>
        public void CopyAttachment(Annotation.Annotation annotation, FileInfo orginalfile)
        {
            if (log.IsDebugEnabled) log.Debug(@"CopyAttachment");
            if (!orginalfile.Exists)
            {
                if (log.IsWarnEnabled) log.Warn(@"CopyAttachment: file not found" + orginalfile);
                throw new FileNotFoundException(orginalfile.FullName);
            }

            string filename = orginalfile.Name;
            FileInfo destinationFile = new FileInfo(System.IO.Path.Combine(_path.FullName, System.IO.Path.Combine(annotation.Directory, filename)));
            orginalfile.CopyTo(destinationFile.FullName);
            annotation.Attachments.Add(filename);
        }

        /// <summary>
        /// Builds a feature with default attributes, gives it a fresh GUID-named attachment folder,
        /// adds it to the collection and opens it as a New edit; the stamp is default(DateTime)
        /// because no GPS fix is given.
        /// </summary>
        public override IEditFeature New(IGeometry geometry)
        {
            AttributesTable attributeTable = new AttributesTable();
            attributeTable.AddAttribute(FIELD_ICON, "snapshot");
            attributeTable.AddAttribute(FIELD_STAMP, default(DateTime));            
            // The number is the feature count before this one is added, so with three features the
            // title starts "Feature #3".
            attributeTable.AddAttribute(FIELD_TITLE, @"Feature #" + _featureCollection.Features.Count + @" (date:" + System.DateTime.Now + ")");
            attributeTable.AddAttribute(FIELD_TEXT, @"Feature #" + _featureCollection.Features.Count);
            attributeTable.AddAttribute(FIELD_GPSINFO, null);

            // The annotation root is created on demand so that the per-feature subfolder can be
            // made inside it.
            if (!_path.Exists) _path.Create();
            DirectoryInfo directory = _path.CreateSubdirectory(System.Guid.NewGuid().ToString());
            attributeTable.AddAttribute(FIELD_DIRECTORY, directory.Name);
            attributeTable.AddAttribute(FIELD_ATTACHMENTS, "");

            Feature feature = new Feature(geometry, attributeTable);
            base.FeatureCollection.Features.Add(feature);


            _editFeature = new EditFeature(this, feature, EditFeatureCause.New);
            base.OnFeatureNewEvent(this, _editFeature);
            return _editFeature;
        }

        /// <summary>
        /// Same as the geometry overload, but builds a point from the GPS fix and keeps its time
        /// stamp and the GPS info itself.
        /// </summary>
        public override IEditFeature New(SerializebleGPSInfo gpsInfo)
        {
            // Point takes X first, so X holds the longitude and Y the latitude, which the text
            // below reads back as point.Y and point.X.
            IPoint point = new Point(gpsInfo.longtitude, gpsInfo.lattitude);
            System.DateTime stamp = gpsInfo.stamp;

            if (log.IsDebugEnabled) log.Debug(@"New");
            AttributesTable attributeTable = new AttributesTable();
            attributeTable.AddAttribute(FIELD_ICON, "snapshot");
            attributeTable.AddAttribute(FIELD_STAMP, stamp);
            attributeTable.AddAttribute(FIELD_TITLE, @"Feature #" + _featureCollection.Features.Count + @" (date:" + System.DateTime.Now + ")");
            attributeTable.AddAttribute(FIELD_TEXT, @"Feature #" + _featureCollection.Features.Count + @" from lat:" + point.Y + @" lon:" + point.X + @" of date:" + stamp);
            attributeTable.AddAttribute(FIELD_GPSINFO, gpsInfo);

            if (!_path.Exists) _path.Create();
            DirectoryInfo directory = _path.CreateSubdirectory(System.Guid.NewGuid().ToString());
            attributeTable.AddAttribute(FIELD_DIRECTORY, directory.Name);
            attributeTable.AddAttribute(FIELD_ATTACHMENTS, "");

            Feature feature = new Feature(point, attributeTable);
            base.FeatureCollection.Features.Add(feature);


            _editFeature = new EditFeature(this, feature, EditFeatureCause.New);
            base.OnFeatureNewEvent(this, _editFeature);
            return _editFeature;
        }

        /// <summary>
        /// Maps a feature's attribute table back to an annotation, with the geometry written as
        /// WKT; returns null for a feature without geometry or attributes, which the Annotations
        /// getter then leaves out.
        /// </summary>
        public static Annotation.Annotation Convert(Feature feature)
        {
            if (feature == null || feature.Geometry == null || feature.Attributes == null)
            {
                return null;
            }

            Annotation.Annotation annotation = new Annotation.Annotation();
            annotation.Location = feature.Geometry.AsText();
            annotation.Stamp = (DateTime)feature.Attributes[FIELD_STAMP];
            annotation.GpsInfo = (SerializebleGPSInfo)feature.Attributes[FIELD_GPSINFO];
            annotation.Icon = (string)feature.Attributes[FIELD_ICON];
            annotation.Title = (string)feature.Attributes[FIELD_TITLE];
            annotation.Text = (string)feature.Attributes[FIELD_TEXT];
            annotation.Directory = (string)feature.Attributes[FIELD_DIRECTORY];
            string attachments = (string)feature.Attributes[FIELD_ATTACHMENTS];
            // Splitting "a.jpg|b.png" gives two names; an empty field gives a one-element list
            // holding an empty string, which the reverse Convert joins back into an empty string.
            annotation.Attachments = new List<string>(attachments.Split('|'));

            return annotation;
        }

        /// <summary>
        /// Parses the WKT location, tags it as SRID 4326 (WGS 84 longitude and latitude), copies
        /// the annotation fields into attributes, and then adds the attributes of the entity
        /// description whose ID equals the annotation title.
        /// </summary>
        public Feature Convert(Annotation.Annotation annotation)
        {
            IGeometry geometry = SharpMap.Converters.WellKnownText.GeometryFromWKT.Parse(annotation.Location);        
            geometry.SRID = 4326;
            AttributesTable attributeTable = new AttributesTable();
            attributeTable.AddAttribute(FIELD_ICON, annotation.Icon);
            attributeTable.AddAttribute(FIELD_STAMP, annotation.Stamp);
            attributeTable.AddAttribute(FIELD_GPSINFO, annotation.GpsInfo);
            attributeTable.AddAttribute(FIELD_TITLE, annotation.Title);
            attributeTable.AddAttribute(FIELD_TEXT, annotation.Text);
            attributeTable.AddAttribute(FIELD_DIRECTORY, annotation.Directory);
            string attachments = string.Join(FIELD_ATTACHMENTS_SEPERATOR.ToString(), annotation.Attachments.ToArray());
            attributeTable.AddAttribute(FIELD_ATTACHMENTS, attachments);

            if (_entityCollection != null && _entityCollection.EntityDescriptions != null)
            {
                EntityDescription description = _entityCollection.EntityDescriptions.Where(x => x.ID == annotation.Title).FirstOrDefault();
                if (description != null)
                {
                    AddEntityAttributes(attributeTable, description);
                }
            }

            return new Feature(geometry, attributeTable);
        }

        /// <summary>
        /// Adds each entity attribute that has a value under its display name, skipping names
        /// already in the table, so the built-in annotation fields keep priority over entity
        /// attributes with the same name.
        /// </summary>
        private void AddEntityAttributes(AttributesTable attributeTable, EntityDescription description)
        {
            if (description == null || description.Attributes == null)
            {
                return;
            }

            foreach (var entityAttribute in description.Attributes)
            {
                if (entityAttribute.Value == null)
                {
                    continue; //skip that one.                    
                }

                if (attributeTable.Exists(entityAttribute.DisplayName))
                {
                    continue; //skip that one.
                }

                attributeTable.AddAttribute(entityAttribute.DisplayName, entityAttribute.TypedValue);            
            }
        }

        /// <summary>
        /// Not a stored list: the getter builds new annotation objects from the current features on
        /// every read, so changes to the returned objects do not reach the layer.
        /// </summary>
        public List<Annotation.Annotation> Annotations
        {
            get
            {
                List<Annotation.Annotation> annotations = new List<Annotation.Annotation>();
                foreach (Feature feature in base.FeatureCollection.Features)
                {
                    var annotation = Convert(feature);
                    if (annotation != null)
                    {
                        annotations.Add(annotation);
                    }                    
                }
                return annotations;
            }
            // Replaces every feature with a conversion of the given annotations and invalidates
            // the layer so it redraws.
            private set
            {
                base.FeatureCollection.Features.Clear();
                base.FeatureCollection.Features.AddRange(value.Select(x => Convert(x)));
                base.Invalidate();
            }
        }

        /// <summary>
        /// The EditFeature snapshot taken here is what CancelEditFeature restores from.
        /// </summary>
        public override IEditFeature Edit(Feature feature)
        {
            _editFeature = new EditFeature(this, feature, EditFeatureCause.Edit);
            base.OnFeatureEditEvent(this, _editFeature);
            return _editFeature;
        }

        /// <summary>
        /// Before raising the save event, refreshes the matching entity description from the edited
        /// feature, creating one from the preset when the title is new.
        /// </summary>
        public override void SaveEditFeature(IEditFeature feature)
        {
            UpdateEntityDescriptionCollectionFromFeature(_editFeature.Feature);

            base.OnFeatureSaveEvent(this, _editFeature);
            _editFeature = null;
            base.Invalidate();
        }

        /// <summary>
        /// Rolls back according to the edit's cause: an Edit gets its snapshot attributes and
        /// geometry back, while a New feature is removed outright. The layer is invalidated before
        /// listeners hear of the cancel.
        /// </summary>
        public override void CancelEditFeature(IEditFeature editFeature)
        {
            EditFeatureCause cause = editFeature.Cause;
            //rollback            
            if (cause == EditFeatureCause.Edit)
            {
                // Restores the copy of the attribute table taken at edit start.
                _editFeature.Feature.Attributes = _editFeature.OriginalAttributes;
                _editFeature.Feature.Geometry = _editFeature.OriginalGeometry;
            } else  //if new then remove.
            {
                base.FeatureCollection.Features.Remove(editFeature.Feature);
            }
            _editFeature = null;
            base.Invalidate();
            base.OnFeatureCancelEvent(this, editFeature);
        }

        /// <summary>
        /// Removes the feature and deletes its attachment folder and all of its contents; a folder
        /// that is already gone is skipped.
        /// </summary>
        public override void Delete(Feature feature)
        {
            if (log.IsDebugEnabled) log.Debug(@"Delete");

            base.FeatureCollection.Features.Remove(feature);

            DirectoryInfo dir = new DirectoryInfo(_path.FullName + (string) feature.Attributes[FIELD_DIRECTORY]);
            if (dir.Exists) dir.Delete(true);

            base.Invalidate();
            base.OnFeatureDeleteEvent(this, feature);
            if (log.IsInfoEnabled) log.Info(@"Delete mark!");
        }

        /// <summary>
        /// Discards in-memory changes by reloading both the entity and annotation files, which
        /// replaces every feature through the Annotations setter.
        /// </summary>
        public override void Rollback()
        {
            ReadAnnotationsFromFiles();
            base.OnEditLayerRollbackEvent(this);
        }

        /// <summary>
        /// In case of the annotation layer we need to update the internal collection for commit.
        /// Annotation are stored in one the file systems as XML.
        /// </summary>
        public override void Commit()
        {
            // Entity descriptions are refreshed from the features before either file is written,
            // so the saved entity file matches the current geometries and attribute values.
            UpdateAnnotationsFromFeatures();
            UpdateEntityDescriptionCollectionFromFeatures();

            if (!_path.Exists) _path.Create();
            // Annotations is rebuilt from the features at this point, so the XML reflects the
            // current feature collection.
            Annotation.Annotation.WriteToXMLFile(Annotations, _path);         

            try
            {
                //make sure the folder exists.
                DirectoryInfo fileInfo = new DirectoryInfo(System.IO.Path.GetDirectoryName(_entitiesPath));
                if (!fileInfo.Exists)
                {
                    Directory.CreateDirectory(fileInfo.FullName);
                }

                // An error while writing the entity file is only printed to the console, and the
                // commit event below is raised anyway.
                _entityCollection.ToXmlFile(_entitiesPath);

            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex);
            }
            base.OnEditLayerCommitEvent(this);
        }

        /// <summary>
        /// Matches features to the annotations rebuilt from them by title, skipping features that
        /// have no title or no match, and copies the geometry text into each match.
        /// </summary>
        private void UpdateAnnotationsFromFeatures()
        {
            List<Annotation.Annotation> annotations = Annotations.ToList();        

            foreach (var feature in base.FeatureCollection.Features)
            {
                //This is the information we need to create and annotation file from the features.
                if (feature.Attributes == null || !feature.Attributes.Exists(FIELD_TITLE))
                {
                    continue;
                }

                Annotation.Annotation annotation = annotations.Where(x => x.Title == (string) feature.Attributes[FIELD_TITLE]).FirstOrDefault();
                if (annotation == null)
                {
                    continue;
                }

                UpdateAnnotationFromFeature(feature, annotation);
            }

        }

        private void UpdateAnnotationFromFeature(Feature feature, Annotation.Annotation annotation)
        {
            if (feature.Geometry != null)
            {
                annotation.Location = feature.Geometry.ToString();
            }
        }

        private void UpdateEntityDescriptionCollectionFromFeatures()
        {
            foreach (var feature in base.FeatureCollection.Features)
            {
                UpdateEntityDescriptionCollectionFromFeature(feature);
            }
        }

        /// <summary>
        /// Features without a title field are skipped; otherwise the entity description keyed by
        /// the title gets the feature's geometry text and the current values of the attributes it
        /// shares with the feature.
        /// </summary>
        private void UpdateEntityDescriptionCollectionFromFeature(Feature feature)
        {
            if (feature.Attributes == null || !feature.Attributes.Exists(FIELD_TITLE))
            {
                return; //skip that one. Not important for editing                
            }

            EntityDescription description = GetOrCreateEntityDescription(feature);
            // Null when the title is empty, or when there is no existing description and no preset
            // to create one from.
            if (description != null)
            {
                description.GeometryString = feature.Geometry.ToString();
                CopyFeatureAttributesToEntity(feature, description);
            }
        }        

        /// <summary>
        /// Finds the entity description whose ID equals the feature title, or clones the preset
        /// definition under that ID and adds it to the collection.
        /// </summary>
        public EntityDescription GetOrCreateEntityDescription(Feature feature)
        {
            EntityDescription result = null;

            string title = (string)feature.Attributes[FIELD_TITLE];
            if (string.IsNullOrEmpty(title))
            {
                return result; // this feature is not important for editing.
            }

            result = _entityCollection.EntityDescriptions.Where(x => x.ID == title).FirstOrDefault();

            if (result == null)
            {
                EntityDescription preset = EntityDefinition;
                if (preset != null)
                {
                    result = new EntityDescription(preset);
                    result.ID = title;
                    result.GeometryString = feature.Geometry.ToString();
                    _entityCollection.EntityDescriptions.Add(result);
                }
            }            

            return result;
        }

        /// <summary>
        /// Writes each entity attribute's typed value onto the feature, but only for names the
        /// feature already has; it never adds new attributes.
        /// </summary>
        private void CopyEntityAttributesToFeature(EntityDescription sourceEntity, Feature destinationFeature)
        {
            if (sourceEntity.Attributes == null || destinationFeature.Attributes == null)
            {
                return;
            }

            foreach (var entityAttribute in sourceEntity.Attributes)
            {
                if (!destinationFeature.Attributes.Exists(entityAttribute.DisplayName))
                {
                    continue;
                }

                destinationFeature.Attributes[entityAttribute.DisplayName] = entityAttribute.TypedValue;
            }
        }

        /// <summary>
        /// Stores each shared attribute as a string in invariant culture, so 1.5 is always written
        /// as "1.5" whatever the machine's locale.
        /// </summary>
        private void CopyFeatureAttributesToEntity(Feature sourceFeature, EntityDescription destinationEntity)
        {               
            if (sourceFeature.Attributes == null || destinationEntity.Attributes == null)
            {
                return;
            }

            foreach (var entityAttribute in destinationEntity.Attributes)
            {
                if (!sourceFeature.Attributes.Exists(entityAttribute.DisplayName))
                {
                    continue;
                }
                entityAttribute.Value = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}", sourceFeature.Attributes[entityAttribute.DisplayName]);
            }
        }

        public override bool AcceptsNewFeatures
        {
            get { return true; }
        }

        public IEnumerable<IFeatureLabeler> AvailableLabelers
        {
            get
            {
                // One attribute labeler for each distinct attribute name across all features,
                // followed by the shared composite labeler and the geometry-based height, area,
                // length and Z-axis labelers.
                IEnumerable<IFeatureLabeler> labeler = base.FeatureCollection.Features.SelectMany(x => x.Attributes.GetNames()).Distinct()
                    .Select(a => new AttributeFeatureLabeler(a));

                return labeler.Concat(new List<IFeatureLabeler>() { featureLabeler, new HeightFeatureLabeler(), new AreaFeatureLabeler(), new LengthFeatureLabeler(), new ZAxisFeatureLabeler() });
            }
        }

        private EntityDescriptionCollection _entityCollection;
    }    
}
