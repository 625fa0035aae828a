/*
 * Computes, for each point of a path of Vectors, how far along the path the view reaches before
 * the ground blocks it or a distance limit is hit. GetMaxHeightLineOfSight scans forward from one
 * point and tracks the steepest ground angle seen so far. The two Process methods run that scan
 * from every point, forward or on a reversed copy.
 */
using System;
using System.Collections.Generic;
using Core.Utils.Interfaces;
using Core.Visualizers.MasterMind.Interfaces;

namespace Core.Visualizers.MasterMind
{
  public class LineOfSight
  {
    /// <summary>
    /// The distance it returns for each step is passed through the unit display before it is
    /// compared with MinDistance and MaxDistance, so those limits are in display units.
    /// </summary>
    public delegate double DistanceFunction(Vector x, Vector y);

    public double MinDistance { get; set; }
    public double MaxDistance { get; set; }
    public double ViewingHeight { get; set; }
    public double TargetHeight { get; set; }
    public double CamHeight { get; set; }

    /// <summary>
    /// This tolerance on the angle comparison keeps a target that is level with the horizon, within
    /// rounding, from ending the scan.
    /// </summary>
    private const double EPS = 1E-7;

    private readonly DistanceFunction _df;

    private IUnitDisplay _units;

    public LineOfSight(double minDistance, double maxDistance, double viewingHeight, double camHeight, double targetHeight, DistanceFunction df, IUnitDisplay ud)
    { 
      MinDistance = minDistance;
      MaxDistance = maxDistance;
      ViewingHeight = viewingHeight;
      TargetHeight = targetHeight;
      _df = df;
      _units = ud;
      CamHeight = camHeight;
    }

    public LineOfSight(ILosSettings s, DistanceFunction df,IUnitDisplay ud)
    {
      // PassengerHeight from the settings becomes the eye offset used as ViewingHeight.
      MinDistance = s.MinDistance;
      MaxDistance = s.MaxDistance;
      ViewingHeight = s.PassengerHeight;
      TargetHeight = s.TargetHeight;
      CamHeight = s.CameraHeight;
      _df = df;
      _units = ud;
    }

    /// <summary>
    /// Returns one entry per point when there are at least two points. The last two entries are
    /// padding that point to the final index with distance 0.
    /// </summary>
    public List<Tuple<int, double>> ProcessSequence(List<Vector> sequence)
    {
      List<Tuple<int, double>> visible = new List<Tuple<int, double>>();
      
      for (int i = 0; i < sequence.Count - 2; i++)
      {
        visible.Add(GetMaxHeightLineOfSight(sequence, i));
      }
      visible.Add(new Tuple<int, double>(sequence.Count - 1,0));
      visible.Add(new Tuple<int, double>(sequence.Count - 1,0));
      return visible;
    }

    public List<Tuple<int, double>> ProcessSequenceReverse(List<Vector> sequence)
    {
      List<Vector> sequenceRev = new List<Vector>(sequence);
      sequenceRev.Reverse();
      List<Tuple<int, double>> visible = new List<Tuple<int, double>>();

      for (int i = 0; i < sequence.Count - 2; i++)
      {
        Tuple<int, double> los = GetMaxHeightLineOfSight(sequenceRev, i);
        // This maps an index in the reversed list back to the forward order. For a count of 10 and
        // a reversed index of 3 the result is the strict mirror 10-1-3=6.
        visible.Add(new Tuple<int, double>(sequence.Count - 1 - (los.Item1), los.Item2));
      }
      visible.Add(new Tuple<int, double>(sequence.Count - 1, 0));
      visible.Add(new Tuple<int, double>(sequence.Count - 1, 0));
      // After this reverse, each entry's position matches the forward index of its start point,
      // and the two padding entries come first.
      visible.Reverse();
      return visible;
    }

    /// <summary>
    /// The result holds the last index still in sight and the path distance summed up to the step
    /// where the scan stopped. Points within MinDistance neither end the scan nor raise the
    /// horizon.
    /// </summary>
    public Tuple<int, double> GetMaxHeightLineOfSight(List<Vector> s, int i)
    {
      int currentIndex = i + 1;
      double maxTan = Double.MinValue;

      // This is the eye height. CamHeight is subtracted here and in the target height, so it
      // cancels in their difference.
      double height = s[i].z + ViewingHeight - CamHeight;
      double distance = 0;

      while (true)
      {
        if (currentIndex >= s.Count)
        {
          return new Tuple<int, double>(currentIndex - 1, distance);
        }

        distance += _units.Transform(_df(s[currentIndex], s[currentIndex - 1]));
        if (distance > MaxDistance)
        {
          return new Tuple<int, double>(currentIndex - 1, distance);
        }

        if (distance > MinDistance)
        {
          double targetHeight = s[currentIndex].z - CamHeight + TargetHeight;

          double deltaHeight = targetHeight - height;
          // Example: an eye at 102 and a point 50 away with ground 110 and TargetHeight 1 give
          // atan2(9, 50) ≈ 0.178 rad to the target top, and the stored ground angle is 0.159 rad.
          // A later point 100 away with ground 100 gives about -0.01 rad, which is under 0.159, so
          // the scan stops there.
          double maxTanCandidate = Math.Atan2(deltaHeight, distance);

          if (maxTanCandidate < maxTan - EPS)
          {
            return new Tuple<int, double>(currentIndex - 1, distance);
          }

          // The horizon uses ground height and not the target top, so a target stays in sight
          // while its top is above the steepest ground angle seen so far.
          maxTanCandidate = Math.Atan2(deltaHeight - TargetHeight, distance);
          maxTan = Math.Max(maxTanCandidate, maxTan);

        }
        currentIndex++;
      }
    }
  }
}
