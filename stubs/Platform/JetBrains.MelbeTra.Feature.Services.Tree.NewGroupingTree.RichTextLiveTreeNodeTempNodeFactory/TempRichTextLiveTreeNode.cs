// Stand-in for the language engine's temporary node of a grouped rich text live tree (a node shown until its real one
// is made; an engine, not rebuilt): a rich text live tree node.
using JetBrains.Application.UI.BindableLinq.Aggregators;

namespace JetBrains.MelbeTra.Feature.Services.Tree.NewGroupingTree.RichTextLiveTreeNodeTempNodeFactory
{
  public class TempRichTextLiveTreeNode : RichTextLiveTreeNode
  {
    public TempRichTextLiveTreeNode(RichTextLiveTreeModel model, object dataValue, IFreeThreadedThrottlingGroupingEvent throttlingGroupingEvent)
      : base(model, dataValue, throttlingGroupingEvent)
    {
    }
  }
}
