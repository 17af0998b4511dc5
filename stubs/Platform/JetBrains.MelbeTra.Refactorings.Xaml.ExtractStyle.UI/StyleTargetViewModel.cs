// Stand-in for the refactoring engine's view model of an existing style the properties may go to.
namespace JetBrains.MelbeTra.Refactorings.Xaml.ExtractStyle.UI
{
  public class StyleTargetViewModel
  {
    public StyleTargetViewModel(StyleableProperty resource) => Resource = resource;

    public StyleableProperty Resource { get; }

    public override string ToString() => Resource.Name;
  }
}
