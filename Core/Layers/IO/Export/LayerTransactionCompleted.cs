/*
 * Completion event data carrying the finished transaction, which Exporter supplies as itself so
 * listeners can inspect its report and flags.
 */
using System;
using Core.Layers.Interfaces.IO;

namespace Core.Layers.IO.Export
{
    public class LayerTransactionCompleted : ILayerTransactionCompletedEventArgs
    {
        public LayerTransactionCompleted( ILayerTransaction trans, EventArgs e)
        {
            Transaction = trans;
        }
        #region ICompletedEventArgs Members

        public ILayerTransaction Transaction
        {
            get;
            private set;
        }

        public EventArgs EventArgs
        {
            get;
            private set;
        }

        #endregion
    }
}
