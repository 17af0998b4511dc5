// Stand-in for the platform's way an options page nests in its parent.

namespace JetBrains.Application.UI.Options
{
  public enum OptionPageNestingType
  {
    INNER_PAGE,
    DIALOG,
    INHERITABLE,
    Inline,
    ParentPageContent
  }
}
