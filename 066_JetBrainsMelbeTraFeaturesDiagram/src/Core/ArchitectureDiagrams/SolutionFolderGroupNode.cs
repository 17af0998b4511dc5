/*
 * A diagram group node for a project folder, identified by the folder's persistent ID and named
 * after it. Nested elements are kept in a hash set, so the same element is held only once. Level
 * is set by callers.
 */
using System.Collections.Generic;
using JetBrains.ProjectModel;
using JetBrains.UI.Diagramming.API;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams
{
  internal class SolutionFolderGroupNode : ArchitectureGraphNodeBase, IDiagramGroupNode
  {
    private readonly ICollection<IDiagramGraphElement> myNestedElements;

    public SolutionFolderGroupNode(IProjectFolder projectFolder)
      : base(
        projectFolder.GetSolution(),
        projectFolder.CreatePointer(),
        projectFolder.GetPersistentID(),
        projectFolder.Name)
    {
      myNestedElements = new JetHashSet<IDiagramGraphElement>();
    }

    public ICollection<IDiagramGraphElement> NestedElements
    {
      get { return myNestedElements; }
    }

    public int Level { get; set; }
  }
}
