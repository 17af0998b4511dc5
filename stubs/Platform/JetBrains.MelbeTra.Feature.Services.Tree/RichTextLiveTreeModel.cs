// Stand-in for the platform's live tree model whose nodes present their values as rich text, made by its node factory.
using System;
using System.Collections.Generic;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.BindableLinq.Aggregators;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Application.UI.TreeModels.New;
using JetBrains.Lifetimes;
using JetBrains.Util.Concurrency;

namespace JetBrains.MelbeTra.Feature.Services.Tree
{
  public class RichTextLiveTreeModel : LiveTreeGroupModel<object>
  {
    /// <summary>The item comparer tells which items are the same (null: by their equality).</summary>
    public RichTextLiveTreeModel(Lifetime lifetime, ReadWriteLock @lock, IThreading threading,
      IFreeThreadedThrottlingGroupingEventFactory throttlingGroupingEventFactory,
      StructuredPresenter<TreeModelNode, IPresentableItem> presenter, IEqualityComparer<object> itemComparer,
      ILiveTreeModelComparer comparer, ILiveTreeModelFilter filter, Func<object, bool> takesItem,
      INodeChildrenUpdaterFactory nodeChildrenUpdaterFactory)
      : base(lifetime, @lock, threading, filter, takesItem)
    {
      Presenter = presenter;
      Comparer = comparer;
    }

    /// <summary>As above; the controller of regrouping in the background is not looked at (the stand-in model regroups at
    /// once).</summary>
    public RichTextLiveTreeModel(Lifetime lifetime, ReadWriteLock @lock, IThreading threading,
      IFreeThreadedThrottlingGroupingEventFactory throttlingGroupingEventFactory,
      StructuredPresenter<TreeModelNode, IPresentableItem> presenter, IEqualityComparer<object> itemComparer,
      ILiveTreeModelComparer comparer, ILiveTreeModelFilter filter, Func<object, bool> takesItem,
      IAsyncRegroupingController<object> regroupingController, INodeChildrenUpdaterFactory nodeChildrenUpdaterFactory)
      : this(lifetime, @lock, threading, throttlingGroupingEventFactory, presenter, itemComparer, comparer, filter, takesItem, nodeChildrenUpdaterFactory)
    {
    }

    public StructuredPresenter<TreeModelNode, IPresentableItem> Presenter { get; }

    public ILiveTreeModelComparer Comparer { get; }

    /// <summary>Makes the nodes; null for the plain nodes of rich text.</summary>
    public DefaultLiveTreeModelNodeFactory Factory { get; set; }

    protected override ITreeModelNode CreateNode(object dataItem) =>
      Factory?.CreateNode(dataItem) ?? new RichTextLiveTreeNode(this, dataItem, null);
  }
}
