/*
 * Forwards focused-node changes from a TreeModelView to a callback. While arrow keys are pressed,
 * it holds back the callback until the timer fires after the last key event. A Windows Forms timer
 * restarted on each arrow key down or up does this, and the two flags record the key press and
 * pending change. Dispose must be called to detach from the view and release the timer.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraTreeList;

namespace JetBrains.Psi.Features.UI.DevExpressTreeView
{
  /// <summary>
  /// TreeModelView notification wrapper. Helps to solve performance issues with focused node notification handling.
  /// Handles all FocusedNodeChanged notifications within 120 ms of not receiving keydown/keyup events.
  /// </summary>
  public class FocusedNodeWatcher
  {
    private const int TIMER_DELAY = 120;
    
    private readonly TreeModelView myView;
    private readonly Action myOnFocusedNodeChanged;

    /// <summary>
    /// True from an arrow key down until the timer ticks; while set, focus changes are only
    /// recorded.
    /// </summary>
    private bool myInKeyPress;
    /// <summary>
    /// Pending-notification flag, checked when the timer ticks.
    /// </summary>
    private bool myFocusedNodeChanged;

    private readonly Timer myTimer;

    public FocusedNodeWatcher(TreeModelView view, Action onFocusedNodeChanged)
    {
      myView = view;
      myOnFocusedNodeChanged = onFocusedNodeChanged;
      myTimer = new Timer {Enabled = false, Interval = TIMER_DELAY};
      myTimer.Tick += HandleTimerTick;

      Init();
    }

    private void OnFocusedNodeChanged()
    {
      myOnFocusedNodeChanged.Invoke();
    }

    private void Init()
    {
      myView.FocusedNodeChanged += HandleFocusedNodeChanged;
      myView.KeyDown += HandleKeyDown;
      myView.KeyUp += HandleKeyUp;
    }

    public void Dispose()
    {
      myView.FocusedNodeChanged -= HandleFocusedNodeChanged;
      myView.KeyDown -= HandleKeyDown;
      myView.KeyUp -= HandleKeyUp;
      StopTimer();
      myTimer.Tick -= HandleTimerTick;
      myTimer.Dispose();
    }

    private void HandleFocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
    {
      if (myInKeyPress)
      {
        myFocusedNodeChanged = true;
      }
      else
      {
        OnFocusedNodeChanged();
      }
    }

    /// <summary>
    /// Each arrow key down, including auto-repeat, restarts the delay and clears any pending
    /// change.
    /// </summary>
    private void HandleKeyDown(object sender, KeyEventArgs e)
    {
      if (IsArrowKey(e.KeyCode))
      {
        StartTimer();
        
        myInKeyPress = true;
        myFocusedNodeChanged = false;
      }
    }

    /// <summary>
    /// Release restarts the delay and always marks a change, so one notification follows every
    /// arrow-key release.
    /// </summary>
    private void HandleKeyUp(object sender, KeyEventArgs e)
    {
      if (IsArrowKey(e.KeyCode))
      {
        StopTimer();
        StartTimer();

        myFocusedNodeChanged = true;
      }
    }

    /// <summary>
    /// Fires once 120 ms pass with no arrow key event; it ends the key-press state and delivers at
    /// most one notification.
    /// </summary>
    private void HandleTimerTick(object sender, EventArgs e)
    {
      StopTimer();

      myInKeyPress = false;
      if (myFocusedNodeChanged)
      {
        OnFocusedNodeChanged();
      }
    }

    private static bool IsArrowKey(Keys key)
    {
      switch (key)
      {
        case Keys.Up:
        case Keys.Down:
        case Keys.Left:
        case Keys.Right:
          return true;
      }
      return false;
    }

    /// <summary>
    /// Disabling first makes a running timer count from zero again.
    /// </summary>
    private void StartTimer()
    {
      StopTimer();
      myTimer.Enabled = true;
    }

    private void StopTimer()
    {
      myTimer.Enabled = false;
    }
  }
}
