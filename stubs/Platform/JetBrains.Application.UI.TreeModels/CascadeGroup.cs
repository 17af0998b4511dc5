// Stand-in for the platform's group of a tree that stands for a chain of groups, one under another.
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.Application.UI.TreeModels
{
  public class CascadeGroup
  {
    public CascadeGroup(IEnumerable<object> groups)
    {
      Groups = groups.ToList();
    }

    /// <summary>The groups, the outermost first.</summary>
    public IList<object> Groups { get; }

    public override bool Equals(object obj) => obj is CascadeGroup other && Groups.SequenceEqual(other.Groups);

    public override int GetHashCode() => Groups.Aggregate(17, (hash, group) => hash * 31 + (group?.GetHashCode() ?? 0));
  }
}
