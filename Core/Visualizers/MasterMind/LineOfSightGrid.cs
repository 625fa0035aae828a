/*
 * Holds a regular latitude/longitude grid of heights in Data, with rows along latitude and columns
 * along longitude, and answers whether one cell can see another. GetRowCol turns a coordinate into
 * a cell. IsVisible walks the cells between two cells along a Bresenham line and reports blocked
 * if any of them is higher than the mean of the two end heights.
 */
using System;
using System.Collections.Generic;

namespace Core.Visualizers.MasterMind
{
  public class LineOfSightGrid
  {
    private readonly double _lonScaleFac;
    private readonly double _latScaleFac;

    public double MinLat { get; private set; }
    public double MaxLat { get; private set; }
    public double MinLon { get; private set; }
    public double MaxLon { get; private set; }

    public double[,] Data { get; private set; }

    public int Rows { get; private set; }
    public int Cols { get; private set; }

    public LineOfSightGrid(double minLat, double maxLat, double minLon, double maxLon, int rows, int cols)
    {
      MinLat = minLat;
      MaxLat = maxLat;
      MinLon = minLon;
      MaxLon = maxLon;

      Rows = rows;
      Cols = cols;

      // Heights are written by callers through Data and are read back by IsVisible as [row, col].
      Data = new double[rows,cols];

      // The reciprocal spans let GetRowCol multiply instead of divide.
      _lonScaleFac = 1.0/(maxLon - minLon);
      _latScaleFac = 1.0/(maxLat - minLat);
    }

    public Tuple<int, int> GetRowCol(double lat, double lon)
    {
      // Cells are found by truncation. A value equal to the maximum is kept in the last row or
      // column.
      int i = (int) ((Rows*(lat - MinLat))*_latScaleFac);
      int j = (int) ((Cols*(lon - MinLon))*_lonScaleFac);
      // Example: with MinLat 0, MaxLat 10 and Rows 5, lat 7 gives 3.5, which truncates to row 3,
      // and lat 10 gives 5, which is clamped to row 4.
      if (i == Rows) i = Rows - 1;
      if (j == Cols) j = Cols - 1;

      return new Tuple<int, int>(i,j);
    }

    public bool IsVisible(Tuple<int, int> src, Tuple<int, int> dest)
    {
      // A cell always sees itself.
      if (src.Item1 == dest.Item1 && src.Item2 == dest.Item2)
      {
        return true;
      }

      double srcHeight = (Data[src.Item1, src.Item2]);
      double destHeight = (Data[dest.Item1, dest.Item2]);

      // Example: end heights of 10 and 20 give 15, so an intermediate cell at 16 blocks the view
      // and one at 15 does not.
      double keyHeight = (srcHeight + destHeight)/2;

      // The path includes both end cells, which are not checked against the mean.
      var points = GetBresenhamLine(src, dest);

      foreach (var p in points)
      {
        if (p.Equals(src) || p.Equals(dest))
        {
          continue;
        }
        double height = Data[p.Item1, p.Item2];
        if (height > keyHeight)
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Returns every cell on the rasterised segment as (row, col), one per step along the longer
    /// axis, so it holds max(|Δrow|, |Δcol|) + 1 cells. When the endpoints are swapped, the cells
    /// come out from dest to src.
    /// </summary>
    private List<Tuple<int, int>> GetBresenhamLine(Tuple<int, int> src, Tuple<int, int> dest)
    {
      List<Tuple<int,int>> line = new List<Tuple<int, int>>();

      int x0 = src.Item2;
    	int y0 = src.Item1;
      int x1 = dest.Item2;
      int y1 = dest.Item1;

      // Steep lines swap axes so that x always runs along the longer side and y moves by at most
      // one per step.
      bool steep = Math.Abs(y1 - y0) > Math.Abs(x1 - x0);
      int aux;
      if (steep)
      {
        aux = x0; x0 = y0; y0 = aux;
        aux = x1; x1 = y1; y1 = aux;
      }

      if (x0 > x1)
      {
        aux = x0; x0 = x1; x1 = aux;
        aux = y0; y0 = y1; y1 = aux;
      }

      int dx = x1 - x0;
      int dy = Math.Abs(y1 - y0);

      // Trace for (0,0) to (1,3): dx is 3, dy is 1 and error starts at 1. The cells are (0,0) and
      // (0,1), then error falls below zero so the row steps, giving (1,2) and (1,3).
      int error = (int) Math.Floor(((decimal)dx)/2);

      int y = y0;
      int ystep = y0 < y1 ? 1 : -1;

      if (steep)
      {
        for (int x = x0; x <= x1; x++)
        {
          line.Add(new Tuple<int, int>(x,y));
          error -= dy;
          if (error < 0)
          {
            y += ystep;
            error += dx;
          }
        }
      }
      else
      {
        for (int x = x0; x <= x1; x++)
        {
          // In the non-steep branch x is the column, so the pair is written back as (row, col).
          // The steep branch already has them in that order after its swap.
          line.Add(new Tuple<int, int>(y,x));
          error -= dy;
          if (error < 0)
          {
            y += ystep;
            error += dx;
          }
        }
      }

      return line;
    }
  }
}
