/*
 * Drives registered views through an oscillating yaw and pitch on a background thread. Start
 * launches a loop that, until Stop clears the shared flag, advances a tick, derives both angles
 * from cosines of it, pushes them to every view and sleeps. Add and Remove share the view list
 * with that loop under a lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Views.Interfaces;
using System.Threading;

namespace Core.Utils.ViewDirectionControl
{
  public class CosineChange : ICanChangeViewDirection
  {
    Thread _myThread;
    bool _active;
    List<ICanSetViewDirection> _views;

    /// <summary>
    /// Stop never resets this, so a later Start resumes the curve where it left off.
    /// </summary>
    int _tick;
    double _stepY;
    double _stepP;
    double _yaw;
    double _pitch;

    #region all parameters public
    public int SleepTimeMiliSeconds { get; set; }
    public int DeltaYawInDegrees { get; set; }
    public int DeltaPitchDegrees { get; set; }
    #endregion

    public CosineChange()
    {
      SleepTimeMiliSeconds = 100;
      DeltaYawInDegrees = 360;
      DeltaPitchDegrees = 30;
      _tick = 0;
      _yaw = 0;
      _pitch = 0;
      // Radians per tick: yaw repeats after about 6283 ticks (2π/0.001), roughly 10.5 minutes at
      // 100 ms; pitch repeats ten times faster.
      _stepY = 0.001;
      _stepP = 0.01;
      _views = new List<ICanSetViewDirection>();
    }

    ~CosineChange()
    {
      _active = false;
      if (_myThread != null && _myThread.IsAlive) {
        _myThread.Join();
      }
    }

    #region public Start, Stop, Update methods
    public void Start()
    {
      if (_active) {
        return;
      }
      _active = true;
      _myThread = new Thread(Run);
      _myThread.Start();
    }

    public void Stop()
    {
      _active = false;
      if (_myThread != null && _myThread.IsAlive) {
        _myThread.Join();
      }
    }

    /// <summary>
    /// Angles swing between plus and minus their delta, e.g. tick 1 gives yaw cos(0.001)*360 ≈
    /// 359.9998.
    /// </summary>
    private void Update()
    {
      _tick ++;
      double temp = System.Math.Cos(_tick*_stepY);
      _yaw = temp * DeltaYawInDegrees;
      temp = System.Math.Cos(_tick*_stepP);
      _pitch = temp * DeltaPitchDegrees;
    }

    void Run()
    {
      // The flag is set by Start before this thread runs, so a Stop right after Start ends it.
      while (_active) {
        Update();
        // do the change(s)
        lock (_views) {
          foreach (var view in _views) {
            view.SetViewDirection(_yaw, _pitch);
          }
        }
        Thread.Sleep(SleepTimeMiliSeconds);
      }
    }
    #endregion

    public void Add(ICanSetViewDirection view)
    {
      lock (_views) {
        _views.Add(view);
      }
    }

    public void Remove(ICanSetViewDirection view)
    {
      lock (_views) {
        _views.Remove(view);
      }
    }
  }
}
