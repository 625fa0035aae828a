/*
 * Writes image packets as frames of a video file whose path the user picks in a save dialog. Init
 * keeps only packets whose data type is "LordeTec" and marks the operator ready. Work takes the
 * last kept packet, creates the writer on first use and writes the frame. On failure it asks the
 * user, discards the writer and path, and on Yes runs again. Result reports the last write's
 * outcome, and Dispose closes the writer.
 */
using System;
using System.Drawing;
using System.Linq;

using System.Windows.Forms;

using Core.Utils.VideoWriter;
using Core.Utils.HelperDialogs;
using Core.Utils.Types;


using WorkFlow.DataStructures;
using WorkFlow.Interfaces;

using WorkFlow.Operators.BaseOperators;


namespace WorkFlow.Operators.Exporters
{
    public class VideoExport : BaseOperator, IDisposable
    {
        private VideoWriter _writer;
        /// <summary>
        /// Reset at the start of each Work call, so it stays false when the data is not an image or
        /// no writer exists.
        /// </summary>
        private bool _succes;

        String _destination;

        public VideoExport()
        {
            // The dialog opens at construction; if it is cancelled the path stays null and Work
            // asks again.
            _destination = DestinationDir();
        }

        public override void Init(IPacket p)
        {
            if (p == null)
            {
                return;
            }
            if ("LordeTec".Equals(p.DataType()))
            {
                PacketList.Add(p);
                Ready();
                return;
            }

            // Packets of any other type are released here and never kept.
            p.Release();

        }
        
        public override void Work()
        {
            // Work needs Init to have added at least one packet, since Last() throws on an empty
            // list.
            LordeTec image = PacketList.Last().Data() as LordeTec ;
            _succes = false;
            if (image == null)
            {
                return;
            }

            if (_destination == null)
            {
                _destination = DestinationDir();
            }

            if (_destination != null && _writer == null)
            {
                // The frame size comes from the first image written; later frames reuse this
                // writer.
                _writer = new VideoWriter(_destination,
                                               -1, 10,
                                               new Size(image.Width, image.Height),
                                               true);
                           
            }

            if (_writer != null)
                _succes = _writer.WriteFrame(image);
            
            // Also reached when the dialog was cancelled, because no writer was then created.
            if (_writer == null || _writer.Error())
            {
                string str = "There apears to be an problem with the selected CODEC.\n";
                str += "file :: " + _destination + "\n";
                str += "Would you like to try another format or CODEC?\n";
                str += "If not deselect 'Video Export' from the 'Options' menu.";
                DialogResult result = MessageBox.Show(str,
                                  "ObneNex",
                                  MessageBoxButtons.YesNo,
                                  MessageBoxIcon.Information);

                if (_writer != null)
                    _writer.Dispose();

                _destination = null;
                _writer = null;

                // if yes then try again till no error or click no
                if (result == DialogResult.Yes)
                    Work();


            }
           
        }

        public override IPacket Result()
        {
            return new Packet(_succes, Packet.DISPOSE_TYPE.SKIP, "bool");
        }

        public string DestinationDir()
        {
            Core.Utils.HelperDialogs.SaveFileDialog _saver = new Core.Utils.HelperDialogs.SaveFileDialog();
            _saver.Title("Select FORMAT and DESTINATION for the video the export.");
            _saver.Filter("AVI Video|*.avi|MPG Video|*.mpg|FLV Video|*.flv ");

            if (_saver.Invoke() == DialogResult.OK)
            {
                return _saver.InvokeDialog.FileName;
            }
            return null;
        }

        public void Dispose()
        {
            if (_writer != null)
            {
                _writer.Dispose();
                _writer = null;
            }

        }
    }
}
