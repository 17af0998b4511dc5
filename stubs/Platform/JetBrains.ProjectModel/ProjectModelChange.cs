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

    /// <summary>True for an element that neither came nor went, whose change is inside it only.</summary>
    public bool IsSubtreeChanged => !IsAdded && !IsRemoved && Children.Count > 0;

    /// <summary>True for an element that came into the model.</summary>
    public bool IsAdded { get; set; }

    /// <summary>True for the change of a solution being opened, which reports every element as added.</summary>
    public bool IsOpeningSolution { get; set; }

    /// <summary>True for the change of a solution being closed, which reports every element as removed.</summary>
    public bool IsClosingSolution { get; set; }

    /// <summary>Calls the visitor for each change of a project item (a file or a folder) here and inside, depth first.</summary>
    public void VisitItemDeltasRecursively(Action<ProjectItemChange> visitor) =>
      VisitDeltasRecursively(change =>
      {
        if (change is ProjectItemChange itemChange)
          visitor(itemChange);
      });

    public void Accept(RecursiveProjectModelChangeDeltaVisitor visitor) => visitor.Visit(this);

    /// <summary>True for an element that came (ADDED) or went (REMOVED) with this change.</summary>
    public bool ContainsChangeType(ProjectModelChangeType type) =>
      type == ProjectModelChangeType.ADDED ? IsAdded : type == ProjectModelChangeType.REMOVED && IsRemoved;

    /// <summary>Calls the visitor for this change and for each change inside it, depth first.</summary>
    public void VisitDeltasRecursively(Action<ProjectModelChange> visitor)
    {
      visitor(this);
      foreach (var child in Children)
        child.VisitDeltasRecursively(visitor);
    }
  }
}
