/*
 * Declares small IO contracts for layer scripts and drone export: a script input-layer
 * description, a feature filter, and a drone writer with its export type, together with the script
 * type, export type and export format enums.
 */
using NetTopologySuite.Features;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Core.Layers.Interfaces.IO
{
    public delegate void SourceLayerChanged(ILayer args);

    public enum LayerScriptType
    {
        UPDATE,
        EXPORT
    }

    public class LayerScriptInputLayerDescription
    {
        public String Name { get; set; }
        public Type TypeConstraint { get; set; }
        public Boolean Optional { get; set; }

        public LayerScriptInputLayerDescription(String name, Type typeConstraint)
        {
            Name = name;
            TypeConstraint = typeConstraint;
        }

        /// <summary>
        /// Leaves TypeConstraint null; neither constructor sets Optional, so it stays false.
        /// </summary>
        public LayerScriptInputLayerDescription(String name) : this(name,null)
        {
        }

    }

    public interface IFeatureFilter
    {
        IEnumerable<Feature> Filter(IEnumerable<Feature> features);
    }

    public interface IDroneWriter
    {
        DroneExportTypes ExportType { get; }

        void Write(IEnumerable<Feature> features);
    }

    public enum DroneExportTypes
    {
        TYPHOON
    }

    public enum DroneExportFormats
    {
        JSON,
        XML,
        CSV
    }

}
