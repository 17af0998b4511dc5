/*
 * Registers, through a shell component created on demand, the rich view that displays temporary
 * rich-text live tree nodes.
 */
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.Application.UI.Automation;
using JetBrains.MelbeTra.Feature.Services.Tree.NewGroupingTree.RichTextLiveTreeNodeTempNodeFactory;

namespace JetBrains.PsiFeatures.UIInteractive.Core.Tree.NewGroupingTree
{
  [ShellComponent(Instantiation.DemandAnyThreadUnsafe)]
  public class TempRichTextLiveTreeNodeViewRegisterer : ICustomAutomationViewsRegistryEntry
  {
    public void OnRegister(CustomAutomationViewsRegistryEntryDelegate registrar)
    {
      // Each registrar call pairs one node type with the view type that renders it.
      registrar(typeof (TempRichTextLiveTreeNode), typeof (RichTextLiveTreeNodeView), ViewKind.Rich);
    }
  }
}
