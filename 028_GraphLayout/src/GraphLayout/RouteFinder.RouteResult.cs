/*
 * Holds the edge list RouteFinder returns; Paths is set inside the assembly and is
 * ListWrapper.Empty when no edges came back.
 */
namespace GraphLayout
{
  public sealed partial class RouteFinder
  {
    public sealed class RouteResult
    {
      private global::GraphLayout.ListWrapper<global::GraphCore.IEdge> paths;

      internal RouteResult()
      {
      }

      [global::GraphCore.NotNull]
      public global::GraphLayout.ListWrapper<global::GraphCore.IEdge> Paths
      {
        get
        {
          return paths;
        }
        internal set
        {
          paths = value;
        }
      }
    }
  }
}
