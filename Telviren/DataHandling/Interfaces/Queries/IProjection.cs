namespace Telviren.DataHandling.Interfaces.Queries
{
    /// <summary>
    /// What a criteria query selects: a property, an aggregate or a list of projections.
    /// </summary>
    public interface IProjection
    {
    }
}
