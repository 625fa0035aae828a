namespace Telviren.DataHandling.Interfaces
{
    /// <summary>
    /// A store of persistable objects reached through a persistence provider.
    /// </summary>
    public interface IRepository
    {
    }

    /// <summary>
    /// A repository of objects of type T.
    /// </summary>
    public interface IRepository<T> : IRepository
    {
    }
}
