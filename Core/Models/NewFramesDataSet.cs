using System.Data;

namespace Core.Models
{
    /// <summary>
    /// Data set of the SQL Server frames database (Frames.mdf): recordings (Opnames) and the
    /// frame files of each recording (FramesData). Its rows are written through the table
    /// adapters of Core.Models.NewFramesDataSetTableAdapters.
    /// </summary>
    public class NewFramesDataSet : DataSet
    {
        public NewFramesDataSet()
        {
            DataSetName = "NewFramesDataSet";
        }
    }
}
