/*
 * Carries progress for a layer transaction as a feature count, a percentage, or both; a
 * constructor given only one of them sets the other to zero.
 */
using Core.Layers.Interfaces.IO;

namespace Core.Layers.IO.Export
{
    public class LayerTransactionChanged : ILayerTransactionChangedEventArgs
    {

        /// <summary>
        /// Exporter uses this count-only form, so its events report a percentage of 0.
        /// </summary>
        public LayerTransactionChanged(int count)
        {
            Count = count;
            Percentage = 0;
        }

        public LayerTransactionChanged(double percentage)
        {
            Count = 0;
            Percentage = percentage;
        }

        public LayerTransactionChanged(int count, double perc)
        {
            Count = count;
            Percentage = perc;
        }

        #region IChangedEventArgs Members

        public double Percentage
        {
            get;
            private set;
        }

        public int Count
        {
            get;
            private set;
        }

        #endregion
    }
}
