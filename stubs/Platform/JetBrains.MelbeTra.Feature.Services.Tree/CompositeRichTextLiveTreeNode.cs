// Stand-in for the platform's node of a rich text live tree made of parts (a value with children of its own).
using JetBrains.Application.UI.BindableLinq.Aggregators;

namespace JetBrains.MelbeTra.Feature.Services.Tree
{
  public class CompositeRichTextLiveTreeNode : RichTextLiveTreeNode
  {
    public CompositeRichTextLiveTreeNode(RichTextLiveTreeModel model, object dataValue, IFreeThreadedThrottlingGroupingEvent throttlingGroupingEvent)
      : base(model, dataValue, throttlingGroupingEvent)
    {
    }
  }
}
