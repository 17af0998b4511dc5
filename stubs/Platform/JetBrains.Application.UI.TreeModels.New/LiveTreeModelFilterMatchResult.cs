// Stand-in for the platform's verdicts of a live tree model's filter on a node.
namespace JetBrains.Application.UI.TreeModels.New
{
  public enum LiveTreeModelFilterMatchResult
  {
    DoesNotMatch,
    MatchesAndAcceptsChildren,
    IncludeItem,
    ExcludeItem
  }
}
