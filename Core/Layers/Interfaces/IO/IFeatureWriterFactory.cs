/*
 * Writer factories describe an export target by name, format, filter and browse type, check
 * whether a path suits recording, and create writers from layer IO settings.
 */
using System;

namespace Core.Layers.Interfaces.IO
{
    public interface IHasLayerIOSettings
    {
        ILayerIOSettings Settings { get; }
    }

    public interface IFeatureWriterFactory
    {

        String Name { get; }

        LayerDataProviderFormat LayerDataProviderFormat { get; }

        String Filter { get; }

        ExportFormat.BrowseType BrowseType { get; }

        bool ValidForRecording(String path);

        IFeatureWriter Create(ILayerIOSettings settings);

        Object CreateOptionsObject();
    }
}
