// Stand-in for the platform's node of a live tree model: its value, whether it was disposed, its parent and children
// (those shown, and those held).
using System.Collections.Generic;

namespace JetBrains.Application.UI.TreeModels.New
{
  public interface ITreeModelNode
  {
    object DataValue { get; }

    bool IsDisposed { get; }

    /// <summary>Null for a root.</summary>
    ITreeModelNode Parent { get; }

    IEnumerable<ITreeModelNode> Children { get; }

    IEnumerable<ITreeModelNode> ChildrenRaw { get; }
  }
}
