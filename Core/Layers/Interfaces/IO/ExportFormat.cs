/*
 * Describes one export choice: a LayerDataProviderFormat whose Name comes from the enum's
 * ToString, a filter string, a file-or-folder browse type and a free Tag object.
 */
namespace Core.Layers.Interfaces.IO
{
    public class ExportFormat
    {
        public enum BrowseType
        {
            File,
            Folder
        };

        public LayerDataProviderFormat Format { get; set; }

        public string Name { get { return Format.ToString(); } }

        public string Filter { get; set; }

        public BrowseType Browse { get; set; }

        public object Tag { get; set; }

        public ExportFormat(LayerDataProviderFormat format, string filter, BrowseType browseType) 
        {
            Format = format;
            Filter = filter;
            Browse = browseType;
        }
    }
}
