#region Using Directives

using Telviren.SystemSignals.Interfaces;
#endregion


namespace Telviren.SystemSignals.Common
{
    /// <summary>
    /// Container class of a recorded signal
    /// </summary>
    public class TelvirenRecordedSignal : ITelvirenRecordedSignal
    {

        /// <summary>
        /// The grabbed
        /// </summary>
        private ITelvirenSignal _grabbed;

        /// <summary>
        /// The _indexed
        /// </summary>
        private ITelvirenSignal _indexed;


        /// <summary>
        /// Initializes a new instance of the <see cref="TelvirenRecordedSignal"/> class.
        /// </summary>
        /// <param name="grabbed">The grabbed.</param>
        /// <param name="indexed">The indexed.</param>
        public TelvirenRecordedSignal(ITelvirenSignal grabbed, ITelvirenSignal indexed)
        {

            // Either signal may be null as stored; the CSV writer dereferences both, so a null
            // here makes the export throw.
            _grabbed = grabbed;
            _indexed = indexed;

        }

        /// <summary>
        /// Gets the grabbed signal.
        /// </summary>
        /// <value>
        /// The grabbed.
        /// </value>
        public ITelvirenSignal Grabbed { get { return _grabbed; } }

        /// <summary>
        /// Gets the indexed signal.
        /// </summary>
        /// <value>
        /// The indexed.
        /// </value>
        public ITelvirenSignal Indexed { get { return _indexed; } }

        /// <summary>
        /// This Id is separate from the Id of the two contained signals and is not used by the CSV
        /// writer.
        /// </summary>
        public string Id { get; set; }
    }
}
