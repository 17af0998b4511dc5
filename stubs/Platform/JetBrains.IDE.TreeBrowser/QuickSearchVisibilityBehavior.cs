// Stand-in for the platform's choice of when a tree browser shows its quick search box.
namespace JetBrains.IDE.TreeBrowser
{
  public enum QuickSearchVisibilityBehavior
  {
    Always,
    OnlyOnDemand,

    /// <summary>Shown from the start.</summary>
    AlwaysVisible
  }
}
