// Stand-in for the platform's visitor of a change of the project model and the changes inside it: one handler for the
// changes of projects and folders, one for those of files.
using System;

namespace JetBrains.ProjectModel
{
  public class RecursiveProjectModelChangeDeltaVisitor
  {
    private readonly Action<ProjectModelChange> myModelChange;
    private readonly Action<ProjectModelChange> myItemChange;

    public RecursiveProjectModelChangeDeltaVisitor(Action<ProjectModelChange> modelChange, Action<ProjectModelChange> itemChange)
    {
      myModelChange = modelChange;
      myItemChange = itemChange;
    }

    public void Visit(ProjectModelChange change)
    {
      if (change.ProjectModelElement is IProjectFile)
        myItemChange(change);
      else
        myModelChange(change);
      foreach (var child in change.Children)
        Visit(child);
    }
  }
}
