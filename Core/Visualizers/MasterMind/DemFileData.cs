/*
 * Holds one elevation grid with its geographic bounds and maps a latitude/longitude onto a grid
 * cell to read a height, returning NODATA outside the grid.
 */
namespace Core.Visualizers.MasterMind
{
    public class DemFileData
    {
        public const float NODATA = -9999f;
        public int NrRows { get; set; }
        public int NrCols { get; set; }

        public BoundingBox BoundingBox { get; set; }

        public float[,] Data { get; set; }

        public string FileName { get; set; }

        public DemFileData(int nrRows, int nrCols, BoundingBox boundingBox, float[,]data, string fileName)
        {
            NrRows = nrRows;
            NrCols = nrCols;
            BoundingBox = boundingBox;
            Data = data;
            FileName = fileName;
        }

        /// <summary>
        /// Scales the position linearly between the box edges: column 0 at West and NrCols-1 at
        /// East, row 0 at North and NrRows-1 at South. Example: NrCols 101, West 10, East 11 and
        /// lon 10.5 give 100*(-0.5)/(-1) = 50. The int cast truncates toward zero.
        /// </summary>
        public void GetRowColIndex(decimal lat, decimal lon, out int rowIndex, out int colIndex)
        {
            colIndex = (int)((((decimal)(NrCols - 1)) * (BoundingBox.West - lon)) / (BoundingBox.West - BoundingBox.East));

            rowIndex = (int)((((decimal)(NrRows - 1)) * (BoundingBox.North - lat)) / (BoundingBox.North - BoundingBox.South));
        }

        public float GetHeight(decimal lat, decimal lon)
        {
            int rowIndex;
            int colIndex;
            GetRowColIndex(lat, lon, out rowIndex, out colIndex);

            if (rowIndex < 0 || colIndex < 0 || rowIndex >= NrRows || colIndex >= NrCols)
            {
                return NODATA;
            }
            return Data[rowIndex, colIndex];
        }
    }

}
