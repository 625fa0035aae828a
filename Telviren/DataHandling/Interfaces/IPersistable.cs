namespace Telviren.DataHandling.Interfaces
{
    /// <summary>
    /// Marks a class whose public properties a persistence provider stores as one row.
    /// </summary>
    public interface IPersistable
    {
    }
}
