/*
 * Turns a list of timed GPS fixes into a denser, evenly timed track with NextFrame points per fix.
 * Distances between fixes give each fix a velocity and an acceleration. Interior segments measure
 * that distance along a Catmull-Rom curve, and the end segments measure it in a straight line. The
 * velocity and acceleration turn even curve parameters into motion-based ones. Interior segments
 * are sampled on the curve and the first and last two linearly. Every frame then gets a smoothed
 * heading, a ramped speed, its segment's acceleration and a time stamp, and an HTML table of fixes
 * and frames can be written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Core.Utils.Gis;
using Core.Utils.Math.Interpolation;
using Core.Utils.Types;

namespace Core.Utils.Algorithms.GISInterpolation
{
    public static class DoubleCatmulRomWithAcceleration
    {

        /// <summary>
        /// Same as the two-argument overload, but no report is written.
        /// </summary>
        public static GISInterpolationPoint[] InterPolate(List<GISInterpolationPoint> data)
        {
            return InterPolate(data, null);
        }

        /// <summary>
        /// data needs at least four fixes, or the index expressions below go out of range.
        /// Consecutive stamps must differ, because each time gap divides a distance. The result
        /// holds Count points, the sum of NextFrame over all fixes.
        /// </summary>
        public static GISInterpolationPoint[] InterPolate(List<GISInterpolationPoint> data, string htmlReportUrl)
        {            
            var cr_ = new CatmullRom();
            var Count = data.Sum( gis => gis.NextFrame);
            var key = data.Count;
          
            var result = new GISInterpolationPoint[Count];
            
            for (var i = 0; i != Count; i++)
            {
                result[i] = new GISInterpolationPoint();
            }

            var speed = new double[key];
            var acc = new double[key];
            var velocity = new double[key];
           
            var ratios = new List<double>();
            // Fifty sample parameters: 0, 0.02, … 0.96 from the loop, then 1.0 appended.
            var PrCount1 = 50;

            for (var i = 0; i != PrCount1-1; i++)
            {
                ratios.Add( i * (1.0 / PrCount1));
            }
            ratios.Add(1.0);
                

            // speed[i] ends up as the distance from fix i to fix i+1. For segments 1..key-4 it is
            // measured along the curve through fixes i-1..i+2 rather than straight.
            for (var i = 1; i != key-3; i++)
            {
                var pts = new List<Pair<double, double>>();
                // Pairs hold (X, Y), that is (lon, lat), so GetDistance below takes second before
                // first to pass lat, lon.
                for(int j=-1;j!=3;j++)
                    pts.Add(new Pair<double, double>(data[i + j].X, data[i + j].Y));

                var tmpResult = cr_.Interpolation(pts, ratios);

                double dist = 0;
                    
                var dist2Next = Calculations.GetDistance(pts[1].second,pts[1].first,pts[2].second,pts[2].first);
                    
                // Sums the chord lengths between consecutive samples, stopping one pair short of
                // the end, to approximate the curve length.
                for (var j=0;j!=tmpResult.Count-2;j++) 
                    dist += Calculations.GetDistance(tmpResult[j].second,tmpResult[j].first,tmpResult[j+1].second,tmpResult[j+1].first);

                speed[i] = dist;
            }
            // The end segments have no four-point window, so they use straight-line distance;
            // speed[key-1] stays 0.
            speed[0] = Calculations.GetDistance(data[0].Lat, data[0].Lon, data[1].Lat, data[1].Lon);
            speed[key - 3] = Calculations.GetDistance(data[key - 3].Lat, data[key - 3].Lon, data[key - 2].Lat, data[key - 2].Lon);
            speed[key - 2] = Calculations.GetDistance(data[key - 2].Lat, data[key - 2].Lon, data[key - 1].Lat, data[key - 1].Lon);
            

            // Velocity at an interior fix averages the incoming and outgoing rates. For example,
            // 30 over 3 s in and 20 over 1 s out gives (10 + 20) / 2 = 15. velocity[key-1] is
            // never set and stays 0.
            for (int i = 1; i != key - 1; i++)
            {
                var prevTime = data[i].stamp - data[i-1].stamp;
                var x = prevTime.TotalSeconds;
                var nextTime = data[i+1].stamp - data[i].stamp;
                var y = nextTime.TotalSeconds;
                var dist1 = speed[i - 1] / x;
                var dist2 = speed[i] / y;
                velocity[i] = 0.5 * (dist1 + dist2);
            }
            velocity[0] = speed[0] / (data[1].stamp - data[0].stamp).TotalSeconds;

            // Forward difference over each time gap; acc[key-1] stays 0.
            for (var i = 0; i != key - 1; i++)
            {
                acc[i] = (velocity[i+1] - velocity[i]) / (data[i + 1].stamp - data[i].stamp).TotalSeconds;
            }
            var fullSpeed = new List<double>[key];
            // For each curve segment, builds NextFrame parameters from |v·s + a·s²/2| at s = j/W,
            // scales them so the largest is 1, and drops the last one. Example with NextFrame 3, v
            // 10, a 0: s = 0, .25, .5, .75 gives 0, 2.5, 5, 7.5. These scale to 0, .33, .67, 1,
            // and 0, .33, .67 are kept.
            for (var i = 1; i != key - 3; i++)
            {
                var t = new List<double>();
                var W = data[i].NextFrame + 1;
                for (var j = 0; j != W; j++)
                {
                    var timeVal = j / (double)W;
                    t.Add(System.Math.Abs( velocity[i] * timeVal + 0.5 * acc[i] * (timeVal * timeVal) ));
                }

                // If v and a are both 0, every value is 0, the ratio is infinite and the
                // parameters become NaN.
                var maxVal = t.Max();
                var ratio = 1.0 / maxVal;
                fullSpeed[i] = t.Select(tVal => tVal * ratio).ToList().GetRange(0,W-1);
            }

            var fKey = new List<int>();
            var result_1 = new List<Pair<double, double>>();

            // first two.. linear
            result_1.AddRange(Linear.Interpolate(new Pair<double, double>(data[0].X, data[0].Y), new Pair<double, double>(data[1].X, data[1].Y), data[0].NextFrame));              
            fKey.Add(result_1.Count);

            // Each interior segment is sampled on the curve through fixes i-1..i+2 at its own
            // parameters and appended in fix order, so the list follows the track.
            for (var i = 1; i != key - 3; i++)
            {
                var pts = new List<Pair<double, double>>();
                for(int j=-1;j!=3;j++)
                    pts.Add(new Pair<double, double>(data[i+j].X, data[i+j].Y));

                result_1.AddRange(cr_.Interpolation(pts, fullSpeed[i]));
            }
            fKey.Add(result_1.Count);
            // last two.. linear

            
            result_1.AddRange(Linear.Interpolate(new Pair<double, double>(data[key - 3].X, data[key - 3].Y), new Pair<double, double>(data[key-2].X, data[key-2].Y), data[key - 3].NextFrame));
            result_1.AddRange(Linear.Interpolate(new Pair<double, double>(data[key - 2].X, data[key - 2].Y), new Pair<double, double>(data[key-1].X, data[key-1].Y), data[key - 2].NextFrame));           
            fKey.Add(result_1.Count);     

            // Count also includes the last fix's NextFrame, although no piece starts at that fix;
            // a mismatch only prints a warning and execution continues.
            if (result_1.Count != Count) 
                Console.WriteLine("Error at DoubleCatmulRomWithAcceleration interpolation");
            
            

            // Copies lon into X and lat into Y, which on GISInterpolationPoint set Lon and Lat.
            for (int i = 0; i != Count; i++)
            {
                result[i].X = result_1[i].first;
                result[i].Y = result_1[i].second;
            }


            // calculate heading using surrounding points..
            for (var i = 1; i != Count - 1; i++)
            {
                var a = Calculations.GetAzimuth(result[i - 1].Lat, result[i - 1].Lon, result[i].Lat, result[i].Lon);
                var b = Calculations.GetAzimuth(result[i].Lat, result[i].Lon, result[i + 1].Lat, result[i + 1].Lon);
 
                // When the two bearings straddle north, a plain mean points the wrong way. For
                // example, a 350 and b 10 give (350 + 10 + 360) / 2 − 360 = 0 instead of 180.
                if (System.Math.Abs(b - a) > 180)
                {
                    var heading = (a + b + 360) / 2.0;
                    heading -= 360;
                    result[i].Heading = heading;
                }
                else
                    result[i].Heading = (a + b) / 2.0;
            }

            // End frames have only one neighbour, so they take the single bearing to or from it.
            result[0].Heading = Calculations.GetAzimuth(result[0].Lat, result[0].Lon, result[1].Lat, result[1].Lon);
            result[result.Count() - 1].Heading = Calculations.GetAzimuth(result[result.Count() - 2].Lat, result[result.Count() - 2].Lon, result[result.Count() - 1].Lat, result[result.Count() - 1].Lon);

            // now create timed output..
            int crIndex = 0;
            // Covers fixes 0..key-2, so every segment's frames receive speed, acceleration and
            // time stamps.
            for (var i = 0; i != key - 1; i++)
            {
                var frame = data[i];
                var key1 = data[i].stamp;
                var key2 = data[i+1].stamp;

                // Splits the gap between fixes evenly in ticks using integer division. For
                // example, 1 s (10,000,000 ticks) over NextFrame 4 gives 2,500,000 ticks per
                // frame. A NextFrame of 0 throws here.
                var diff = key2.Ticks - key1.Ticks;
                var difff = diff / (data[i].NextFrame);

                var Frames = data[i].NextFrame;
                // Speed ramps linearly from velocity[i] up to velocity[i] + (Frames − 1)·vdiff on
                // the segment's last frame, and the next segment starts at velocity[i+1].
                var vdiff = (velocity[i + 1] - velocity[i]) / Frames;
                for (var j = 0; j != Frames; j++)
                {
                    result[crIndex].V = velocity[i] + j * vdiff;
                    result[crIndex].A = acc[i];
                    // Only each segment's first frame, which sits at the fix's own stamp, is
                    // flagged Original.
                    result[crIndex].Original = j == 0;
                    result[crIndex].stamp = key1.AddTicks(j * difff );
                    
         
                    crIndex++;
                }
            }

            
            // The report is written only when a path is given; crIndex is reset so the frames can
            // be walked again.
            if (htmlReportUrl != null)
            {
                crIndex = 0;
                var tabularData = "";
                using (var htmlOutput = new StreamWriter(htmlReportUrl))
                {

                    htmlOutput.WriteLine("<html>");
                    htmlOutput.WriteLine("<body>");
                    htmlOutput.WriteLine("<h1>Original Points :: " + key + "</h1>");
                    htmlOutput.WriteLine("<h1>Total Points :: " + result.Count() + "</h1>");
                    htmlOutput.WriteLine("<table border='1' CELLPADDING=5 CELLSPACING=5>");
                    htmlOutput.WriteLine("<tr BGCOLOR='#4E387E'><td>Original GPS</td><td>NextFrame</td><td>Time Stamp</td><td>Latitude</td><td>Longtitude</td><td>Speed</td><td>Acceleration</td><td>msec 2 next </td></tr>");
                    // First table: one row per fix with its velocity, acceleration and
                    // milliseconds since the previous fix, anchored to link to its frames below.
                    for (var i = 0; i != data.Count; i++)
                    {
                        double msdif = 0;
                        if (i > 0)
                        {
                            var timediff = data[i].stamp - data[i-1].stamp;
                            msdif = timediff.TotalMilliseconds;
                        }

                        tabularData = "<tr><td> <a name=original" + i + " href='#interpolated" + i + "'>" + i + "</td>";
                            tabularData += "<td> " + data[i].NextFrame + "</td>";
                            tabularData += "<td> " + data[i].stamp + "</td>";
                            tabularData += "<td> " + data[i].Lat + "</td>";
                            tabularData += "<td> " + data[i].Lon + "</td>";
                            tabularData += "<td> " + velocity[i] + "</td>";
                            tabularData += "<td> " + acc[i] + "</td>";
                            tabularData += "<td> " + msdif + "</td></tr>";
                         htmlOutput.WriteLine(tabularData);
                    }
                    htmlOutput.WriteLine("</table>");
                    htmlOutput.WriteLine("<table border='1' CELLPADDING=5 CELLSPACING=5>");

                    // Second table covers segments 0..key-3 and lists NextFrame − 1 frames each.
                    // The first row of a segment repeats the header and carries the anchor back to
                    // its fix.
                    for (var i = 0; i != key - 2; i++)
                    {
                        double dist = 0;
                        if (i > 0)
                        {
                            dist = Calculations.GetDistance(data[i].Lat, data[i].Lon, data[i-1].Lat, data[i-1].Lon);
                        }

                        for (var j = 0; j != data[i].NextFrame-1; j++)
                        {
                            tabularData = "";
                            if (j == 0)
                            {
                                tabularData += "<tr BGCOLOR='#4E387E'><td>Frame Nr</td><td>Time Stamp</td><td>Heading</td><td>Latitude</td><td>Longtitude</td><td>Speed</td><td>Acceleration</td></tr>";
                                tabularData += "<tr BGCOLOR='#99CCFF'><td><a href=#original" + i + " name=interpolated" + i + ">" + crIndex + "[" + i + "]</a></td>";
                            }
                            else
                                tabularData += "<td>" + crIndex + "</td>";

                            tabularData += "<td>" + result[crIndex].stamp + "</td>";
                            tabularData += "<td>" + result[crIndex].Heading + "</td>";
                            tabularData += "<td>" + result[crIndex].Lat + "</td>";
                            tabularData += "<td>" + result[crIndex].Lon + "</td>";
                            tabularData += "<td>" + result[crIndex].V + "</td>";
                            tabularData += "<td>" + result[crIndex].A + "</td>";
                            tabularData += "</tr>";
                            htmlOutput.WriteLine(tabularData);
                            crIndex++;
                        }
                    }
                    htmlOutput.WriteLine("</table>");
                    htmlOutput.WriteLine("</body>");
                    htmlOutput.WriteLine("</html>");                  
                }
            }
            

            return result;
        }
    }
}
