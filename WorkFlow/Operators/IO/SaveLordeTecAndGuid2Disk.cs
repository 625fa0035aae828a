/*
 * Saves a LordeTec image as a JPEG named after a GUID that arrives in a separate packet. Init
 * collects a "LordeTec" packet and a "GUID" packet in either order and signals ready only once it
 * holds both. Work converts the image, writes it to the target folder and then clears both values,
 * so the next image needs a new pair. The folder and a name prefix come from the dictionary passed
 * to Set. Result reports the last path built.
 */
namespace WorkFlow.Operators.IO
{
    #region Using

    using System;
    using System.Collections.Generic;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;

    using Core.Utils;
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
    public class SaveLordeTecAndGuid2Disk : BaseOperator, IHasLogMessages, IHasDictionary, IOperatorModifiable
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(SaveLordeTecAndGuid2Disk));

        private int _imageIndex;

        /// <summary>
        /// Created on the first Work and reused for every later save.
        /// </summary>
        private EncoderParameters encoderParameters;

        private int _maxCounter = -1;

        private int _counter = -1;

        /// <summary>
        /// Folder used when no "targetpath" setting is given.
        /// </summary>
        private string _targetPath = "c:\\data";

        private string _imgName = string.Empty;

        private string _fullImgPath;

        private Guid _guid = Guid.Empty;

        private LordeTec _img;

        private bool _hasImage;

        #region methods

        /// <summary>
        /// setup object, fire and forget after calling work on mediator
        /// </summary>
        /// <param name="interval">
        /// saves 1 in interval Images.
        /// </param>
        private void Init(int interval)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("Init(int)");
            }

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
            if (log.IsInfoEnabled)
            {
                log.Info("Init");
            }

            // Packets with null data are dropped before their type is checked.
            if (p == null || p.Data() == null)
            {
                return;
            }

            if ("LordeTec".Equals(p.DataType()))
            {
                this.PacketList.Add(p);
                // An image arriving before its GUID is replaced by any later image. Both packets
                // stay in PacketList.
                this._img = p.Data() as LordeTec;
            }

            if ("GUID".Equals(p.DataType()))
            {
                this.PacketList.Add(p);
                // The cast expects GUID packets to carry a Guid. A Guid.Empty value counts as
                // missing and never makes the operator ready.
                this._guid = (Guid)p.Data();
            }

            // Ready fires only when both parts are held. For an image followed by a GUID, the
            // first call holds only the image and the second completes the pair.
            if (this._guid != Guid.Empty && this._img != null)
            {
                this.Ready();
            }
        }

        /// <summary>
        /// Performs actual work
        /// </summary>
        public override void Work()
        {
            if (log.IsInfoEnabled)
            {
                log.Info("Work");
            }

            if (this.encoderParameters == null)
            {
                this.encoderParameters = new EncoderParameters(1);
            }

            var bmp = GenericFunctions.LordeTec2Bitmap(this._img);
            if (bmp != null)
            {
                // E.g. the default folder c:\data with an empty prefix gives c:\data\<guid>.jpg,
                // with the GUID in its hyphenated text form.
                this._fullImgPath = this._targetPath + @"\" + this._imgName + this._guid.ToString() + ".jpg";
                // The path is set before the folder check, so Result returns it even when the
                // folder is missing and nothing was written.
                if (Directory.Exists(this._targetPath))
                {
                    // Quality 98 on the 0 to 100 JPEG scale.
                    this.encoderParameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 98L);
                    bmp.Save(this._fullImgPath, GetEncoder(ImageFormat.Jpeg), this.encoderParameters);
                    bmp.Dispose();
                    this.LogMessage(this._fullImgPath);
                    this.LogMessage(this._fullImgPath);
                }
                else
                {
                    this.LogMessage("WARNING: target folder (" + this._targetPath + ") does not exists, not saving images");
                }
            }

            // Clearing both values means Init needs a fresh image and GUID before Ready fires
            // again.
            this._guid = Guid.Empty;
            this._img = null;
        }

        /// <summary>
        /// returns result after work is done.
        /// </summary>
        /// <returns>
        /// Returns a packet containing the result.
        /// </returns>
        public override IPacket Result()
        {
            if (log.IsInfoEnabled)
            {
                log.Info("Result");
            }

            return
                new Packet(this._fullImgPath, Packet.DISPOSE_TYPE.DISPOSABLE, "string");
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
            if (typeof(T) == typeof(ILogMessages))
            {
                this._logMessages = (ILogMessages)(object)obj;
                return;
            }

            if (typeof(T) == typeof(IDictionary<string, string>))
            {
                this.Config(obj as IDictionary<string, string>);
            }
        }

        public void Config(IDictionary<string, string> config)
        {
            foreach (var value in config)
            {
                // Keys are matched in lower case, and unknown keys are ignored.
                switch (value.Key.ToLower())
                {
                    case "targetpath":
                        this._targetPath = value.Value;
                        break;
                    case "imagename":
                        this._imgName = value.Value;
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the codec whose format GUID matches the requested format, or null when none
        /// does.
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

        #endregion
    }
}
