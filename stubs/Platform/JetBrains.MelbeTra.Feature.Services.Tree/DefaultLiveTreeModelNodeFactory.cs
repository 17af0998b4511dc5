// Stand-in for the platform's factory of a rich text live tree's nodes.
using JetBrains.Application.UI.BindableLinq.Aggregators;
using JetBrains.Application.UI.TreeModels.New;

namespace JetBrains.MelbeTra.Feature.Services.Tree
{
  /// <summary>
  /// Makes every node a RichTextLiveTreeNode of the model and throttling event given at
  /// construction.
  /// </summary>
  public class DefaultLiveTreeModelNodeFactory
  {
    private readonly RichTextLiveTreeModel myModel;
    protected readonly IFreeThreadedThrottlingGroupingEvent myThrottlingGroupingEvent;

    public DefaultLiveTreeModelNodeFactory(RichTextLiveTreeModel model, IFreeThreadedThrottlingGroupingEvent throttlingGroupingEvent)
    {
      myModel = model;
      myThrottlingGroupingEvent = throttlingGroupingEvent;
    }

    public virtual ITreeModelNode CreateNode(object dataItem) => new RichTextLiveTreeNode(myModel, dataItem, myThrottlingGroupingEvent);
  }
}
