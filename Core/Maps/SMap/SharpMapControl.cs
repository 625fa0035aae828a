/*
 * Hosts a SharpMap MapBox inside a WinForms user control and exposes it as a map that callers
 * address in WGS 84 longitude/latitude, converting to and from the projected Mercator system the
 * map draws in. Layers come from a renderer provider. A full rebuild clears the map and adds the
 * base tile layer followed by each renderer's layer. A per-layer rebuild replaces one layer by
 * name. A polling thread started by the full constructor runs Tick every 50 ms; when a dirty flag
 * has been set by a resize, a layer update or a rebuild, it re-renders the cursor layer and posts
 * a refresh to the UI thread. MapBox mouse events are converted to WGS 84 and re-raised as this
 * control's events, and the chosen base layer decides both the tile source and the map projection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using BruTile.Cache;
using BruTile.PreDefined;
using BruTile.Web;
using Core.Layers.Interfaces;
using Core.Maps.Interfaces;
using Core.Maps.Smap;
using Core.Maps.SMap.LayerRenderers;
using Core.Utils.TypesSharpMap;
using GeoAPI.Geometries;
using GeoAPI.CoordinateSystems;
using GeoAPI.CoordinateSystems.Transformations;
using ObneNex.Interfaces;
using SharpMap.Data.Providers.Fdo;
using SharpMap.Forms;
using SharpMap.Layers;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;
using NetTopologySuite.Geometries;
using SharpMap.Utilities.Wfs;
using log4net;
using OSGeo.FDO.Connections;
using OSGeo.FDO.Schema;
using SharpMap.Data;

namespace Core.Maps.SMap
{
    /// <summary>
    /// The parameterless constructor only builds the MapBox. The services, the coordinate systems
    /// and the polling thread exist only when the four-argument constructor is used, and most
    /// members dereference them.
    /// </summary>
    public class SharpMapControl : UserControl, ICanRenderLayers, IMap
    {
        private const int ConnectionTestReadWriteTimeout = 5000;

        #region InternetConnectionState enum

        [Flags]
        private enum InternetConnectionState : int
        {
            INTERNET_CONNECTION_MODEM = 1,
            INTERNET_CONNECTION_LAN = 2,
            INTERNET_CONNECTION_PROXY = 4,
            INTERNET_RAS_INSTALLED = 16,
            INTERNET_CONNECTION_OFFLINE = 32,
            INTERNET_CONNECTION_CONFIGURED = 64
        }
        #endregion
        #region Imports

        [DllImport("WININET", EntryPoint = "InternetGetConnectedState", CharSet = CharSet.Auto)]
        private static extern bool InternetGetConnectedState(
            ref InternetConnectionState lpdwFlags,
            int dwReserved);

        #endregion
        /// <summary>
        /// Initial Map.Zoom, applied in InitializeComponent before any base layer is chosen.
        /// </summary>
        private const double DEFAULT_ZOOM = 1500.00;
        private const double FOV_ZOOM = 250.00;
        private const double WGS_84_DEGREE_PER_METER = 8.99823119e-06;
        /// <summary>
        /// Raised from the MapBox MouseClick with the MapBox's own sender and arguments, so
        /// coordinates are in image pixels.
        /// </summary>
        public event MouseEventHandler MapClick;
        /// <summary>
        /// Raised from the MapBox MouseDoubleClick, passing its sender and arguments through
        /// unchanged.
        /// </summary>
        public event MouseEventHandler MapDoubleClick;
        public event FeatureClickedDelegate GeometryClicked;
        /// <summary>
        /// Raised by MapMouseDown with the clicked point already converted to WGS 84.
        /// </summary>
        public event PointClickedDelegate PointClicked;
        /// <summary>
        /// Raised by MapMouseMove only while no mouse button is held, with the pointer position in
        /// WGS 84.
        /// </summary>
        public event PointClickedDelegate PointMoved;
        /// <summary>
        /// Raised by the BaseLayer setter after the map has been rebuilt with the new base layer.
        /// </summary>
        public event BaseLayerChangedDelegate BaseLayerChanged;
        #region Attributes
        /// <summary>
        /// Pause after each Tick in Run. A dirty flag is therefore picked up within about 50 ms
        /// plus the time the previous Tick took.
        /// </summary>
        private TimeSpan SLEEP = TimeSpan.FromMilliseconds(50);
        private SharpMapRendererProvider _rendererProvider;
        /// <summary>
        /// Set by resizes, layer updates, cursor-layer changes and rebuilds. Tick acts only while
        /// it is true and clears it after rendering.
        /// </summary>
        private bool _isDirty;
        private CoordinateTransformationFactory _ctfac = new CoordinateTransformationFactory();
        private ICoordinateSystem EPSG3785;
        private ICoordinateSystem EPSG4326;
        private ICoordinateSystem EPSG900913;
        /// <summary>
        /// Projected system the Map draws in. It starts as EPSG900913, and GetBaseLayer reassigns
        /// it to match the selected base layer. Every conversion goes through MapTransformation,
        /// which reads this field, so the same map coordinates mean different places after a
        /// base-layer switch.
        /// </summary>
        private ICoordinateSystem _mapcoordinatesystem;
        /// <summary>
        /// Taken with TryEnter, so a mouse move that arrives while the previous one is still
        /// converting is dropped rather than queued.
        /// </summary>
        private object _mouseMoveLock = new object();
        private object _layerSelectionLock = new object();
        private object _collectionChangedLock = new object();
        /// <summary>
        /// Serializes full rebuilds, which can be started from the UI thread, from provider events
        /// and from the polling thread.
        /// </summary>
        private object _buildMapLock = new object();
        /// <summary>
        /// Taken with TryEnter in Tick, so an overlapping Tick skips its work instead of waiting.
        /// </summary>
        private object _tickLock = new object();
        /// <summary>
        /// One of the description strings from Settings. A null or empty value, or the no-layer
        /// description, means the map gets no base layer.
        /// </summary>
        private string _baselayer;
        /// <summary>
        /// Re-armed by the MapBox MapRefreshed event. RefreshMap clears it when it posts a
        /// cross-thread refresh, so at most one posted refresh is pending until the MapBox reports
        /// that it has redrawn.
        /// </summary>
        private bool _refreshRequired = true;
        /// <summary>
        /// Loop condition of Run. Dispose and the finalizer clear it to stop the polling thread.
        /// </summary>
        private bool _active = true;
        private System.Drawing.Point _currentClickedPoint;
        private MapBox _mapcontrol;
        private readonly IToolsManager _toolsManager;
        private readonly IPositionProvider _positionProvider;
        private readonly ICursorManager _cursorManager;
        #endregion
        #region Init

        public SharpMapControl()
        {
            InitializeComponent();
            _mapcontrol.PanOnClick = false;
        }

        /// <summary>
        /// The renderer provider is created and its events are hooked before the coordinate systems
        /// are built. The polling thread starts last, because Tick and the handlers read
        /// _rendererProvider and the coordinate systems. selectionManager is only handed on to the
        /// provider.
        /// </summary>
        public SharpMapControl(IFeatureSelectionManager selectionManager, IToolsManager toolsManager, IPositionProvider positionProvider, ICursorManager cursorManager)
            : this()
        {
            _cursorManager = cursorManager;
            _toolsManager = toolsManager;
            _positionProvider = positionProvider;
            var coordinateSystemFactory = new CoordinateSystemFactory();
            var layerprovider = new SharpMapRendererProvider(this, selectionManager, positionProvider);
            _rendererProvider = layerprovider;
            layerprovider.UpdateLayer += layerprovider_UpdateLayer;
            layerprovider.RebuildLayer += layerprovider_RebuildLayer;
            layerprovider.CollectionChanged += _rendererProvider_CollectionChanged;
            layerprovider.CursorLayerChanged += _rendererProvider_CursorLayerChanged;
            _mapcontrol.MapRefreshed += _mapcontrol_MapRefreshed;

            // Registers the MapBox with the cursor manager. SetMapControlActiveTool later reads
            // that manager's current cursor.
            cursorManager.AddCursorControl(_mapcontrol);

            // WGS 84 geographic system with the north axis listed first. It becomes EPSG4326,
            // which is the source system of MapTransformation and the value of CoordinateSystem.
            IGeographicCoordinateSystem wgs84 =
                coordinateSystemFactory.CreateGeographicCoordinateSystem(
                    "WGS 84",
                    AngularUnit.Degrees,
                    HorizontalDatum.WGS84,
                    PrimeMeridian.Greenwich,
                new AxisInfo("north",AxisOrientationEnum.North),
                new AxisInfo("east", AxisOrientationEnum.East)
                );

            EPSG4326 = wgs84;

            // Spherical Mercator: semi-major equals semi-minor, so the earth is treated as a
            // sphere of radius 6378137 m. The origin is at the equator and the Greenwich meridian,
            // the scale is 1 and there are no false offsets.
            var parameters2 = new List<ProjectionParameter>();
            parameters2.Add(new ProjectionParameter("semi_major", 6378137.0));
            parameters2.Add(new ProjectionParameter("semi_minor", 6378137.0));
            parameters2.Add(new ProjectionParameter("latitude_of_origin", 0.0));
            parameters2.Add(new ProjectionParameter("central_meridian", 0.0));
            parameters2.Add(new ProjectionParameter("scale_factor", 1.0));
            parameters2.Add(new ProjectionParameter("false_easting", 0.0));
            parameters2.Add(new ProjectionParameter("false_northing", 0));

            IProjection googlemercator = coordinateSystemFactory.CreateProjection("Google Mercator", "mercator_1sp", parameters2);

            // Projected system in metres with east/north axes on top of WGS 84. It serves as
            // EPSG3785, used by the Bing and Google base layers.
            var ProjSA = coordinateSystemFactory.CreateProjectedCoordinateSystem("Google Mercator",
                                                                                                          wgs84,
                                                                                                          googlemercator,
                                                                                                          LinearUnit.Metre,
                                                                                                          new AxisInfo("East", AxisOrientationEnum.East),
                                                                                                          new AxisInfo("North", AxisOrientationEnum.North));
            EPSG3785 = ProjSA;

            // Same parameter values as the previous list, so EPSG900913 describes the same
            // projection as EPSG3785 but as a separate object. GetBaseLayer picks it for the OSM
            // layer.
            var parameters3 = new List<ProjectionParameter>();
            parameters3.Add(new ProjectionParameter("semi_major", 6378137.0));
            parameters3.Add(new ProjectionParameter("semi_minor", 6378137.0));
            parameters3.Add(new ProjectionParameter("latitude_of_origin", 0));
            parameters3.Add(new ProjectionParameter("central_meridian", 0));
            parameters3.Add(new ProjectionParameter("scale_factor", 1.0));
            parameters3.Add(new ProjectionParameter("false_easting", 0.0));
            parameters3.Add(new ProjectionParameter("false_northing", 0.0));

            googlemercator = coordinateSystemFactory.CreateProjection("Google Mercator", "mercator_1sp", parameters3);

            var ProjHybridOSM = coordinateSystemFactory.CreateProjectedCoordinateSystem("Google Mercator",
                                                                                                          wgs84,
                                                                                                          googlemercator,
                                                                                                          LinearUnit.Metre,
                                                                                                          new AxisInfo("East", AxisOrientationEnum.East),
                                                                                                          new AxisInfo("North", AxisOrientationEnum.North));
            EPSG900913 = ProjHybridOSM;

            // Default projection until a base layer selects another one.
            _mapcoordinatesystem = EPSG900913;
            

            // Keeps the MapBox tool in step with the application's active tool. See
            // OnActiveToolChanged.
            toolsManager.ActiveToolChanged += OnActiveToolChanged;

            // Starts the polling loop. It keeps running until Dispose or the finalizer clears
            // _active.
            var runThread = new Thread(Run);
            runThread.Name = "SharpMap";
            runThread.Start();


        }

        public ILayerRendererProvider RendererProvider
        {
            get { return _rendererProvider; }
        }

        public double Zoom
        {
            get { return _mapcontrol.Map.Zoom; }
        }

        /// <summary>
        /// The MapBox has finished a refresh, so RefreshMap may post another one.
        /// </summary>
        void _mapcontrol_MapRefreshed(object sender, EventArgs e)
        {
            _refreshRequired = true;
        }

        /// <summary>
        /// Marks the map dirty so the next Tick rebuilds the cursor layer in place and refreshes.
        /// </summary>
        void _rendererProvider_CursorLayerChanged(Core.Layers.Interfaces.ILayer layer)
        {
            _isDirty = true;
        }

        ~SharpMapControl()
        {
            _active = false;
        }

        /// <summary>
        /// The base control is disposed first, and then the polling loop is told to stop. The
        /// thread leaves after finishing its current Tick and sleep.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            _active = false;
        }
        #endregion
        #region Methods
        /// <summary>
        /// Polling loop on the "SharpMap" thread: Tick, then sleep for SLEEP, until _active is
        /// false.
        /// </summary>
        private void Run(object o)
        {
            while (_active)
            {
                Tick();
                Thread.Sleep(SLEEP);
            }
        }
        private void Tick(object sender, System.Timers.ElapsedEventArgs e)
        {
            Tick();
        }

        /// <summary>
        /// Only the lookup of the first CursorRenderer runs under _tickLock. The cursor rebuild and
        /// the refresh run in finally after the lock is released, so they also run if the lookup
        /// threw. RebuildMap(layer) sets _isDirty to true, but the assignment after finally clears
        /// it again, so this Tick's own rebuild does not schedule another Tick.
        /// </summary>
        private void Tick()
        {
            CursorRenderer layer = null;

            if (_isDirty && Monitor.TryEnter(_tickLock))
            {
                try
                {
                    // The renderer collection from Get is disposable and is only read inside this
                    // using block.
                    using (var renderers = _rendererProvider.Get())
                    {
                        layer = renderers.Renderers.OfType<CursorRenderer>().FirstOrDefault();
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
                finally
                {
                    Monitor.Exit(_tickLock);
                    
                    //Especial para este caso el mapa se renderea previo al refresh de forma semi-explicita
                    if (layer != null)
                        RebuildMap(layer);
                    // Called whether or not a cursor renderer was found. RefreshMap itself skips
                    // when no refresh is due or the control has no size.
                    RefreshMap();
                }
                _isDirty = false;
            }
        }

        /// <summary>
        /// The provider's renderer set changed, so every layer is rebuilt from scratch.
        /// </summary>
        private void _rendererProvider_CollectionChanged()
        {
            RebuildMap();
        }
        /// <summary>
        /// Called by the parameterless constructor. It sets the MapBox to fill the control, with
        /// fast preview, the pan tool, no zoom-to-pointer and the initial zoom. The mouse and
        /// resize handlers are wired after the MapBox has been added to Controls.
        /// </summary>
        protected virtual void InitializeComponent()
        {
            SuspendLayout();
            _mapcontrol = new MapBox();
            //
            // _mapcontrol
            // 
            _mapcontrol.Dock = DockStyle.Fill;
            _mapcontrol.Location = new System.Drawing.Point(0, 0);
            _mapcontrol.Name = "_mapcontrol";
            _mapcontrol.Text = "_mapcontol";
            _mapcontrol.Size = new System.Drawing.Size(150, 150);
            _mapcontrol.TabIndex = 0;
            _mapcontrol.ZoomToPointer = false;
            _mapcontrol.PreviewMode = MapBox.PreviewModes.Fast;
            _mapcontrol.ActiveTool = MapBox.Tools.Pan;
            _mapcontrol.Map.Zoom = DEFAULT_ZOOM;
            _mapcontrol.MapZoomChanged += SharpMapControl_MapZoomChanged;

            Controls.Add(_mapcontrol);
            ResumeLayout(false);

            //
            // Configure various events
            // 
            _mapcontrol.MouseUp += MapMouseUp;
            _mapcontrol.MouseDown += MapMouseDown;
            _mapcontrol.MouseMove += MapMouseMove;
            _mapcontrol.MouseClick += MapMouseClick;
            _mapcontrol.MouseDoubleClick += MapMouseDoubleClick;
            _mapcontrol.Resize += SharpMapControl_Resize;
        }

        /// <summary>
        /// Forwards the MapBox double-click unchanged to MapDoubleClick subscribers.
        /// </summary>
        private void MapMouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (MapDoubleClick != null)
                MapDoubleClick(sender, e);
        }

        /// <summary>
        /// Forwards the MapBox click unchanged to MapClick subscribers.
        /// </summary>
        private void MapMouseClick(object sender, MouseEventArgs e)
        {
            if (MapClick != null)
                MapClick(sender, e);
        }


        /// <summary>
        /// Converts screen coordinates to map coordinates
        /// </summary>
        /// <param name="screenCoordinate">X/Y in screen pixels</param>
        /// <returns>X/Y coordinates in map</returns>
        public Coordinate ScreenToWorld(System.Drawing.Point screenCoordinate)
        {
            // ImageToWorld gives coordinates in the map projection. ConvertFromMap turns them into
            // WGS 84 and adds a Z value from the position provider.
            var img = Map.ImageToWorld(screenCoordinate);
            var img2 = ConvertFromMap(new Point(img));
            return img2;
        }

        /// <summary>
        /// Recomputes the world position from imagePos instead of using worldPos, then hands WGS 84
        /// longitude and latitude to the renderer provider. Any exception is written to the console
        /// and the lock is still released.
        /// </summary>
        private void MapMouseMove(Coordinate worldPos, MouseEventArgs imagePos)
        {

            if (Monitor.TryEnter(_mouseMoveLock))
            {
                try
                {
                    var locationWorld = Map.ImageToWorld(imagePos.Location, true); 

                    var locationWs84 = new Point(ConvertFromMap(new Point(locationWorld)));
                    // X is passed as longitude and Y as latitude.
                    _rendererProvider.NewLonLat(locationWs84.X, locationWs84.Y);
                    if (imagePos.Button == MouseButtons.None && PointMoved != null)
                    {
                        PointMoved(locationWs84, imagePos);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
                finally
                {
                    Monitor.Exit(_mouseMoveLock);

                }

            }
        }

        /// <summary>
        /// Gets the map used by the MapImage
        /// </summary>
        public virtual SharpMap.Map Map
        {
            get { return _mapcontrol.Map; }
        }


        /// <summary>
        /// A map with zero width or zero height does not mark the map dirty, so Tick does no work
        /// for it.
        /// </summary>
        protected void SharpMapControl_Resize(object sender, EventArgs e)
        {
            if (Map.Size.Width != 0)
            {
                if (Map.Size.Height != 0)
                {
                    _isDirty = true;
                }
            }
        }

        public void MapMouseUp(Coordinate worldPos, MouseEventArgs imagePos)
        {
            if (!_toolsManager.ActiveTool.BlocksFeatureClicks)
            {
            }
        }
        /// <summary>
        /// Stores the pixel location and raises PointClicked with the MapBox world position
        /// converted to WGS 84.
        /// </summary>
        public void MapMouseDown(Coordinate worldPos, MouseEventArgs imagePos)
        {
            _currentClickedPoint = imagePos.Location;
            var locationWs84 = new Point(ConvertFromMap(new Point(worldPos)));
            if (PointClicked != null)
            {
                PointClicked(locationWs84, imagePos);
            }
        }
        /// <summary>
        /// Queries only renderers whose Layer is in layers, from the top of the draw order down, so
        /// features of upper layers come first. Each renderer gets its own click box around
        /// location. A renderer without a ClickBox uses 5x5 pixels: a click at (100,50) gives
        /// pixels 98..102 by 48..52, because 5/2 is 2 in integer division. The results of all
        /// matching layers are appended into one list.
        /// </summary>
        public List<ILayerFeature> QueryLayers(System.Drawing.Point location, IEnumerable<Core.Layers.Interfaces.ILayer> layers)
        {
            var features = new List<ILayerFeature>();
            var defaultBox = new System.Drawing.Size(5, 5);
            using (var renderers = _rendererProvider.Get())
            {
                //Reverse to begin to query with TopLayers
                var layers1 = renderers.Renderers.OfType<IMapLayerRenderer>().ToList();
                layers1.Reverse();

                foreach (IMapLayerRenderer r in layers1)
                {
                    if (layers.Contains(r.Layer))
                    {
                        var clickBox = r.ClickBox();
                        // A renderer can widen or narrow its hit area through a nullable ClickBox
                        // size.
                        var box = (clickBox != null ? clickBox.GetValueOrDefault() : defaultBox);
                        var boundingBox = BuildQueryBox(location, box);

                        // The box is already in WGS 84 here, so the envelope handed to
                        // CheckGeometryClicked is in longitude/latitude.
                        var envelope = Transform(boundingBox);

                        features.AddRange(r.CheckGeometryClicked(envelope));
                    }
                }
                
            }
            return features;
        }
        /// <summary>
        /// Builds the envelope as (minX, maxX, minY, maxY), with longitude as X and latitude as Y.
        /// </summary>
        private Envelope Transform(TelvirenBoundingBox queryBox)
        {
            var envelope = new Envelope(
                queryBox._MinLong,
                queryBox._MaxLong,
                queryBox._MinLat,
                queryBox._MaxLat);
            return envelope;
        }
        /// <summary>
        /// The box is centred on point and clamped to the control's pixel area, 0..Width by
        /// 0..Height. For point (3,10) and a 10x10 box: p1X = 3-5 = -2 clamps to 0, p2X = 8, p1Y =
        /// 5, p2Y = 15. That gives corners (0,15) and (8,5), which are then converted through the
        /// map projection to WGS 84.
        /// </summary>
        public TelvirenBoundingBox BuildQueryBox(System.Drawing.Point point,
                                              System.Drawing.Size clickBox)
        {
            var p1X = point.X - (clickBox.Width / 2);
            p1X = Math.Max(p1X, 0);
            var p2X = point.X + clickBox.Width / 2;
            p2X = Math.Min(p2X, Width);

            var p1Y = point.Y - (clickBox.Height / 2);
            p1Y = Math.Max(p1Y, 0);
            var p2Y = point.Y + clickBox.Height / 2;
            p2Y = Math.Min(p2Y, Height);

            // Screen Y grows downward, so the corner with the larger Y (pa) is the lower-left
            // corner on the map and becomes min. pb is the upper-right corner and becomes max.
            var pa = new System.Drawing.Point(p1X, p2Y);
            var pb = new System.Drawing.Point(p2X, p1Y);

            var p1 = Map.ImageToWorld(pa, true);
            var p2 = Map.ImageToWorld(pb, true);


            #region Tratamiento de uso Coordenadas
            var min = new Point(ConvertFromMap(new Point(p1)));
            var max = new Point(ConvertFromMap(new Point(p2)));
            #endregion
            return new TelvirenBoundingBox(min, max);
        }

        /// <summary>
        /// The projection currently used for drawing, which changes with the base layer.
        /// </summary>
        public ICoordinateSystem MapCoordinateSystem
        {
            get { return _mapcoordinatesystem; }
        }
        /// <summary>
        /// The WGS 84 system that callers' coordinates are expressed in.
        /// </summary>
        public ICoordinateSystem CoordinateSystem
        {
            get { return EPSG4326; }
        }
        /// <summary>
        /// Descriptions in a fixed order, starting with the no-layer entry. Each value listed here
        /// is matched by one branch of GetBaseLayer, so assigning any of them to BaseLayer
        /// succeeds.
        /// </summary>
        public List<String> GetSupportedBaseLayers()
        {
            var list = new List<string>
                           {
                               Core.Maps.SMap.Properties.Settings.Default.NOLAYER_DESCRIPTION,
                               Properties.Settings.Default.BING_AERIAL_DESCRIPTION,
                               Properties.Settings.Default.BING_HYBRID_DESCRIPTION,
                               Properties.Settings.Default.BING_ROADS_DESCRIPTION,
                               Properties.Settings.Default.GOOGLE_MAPS_MAP,
                               Properties.Settings.Default.GOOGLE_MAPS_LABELS,
                               Properties.Settings.Default.GOOGLE_MAPS_TERRAIN
                           };

            return list;
        }

        /// <summary>
        /// Performs a full rebuild from the renderer provider and the current base layer.
        /// </summary>
        public void Init()
        {
            RebuildMap();
        }

        /// <summary>
        /// Builds a fresh WGS 84 to map-projection transformation on each call, so it follows
        /// base-layer switches that reassign _mapcoordinatesystem.
        /// </summary>
        public ICoordinateTransformation MapTransformation()
        {
            return _ctfac.CreateFromCoordinateSystems(EPSG4326, _mapcoordinatesystem);
        }

        private bool _CanDownloadOSM;
        private bool _CheckCanDownloadOSM = false;
        private bool _CanDownloadBing;
        private bool _CheckCanDownloadBing = false;

        /// <summary>
        /// The projected result is narrowed to float. Near x = 20,000,000 m, floats are spaced 2 m
        /// apart, so positions are rounded to that step.
        /// </summary>
        internal Point ConvertToMap(IPoint wsg84point)
        {
            ICoordinateTransformation ct = MapTransformation();
            double[] xy = new double[2];
            xy[0] = (double)wsg84point.X;
            xy[1] = (double)wsg84point.Y;
            xy = ct.MathTransform.Transform(xy);
            return new Point((float)xy[0], (float)xy[1]);
        }
        /// <summary>
        /// Converts the two corners separately. The result has the same corner roles in map units.
        /// </summary>
        internal TelvirenBoundingBox ConvertToMap(TelvirenBoundingBox wsg84box)
        {
            return new TelvirenBoundingBox(ConvertToMap(wsg84box.BottomLeft),
                                        ConvertToMap(wsg84box.TopRight));
        }
        /// <summary>
        /// Applies the inverse of MapTransformation, giving longitude and latitude narrowed to
        /// float. Z is the position provider's CurrentAlt minus CameraHeight, for example 120 - 20
        /// = 100, so a position provider must be present.
        /// </summary>
        public Coordinate  ConvertFromMap(Point mappoint)
        {
            ICoordinateTransformation ct = MapTransformation();
            var inversect = ct.MathTransform.Inverse();
            double[] xy = new double[2];
            xy[0] = mappoint.X;
            xy[1] = mappoint.Y;
            xy = inversect.Transform(xy);
            return new CoordinateZ((float)xy[0], (float)xy[1], _positionProvider.CurrentPosition.CurrentAlt - _positionProvider.CurrentPosition.CameraHeight);
        }

        /// <summary>
        /// The setter rebuilds the whole map, which also reselects the projection, before raising
        /// BaseLayerChanged. Assigning the current value still rebuilds.
        /// </summary>
        public string BaseLayer
        {
            get { return _baselayer; }
            set
            {
                _baselayer = value;
                RebuildMap();
                if (BaseLayerChanged != null)
                    BaseLayerChanged(value);
            }
        }

        public void Close()
        {

        }

        /// <summary>
        /// The first call creates the FOV renderer, hooks its updates to mark the map dirty and
        /// rebuilds so its layer is included. Later calls recentre the map on point and update the
        /// renderer only when the renderer's Equals reports that the position, course, azimuth or
        /// field of view differ.
        /// </summary>
        public void ShowFovMarker(IPoint point, double travelCourse, double viewAzimuth, double viewFov)
        {
            if (_rendererProvider.FovRenderer == null)
            {
                _rendererProvider.FovRenderer = new FieldOfViewLayerRenderer();
                _rendererProvider.FovRenderer.UpdateLayer += layerprovider_UpdateLayer;
                RebuildMap();
            }
            if (!_rendererProvider.FovRenderer.Equals(point, travelCourse, viewAzimuth, viewFov))
            {
                Point convert = ConvertToMap(new Point(point.X, point.Y));
                Map.Center = new Coordinate(convert.X, convert.Y);
                _rendererProvider.FovRenderer.Update(this, point, travelCourse, viewAzimuth, viewFov);
            }
        }

        /// <summary>
        /// After a zoom change, each renderer's layer, and the FOV layer if present, is regenerated
        /// and replaced in place by name. Any exception is written to the console.
        /// </summary>
        private void SharpMapControl_MapZoomChanged(double zoom)
        {
            try
            {
                using (var renderers = _rendererProvider.Get())
                {

                    var items = renderers.Renderers.OfType<ICanProvideSharpLayer>().ToList();
                    if (_rendererProvider.FovRenderer != null)
                    {
                        items.Add(_rendererProvider.FovRenderer);
                    }
                    items.ForEach(x => RebuildMap(x));

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// The getter reads the Map's current envelope through TelvirenBoundingBox Min and Max.
        /// </summary>
        public Envelope Extent
        {
            get
            {
                var geobox = new TelvirenBoundingBox(Map.Envelope);
                return new Envelope(geobox.Min.X, geobox.Max.X, geobox.Min.Y, geobox.Max.Y);
            }
            // Treats value as WGS 84 with longitude as X. Both corners are projected and the map
            // zooms to the box between them.
            set
            {

                var box = new Point(value.MinX, value.MinY);
                var max = new Point(value.MaxX, value.MaxY);
                box = ConvertToMap(box);
                max = ConvertToMap(max);
                var bbox = new TelvirenBoundingBox(box, max);
                Map.ZoomToBox(bbox.Envelope());
            }
        }
        /// <summary>
        /// The getter converts the map centre to WGS 84, including the position provider's Z. The
        /// setter projects the given point and centres the map on it.
        /// </summary>
        public IPoint Center
        {
            get
            {
                var point = new Point(Map.Center);
                point = new Point(ConvertFromMap(point));
                return point;
            }
            set
            {
                var converted = ConvertToMap(value);
                Map.Center = new Coordinate(converted.X, converted.Y);
            }
        }

        public void AddLayerRenderer(ILayerRenderer layerRenderer)
        {
        }
        /// <summary>
        /// The provider asked for one layer to be regenerated. It replaces the same-named layer
        /// without clearing the map.
        /// </summary>
        void layerprovider_RebuildLayer(ICanProvideSharpLayer layer)
        {
            RebuildMap(layer);
        }
        /// <summary>
        /// An update only marks the map dirty. The redraw happens on the next Tick.
        /// </summary>
        void layerprovider_UpdateLayer(ICanProvideSharpLayer layer)
        {
            _isDirty = true;
        }

        /// <summary>
        /// The argument is only type-checked. The map is then rebuilt from whatever renderers the
        /// provider currently lists.
        /// </summary>
        public void DeleteLayerRenderer(ILayerRenderer layerRenderer)
        {
            ICanProvideSharpLayer layer = layerRenderer as ICanProvideSharpLayer;
            if (layer == null)
                throw new NotSupportedException("layerrenderer should implement the class ICanProvideSharpLayer");
            RebuildMap();
        }

        public List<ILayerRenderer> GetLayerRenderers()
        {
            return new List<ILayerRenderer>();
        }
        /// <summary>
        /// Off the UI thread it clears _refreshRequired and posts Refresh with BeginInvoke. On the
        /// UI thread it refreshes directly and leaves the flag set. Any exception, including one
        /// inside the posted delegate, is swallowed.
        /// </summary>
        private void RefreshMap()
        {
            try
            {
                if (_refreshRequired)
                {
                    if (Width > 0 && Height > 0)
                    {
                        if (_mapcontrol.InvokeRequired)
                        {
                            _refreshRequired = false;
                            BeginInvoke((MethodInvoker)delegate { try { _mapcontrol.Refresh(); } catch { } });
                        }
                        else
                            _mapcontrol.Refresh();
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Removes layers from the front one at a time under the Map.Layers lock, then clears the
        /// variable layers too.
        /// </summary>
        private void RemoveAllLayers()
        {
            lock (Map.Layers)
            {
                while (Map.Layers.Count > 0)
                {
                    var layer = Map.Layers[0];
                    Map.Layers.Remove(layer);
                }
                Map.VariableLayers.Clear();
            }
        }
        /// <summary>
        /// Tiles are cached as png in a folder named after the chosen description, under
        /// OSM_TILE_PATH or under the temp folder when that path does not exist. Every recognised
        /// tile branch also sets _mapcoordinatesystem. An empty or no-layer choice returns null and
        /// leaves the projection unchanged. An unrecognised description throws.
        /// </summary>
        private SharpMap.Layers.ILayer GetBaseLayer()
        {
            if (String.IsNullOrEmpty(_baselayer))
                return null;

            TelvirenTileLayer baselayer = null;
            if (_baselayer == Core.Maps.SMap.Properties.Settings.Default.NOLAYER_DESCRIPTION)
                return null;

            var dirosm = new DirectoryInfo(Core.Maps.SMap.Properties.Settings.Default.OSM_TILE_PATH);
            if (!dirosm.Exists)
                dirosm = new DirectoryInfo(Path.GetTempPath());


            // The description string itself becomes the folder name, and the folder is created if
            // missing.
            var dirbingSat = Path.Combine(dirosm.FullName, _baselayer);
            Directory.CreateDirectory(dirbingSat);

            var mc = new MultiCache(new FileCache(dirbingSat, "png"));
            if (_baselayer == Properties.Settings.Default.BING_AERIAL_DESCRIPTION)
            {
                baselayer = ConstructBingLayer(BingMapType.Aerial, Properties.Settings.Default.BING_AERIAL_DESCRIPTION, mc);
            }
            else if (_baselayer == Properties.Settings.Default.BING_HYBRID_DESCRIPTION)
            {
                baselayer = ConstructBingLayer(BingMapType.Hybrid, Properties.Settings.Default.BING_HYBRID_DESCRIPTION, mc);
            }
            else if (_baselayer == Properties.Settings.Default.BING_ROADS_DESCRIPTION)
            {
                baselayer = ConstructBingLayer(BingMapType.Roads, Properties.Settings.Default.BING_ROADS_DESCRIPTION, mc);
            }
            else if (_baselayer == Properties.Settings.Default.OSM_DESCRIPTION)
            {
                // OSM tiles use a TMS request over the inverted spherical-Mercator schema and
                // select EPSG900913.
                var requestosm = new TelvirenWebTileProvider(new TmsRequest(new Uri("http://b.tile.openstreetmap.org"), "png", null), mc);
                var source = new TelvirenTileSource(requestosm, new SphericalMercatorInvertedWorldSchema());
                baselayer = new TelvirenTileLayer(source, Properties.Settings.Default.OSM_DESCRIPTION);
                _mapcoordinatesystem = EPSG900913;
            }
            else if (_baselayer == Properties.Settings.Default.GOOGLE_MAPS_SATELLITE)
            {
                // Google layers share the same cache setup and select EPSG3785.
                baselayer = GoogleProvider.Create(GoogleMapType.GoogleSatellite, mc);
                _mapcoordinatesystem = EPSG3785;
            }
            else if (_baselayer == Properties.Settings.Default.GOOGLE_MAPS_LABELS)
            {
                baselayer = GoogleProvider.Create(GoogleMapType.GoogleLabels, mc);
                _mapcoordinatesystem = EPSG3785;
            }
            else if (_baselayer == Properties.Settings.Default.GOOGLE_MAPS_MAP)
            {
                baselayer = GoogleProvider.Create(GoogleMapType.GoogleMap, mc);
                _mapcoordinatesystem = EPSG3785;
            }
            else if (_baselayer == Properties.Settings.Default.GOOGLE_MAPS_TERRAIN)
            {
                baselayer = GoogleProvider.Create(GoogleMapType.GoogleTerrain, mc);
                _mapcoordinatesystem = EPSG3785;
            }
            else
                throw new Exception("unsupported maptype: " + _baselayer);
            return baselayer;
        }

        /// <summary>
        /// Uses the staging or the production Bing endpoint depending on the BING_STAGING setting,
        /// with the token from settings and the Bing tile schema. It sets the map projection to
        /// EPSG3785 as a side effect.
        /// </summary>
        private TelvirenTileLayer ConstructBingLayer(BingMapType type, string name, MultiCache cache)
        {
            var requestKey = Core.Maps.SMap.Properties.Settings.Default.BING_STAGING
                ? BingRequest.UrlBingStaging
                : BingRequest.UrlBing;
            var requestbing =
                new TelvirenWebTileProvider(
                    new BingRequest(
                        requestKey,
                        Properties.Settings.Default.BING_TOKEN, type),
                    cache);

            var layer = new TelvirenTileLayer(new TelvirenTileSource(requestbing, new BingSchema()), name);
            _mapcoordinatesystem = EPSG3785;
            return layer;
        }

        /// <summary>
        /// Asks the renderer for a fresh layer and puts it in place of the first layer with the
        /// same name. If no layer has that name, nothing is added and pos stays -1.
        /// </summary>
        private void RebuildMap(ICanProvideSharpLayer layer)
        {
            var realLayer = layer.GetSharpMapLayer(this);

            //Remove layer
            if (Map != null && Map.Layers != null)
            {
                var pos = -1;
                lock (Map.Layers)
                {
                    for (var i = 0; i < Map.Layers.Count; i++)
                    {
                        if (Map.Layers[i].LayerName.Equals(realLayer.LayerName))
                        {
                            Map.Layers[i] = realLayer;
                            pos = i;
                            break;
                        }
                    }

                    // Set inside the lock, so Tick redraws after any per-layer rebuild, even one
                    // that replaced nothing.
                    _isDirty = true;

                    if (Map.Layers.Count > 0)
                    {
                        // If realLayer was not in the list, SwapLayers finds no position for it
                        // and nothing moves.
                        if (realLayer.LayerName.StartsWith("cursor") && Map.Layers.Last() != realLayer)
                        {
                            //la puse al final para que se pintara encima de todas mis layers
                            SwapLayers(Map.Layers.Last(), realLayer);
                        }
                        // A tif layer is moved down to the first slot that holds neither a tif nor
                        // the base layer, so it draws under the other overlays. If no match was
                        // found, pos is -1 and no swap happens; if no such slot exists, the layer
                        // keeps its place.
                        if (realLayer.LayerName.EndsWith("tif", StringComparison.InvariantCultureIgnoreCase))
                        {
                            //la puse independediente del tipo de la baselayer, porque sino cuando la
                            //baselayer es osm, el tif se dibuja bien. pero el resto de capas no
                            var pos1 = Map.Layers.Select((item, index) => new { Item = item, Index = index })
                                .FirstOrDefault(i => !i.Item.LayerName.EndsWith("tif")
                                    && i.Item.LayerName != _baselayer)?.Index ?? pos;
                            // Example: for [base, a.tif, roads, new.tif] with new.tif at pos 3 and
                            // the first layer named as _baselayer, the first qualifying slot is
                            // roads at 2. Since 2 < 3 they swap, giving [base, a.tif, new.tif,
                            // roads].
                            if (pos1 < pos)
                            {
                                SwapLayers(Map.Layers[pos1], Map.Layers[pos]);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Positions are found by reference. If either layer is absent nothing changes, and passing
        /// the same layer twice swaps it with itself. Callers hold the Map.Layers lock.
        /// </summary>
        private void SwapLayers(SharpMap.Layers.ILayer first, SharpMap.Layers.ILayer second)
        {
            var pos1 = -1;
            var pos2 = -1;

            for (var i = 0; i < Map.Layers.Count; ++i)
            {
                if (Map.Layers[i] == first)
                    pos1 = i;
                if (Map.Layers[i] == second)
                    pos2 = i;
            }
            if (pos1 >= 0 && pos2 >= 0)
            {
                Map.Layers[pos1] = second;
                Map.Layers[pos2] = first;
            }
        }

        private void RebuildMap()
        {
            // _buildMapLock serializes full rebuilds. Per-layer rebuilds take only the Map.Layers
            // lock, which each add here takes too.
            lock (_buildMapLock)
            {
                // The map is cleared, the base layer goes in first so it draws underneath, then
                // the renderer layers are added in provider order with the FOV layer last.
                // GetBaseLayer can switch the projection before the renderers are asked for their
                // layers, so they are built against the new projection.
                RemoveAllLayers();
                // An unsupported base-layer description throws here, after the layers were already
                // removed, and the exception leaves the rebuild.
                var baselayer = GetBaseLayer();
                if (baselayer != null)
                    lock (Map.Layers)
                        Map.Layers.Add(baselayer);

                using (var renderers = _rendererProvider.Get())
                {
                    var items = renderers.Renderers.OfType<ICanProvideSharpLayer>().ToList();
                    if (_rendererProvider.FovRenderer != null)
                    {
                        items.Add(_rendererProvider.FovRenderer);
                    }

                    foreach (ICanProvideSharpLayer layer in items)
                    {
                        try
                        {
                            // A renderer that fails to build is written to the console and
                            // skipped. The remaining layers are still added.
                            var sharpLayer = layer.GetSharpMapLayer(this);
                            lock (Map.Layers)
                                Map.Layers.Add(sharpLayer);
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex);
                        }
                    }
                }
                _isDirty = true;
                
            }
        }
        

        /// <summary>
        /// Adds a vector layer named "FDO" over the given connection and feature class, transformed
        /// from WGS 84 to the current projection, and refreshes the MapBox directly. The layer is
        /// not known to the renderer provider, so the next full rebuild removes it.
        /// </summary>
        public void AddFdoLayer(IConnection connection, FeatureClass fc)
        {
            lock (Map.Layers)
            {
                VectorLayer layer = new VectorLayer("FDO");
                layer.DataSource = new FdoVectorProvider(connection, fc);
                layer.SRID = layer.DataSource.SRID;
                var ctfact = new CoordinateTransformationFactory();
                layer.CoordinateTransformation = ctfact.CreateFromCoordinateSystems(this.EPSG4326, this._mapcoordinatesystem);
                Map.Layers.Add(layer);
                _mapcontrol.Refresh();
            }
        }
        /// <summary>
        /// Hands the caller a downloader bound to this control and the given extent.
        /// </summary>
        public ITileDownloader GetTileDownloader(Envelope extent)
        {
            return new SharpMapTileDownloader(this, extent);
        }

        /// <summary>
        /// Does nothing for a missing folder, or when the layer named by BaseLayer is not a tile
        /// layer. Otherwise a png file cache on the folder combined with the layer name is added to
        /// that layer's cache list.
        /// </summary>
        public void AddPathToCache(string path)
        {
            if (!Directory.Exists(path))
                return;

            var tile = Map.Layers[BaseLayer] as TelvirenTileLayer;
            if (tile != null)
            {
                var cache = new TelvirenFileCache(Path.Combine(path, tile.LayerName), "png");
                tile.TileSource.TelvirenWebTileProvider.Cache.AddCache(cache);

            }
        }

        public void RemovePathFromCache(string path)
        {
            // Looks up the base layer by the current BaseLayer name. Unlike AddPathToCache, this
            // does not check that the folder exists.
            var tile = Map.Layers[BaseLayer] as TelvirenTileLayer;
            if (tile != null)
            {
                // Caches are matched on the <path>/<layer name> directory that AddPathToCache gave
                // them, ignoring case. The list is copied first because caches are removed while
                // iterating.
                foreach (var cache in tile.TileSource.TelvirenWebTileProvider.Cache.Caches.OfType<TelvirenFileCache>().Where(x => x.Directory != null && x.Directory.Equals(Path.Combine(path, tile.LayerName),StringComparison.OrdinalIgnoreCase)).ToList())
                {
                    tile.TileSource.TelvirenWebTileProvider.Cache.RemoveCache(cache);
                }
            }
        }
        #endregion
        public void MeasurementModeChanged(object sender, IMeasurementModeChangedEventArgs args)
        {

        }

        public void SetMapControlActiveTool(MapBox.Tools setting, bool delay)
        {
            // A switch back to Pan can be delayed 2 seconds on a background thread, after which it
            // applies the tool without delay on the UI thread. Other tools apply at once.
            if (delay && setting == MapBox.Tools.Pan)
            {
                new Thread(() =>
                {
                    Thread.Sleep(2000);
                    // Runs back on the UI thread and calls this method again without delay, so the
                    // tool is applied after the pause.
                    BeginInvoke((MethodInvoker)delegate { SetMapControlActiveTool(setting, false); });
                }) { Name = "SetMapControlActiveTool-Thread" }.Start();
                return;
            }
            _mapcontrol.ActiveTool = setting;
            // With no MapBox tool active, the cursor manager's current cursor is applied to the
            // map.
            if (_mapcontrol.ActiveTool == MapBox.Tools.None)
            {
                _mapcontrol.Cursor = _cursorManager.CurrentCursor;
            }
        }


        /// <summary>
        /// Tools that block map panning switch the MapBox to no tool. All other tools restore Pan
        /// at once.
        /// </summary>
        private void OnActiveToolChanged(object sender, EventArgs e)
        {
            SetMapControlActiveTool(_toolsManager.ActiveTool.BlocksMapPanning ? MapBox.Tools.None : MapBox.Tools.Pan, false);
        }
    }
}
