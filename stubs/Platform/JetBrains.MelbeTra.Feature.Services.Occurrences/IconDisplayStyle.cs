// Stand-in for the product's choice of which icons an occurrence is shown with.
namespace JetBrains.MelbeTra.Feature.Services.Occurrences
{
  public enum IconDisplayStyle
  {
    Default,
    OnlyPositive
  }
}
