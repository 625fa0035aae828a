using System.Collections.Generic;

namespace WorkFlow.Interfaces
{
    /// <summary>
    /// Reference-counted carrier of one piece of data, tagged with a data type name, that the
    /// operators of a workflow hand on along the edges of its graph.
    /// </summary>
    public interface IPacket
    {
        object Data();
        string DataType();
        int RefCount();
        void Release();
        void IncRefCountBy(int inc);
        List<string> GetHistory();
    }
}
