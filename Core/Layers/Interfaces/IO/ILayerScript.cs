/*
 * Declares how layer scripts and transactions run. A script is itself an IFeatureWriter that also
 * exposes its settings, reader and writer, and it reports progress and completion through handler
 * properties. A transaction exposes its reader, writer, report and its Completed, Canceled and
 * Error flags, and it raises progress and completion events whose arguments carry a percentage and
 * count, or the transaction itself.
 */
using NetTopologySuite.Features;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

namespace Core.Layers.Interfaces.IO
{
    public interface ILayerScript : IFeatureWriter, IDisposable
    {
        /// <summary>
        /// These handlers are plain properties, not events, so assigning one replaces any earlier
        /// handler instead of adding to it.
        /// </summary>
        ProgressChangedEventHandler ProgressChanged { get;  set; }

        EventHandler ScriptCompleted { get; set; }

        ILayerScriptSettings Settings { get; }

        IFeatureReader Reader { get; }

        IFeatureWriter Writer { get; }
    }

    public interface ILayerScriptSettings
    {
        ILayer MainLayer { get; set; }

        IDictionary<String, ILayer> AdditionalLayers { get; }

        T GetInputLayer<T>(String name) where T : class, ILayer;
    }

    public interface ILayerTransaction
    {
        event LayerTransactionChangedEventHandler ProgressChanged;

        event LayerTransactionCompletedEventHandler RunWorkerCompleted;

        IFeatureReader Reader { get; }

        IFeatureWriter Writer { get; }

        ILayerTransactionReport Report { get; }

        String Name { get; }

        Boolean Completed { get; }

        Boolean Canceled { get; }

        Boolean Error { get; }

        void Cancel();

    }

    public delegate void LayerTransactionChangedEventHandler(object sender, ILayerTransactionChangedEventArgs e);

    public interface ILayerTransactionChangedEventArgs
    {
        Double Percentage { get; }

        Int32 Count { get; }
    }

    public delegate void LayerTransactionCompletedEventHandler(object sender, ILayerTransactionCompletedEventArgs e);

    public interface ILayerTransactionCompletedEventArgs
    {
        ILayerTransaction Transaction { get; }

        EventArgs EventArgs { get; }
    }


    public interface ILayerTransactionReport
    {
        string Report { get; }

        bool Errors { get; }
    }

    public interface ISupportAttributeScan
    {
        void ScanForAttributes(int recordsToScan);
    }


}
