using System;
using System.Collections.Generic;

namespace Core.Visualizers.MasterMind.Interfaces {
  /// <summary>
  /// Supplies frame and line-of-sight data. The dirty flags let a consumer rebuild only what has
  /// changed.
  /// </summary>
  public interface IDataProvider {
    /// <summary>
    /// Gets the current frame.
    /// </summary>
    /// <value>The current frame.</value>
    int CurrentFrame { get; }

    /// <summary>
    /// Gets the frames.
    /// </summary>
    /// <value>The frames.</value>
    List<Frame> Frames { get; }

    /// <summary>
    /// Gets the location data list.
    /// </summary>
    /// <value>The location data list.</value>
    List<Vector> LocationDataForLineOfSight { get; }

    /// <summary>
    /// Pairs of a frame index and a distance, for the forward and the reverse direction.
    /// </summary>
    List<Tuple<int,double>> MaxVisibleFramesAndDistances { get; }
    List<Tuple<int,double>> MaxVisibleFramesAndDistancesReverse { get; }

    /// <summary>
    /// Gets a value indicating whether frame data needs to be rebuild.
    /// </summary>
    /// <value><c>true</c> if [frames dirty]; otherwise, <c>false</c>.</value>
    bool FramesDirty { get; }

    /// <summary>
    /// Gets a value indicating whether [line of sight dirty].
    /// </summary>
    /// <value><c>true</c> if [line of sight dirty]; otherwise, <c>false</c>.</value>
    bool LineOfSightDirty { get; }

    /// <summary>
    /// Gets a value indication whether the curremt frame index has changed.
    /// </summary>
    /// <value><c>true</c> if [frame index dirty]; otherwise, <c>false</c>.</value>
    bool FrameIndexDirty { get; }
  }
}
