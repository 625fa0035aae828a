/*
 * Converts each LordeTec packet it receives to a bitmap and writes it to a folder as an image
 * file. Init queues packets typed "LordeTec" and marks the operator ready. Work takes the newest
 * queued packet, picks a file path and calls Save, which chooses the encoder from that path's
 * extension. The folder comes from the "targetpath" setting or, when unset, from a folder dialog
 * shown during Work. A storage client given through Set clears the folder on its ready event, so
 * the next Work asks again. Result reports the last chosen path.
 */
namespace WorkFlow.Operators.IO
{
    #region Using

    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;

    using Core.Storage;
    using Core.Utils;
    using Core.Utils.HelperDialogs;
    using Core.Utils.Interfaces;
    using Core.Utils.Types;

    using DataStructures;

    using WorkFlow.Interfaces;

    using log4net;

    using WorkFlow.Operators.BaseOperators;
    using WorkFlow.Operators.Interfaces;

    #endregion

    /// <summary>
    /// Overview
    /// </summary>
    public class SaveLordeTec2Disk : BaseOperator, IHasLogMessages, IHasDictionary, IStorageClientOperator, IOperatorModifiable
    {
        private int _imageIndex;

        private string _targetPath;

        private string _fullImgPath;

        private bool _imageNameOnly;

        private int _maxCounter = -1;

        private int _counter = -1;

        private string _imgName = "saved_nr";

        private IStorageClient _sc;

        #region methods

        /// <summary>
        /// setup object, fire and forget after calling work on mediator
        /// </summary>
        /// <param name="interval">
        /// saves 1 in interval Images.
        /// </param>
        private void Init(int interval)
        {
            this._maxCounter = interval;
            this._counter = this._maxCounter;
        }

        /// <summary>
        /// Gets packet with specific type from another operator and prepares object for work.
        /// </summary>
        /// <param name="p">
        /// Packet with specific type.
        /// </param>
        public override void Init(IPacket p)
        {
            if (p == null)
            {
                return;
            }

            if ("LordeTec".Equals(p.DataType()))
            {
                this.PacketList.Add(p);
                this.Ready();
            }
        }

        /// <summary>
        /// Performs actual work
        /// </summary>
        public override void Work()
        {
            // _counter starts at -1, so the first Work sets the interval to 0. Nothing else
            // changes _maxCounter, so the counter check below passes on every call, e.g. 1 >= 0.
            if (this._counter < 0)
            {
                this.Init(0);
            }

            // A cancelled dialog leaves the path null, so Work returns without saving and shows
            // the dialog again on the next call.
            if (this._targetPath == null)
            {
                this._targetPath = this.DestinationDir();
            }

            // no destination folder selected
            if (this._targetPath == null)
            {
                return; 
            }

            var img = this.PacketList.Last().Data() as LordeTec;
            var bmp = GenericFunctions.LordeTec2Bitmap(img);
            // In name-only mode the configured name is used as it stands, with no index, counter
            // or folder check. Each save therefore writes the same file, and the name's extension
            // picks the format in Save.
            if (this._imageNameOnly)
            {
                this._fullImgPath = Path.Combine(this._targetPath, this._imgName);
                this.Save(bmp, this._imgName);
                bmp.Dispose();
            }
            else if (bmp != null && this._counter >= this._maxCounter)
            {
                // Builds an indexed JPEG name, e.g. target C:\out, default name saved_nr and index
                // 3 give C:\out\saved_nr3.jpg.
                this._fullImgPath = this._targetPath + @"\" + this._imgName + this._imageIndex + ".jpg";
                // If the folder is missing, nothing is saved and neither the counter nor the index
                // is reset.
                if (Directory.Exists(this._targetPath))
                {
                    this.Save(bmp, this._fullImgPath);
                    bmp.Dispose();
                    this._counter = 0;
                    this._imageIndex++;
                }
            }

            if (bmp != null)
            {
                bmp.Dispose();
            }

            this._counter++;
        }

        /// <summary>
        /// Writes to _fullImgPath, which Work sets just before each call.
        /// </summary>
        private void Save(Bitmap bmp, string url)
        {
            // Extensions are compared in lower case, so .JPG and .jpeg both take the JPEG branch
            // at quality 98 of 100. Any other extension uses the plain Bitmap.Save overload.
            switch (Path.GetExtension(this._fullImgPath).ToLower())
            {
                case ".jpg":
                case ".jpeg":
                    {
                        var ep = new EncoderParameters(1);
                        ep.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 98L);

                        bmp.Save(this._fullImgPath, GetEncoder(ImageFormat.Jpeg), ep);
                    }

                    break;
                default:
                    {
                        bmp.Save(this._fullImgPath);
                    }

                    break;
            }
        }

        /// <summary>
        /// returns result after work is done.
        /// </summary>
        /// <returns>
        /// Returns a packet containing the result.
        /// </returns>
        public override IPacket Result()
        {
            // _fullImgPath holds the last path chosen by Work. It is null before any is chosen and
            // unchanged by calls that return early.
            return new Packet(this._fullImgPath, Packet.DISPOSE_TYPE.DISPOSABLE, "string");
        }

        /// <summary>
        /// Sets up specific settings
        /// </summary>
        /// <param name="obj">
        /// This parameter will be the configured LogMessage object
        /// </param>
        /// <typeparam name="T">
        /// The method will check which type the object has
        /// </typeparam>
        public void Set<T>(T obj)
        {
            // Dispatch compares typeof(T) exactly, so callers must name the interface as T, e.g.
            // Set<ILogMessages>(x). A concrete type as T matches no branch.
            if (typeof(T) == typeof(ILogMessages))
            {
                this._logMessages = (ILogMessages)(object)obj;
                return;
            }

            if (typeof(T) == typeof(IDictionary<string, string>))
            {
                this.Config(obj as IDictionary<string, string>);
                return;
            }

            if (typeof(T) == typeof(IStorageClient))
            {
                this._sc = obj as IStorageClient;
                // After this subscription, each storage ready event clears the folder, so the next
                // Work chooses it again.
                this._sc.StorageReadyEvent += this.ResetSaveLocation;
            }
        }

        private void ResetSaveLocation()
        {
            this._targetPath = null;
        }

        /// <summary>
        /// Discards the event argument and forwards to the parameterless reset.
        /// </summary>
        private void ResetSaveLocation(object o)
        {
            this.ResetSaveLocation();
        }

        public void Config(IDictionary<string, string> config)
        {
            foreach (var value in config)
            {
                switch (value.Key.ToLower())
                {
                    case "targetpath":
                        this._targetPath = value.Value;
                        break;
                    case "imagename":
                        this._imgName = value.Value;
                        break;
                    // Only the key's presence matters: its value is not read, so any value turns
                    // name-only mode on.
                    case "useimagenameonly":
                        this._imageNameOnly = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Searches the installed codecs by format GUID and returns null when none matches.
        /// </summary>
        private static ImageCodecInfo GetEncoder(ImageFormat format)
        {
            ImageCodecInfo[] decoders = ImageCodecInfo.GetImageDecoders();
            foreach (ImageCodecInfo codec in decoders)
            {
                if (codec.FormatID == format.Guid)
                {
                    return codec;
                }
            }

            return null;
        }

        /// <summary>
        /// Shows a folder picker and returns the chosen path, or null unless the dialog result is
        /// OK.
        /// </summary>
        public string DestinationDir()
        {
            var wdw = new DirectoryDialog();

            wdw.Description("Select Destination Folder");

            if (wdw.Invoke() == System.Windows.Forms.DialogResult.OK)
            {
                return wdw.InvokeDialog.SelectedPath;
            }

            return null;
        }
        #endregion
    }
}
