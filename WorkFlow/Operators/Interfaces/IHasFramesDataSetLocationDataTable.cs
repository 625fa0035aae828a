using WorkFlow.Interfaces;

namespace WorkFlow.Operators.Interfaces
{
    /// <summary>
    /// An operator that works on the GPS locations of a recording
    /// (Set&lt;FramesDataSet.LocationDataTable&gt;).
    /// </summary>
    public interface IHasFramesDataSetLocationDataTable : IOperatorModifiable
    {
    }
}
