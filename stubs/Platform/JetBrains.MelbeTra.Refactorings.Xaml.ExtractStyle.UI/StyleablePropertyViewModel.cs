// Stand-in for the refactoring engine's view model of a property that may go into the style: checked or not.
namespace JetBrains.MelbeTra.Refactorings.Xaml.ExtractStyle.UI
{
  public class StyleablePropertyViewModel
  {
    public StyleablePropertyViewModel(StyleableProperty property) => Property = property;

    public StyleableProperty Property { get; }

    public bool IsChecked { get; set; }

    /// <summary>Goes to the property in the code (the host's navigation: none here).</summary>
    public void ExecuteNavigate()
    {
    }
  }
}
