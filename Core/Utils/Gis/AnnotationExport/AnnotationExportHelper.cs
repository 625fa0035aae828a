using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Core.Utils.Gis.AnnotationExport
{
    /// <summary>
    /// Exports annotations sorted by their type, the icon they carry: each type gets its own
    /// folder under the export folder, holding an annotations file with the annotations of that
    /// type and their attachment folders.
    /// </summary>
    public static class AnnotationExportHelper
    {
        /// <summary>
        /// Folder name used for annotations without an icon.
        /// </summary>
        public const string NO_TYPE = "none";

        /// <summary>
        /// Writes destination/&lt;icon&gt;/annotations.xml for every icon in use and copies each
        /// annotation's attachments from annotationsPath/&lt;Directory&gt; to
        /// destination/&lt;icon&gt;/&lt;Directory&gt;, so the exported files keep the same relative
        /// layout. Attachments that no longer exist are skipped; existing files are overwritten.
        /// </summary>
        public static void SortByType(IEnumerable<Annotation.Annotation> annotations, string destination, string annotationsPath)
        {
            foreach (var group in annotations.GroupBy(a => string.IsNullOrEmpty(a.Icon) ? NO_TYPE : a.Icon))
            {
                var typeDirectory = new DirectoryInfo(Path.Combine(destination, group.Key));
                var typeAnnotations = group.ToList();
                Annotation.Annotation.WriteToXMLFile(typeAnnotations, typeDirectory);

                foreach (var annotation in typeAnnotations.Where(a => !string.IsNullOrEmpty(a.Directory)))
                {
                    var target = typeDirectory.CreateSubdirectory(annotation.Directory);
                    foreach (var attachment in annotation.Attachments)
                    {
                        var source = Path.Combine(Path.Combine(annotationsPath, annotation.Directory), attachment);
                        if (File.Exists(source))
                        {
                            File.Copy(source, Path.Combine(target.FullName, attachment), true);
                        }
                    }
                }
            }
        }
    }
}
