/*
 * The two properties filters can be grouped by: kind or scope.
 */
namespace JetBrains.dotCover.Interactive.Presentation.FilterManagement.Presenters.Interface
{
  public enum FiltersGroupingProperty
  {
    Kind,
    Scope
  }
}
