// Stand-in for WPF's toggle button (Mono has no WPF), for the tests' output only: its check is kept, and told when it is checked.
namespace System.Windows.Controls.Primitives
{
  public class ToggleButton : ContentControl
  {
    private bool? myIsChecked;

    public bool? IsChecked
    {
      get => myIsChecked;
      set
      {
        myIsChecked = value;
        if (value == true)
          OnChecked();
      }
    }

    /// <summary>The button was checked.</summary>
    protected virtual void OnChecked()
    {
    }
  }
}
