/*
 * The three kinds a filter can take, one of which excludes by attribute.
 */
namespace JetBrains.dotCover.Interactive.Presentation.FilterManagement.Presenters.Interface
{
  public enum FilterKind
  {
    Include,
    Exclude,
    ExcludeByAttribute
  }
}
