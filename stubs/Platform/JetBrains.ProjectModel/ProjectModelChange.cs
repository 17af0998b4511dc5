// Stand-in for the platform's change of the project model that the solution reports: an element (a project, a folder,
// a file) added, removed or changed, with the changes inside it.
using System;
using System.Collections.Generic;

namespace JetBrains.ProjectModel
{
  public class ProjectModelChange
  {
    public ProjectModelChange(object projectModelElement, bool isRemoved, params ProjectModelChange[] children)
    {
      ProjectModelElement = projectModelElement;
      IsRemoved = isRemoved;
      Children = children;
    }

    public object ProjectModelElement { get; }

    public bool IsRemoved { get; }

    public IReadOnlyList<ProjectModelChange> Children { get; }

    /// <summary>Calls the visitor for this change and for each change inside it, depth first.</summary>
    public void VisitDeltasRecursively(Action<ProjectModelChange> visitor)
    {
      visitor(this);
      foreach (var child in Children)
        child.VisitDeltasRecursively(visitor);
    }
  }
}
