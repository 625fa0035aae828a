namespace WorkFlow.Operators.IO
{
    #region Using

    using System.Drawing;
    using System.Linq;

    using Core.Utils.Interfaces;

    using DataStructures;

    using WorkFlow.Interfaces;

    using log4net;

    using WorkFlow.Operators.BaseOperators;
    using WorkFlow.Operators.Interfaces;

    #endregion

    /// <summary>
    /// General
    /// </summary>
    public class SaveBitmap2Disk : BaseOperator, IHasLogMessages, IOperatorModifiable
    {
        /// <summary>
        /// Starts at 100 so the very first bitmap is saved without waiting.
        /// </summary>
        private int _counter = 100;

        private int _imageIndex;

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

            if ("Bitmap".Equals(p.DataType()))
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
            var tmp = this.PacketList.Last().Data() as Bitmap;
            // Saves one bitmap in every 100 calls: a save resets the counter to 0 and the
            // increment below brings it back to 100 after 100 more calls.
            if (tmp != null && this._counter >= 100)
            {
                // The file name uses _imageIndex, which only increases, so each save in a run gets
                // its own file.
                tmp.Save("c:\\data\\test_" + this._imageIndex + ".bmp");
                this.LogMessage("saved image c:\\data\\test_" + this._imageIndex + ".bmp");
                this._counter = 0;
                this._imageIndex++;
            }

            // Counts every call, including those with no bitmap.
            this._counter++;
        }

        /// <summary>
        /// returns result after work is done.
        /// </summary>
        /// <returns>
        /// Returns a packet containing the result.
        /// </returns>
        public override IPacket Result()
        {
            return new Packet(true, Packet.DISPOSE_TYPE.DISPOSABLE, "bool");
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
            }
        }
    }
}
