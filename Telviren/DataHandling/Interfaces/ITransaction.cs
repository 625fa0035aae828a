/*
 * A disposable unit of work that is either committed or rolled back.
 */
using System;

namespace Telviren.DataHandling.Interfaces
{
    public interface ITransaction : IDisposable
    {
        void Commit ();
        void Rollback ();
    }
}
