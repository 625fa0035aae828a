/*
 * Connects a recording's persistence provider to four tabs: a recording summary, extraction and
 * matching settings, feature graphs, and camera estimation. Text boxes are parsed into camera-id
 * and frame-range lists, which reach the host through the public delegates (GetConnection,
 * CreateDB, ExtractCamIds, ExtractFrames, StoreDescriptors). During matching, the host pushes
 * features in through AddList/Add. These keep a sliding window of frames for one camera and hand
 * the oldest frame plus the newer ones to FeatureMatchAndStore. Camera estimation runs a stack of
 * DBMatchChain objects one at a time, each one starting the next through the NextChain callback.
 * Progress methods check InvokeRequired, so worker threads can call them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telviren.DataHandling.Interfaces;
using Telviren.DataHandling.ORM.BasicQueries;
using Telviren.DataHandling.ORM.BasicTypes;
using Core.Models.Types;
using Core.Utils.Types;
using ZedGraph;
using Button = System.Windows.Forms.Button;
using CheckBox = System.Windows.Forms.CheckBox;
using Control = System.Windows.Forms.Control;
using DialogResult = System.Windows.Forms.DialogResult;
using GroupBox = System.Windows.Forms.GroupBox;
using MethodInvoker = System.Windows.Forms.MethodInvoker;
using ProgressBar = System.Windows.Forms.ProgressBar;
using TabPage = System.Windows.Forms.TabPage;

namespace Telviren.Vision.FeatureMatching
{
    public partial class FeatureMatchingForm : Form
    {
        #region public fields

        /// <summary>
        /// Will be called when a new persistence provider is needed
        /// </summary>
        public Func<IPersistenceProvider> GetConnection;

        /// <summary>
        /// Will be called when a database needs to be created.
        /// </summary>
        public Action CreateDB;

        /// <summary>
        /// Will be called when the camera Ids that shall be extracted change.
        /// </summary>
        public Action<List<int>> ExtractCamIds;

        /// <summary>
        /// Will be called when the frames that shall be extracted change.
        /// </summary>
        public Action<List<Pair<int, int>>> ExtractFrames;

        /// <summary>
        /// Will be called when we want to store our feature descriptors.
        /// </summary>
        public Action<bool> StoreDescriptors;

        public int StartFrame { get; set; }
        public int StopFrame { get; set; }
        public int CurrentFrame { get; set; }
        /// <summary>
        /// The only camera whose features AddList forwards; UpdateMatching sets it to the first id
        /// in the matching list.
        /// </summary>
        public int CurrentCam { get; set; }
        /// <summary>
        /// Window size for Add; UpdateMatching sets it from textBoxMatchNumFrames, and
        /// buttonCameEstStart_Click also overwrites it.
        /// </summary>
        public int NrOfFrameComparisons { get; set; }
        #endregion

        #region private fields

        private CameraServerConfiguration _cameraServerConfiguration;
        /// <summary>
        /// Created in the Provider setter and null until then, so the graph and reload buttons need
        /// Provider set first.
        /// </summary>
        private PersistenceProviderZedGraphHelper _ppHelper;

        private IPersistenceProvider _provider;
        /// <summary>
        /// Sliding window of (camera id, features) pairs; once full it holds NrOfFrameComparisons +
        /// 1 entries, oldest first.
        /// </summary>
        private LinkedList<Pair<int, List<PersistableSurfFeature>>> _data;

        /// <summary>
        /// Parsed from the extraction boxes and reset to null when extraction is switched off.
        /// </summary>
        private List<int> _camsToExtract;
        private List<Pair<int, int>> _framesToExtract;
        /// <summary>
        /// Pending camera-estimation chains; being a stack, the last frame range entered runs
        /// first.
        /// </summary>
        private Stack<DBMatchChain> _myDBMatchChain;
        private bool _extractionEnabled;

        /// <summary>
        /// Parsed from textBoxMatchCamId; its first element becomes CurrentCam.
        /// </summary>
        private List<int> _matchingCams;
        private List<Pair<int, int>> _matchingFrames;
        /// <summary>
        /// Gate for Add; nothing is queued while false.
        /// </summary>
        private bool _matchingEnabled;
        /// <summary>
        /// Points at OpenWorkDir of the chain most recently popped by NextChain.
        /// </summary>
        private Action _openWorkingDir;
        /// <summary>
        /// Replaced by a fresh instance on every UpdateMatching call.
        /// </summary>
        private FeatureMatchAndStore _matchAndStore;

        #endregion

        #region public properties

        /// <summary>
        /// Shown on the summary tab, which displays "error" when this is null.
        /// </summary>
        public String CurrentRecordingPath { get; set; }

        public CameraServerConfiguration CameraServerConf
        {
            get { return _cameraServerConfiguration; }
            set
            {
                _cameraServerConfiguration = value;
                // Every assignment is pushed straight into the camera properties control.
                cameraProperties1.CameraServerConfig(_cameraServerConfiguration);
            }
        }
        public IPersistenceProvider Provider { 
            get { return _provider; } 
            set { 
                _provider = value;
                // Each new provider gets a fresh graph helper, so graph data comes from the
                // current connection.
                _ppHelper = new PersistenceProviderZedGraphHelper(_provider);
            } 
        }
        public bool Stop { get; set; }

        #endregion

        #region colors

        private Color GOOD = Color.Green, FAIL = Color.Red;

        /// <summary>
        /// Curves and pie slices take colors by index modulo the list size, so the seventh camera
        /// reuses Red.
        /// </summary>
        public List<Color> _colors = new List<Color>() { Color.Red, Color.Green, Color.Blue, Color.Cyan, Color.DarkRed, Color.DodgerBlue };

        #endregion

        #region construction

        public FeatureMatchingForm()
        {
            InitializeComponent();
            StartFrame = 1;
            StopFrame = -1;
            // Keeps _matchAndStore non-null before matching is first enabled.
            _matchAndStore = new FeatureMatchAndStore();
        }

        #endregion

        #region provider connection

        /// <summary>
        /// A connection here means only that Provider is non-null.
        /// </summary>
        private bool HasConnection()
        {
            return Provider != null;
        }

        /// <summary>
        /// Asks the host for a provider when the delegate is wired; assigning through Provider also
        /// rebuilds _ppHelper.
        /// </summary>
        private bool GetNewConnection()
        {
            if (GetConnection != null)
                Provider = GetConnection();
            return HasConnection();
        }

        #endregion

        #region tabControl actions

        /// <summary>
        /// Tabs are matched by caption text, so renaming the first tab in the designer would stop
        /// the summary refresh.
        /// </summary>
        private void tabControl_Click(object sender, EventArgs e)
        {
            switch (tabControl.SelectedTab.Text)
            {
                case "1) Recording Summary":
                    RecordingSummaryTab();
                    break;
            }
        }

        #endregion

        #region input checking

        /// <summary>
        /// "1,2,3" yields [1,2,3]; an empty part, as in "" or "1,,2", makes int.Parse throw, so the
        /// result is false with output null.
        /// </summary>
        private bool ExtractCamsFromString(string input, out List<int> output)
        {
            output = null;
            try
            {
                string[] cams = input.Split(',');
                output = cams.Select(str => int.Parse(str)).ToList();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// "1-10,20-30" yields (1,10),(20,30); a part without '-' throws on index 1 and returns
        /// false, and "1-2-3" silently uses only 1 and 2.
        /// </summary>
        private bool ExtractFramesFromString(string input, out List<Pair<int, int>> output)
        {
            output = null;
            try
            {
                string[] frames = input.Split(',');
                output = frames.Select(pair => new Pair<int,int>(Int32.Parse(pair.Split('-')[0]), Int32.Parse(pair.Split('-')[1]))).ToList();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        #endregion

        #region update recording infromation

        /// <summary>
        /// A failed query is swallowed and leaves locations null, which the summary shows the same
        /// way as an empty database.
        /// </summary>
        private void RecordingSummaryTab()
        {
            List<PersistableLocationRow> locations = null;
            if (HasConnection() || GetNewConnection())
            {
                try
                {
                    var bt = new BasicTypeQuerier(Provider);
                    locations = bt.Locations();
                }
                catch (Exception)
                {}
            }
            UpdateRecordingSummary(locations);
        }

        /// <summary>
        /// Marshals synchronously. With no locations, only the create button is enabled and the
        /// other labels keep their old text. Otherwise the location count is shown as the frame
        /// count, and the date range as the first and last Stamp in list order.
        /// </summary>
        private void UpdateRecordingSummary(List<PersistableLocationRow> locations)
        {
            if (buttonCreateDb.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() => UpdateRecordingSummary(locations)));
                return;
            }

            if (locations == null || locations.Count == 0)
            {
                buttonCreateDb.Enabled = true;
            }
            else
            {
                buttonCreateDb.Enabled = false;
                labelTargetStatus.Text = "Connected";
                labelRecSumNumFrames.Text = locations.Count.ToString();
                labelRecSumDate.Text = locations.First().Stamp + " :: " + locations.Last().Stamp;
            }
            labelRecording.Text = CurrentRecordingPath != null ? CurrentRecordingPath : "error";
        }
        private void buttonCreateDb_Click(object sender, EventArgs e)
        {
            if(CreateDB != null)
                CreateDB();
            // Re-reads the summary so the labels reflect the database the host just created.
            RecordingSummaryTab();
        }
        #endregion
        
        #region matching progress

        /// <summary>
        /// The overall bar runs 0..numberOfFrames and the single-match bar 0..length; BeginInvoke
        /// returns without waiting for the UI thread.
        /// </summary>
        private void InitProgressBars(int numberOfFrames, int length)
        {
            if (progressBarOverall.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(() => InitProgressBars(numberOfFrames, length)));
                return;
            }
            progressBarOverall.Minimum = 0;
            progressBarOverall.Maximum = numberOfFrames;
            progressBarOverall.Value = 0;

            progressBarSingleMatch.Minimum = 0;
            progressBarSingleMatch.Maximum = length;
            progressBarSingleMatch.Value = 0;
        }

        /// <summary>
        /// label3 serves only as a thread check. The count must lie inside the range set by
        /// InitProgressBars, or ProgressBar throws on the UI thread.
        /// </summary>
        public void UpdateSubMatch(int count)
        {
            if (label3.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(() => UpdateSubMatch(count)));
                return;
            }
            progressBarSingleMatch.Value = count;
        }

        /// <summary>
        /// Same threading and range rule as UpdateSubMatch, applied to the overall bar.
        /// </summary>
        public void UpdateMatch(int count)
        {
            if (label3.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(() => UpdateMatch(count)));
                return;
            }
            progressBarOverall.Value = count;
        }

        #endregion

        #region Updates

        /// <summary>
        /// Passing null to both host callbacks signals that extraction is off; when on, the parsed
        /// lists themselves are handed over.
        /// </summary>
        private void UpdateExtractionOperator()
        {
            if (!_extractionEnabled)
            {
                if(ExtractCamIds != null)
                    ExtractCamIds(null);
                if(ExtractFrames != null)
                    ExtractFrames(null);
            }
            else
            {
                if(ExtractCamIds != null)
                    ExtractCamIds(_camsToExtract);

                if(ExtractFrames != null)
                    ExtractFrames(_framesToExtract);
            }
        }

        /// <summary>
        /// Each call flips the state. Turning extraction on copies the extraction text into the
        /// matching boxes, so matching defaults to the same cameras and frames. The button turns
        /// green for on and red for off.
        /// </summary>
        private void UpdateExtraction()
        {
            if (textBoxExtractCams.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() => UpdateExtraction()));
                return;
            }
            _extractionEnabled = !_extractionEnabled;
            if (_extractionEnabled)
            {
                textBoxMatchCamId.Text = textBoxExtractCams.Text;
                textBoxMatchFrames.Text = textBoxExtractFrames.Text;
            }
            else
            {
                _framesToExtract = null;
                _camsToExtract = null;
            }

            UpdateExtractionOperator();

            buttonEnableExtraction.BackColor = _extractionEnabled ? Color.Green : Color.Red;
        }

        /// <summary>
        /// Each toggle, on or off, rebuilds _matchAndStore and empties _data, so a re-enabled
        /// matcher starts with an empty window. A non-numeric frame count parses as 0, which gives
        /// a one-frame window and empty comparison lists.
        /// </summary>
        private void UpdateMatching()
        {
            if (textBoxExtractCams.InvokeRequired)
            {
                this.Invoke (new MethodInvoker(()=> UpdateMatching()));
                return;
            }
            // ExtractCamsFromString succeeded before this runs, and Split always yields at least
            // one part, so the list is non-empty.
            CurrentCam = _matchingCams.First();
            int nr;
            Int32.TryParse(textBoxMatchNumFrames.Text, out nr);
            NrOfFrameComparisons  = nr;

            _matchAndStore = new FeatureMatchAndStore();
            _matchAndStore.DataHandler = Provider;
            _matchAndStore.NrOfComparisons = NrOfFrameComparisons;
            _data = new LinkedList<Pair<int, List<PersistableSurfFeature>>>();
            _matchingEnabled = !_matchingEnabled;
            
            buttonEnableMatching.BackColor = _matchingEnabled ? Color.Green : Color.Red;
        }
        /// <summary>
        /// Both fields are written during parsing even when toggling does not happen. A failed
        /// frames parse leaves _framesToExtract null, and the host is not notified.
        /// </summary>
        private void buttonEnableExtraction_Click(object sender, EventArgs e)
        {
            try
            {
                if (ExtractCamsFromString(textBoxExtractCams.Text, out _camsToExtract) && ExtractFramesFromString(textBoxExtractFrames.Text, out _framesToExtract))
                {
                    UpdateExtraction();
                }
            }
            catch (Exception)
            {}
        }
        
        private void checkBoxStoreDescriptors_CheckedChanged(object sender, EventArgs e)
        {
            // Forwarded on every change, including unchecking.
            if(StoreDescriptors != null)
                StoreDescriptors(this.checkBoxStoreDescriptors.Checked);
        }
        
        private void buttonEnableMatching_Click_1(object sender, EventArgs e)
        {
            try
            {
                // Parses into the matching fields before toggling; on failure, matching state is
                // left as it was.
                if (ExtractCamsFromString(textBoxMatchCamId.Text, out _matchingCams) && ExtractFramesFromString(textBoxMatchFrames.Text, out _matchingFrames))
                {
                    UpdateMatching();
                }
            }
            catch (Exception)
            {}
            
        }    

        /// <summary>
        /// Ignores a null list and every camera except CurrentCam; only the first matching pair is
        /// used.
        /// </summary>
        public void AddList(List<Pair<int, List<PersistableSurfFeature>>> newFeatures)
        {
            if (newFeatures == null)
                return;
            var current = newFeatures.Where(x => x.first == CurrentCam);
            if (current.Any())
                Add(current.First());
        }

        /// <summary>
        /// With NrOfFrameComparisons = 5, the third frame added calls Process with frame 1 against
        /// frames 2 and 3. Once six frames are held, each new frame drops the oldest, so frame 2
        /// becomes the reference for frames 3 to 7.
        /// </summary>
        public void Add(Pair<int, List<PersistableSurfFeature>> newFeatures)
        {
            // Nothing is queued while matching is off, and _data stays null until UpdateMatching
            // runs. Frames without features are skipped so they never take a window slot.
            if (_data == null || !_matchingEnabled || newFeatures.second.Count == 0)
                return;
            // Dropping the oldest before appending holds the window at NrOfFrameComparisons + 1
            // entries once full.
            if (_data.Count == NrOfFrameComparisons + 1)
                _data.RemoveFirst();

            _data.AddLast(newFeatures);
            
            // do the heavy lifting
            var compList = new List<List<PersistableSurfFeature>>();
            // Starts at 1 because entry 0 is the reference frame; ElementAt walks the linked list
            // from the head on each step.
            for (int i = 1; i != _data.Count; i++)
            {
                compList.Add(_data.ElementAt(i).second);
            }

            // Runs synchronously on the caller's thread, with the newer frames in arrival order.
            _matchAndStore.Process(_data.First().second, compList);

        }

        #endregion

        #region Drawing

        private void SetSize(ZedGraphControl zgc)
        {
            zgc.Location = new Point(10, 10);
            // A 912x711 client area gives a 892x691 graph with a 10-pixel margin on each side.
            zgc.Size = new Size(ClientRectangle.Width - 20,
                                    ClientRectangle.Height - 20);
        }

        /// <summary>
        /// Refreshes when asked or when the helper has no cached data; keys are used below as
        /// camera ids, values as points per frame.
        /// </summary>
        private Dictionary<int, PointPairList> GetData(bool refresh)
        {
            if (refresh || _ppHelper.FeaturesPerFramePerCamData() == null ||
                _ppHelper.FeaturesPerFramePerCamData().Count == 0)
                _ppHelper.Refresh();
            return _ppHelper.FeaturesPerFramePerCamData();
        }

        /// <summary>
        /// Builds a new control with the designer's layout and adds it to tabPageInfo; the field
        /// then refers to this new control.
        /// </summary>
        private void newPane()
        {
            zedGraphControl = new ZedGraphControl();
            zedGraphControl.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            zedGraphControl.ImeMode = System.Windows.Forms.ImeMode.Off;
            zedGraphControl.Location = new System.Drawing.Point(7, 120);
            zedGraphControl.Margin = new System.Windows.Forms.Padding(3, 23, 3, 3);
            zedGraphControl.Name = "zedGraphControl";
            zedGraphControl.ScrollGrace = 0D;
            zedGraphControl.ScrollMaxX = 0D;
            zedGraphControl.ScrollMaxY = 0D;
            zedGraphControl.ScrollMaxY2 = 0D;
            zedGraphControl.ScrollMinX = 0D;
            zedGraphControl.ScrollMinY = 0D;
            zedGraphControl.ScrollMinY2 = 0D;
            zedGraphControl.Size = new System.Drawing.Size(866, 482);
            zedGraphControl.TabIndex = 0;
            tabPageInfo.Controls.Add(zedGraphControl);
        }

        /// <summary>
        /// Draws one line per camera; AxisChange rescales the axes to the new curves before
        /// repainting.
        /// </summary>
        private void camFeaturesPerFrame_Click(object sender, EventArgs e)
        {
            GraphPane myPane = zedGraphControl.GraphPane;

            myPane.CurveList.Clear();

            myPane.Title.Text = "Number of Features in a recording";
            myPane.XAxis.Title.Text = "Frame Nr";
            myPane.YAxis.Title.Text = "Number of Features extracted";

            Dictionary<int, PointPairList> data = GetData(false);
            int cnt = 0;
            foreach (var pair in data)
            {
                myPane.AddCurve("CamId :" + pair.Key, pair.Value, _colors[cnt % _colors.Count], SymbolType.None);
                cnt++;
            }

            zedGraphControl.AxisChange();
            zedGraphControl.Update();
            zedGraphControl.Invalidate();
        }

        /// <summary>
        /// Each slice is one camera's total: per-frame Y values 100, 120 and 80 give a slice of
        /// 300.
        /// </summary>
        private void buttonFeaturesPie_Click(object sender, EventArgs e)
        {
            GraphPane myPane = zedGraphControl.GraphPane;

            myPane.CurveList.Clear();

            Dictionary<int, PointPairList> data = GetData(false);
            
            myPane.Title.Text = "Relation of features and cameras";
            int cnt = 0;
            foreach (var pair in data)
            {
                myPane.AddPieSlice(pair.Value.Sum(x => x.Y), _colors[cnt % _colors.Count], 0, "CamId :" + pair.Key);
                cnt++;
            }
            
            zedGraphControl.AxisChange();
            zedGraphControl.Update();
            zedGraphControl.Invalidate();
        }

        private void ReloadButton_Click(object sender, EventArgs e)
        {
            // Refreshes cached data without redrawing; the next Graph or Pie click shows it.
            _ppHelper.Refresh();
        }
        #endregion

        #region CamEstimation
        /// <summary>
        /// Throws on the first invalid box. The camera box must hold one integer, not a comma list.
        /// The exception is not caught in buttonCameEstStart_Click.
        /// </summary>
        private CameraProperties getCameraProp()
        {
            double focLen;
            uint width, height;
            int camId;
            CameraProperties props = new CameraProperties();
            if (!Double.TryParse(textBoxCamEstFocalLen.Text, out focLen))
                throw new Exception("Invalid Focal Length");
            if (!UInt32.TryParse(textBoxCamEstWidth.Text, out width))
                throw new Exception("Invalid Width");
            if (!UInt32.TryParse(textBoxCamEstHeight.Text, out height))
                throw new Exception("Invalid Height");
            if (!int.TryParse(textBoxCameEstCamIds.Text, out camId))
                throw new Exception("Invalid Camera");
            props.Width =  width;
            props.Height = height;
            props.FocalLength = focLen;
            props.id = camId;
            return props;
        }

        /// <summary>
        /// Reads the chain length from textBoxMatchNumFrames. "1-100,200-300" pushes two chains,
        /// and 200-300 runs first. If either parse fails, the stack is still replaced, but with an
        /// empty one.
        /// </summary>
        private void buttonCameEstStart_Click(object sender, EventArgs e)
        {
            List<Pair<int, int>> framesIn;
            int matchLen;

            bool matchLenPres = int.TryParse(textBoxMatchNumFrames.Text, out matchLen);
            _myDBMatchChain = new Stack<DBMatchChain>();
            if (ExtractFramesFromString(textBoxCameEstFrames.Text, out framesIn))
            {
                if (matchLenPres)
                {
                    NrOfFrameComparisons = matchLen;
                    foreach (var frame in framesIn)
                    {
                        DBMatchChain dbMatch = new DBMatchChain();

                        dbMatch.PersistenceProvider = Provider;
                        dbMatch.SetCamProperties(getCameraProp());
                        dbMatch.FrameDone = progressBarCamEstLoadDb_update;
                        dbMatch.MatchLength(NrOfFrameComparisons);
                        dbMatch.From(frame.first);
                        dbMatch.To(frame.second);
                        _myDBMatchChain.Push(dbMatch);
                    }
                    // Starting with null runs the first chain without calling CameraPositions.
                    NextChain(null);
                }
            }
        }

        /// <summary>
        /// Given to EstimateCameras as its completion callback. Each finished chain gets
        /// CameraPositions, and then the next one is popped. The run ends when the stack is empty.
        /// </summary>
        public void NextChain(DBMatchChain chain)
        {
            if (chain != null)
                chain.CameraPositions();
            if (_myDBMatchChain.Count > 0)
            {
                var tmp = _myDBMatchChain.Pop();
                _openWorkingDir = new Action(tmp.OpenWorkDir);

                progressBarCamEstLoadDb_init(tmp.From(), tmp.To());
                tmp.EstimateCameras(NextChain);
            }
        }

        public void progressBarCamEstLoadDb_init(int min, int max)
        {
            if (progressBarCamEstLoadDb.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() => progressBarCamEstLoadDb_init(min, max)));
                return;
            }
            progressBarCamEstLoadDb.Minimum = min;
            // The maximum is one above the range end: range 1..100 gives a bar from 1 to 101.
            progressBarCamEstLoadDb.Maximum = max + 1;
        }

        public void progressBarCamEstLoadDb_update(int num)
        {
            if (progressBarCamEstLoadDb.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() => progressBarCamEstLoadDb_update(num)));
                return;
            }
            // num must lie within the range set by progressBarCamEstLoadDb_init.
            progressBarCamEstLoadDb.Value = num;
        }



        #endregion

        private void buttonCameraEstOpenWD_Click(object sender, EventArgs e)
        {
            // Does nothing until NextChain has popped a chain.
            if(_openWorkingDir != null)
                _openWorkingDir();
        }
    }
}
