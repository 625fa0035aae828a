namespace SharpMap.Data.Providers.Fdo
{
    /// <summary>
    /// Raster provider that connects to an FDO provider for data access.
    /// </summary>
    public class FdoRasterProvider
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FdoRasterProvider"/> class.
        /// </summary>
        public FdoRasterProvider(){}
    }
}
