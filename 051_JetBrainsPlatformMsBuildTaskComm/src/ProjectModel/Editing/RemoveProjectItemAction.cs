/*
 * Removes project items that match an RdProjectItemId. Each match needs the exact item type and an
 * ordinal-equal unevaluated include. Imported ids are handled in every import element of the named
 * file, followed by reevaluation, and evaluated ids throw through the base visitor.
 */
using System.Linq;
using JetBrains.Platform.MsBuildModel;
using JetBrains.Util;
using Microsoft.Build.Evaluation;
using Project = Microsoft.Build.Evaluation.Project;

namespace JetBrains.Platform.MsBuild.TaskCommon.ProjectModel.Editing
{
  public class RemoveProjectItemAction : ProjectItemIdVisitor
  {
    private readonly Project myProject;
    private readonly RdProjectItemId myItemId;

    public RemoveProjectItemAction(Project project, RdProjectItemId itemId)
    {
      myProject = project;
      myItemId = itemId;
    }

    public void Execute()
    {
      Visit(myItemId);
    }

    protected override void VisitThisProjectItem(RdThisProjectItemId id)
    {
      // The items are copied with ToList because RemoveItem changes the collection while the loop
      // runs.
      foreach (var projectItem in myProject.GetItems(id.ItemType).ToList())
      {
        // Imported items of the same type and include are left alone, and every non-imported match
        // is removed.
        if (!projectItem.IsImported && Equals(projectItem.UnevaluatedInclude, id.UnevaluatedInclude))
        {
          myProject.RemoveItem(projectItem);
        }
      }
    }

    protected override void VisitImportedProjectItem(RdImportedProjectItemId id)
    {
      var allImports = InternalUtil.GetAllImports(myProject, id.ImportProjectFile);
      foreach (var import in allImports)
      {
        // The element list is copied first because RemoveChild changes it while the loop runs.
        foreach (var projectItemElement in import.Items.ToList())
        {
          if (Equals(projectItemElement.ItemType, id.ItemType) && Equals(projectItemElement.Include, id.UnevaluatedInclude))
          {
            projectItemElement.Parent.RemoveChild(projectItemElement);
          }
        }
      }

      myProject.ReevaluateIfNecessary();
    }
  }
}
