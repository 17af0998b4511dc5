// Stand-in for the platform diagramming API's plain node: valid when made, with sets of incoming and outgoing edges.
using System.Collections.Generic;
using System.IO;
using JetBrains.UI.Diagramming.API;
using JetBrains.Util;

namespace JetBrains.UI.Diagramming
{
  public class DiagramGraphNode : IDiagramGraphNode
  {
    public virtual string Name => GetType().Name;

    public bool IsValid { get; set; } = true;

    public ICollection<IDiagramGraphEdge> Incoming { get; } = new JetHashSet<IDiagramGraphEdge>();

    public ICollection<IDiagramGraphEdge> Outcoming { get; } = new JetHashSet<IDiagramGraphEdge>();

    public virtual void Dump(TextWriter writer) => writer.WriteLine(Name);
  }
}
