namespace Telviren.DataHandling.Interfaces.Queries.Criteria
{
    /// <summary>
    /// A group of child criteria joined by one operator.
    /// </summary>
    public interface IJunction : ICriteriaContainer
    {
    }

    /// <summary>
    /// Child criteria joined with AND.
    /// </summary>
    public interface IConjunction : IJunction
    {
    }

    /// <summary>
    /// Child criteria joined with OR.
    /// </summary>
    public interface IDisjunction : IJunction
    {
    }
}
