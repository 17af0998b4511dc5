// Stand-in for the platform's model of a tree that a tree browser shows: its root nodes.
using System.Collections.Generic;

namespace JetBrains.Application.UI.TreeModels
{
  public abstract class TreeModel
  {
    public abstract IEnumerable<JetBrains.TreeModels.TreeModelNode> Roots { get; }
  }
}
