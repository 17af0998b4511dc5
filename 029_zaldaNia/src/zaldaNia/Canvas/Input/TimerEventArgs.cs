using System;

namespace zaldaNia.Canvas.Input
{
  /// <summary>
  /// The event that a state machine input mode feeds to itself when one of its timers fires;
  /// it carries the id the timer was started with.
  /// </summary>
  public class TimerEventArgs : EventArgs
  {
    private int timerId;

    public void SetTimerId(int id)
    {
      timerId = id;
    }

    public int GetTimerId()
    {
      return timerId;
    }
  }
}
