/*
 * Builds one InMeterOptions at construction and exposes it read-only, so all callers share that
 * instance.
 */
using ObneNex.Interfaces;

namespace ObneNex
{
    public class InMeterOptionsProvider : IInMeterOptionsProvider
    {
        public IInMeterOptions InMeterOptions { get; private set; }

        public InMeterOptionsProvider()
        {
            InMeterOptions = new InMeterOptions();
        }
    }
}
