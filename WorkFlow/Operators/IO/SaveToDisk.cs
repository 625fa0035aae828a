/*
 * Writes image lists, XML documents and date text into numbered subfolders under a fixed base
 * folder, one new subfolder per Work call. Init keeps only packets of the three accepted types and
 * releases the rest. Work reads the most recently accepted packet and writes it out according to
 * its type.
 */
using System;
using System.Collections.Generic;
using WorkFlow.Interfaces;
using System.Xml;
using System.IO;
using System.Drawing;
using Core.Utils.Types;
using WorkFlow.Operators.BaseOperators;
using System.Linq;

namespace WorkFlow.Operators.IO
{
    public class SaveToDisk : BaseOperator
    {
        string _location = @"C:\data\fliravond\Recording2011-01-15_21-10-47\data\";

        /// <summary>
        /// Packet types accepted by Init, matched by exact string.
        /// </summary>
        List<string> _allowed = new List<string>(new string[] {"List<Pair<int,Bitmap>>", "XmlDocument", "date" });

        IPacket _packet;

        int _current = 0;

        public override void Init(IPacket p)
        {
            if (p==null)
                return;

            if (!_allowed.Contains(p.DataType()))
            {
                p.Release();
                return;
            }

            // Only the latest packet is kept here, and Work reads this field rather than
            // PacketList.
            _packet = p;

            PacketList.Add(p);
            Ready();
        }

        public override void Work()
        {
            // The counter is incremented first, so the first call writes to subfolder 1, i.e. the
            // base folder plus "1\".
            _current++;
            string tmploc = _location + _current + "\\";

            if (!Directory.Exists(tmploc))
            {
                Directory.CreateDirectory(tmploc);
            }

            if (_packet.DataType().Equals("List<Pair<int,Bitmap>>"))
            {
                List<Pair<int, Bitmap>> tmp = _packet.Data() as List<Pair<int, Bitmap>>;

                int tracksize = tmp.Count();

                foreach (Pair<int, Bitmap> img in tmp)
                {
                    // E.g. call 2, pair key 3 in a list of 5 gives original-2-3-5.jpg, or
                    // hotspot-2-3-5.jpg when the packet history names the hot spot detector.
                    string filename = _current + "-" + img.first + "-" + tracksize;
                    if (_packet.GetHistory().Contains("Core.MachineLearning.Detection.HotSpots.Operator.HotSpotDetectorOperator"))
                    {
                        filename = "hotspot-"+filename;
                    }
                    else
                    {
                        filename = "original-" + filename;
                    }
                    string loc = tmploc + filename + ".jpg";
                    // RotateFlip changes the bitmap in place, so every other holder of it sees it
                    // rotated.
                    if (img.first == 3)
                        img.second.RotateFlip(RotateFlipType.Rotate180FlipX);
                    img.second.Save(loc, System.Drawing.Imaging.ImageFormat.Jpeg);
                }
            }
            else if (_packet.DataType().Equals("XmlDocument"))
            {
                XmlDocument tmp = _packet.Data() as XmlDocument;
                // The XML file is named after the counter, e.g. 2.xml in subfolder 2.
                tmp.Save(tmploc + _current + ".xml");

            }
            else if (_packet.DataType().Equals("date"))
            {
                using (StreamWriter outfile = new StreamWriter(tmploc + "date.txt"))
                {
                    outfile.Write(_packet.Data() as string);
                }
            }
        }
        public override WorkFlow.Interfaces.IPacket Result()
        {
            System.Console.WriteLine("Save  =========> Succes <==========");
            // Returns a packet whose data and type are both the text NULL.
            return new DataStructures.Packet("NULL", DataStructures.Packet.DISPOSE_TYPE.DISPOSABLE, "NULL");
        }
    }
}
