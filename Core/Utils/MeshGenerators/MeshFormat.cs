namespace Core.Utils.MeshGenerators
{
    /// <summary>
    /// File formats MeshExporter can write.
    /// </summary>
    public enum MeshFormat
    {
        /// <summary>
        /// Plain text, one "X\tY\tZ" line per vertex.
        /// </summary>
        ASC
    }
}
