// Stand-in for the language engine's tree of the IL text's line ranges (an engine, not rebuilt): a node covers the lines
// of an element of the compiled code, its children the parts of it.
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.MelbeTra.ExternalSources.ILViewer.RangeTree
{
  public class IlRangeNode
  {
    private readonly List<IlRangeNode> myChildren = new List<IlRangeNode>();

    public IlRangeNode(int startLine, int endLine, IlRangeNode parent)
    {
      StartLine = startLine;
      EndLine = endLine;
      Parent = parent;
      parent?.myChildren.Add(this);
    }

    public int StartLine { get; }

    public int EndLine { get; }

    /// <summary>Null for the root, which covers the whole text.</summary>
    public IlRangeNode Parent { get; }

    public IList<IlRangeNode> SortedChildren => myChildren.OrderBy(child => child.StartLine).ToList();

    /// <summary>The deepest node that covers the line; null when this one does not.</summary>
    public IlRangeNode FindNode(int line)
    {
      if (line < StartLine || line > EndLine)
        return null;
      return myChildren.Select(child => child.FindNode(line)).FirstOrDefault(node => node != null) ?? this;
    }
  }
}
