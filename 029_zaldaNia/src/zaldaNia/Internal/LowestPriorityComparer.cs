/*
 * Ranks every item alike: Compare ignores all its arguments and always returns -1.
 */
using zaldaNia.Geometry;

namespace zaldaNia.Internal
{
  internal class LowestPriorityComparer : IItemComparer
  {
    public int Compare(IInputModeContext context, IGraphModel graph, IGraphItem item, PointD location)
    {
      return -1;
    }

    /// <summary>
    /// A single shared instance, since the class holds no state.
    /// </summary>
    internal static readonly IItemComparer Instance = new LowestPriorityComparer();
  }
}
