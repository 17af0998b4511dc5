// Stand-in for WPF's window (Mono has no WPF), for the tests' output only: members that name it (such as a main window's
// property of it) load under Mono. No window is drawn: shown as a dialog, it is open (visible, its loaded event raised
// to the handlers of its class and its own, where a user's input is given) until its result is set or it is closed,
// and the dialog's result is given back; with no input, it is closed when the handlers have run. Shown (not as a
// dialog), it is open until it is closed.
namespace System.Windows
{
  public class Window : Controls.ContentControl
  {
    private bool? myDialogResult;

    public string Title { get; set; }

    public SizeToContent SizeToContent { get; set; }

    public ResizeMode ResizeMode { get; set; }

    public bool ShowInTaskbar { get; set; } = true;

    public WindowStartupLocation WindowStartupLocation { get; set; }

    /// <summary>The dialog's result; set, it closes the dialog.</summary>
    public bool? DialogResult
    {
      get => myDialogResult;
      set
      {
        myDialogResult = value;
        Close();
      }
    }

    public bool? ShowDialog()
    {
      myDialogResult = null;
      IsVisible = true;
      RaiseEvent(new RoutedEventArgs(LoadedEvent));
      Close();
      return myDialogResult;
    }

    /// <summary>Shows the window: open, its loaded event raised, until it is closed.</summary>
    public void Show()
    {
      IsVisible = true;
      RaiseEvent(new RoutedEventArgs(LoadedEvent));
    }

    /// <summary>The window was open and has closed.</summary>
    public event EventHandler Closed;

    public void Close()
    {
      var wasOpen = IsVisible;
      IsVisible = false;
      if (wasOpen)
        Closed?.Invoke(this, EventArgs.Empty);
    }
  }
}
