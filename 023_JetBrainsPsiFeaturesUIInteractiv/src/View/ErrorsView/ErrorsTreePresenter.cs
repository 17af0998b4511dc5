/*
 * Fills in each errors-tree node according to the kind of item it holds. All drawing goes to one
 * SweaTreeItemsPresenter built over the view control and issue set. UpdateNode is called per node,
 * and DisposeNode has nothing to release.
 */
namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView
{
  using JetBrains.Application.AbstractTreeBuilder;
  using JetBrains.ProjectModel;
  using JetBrains.MelbeTra.Daemon.SolutionAnalysis;
  using JetBrains.MelbeTra.Daemon.SolutionAnalysis.ErrorsView;
  using JetBrains.MelbeTra.Psi.Pointers;
  using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView.Common;

  internal class ErrorsTreePresenter : ITreeStructurePresenter
  {
    private readonly SweaTreeItemsPresenter mySweaTreeItemsPresenter;

    public ErrorsTreePresenter(ErrorsViewControl control, IIssueSet issueSet)
    {
      mySweaTreeItemsPresenter = new SweaTreeItemsPresenter(new ErrorsTreeContext(control, issueSet));
    }

    public void UpdateNode(IAbstractTreeNode node, object item)
    {
      // Items of any other type leave the node unchanged.
      switch (item)
      {
        // A switch takes the first matching pattern, so this case must stay above the general
        // IIssueOccurrence case. If this type also matches IIssueOccurrence, reordering the cases
        // would send it to PresentIssue.
        case MissingFileIssueOccurrence issueOccurrence:
          mySweaTreeItemsPresenter.PresentMissingFileIssue(issueOccurrence, node.PresentableItem);
          break;
        case IIssueOccurrence occurrence:
          mySweaTreeItemsPresenter.PresentIssue(occurrence, node.PresentableItem);
          break;
        case IssueSourceFileProvider sourceFileElement:
          // The project-model envoy is preferred. Without one, the source file pointer is used,
          // and SourceFilePtr.Fake when that pointer is null, so a file node is always presented.
          ProjectModelElementEnvoy envoy = sourceFileElement.GetEnvoy();
          if (envoy != null)
          {
            mySweaTreeItemsPresenter.PresentProjectFile(envoy, node.PresentableItem, applyStyle:true);
            break;
          }
          mySweaTreeItemsPresenter.PresentProjectFile(sourceFileElement.GetSourceFilePtr() ?? SourceFilePtr.Fake, node.PresentableItem, applyStyle:true);
          break;
      }
    }

    public void DisposeNode(IAbstractTreeNode node, object item)
    {
    }
  }
}
