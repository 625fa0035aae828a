/*
 * Registers the Excel export format. It builds an ExcelWriter only when a template option is
 * given, and it remembers that template in application settings so the next options object starts
 * with it.
 */
using System.ComponentModel;
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using Core.Layers.IO.Properties;

namespace Core.Layers.IO.Writers
{
    internal class ExcelFeatureWriterFactory : IFeatureWriterFactory
    {
        public string Name { get { return "EXCEL"; } }

        public bool ValidForRecording(string path)
        {
            return true;
        }

        public IFeatureWriter Create(ILayerIOSettings settings)
        {
            // Without a template no writer is produced, and the caller receives null.
            if (!settings.Options.ContainsKey("Template")) return null;

            // Saving here, before the writer checks the file, stores the path even if construction
            // later throws.
            Settings.Default.ExcelFeatureWriterLastTemplate = settings.Options["Template"];
            Settings.Default.Save();
            return new ExcelWriter(settings);
        }

        public LayerDataProviderFormat LayerDataProviderFormat { get { return LayerDataProviderFormat.EXCEL; } }

        public string Filter { get { return "Excel files|*.xlsx"; } }
        
        public Interfaces.IO.ExportFormat.BrowseType BrowseType { get { return Interfaces.IO.ExportFormat.BrowseType.File; } }

        public object CreateOptionsObject()
        {
            return new Options
            {
                Template = Settings.Default.ExcelFeatureWriterLastTemplate
            };
        }

        /// <summary>
        /// Edited through a property grid; the attributes supply its description, category and a
        /// file-picker editor.
        /// </summary>
        private class Options
        {
            [Description("The template file used to generate the Excel file")]
            [Category("Input")]
            [Editor(typeof(System.Windows.Forms.Design.FileNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
            public string Template { get; set; }
        }
    }
}
