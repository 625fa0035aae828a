/*
 * Runs an export on a BackgroundWorker: batches from the request's reader are reprojected, passed
 * through each feature transform in order and written to the request's writer, while details,
 * counts and errors collect in a report. Cancel asks the work to stop between batches. Worker
 * progress and completion are re-raised as this object's own events, and the reader and writer are
 * disposed when the work ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Core.Utils.Gis;
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using NetTopologySuite.Features;

namespace Core.Layers.IO.Export
{
    public class Exporter : ILayerTransaction
    {
        public event LayerTransactionChangedEventHandler ProgressChanged;
        public event LayerTransactionCompletedEventHandler RunWorkerCompleted;

        private LayerTransactionReport _report = new LayerTransactionReport();
        public ILayerTransactionReport Report { get { return _report; } }

        public string Name { get; private set; }
        public bool Canceled { get; private set; }
        public bool Completed { get; private set; }
        public bool Error { get; private set; }

        public IFeatureReader Reader { get { return _request.Reader; } }
        public IFeatureWriter Writer { get { return _request.Writer; } }
        

        #region Private fields

        /// <summary>
        /// Batch size; a batch shorter than this is taken to be the last, so with 250 features the
        /// loop reads 105, 105 and 40 and then stops, while with exactly 210 it needs a third,
        /// empty read to stop.
        /// </summary>
        private const int READS_PER_CYCLE = 105;

        private int _read;
        private int _transformed;
        private IProjectionTransform _transform;

        private ExportRequest _request;
        private BackgroundWorker _worker;

        #endregion

        public Exporter(ExportRequest request)
        {
            _worker = new BackgroundWorker()
            {
                WorkerSupportsCancellation = true
            };
            _worker.WorkerReportsProgress = true;
            _worker.ProgressChanged += new ProgressChangedEventHandler(_worker_ProgressChanged);
            _worker.RunWorkerCompleted +=new RunWorkerCompletedEventHandler(_worker_RunWorkerCompleted);
            _worker.DoWork +=new DoWorkEventHandler(Work);
            _request = request;
            Name = _request.Writer.ToString();
        }

        #region Private members

        /// <summary>
        /// Ignores the percentage passed by the worker and reports the running read count instead.
        /// </summary>
        private void _worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (ProgressChanged != null)
            {
                ProgressChanged(this, new LayerTransactionChanged(_read));
            }

        }

        /// <summary>
        /// Completed is true whenever the run was not cancelled, including runs that ended with
        /// Error set, so listeners must check Error separately.
        /// </summary>
        private void _worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Completed = !e.Cancelled;
            Canceled = e.Cancelled;

            if (RunWorkerCompleted != null)
            {
                RunWorkerCompleted(this, new LayerTransactionCompleted(this, e));
            }
        }
        #endregion

        #region Public members

        /// <summary>
        /// RunWorkerAsync throws if the worker is still busy, so Start cannot overlap a running
        /// export.
        /// </summary>
        public void Start()
        {
            _worker.RunWorkerAsync();
        }

        /// <summary>
        /// Only requests cancellation; the loop checks it before each batch, so the current batch
        /// finishes first and completion then reports Cancelled.
        /// </summary>
        public void Cancel()
        {
            _worker.CancelAsync();
        }

        private void Work(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker bw = sender as BackgroundWorker;
            bool repeat = true;

            _report.Add(Reader);
            _report.Add(Writer);
            try
            {
                while (repeat)
                {
                    if (bw.CancellationPending)
                    {
                        //Reports the cancellation and stops the process
                        e.Cancel = true;
                        break;
                    }
                    try
                    {
                        //Read from Source
                        List<Feature> s_features = _request.Reader.Read(READS_PER_CYCLE).ToList();
                        
                        if (s_features.Count > 0)
                        {
                            //We have to calculate or resolve the projection only the first time
                            if (_transform == null)
                            {
                                EPSG inputepsg;
                                //Resolving the input projection
                                if (_request.Reader.Epsg == EPSG.UNKOWN)
                                {
                                    // When the reader reports no known EPSG, the provider infers
                                    // the input projection from this first batch.
                                    inputepsg = _request.ProjectionTransformProvider.Get(s_features);
                                }
                                else
                                {
                                    inputepsg = _request.Reader.Epsg;
                                }

                                //Resolving the output projection
                                _transform = _request.ProjectionTransformProvider.Get(inputepsg, _request.Writer.Epsg);
                            }
                            _read += s_features.Count;
                            
                            // The projection runs first, and any attribute definitions it adds are
                            // merged into the writer before each feature transform adds its own,
                            // batch after batch.
                            List<Feature> t_features = _transform.Transform(s_features).ToList();
                            _request.Writer.MergeAttributeDefinitions(_transform.AddedAttributeDefinitions);

                            foreach (var ft in _request.FeatureTransforms)
                            {
                                t_features = ft.Transform(t_features).ToList();
                                _request.Writer.MergeAttributeDefinitions(ft.AddedAttributeDefinitions);
                            }



                            _transformed += t_features.Count;
                            _request.Writer.Write(t_features);

                            // Totals are compared cumulatively, so once the counts diverge in one
                            // batch every later batch flags the error again; the export continues
                            // regardless.
                            if (_transformed != _read)
                            {
                                _report.ErrorOccured();
                            }
                        }

                        repeat = s_features.Count >= READS_PER_CYCLE;

                        bw.ReportProgress(0);

                    }
                    catch (Exception ex)
                    {
                        // An exception in reading, transforming or writing ends the loop after
                        // being logged and recorded, leaving already written batches in place.
                        Console.WriteLine(ex);
                        repeat = false;
                        Error = true;
                        _report.Add(ex);
                        _report.ErrorOccured();
                    }

                }
            }
            finally
            {
                _report.Add("Features Read : " + _read);
                _report.Add("Features Transformed : " + _transformed);
            }

            // Disposal runs once the loop stops, whether at end of data, on cancellation or after
            // a caught exception; a failure here is recorded and sets Error.
            try
            {
                //Clean up open resources.
                _request.Reader.Dispose();
                _request.Writer.Dispose();

            }
            catch (Exception exception)
            {
                _report.Add(exception);
                _report.ErrorOccured();
                Error = true;
            }
        }
        #endregion
    }
}
