/*
 * Reads direction readings from a serial port on a worker thread and raises TrackerUpdated with a
 * smoothed angle. The constructor opens the port from user settings, Start launches the worker,
 * and Stop ends it by setting a flag and closing the port. Each line must start with a configured
 * prefix followed by comma-separated angle=count fields. The fields are summed as weighted
 * vectors, and readings with too few counts are dropped. The remaining readings are summed over a
 * short queue before the angle, from 0 to 360 degrees, and the total count are raised.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;

using log4net;
using System.Globalization;

using Core.Visualizers.IRTracker.Properties;

namespace Core.Visualizers.IRTracker
{
    /// <summary>
    /// The angle is in degrees from 0 up to 360; strength is the summed count over the queued
    /// readings.
    /// </summary>
    public delegate void TrackerUpdatedDelegate(double angle, double strength);

    public class Tracker
    {
        private const string SERIALSTART = "";
        private static readonly ILog log = LogManager.GetLogger(typeof(RotateImage));

        /// <summary>
        /// stop is set by Stop and polled by Work; running is true while Work's loop is active, and
        /// Stop waits on it.
        /// </summary>
        private bool stop;
        private bool running;
        private SerialPort port;
        /// <summary>
        /// Holds one reading's summed vector and its total count.
        /// </summary>
        private class Point {
            public double X;
            public double Y;
            public int Occurences;
        }
        /// <summary>
        /// Invoked on the worker thread, so subscribers that touch UI must marshal.
        /// </summary>
        public TrackerUpdatedDelegate TrackerUpdated;
        private Thread _workerthread;
        private Thread _applicationthread;

        /// <summary>
        /// The port is opened immediately, so a bad port name fails here rather than in Start.
        /// Unparsable PARITY or STOPBITS settings throw from Enum.Parse.
        /// </summary>
        public Tracker(string portname)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("Constructor:" + portname);
            }

            _applicationthread = Thread.CurrentThread;

            Console.WriteLine("portname:{0}", portname, portname);
            Console.WriteLine("baudrate:{0}", Settings.Default.BAUDRATE);
            Console.WriteLine("parity:{0}", Settings.Default.PARITY);
            Console.WriteLine("databits:{0}", Settings.Default.DATABITS);
            Console.WriteLine("stopbits:{0}", Settings.Default.STOPBITS);
            
            port = new SerialPort(portname, Settings.Default.BAUDRATE, 
                (Parity)Enum.Parse(typeof(Parity),Settings.Default.PARITY),
                Settings.Default.DATABITS, 
                (StopBits)Enum.Parse(typeof(StopBits),Settings.Default.STOPBITS));


            if( port.IsOpen )
            {
                port.Close();
            }
            port.Open();

            stop = false;
            running = false;
        }

        /// <summary>
        /// Reopens the port if Stop closed it. Each call creates a new worker thread.
        /// </summary>
        public void Start()
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("Start");
            }
            stop = false;
            if (!port.IsOpen)
            {
                port.Open();
            }
            _workerthread = new Thread(Work);
            _workerthread.Start();
        }

        /// <summary>
        /// Closing the port makes a blocked ReadLine throw, and Work then sees the port closed and
        /// exits. Stop polls up to 10 times, 100 ms apart, and aborts the thread if it is still
        /// running.
        /// </summary>
        public void Stop()
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("Stop");
            }
            stop = true;
            int retries = 0;
            while (running && retries < 10)
            {
                port.Close();
                Thread.Sleep(100);
                retries++;
            }
            if (retries >= 10)
            {
                _workerthread.Abort();
            }
            _workerthread = null;
        }

        public void Work()
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("Work");
            }
            
            running = true;
            Queue<Point> pointqueue = new Queue<Point>();
            while( !stop )
            {
                string str = null;
                try
                {
                    str = port.ReadLine();
                }
                catch( Exception e )
                {
                    if( log.IsWarnEnabled )
                    {
                        log.Warn( "error reading line from port:" + port.PortName, e );
                    }
                    // A closed port ends the loop; other read errors are retried.
                    if( !port.IsOpen )
                    {
                        break;
                    }
                    continue;
                }
                
                try
                {
                    if( log.IsDebugEnabled )
                    {
                        log.Debug( "received on " + port.PortName + ":" + str.Replace( "\r", "\\r" ) );
                    }
                
                    if( !str.StartsWith( Settings.Default.SERIALSTART ) )
                    {
                        if( log.IsWarnEnabled )
                        {
                            log.Warn( "ERROR INVALID LINE" + str );
                        }
                        continue;
                    }
                    str = str.Substring( Settings.Default.SERIALSTART.Length ).Trim();
                
                    string[] sensors = str.Split( ',' );
                
                    // A field count other than 8 is only logged; all fields are still used.
                    if( sensors.Length != 8 )
                    {
                        if( log.IsWarnEnabled )
                        {
                            log.WarnFormat( "ERROR EXPECTED 8 SENSORS BUT GOT: {0}", sensors.Length );
                        }
                    }
                
                    Point pt;
                    pt = new Point();

                    // Each angle=count field becomes a vector of length count, with 0 degrees
                    // along +Y and 90 degrees along +X. Example: fields 0=30 and 90=30 give X=30,
                    // Y=30 and 60 occurrences, which points at 45 degrees.
                    foreach( string s in sensors )
                    {
                        string[] parts = s.Split( '=' );
                        if( parts.Length != 2 )
                        {
                            if( log.IsWarnEnabled )
                            {
                                log.WarnFormat( "ERROR SENSOR=VALUE COMINATION: {0}", s );
                            }
                            continue;
                        }
                
                        // A parse failure throws to the outer catch, which drops the whole line.
                        // An out-of-range angle is only logged and still used.
                        double angle = Double.Parse( parts[ 0 ], CultureInfo.InvariantCulture );
                        if( angle < 0 || angle > 360 )
                        {
                            if( log.IsWarnEnabled )
                            {
                                log.Warn( "ERROR SENSOR-ANGLE OUT OF RANGE: {0}" + angle );
                            }
                        }
                        double rad = Math.PI * angle / 180;
                        int occurences = Int32.Parse( parts[ 1 ] );
                        double x = Math.Sin(rad ) * occurences;
                        double y = Math.Cos(rad ) * occurences;
                        pt.X += x;
                        pt.Y += y;
                        pt.Occurences += occurences;
                    }

                    double angleRadians = Math.Atan2(pt.X, pt.Y);
                    double angleReal = (180 * angleRadians) / Math.PI;

                    // We do not want to point or fade On if we recieve very low input value's
                    if( pt.Occurences < Settings.Default.MINIMALSIGHTINGS )
                    {
                        if( log.IsDebugEnabled )
                        {
                            log.DebugFormat( "IGNORED CURRENT READING: occurrences {0:f} < minimalsightings({1:f})",
                                pt.Occurences, Settings.Default.MINIMALSIGHTINGS );
                        }
                        continue;
                    }

                    // The queue keeps the newest QUEUESIZE readings; with 5, the sixth enqueue
                    // drops the oldest.
                    pointqueue.Enqueue( pt );
                    if (pointqueue.Count > Settings.Default.QUEUESIZE)
                    {
                        pointqueue.Dequeue();
                    }

                    // Sums are not divided, because Atan2 depends only on direction. Readings with
                    // more counts therefore weigh more, and avgOccurences is the total passed as
                    // strength.
                    double avgX = 0;
                    double avgY = 0;
                    double avgOccurences = 0;
                    foreach( Point tmppt in pointqueue )
                    {
                        avgX += tmppt.X;
                        avgY += tmppt.Y;
                        avgOccurences += tmppt.Occurences;
                    }

                    angleRadians = Math.Atan2( avgX, avgY );
                    angleReal = (180 * angleRadians) / Math.PI;

                    // Atan2 yields -180 to 180 degrees, so negative values are shifted; for
                    // example, -90 becomes 270.
                    if (angleReal < 0) { angleReal += 360; }

                    if( log.IsInfoEnabled )
                    {
                        log.InfoFormat( "avarage: {0:f} for reference point: ({1:f},{2:f})", angleReal, avgX, avgY );
                    }

                    if( TrackerUpdated != null )
                    {
                        // Called synchronously, so the next line is not read until all handlers
                        // return.
                        TrackerUpdated( angleReal, avgOccurences );
                    }
                }
                catch( Exception e )
                {
                    if( log.IsWarnEnabled )
                    {
                        // Only the current line is lost; the loop keeps reading.
                        log.Warn( "error processing incoming line:" + e.Message, e );
                    }
                }
            }
            // Clearing running lets Stop's wait loop finish without aborting the thread.
            running = false;
        }
    }
}
