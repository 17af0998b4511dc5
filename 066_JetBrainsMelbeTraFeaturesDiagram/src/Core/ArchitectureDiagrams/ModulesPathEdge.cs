/*
 * A plain diagram edge that stands for a path between two nodes. It starts valid with kind Edge,
 * and both of these can be changed later.
 */
using System.IO;
using JetBrains.UI.Diagramming;
using JetBrains.UI.Diagramming.API;

namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams
{
  public class ModulesPathEdge : IDiagramGraphEdge
  {
    private bool myIsValid;
    private ElementKind myKind;
    private readonly IDiagramGraphNode mySource;
    private readonly IDiagramGraphNode myTarget;

    public ModulesPathEdge(IDiagramGraphNode source, IDiagramGraphNode target)
    {
      mySource = source;
      myTarget = target;
      myIsValid = true;
      myKind = ElementKind.Edge;
    }

    public string Name
    {
      // The name is built on every read from the current node names, so nodes A and B give "Path
      // from A to B". Dump writes this same text.
      get { return string.Format("Path from {0} to {1}", mySource.Name, myTarget.Name); }
    }

    public bool IsValid
    {
      get { return myIsValid; }
      set { myIsValid = value; }
    }

    public ElementKind Kind
    {
      get { return myKind; }
      set { myKind = value; }
    }

    public IDiagramGraphNode Source
    {
      get { return mySource; }
    }

    public IDiagramGraphNode Target
    {
      get { return myTarget; }
    }

    public void Dump(TextWriter writer)
    {
      writer.WriteLine(Name);
    }
  }
}
