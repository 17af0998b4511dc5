/*
 * Keeps one shell-wide flag that turns on or off each time Ctrl+Alt+Shift+F11 reaches Handle. The
 * internal toolkit views follow this flag to show or hide themselves.
 */
using System.Windows.Input;
using JetBrains.Application;
using JetBrains.DataFlow;
using JetBrains.dotCover.Interactive.Presentation.InternalToolkit.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.Interactive.Presentation.InternalToolkit.Presenters
{
  [ShellComponent]
  internal class InternalToolkitAvailabilityTracker : IInternalToolkitAvailabilityTracker, IWorkspaceKeyHandler
  {
    public InternalToolkitAvailabilityTracker(Lifetime lifetime)
    {
      Available=new Property<bool>(lifetime, GetType().Name + ".Available");
    }

    /// <summary>
    /// Only F11 with Control, Alt and Shift all held flips the value. Each modifier is tested with
    /// HasFlag, so holding an extra modifier does not block the toggle.
    /// </summary>
    public void Handle(Key key)
    {
      if (key==Key.F11 && Keyboard.Modifiers.HasFlag(ModifierKeys.Alt) && Keyboard.Modifiers.HasFlag(ModifierKeys.Control) && Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
        Available.Value=!Available.Value;
    }

    public IProperty<bool> Available { get; }
  }
}
