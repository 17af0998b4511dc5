/*
 * Clears the shared current-frame text control whenever the docking manager's active window
 * changes to a window in a different frame, or when no window becomes active. The subscription is
 * made in the constructor and lasts for the component's lifetime.
 */
using JetBrains.Application;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Standalone.TabWell.StdApplicationUI.Docking;
using JetBrains.TextControl;
using JetBrains.TextControl.TextControlsManagement;

namespace JetBrains.Standalone.TextControl.TextControl
{
  [ShellComponent]
  public class ActiProResetCurrentFrameTextControlWhenSwitchingFrames
  {
    public ActiProResetCurrentFrameTextControlWhenSwitchingFrames(Lifetime lifetime, TextControlProperties textControlProperties, IShellLocks threading, ITabWellDockingManager dockingManager)
    {
      dockingManager.ActiveWindow.Change.Advise(lifetime, delegate(PropertyChangedEventArgs<FramedWindowBase> args)
      {
        if (args.HasNew)
        {
          // The check may run later under a read lock, so it re-reads both the property and the
          // active window instead of relying on the event's values.
          threading.ExecuteOrQueueReadLock(lifetime, "UpdateCurrentFrameTextControl", delegate
          {
            ITextControl textControl = textControlProperties.CurrentFrameTextControl.Value;
            if (textControl == null)
            {
              return;
            }
            FramedWindowBase activeWindow = dockingManager.ActiveWindow.Value;
            // A text control whose window shares the active window's frame is left in place.
            if (activeWindow == null || activeWindow.Frame != textControl.Window.Frame)
            {
              textControlProperties.CurrentFrameTextControl.Value = null;
            }
          });
        }
        else
        {
          threading.LogAssertGuarded();
          textControlProperties.CurrentFrameTextControl.Value = null;
        }
      });
    }
  }
}
