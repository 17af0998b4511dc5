// Stand-in for the platform's kinds of update of a tree browser: of the presentations only, or of the tree's structure.
namespace JetBrains.IDE.TreeBrowser
{
  public enum UpdateKind
  {
    Presentation,
    Structure,
    /// <summary>Of the model itself, built again.</summary>
    FullUpdate,

    /// <summary>Of the table of nodes shown.</summary>
    Table,

    /// <summary>Of the results, collected again, and of what shows them.</summary>
    CollectAndUpdate
  }
}
