/*
 * Bundles a data reader with the objects it depends on, so that one Dispose call releases them
 * all.
 */
using System;
using System.Data.Common;
using System.Collections.Generic;

namespace Telviren.DataHandling.Interfaces
{
    public class DbDataReaderResource : IDisposable
    {
        public DbDataReader Reader { get; set; }
        public List<IDisposable> Resources { get; set; }

        public void Dispose()
        {
            // Extra resources are disposed before the reader, and an exception from one of them
            // stops disposal of the rest.
            if (Resources != null)
            {
                foreach (IDisposable disposable in Resources)
                {
                    disposable.Dispose();
                }
            }
            
            if (Reader != null)
            {
                Reader.Dispose();
            }
        }
    }
}
