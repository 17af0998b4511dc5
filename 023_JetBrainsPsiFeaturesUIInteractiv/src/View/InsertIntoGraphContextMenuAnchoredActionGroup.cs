/*
 * Declares a group holding FindCodeIssuesAction, which IInsertLast places at the end of
 * CodeEntityFeaturesActionGroup. The constructor body keeps nothing.
 */
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.RunInspection;
using JetBrains.MelbeTra.Feature.Services.resources;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View
{
  public class InsertIntoGraphContextMenuAnchoredActionGroup : IAction, IInsertLast<CodeEntityFeaturesActionGroup>
  {
    public InsertIntoGraphContextMenuAnchoredActionGroup(FindCodeIssuesAction unitTestRunContextAction)
    {
    }
  }
}
