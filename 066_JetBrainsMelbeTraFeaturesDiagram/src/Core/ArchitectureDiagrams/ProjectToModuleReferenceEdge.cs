/*
 * A graph edge for a reference from one module to another, optionally wrapping the project model
 * reference it came from. It is created bound, and an edge built without a target starts out
 * invalid.
 */
using System.IO;
using JetBrains.Annotations;
using JetBrains.ProjectModel;
using JetBrains.UI.Diagramming.API;

namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams
{
  internal class ProjectToModuleReferenceEdge : ArchitectureGraphElementBase, IArchitectureModuleToModuleReference
  {
    private IDiagramGraphNode mySource;
    private IDiagramGraphNode myTarget;
    /// <summary>
    /// Weight starts at -1 until a caller sets it.
    /// </summary>
    private int myWeight = -1;

    public ProjectToModuleReferenceEdge(IProjectToModuleReference reference, string id, string name, [NotNull] 
      IDiagramGraphNode source, IDiagramGraphNode target)
      : base(reference, id, name)
    {
      IsBinded = true;
      mySource = source;
      myTarget = target;
      if (target == null)
        IsValid = false;
    }

    /// <summary>
    /// Used when loading from XML, where no project model reference exists. The target may be left
    /// null.
    /// </summary>
    public ProjectToModuleReferenceEdge(string id, string name, [NotNull] IDiagramGraphNode source, IDiagramGraphNode target = null) :
      this(null, id, name, source, target)
    {
    }

    public IDiagramGraphNode Source
    {
      get { return mySource; }
      set { mySource = value; }
    }

    public IDiagramGraphNode Target
    {
      get { return myTarget; }
      set { myTarget = value; }
    }

    public void Dump(TextWriter writer)
    {
      writer.WriteLine(Name);
    }
    
    public DependencyType Type { get; set; }

    public int Weight { get { return myWeight; } set { myWeight = value; } }
  }
}
