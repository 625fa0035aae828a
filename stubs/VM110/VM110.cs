// Stand-in for the Velleman VM110 USB I/O board: no board is ever found, so nothing is scanned and
// outputs go nowhere.
namespace Core.Utils.IO
{
    /// <summary>
    /// The VM110 board: digital inputs (buttons) and outputs (lamps).
    /// </summary>
    public class VM110
    {
        /// <summary>
        /// Called with the bit pattern of the digital inputs when they change.
        /// </summary>
        public delegate void DigitalIOChange(int value);

        /// <summary>
        /// Always false: no board is found.
        /// </summary>
        public bool IsConnected
        {
            get { return false; }
        }

        /// <summary>
        /// Takes the callback for input changes; with no board it is never called.
        /// </summary>
        public void SetDigitalIOChangeCallback(DigitalIOChange callback)
        {
        }

        /// <summary>
        /// Would poll the inputs; with no board nothing runs.
        /// </summary>
        public void StartScanning()
        {
        }

        /// <summary>
        /// Stops polling; nothing is running.
        /// </summary>
        public void StopScanning()
        {
        }

        /// <summary>
        /// Would set the outputs to the bit pattern; with no board it is dropped.
        /// </summary>
        public void SetDigitalOutputs(int pattern)
        {
        }

        /// <summary>
        /// Would blink the outputs of the bit pattern; with no board it is dropped.
        /// </summary>
        public void BlinkDigitalOutputs(int pattern)
        {
        }
    }
}
