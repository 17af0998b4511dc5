/*
 * Directed edge from one assembly node to another in the dependency graph. It has an empty name
 * and starts out valid, and Dump writes nothing.
 */
using System.IO;
using JetBrains.UI.Diagramming.API;

namespace JetBrains.MelbeTra.Features.Diagramming.Assemblies
{
  internal class AssemblyGraphEdge : IDiagramGraphEdge
  {
    private readonly AssemblyGraphNode mySource;
    private readonly AssemblyGraphNode myTarget;

    public AssemblyGraphEdge(AssemblyGraphNode source, AssemblyGraphNode target)
    {
      mySource = source;
      myTarget = target;
      IsValid = true;
    }

    public string Name
    {
      get { return ""; }
    }

    /// <summary>
    /// The constructor sets this to true; code outside the class may change it.
    /// </summary>
    public bool IsValid { get; set; }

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
    }
  }
}
