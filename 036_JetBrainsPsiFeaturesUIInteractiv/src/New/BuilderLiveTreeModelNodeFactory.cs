/*
 * Node factory for the builder's live tree: ProjectBuildNodeValue items become composite rich-text
 * nodes that share the factory's model and throttling event, and every other item is made by the
 * default factory.
 */
#region

using JetBrains.Annotations;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.BindableLinq.Aggregators;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Application.UI.TreeModels.New;
using JetBrains.MelbeTra.Feature.Services.Tree;

#endregion

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
  public class BuilderLiveTreeModelNodeFactory : DefaultLiveTreeModelNodeFactory
  {
    [NotNull]
    private readonly RichTextLiveTreeModel myRichTextLiveTreeModel;

    public BuilderLiveTreeModelNodeFactory([NotNull] RichTextLiveTreeModel richTextLiveTreeModel, 
      [NotNull] IFreeThreadedThrottlingGroupingEvent throttlingGroupingEvent) : 
      base(richTextLiveTreeModel, throttlingGroupingEvent)
    {
      myRichTextLiveTreeModel = richTextLiveTreeModel;
    }

    public override ITreeModelNode CreateNode(object dataItem)
    {
      // The type test also matches subclasses of ProjectBuildNodeValue.
      if(dataItem is ProjectBuildNodeValue)
      {
        // Uses the base class's throttling event, so these nodes are throttled together with the
        // default ones.
        return new CompositeRichTextLiveTreeNode(myRichTextLiveTreeModel, dataItem, myThrottlingGroupingEvent);
      }

      return base.CreateNode(dataItem);
    }
  }
}
