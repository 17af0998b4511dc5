// Stand-in for the product's presenter of inspection results: a project file by its name, an issue by its message.
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.TreeModels;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.ErrorsView;
using JetBrains.ProjectModel;
using JetBrains.UI.RichText;

namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis.RunInspection
{
  public class InspectionResultPresenter : StructuredPresenter<TreeModelNode, IPresentableItem>
  {
    public InspectionResultPresenter()
    {
      Present<ProjectModelElementEnvoy>(PresentProjectItemEnvoy);
      Present<IIssueOccurrence>(PresentIssue);
    }

    protected virtual void PresentProjectItemEnvoy(ProjectModelElementEnvoy value, IPresentableItem item, TreeModelNode node, PresentationState state) =>
      item.RichText = new RichText((value?.GetValidProjectElement() as IProjectItem)?.Name ?? string.Empty);

    protected virtual void PresentIssue(IIssueOccurrence occurrence, IPresentableItem item, TreeModelNode node, PresentationState state) =>
      item.RichText = new RichText(occurrence.Issue.Message);
  }
}
