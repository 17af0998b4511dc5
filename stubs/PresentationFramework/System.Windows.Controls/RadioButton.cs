// Stand-in for WPF's radio button (Mono has no WPF), for the tests' output only: a toggle button of a named group;
// checked, it unchecks the others of its group in its panel.
namespace System.Windows.Controls
{
  public class RadioButton : Primitives.ToggleButton
  {
    public string GroupName { get; set; }

    protected override void OnChecked()
    {
      if (OwnerCollection is { } siblings)
        foreach (var sibling in siblings)
          if (sibling != this && sibling is RadioButton radio && radio.GroupName == GroupName)
            radio.IsChecked = false;
    }
  }
}
