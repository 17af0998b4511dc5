/*
 * Defines two sealed automation records with value equality: one holds an ErrorsView, the other a
 * SweaTreeComponent, each as its only positional property.
 */
using JetBrains.Application.UI.UIAutomation;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView.New;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView
{
    internal sealed record ErrorsViewToolWindowContent(
        ErrorsView ErrorsView) : AAutomationRecord;
    
    internal sealed record ErrorsViewToolWindowOldContent(
        SweaTreeComponent SweaTreeComponent) : AAutomationRecord;
}
