// Stand-in for the coverage workspace's kinds of nodes, told apart: those that are functions.
namespace JetBrains.dotCover.Workspace.Contract.CoverageTree
{
  public static class CoverageNodeKindEx
  {
    extension(CoverageNodeKind kind)
    {
      /// <summary>A method, its own statements, or an anonymous method.</summary>
      public bool IsFunction => kind is CoverageNodeKind.Member or CoverageNodeKind.OwnCoverage or CoverageNodeKind.AnonymousMethod;
    }
  }
}
