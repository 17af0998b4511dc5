/*
 * Shell component that registers automation views for the two Swea node types. The composite node
 * maps to the composite rich-text view and the plain node to the rich-text view, both with the
 * default ViewKind.
 */
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.Application.UI.Automation;
using JetBrains.PsiFeatures.UIInteractive.Core.Tree.NewGroupingTree;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.UI;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView.New
{
  [ShellComponent(Instantiation.DemandAnyThreadSafe)]
  public class SweaViewRegisterer : ICustomAutomationViewsRegistryEntry
  {
    void ICustomAutomationViewsRegistryEntry.OnRegister(CustomAutomationViewsRegistryEntryDelegate registrar)
    {
      registrar(
        typeof(SweaCompositeRichTextLiveTreeNode),
        typeof(CompositeRichTextLiveTreeNodeView),
        default(ViewKind));
      registrar(
        typeof(SweaRichTextLiveTreeNode),
        typeof(RichTextLiveTreeNodeView),
        default(ViewKind));
    }
  }
}
