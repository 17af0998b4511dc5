/*
 * Offers a refresh only while the tree browser's descriptor is an inspection results descriptor,
 * and runs it by calling Refresh on that descriptor.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.TreeBrowser;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.Resources;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.RunInspection;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.RunInspection
{
  /// <summary>
  /// Calculates the inspection results shown again; available in a browser of inspection results.
  /// </summary>
  [Action("InspectionResults.Refresh", typeof(Strings), nameof(Strings.RefreshActionText))]
  public class RefreshInspectionResultsAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate) =>
      context.GetData(TreeModelBrowser.TREE_MODEL_DESCRIPTOR) is InspectionResultDescriptorBase;

    /// <summary>
    /// A null descriptor makes this do nothing, while a descriptor of another type would make the
    /// cast throw, so Execute depends on Update having enabled it.
    /// </summary>
    public void Execute(IDataContext context, DelegateExecute nextExecute) =>
      ((InspectionResultDescriptorBase) context.GetData(TreeModelBrowser.TREE_MODEL_DESCRIPTOR))?.Refresh();
  }
}
