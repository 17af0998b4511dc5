/*
 * Mirrors the nodes of a live rich text tree into a stored model keyed by node ids, and serves
 * that stored model to a tree view as its children and parent provider. The main model forwards
 * child additions, removals and expand or collapse events to a StoredModelAdapter that is built
 * around a StoredModel. The StoredModel keeps value, parent, state, view model and children maps
 * and reports changed parents to a notifier. While the backend lock is held, that notifier
 * collects those parents. Just before the lock is released, the children of each collected parent
 * are marked unsorted, and the expanded ones are queued for sorting. View models are rendered
 * lazily from data values through the presenter, and the marshaller serializes them by mapping
 * icon ids to integers.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.GroupingEvents;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.BindableLinq.Aggregators;
using JetBrains.Application.UI.BindableLinq.Collections;
using JetBrains.Application.UI.BindableLinq.Interfaces;
using JetBrains.Application.UI.Controls.TreeGrid.Revised;
using JetBrains.Application.UI.Controls.TreeListView;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.Icons.Special.ThemedIcons;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Application.UI.TreeModels.New;
using JetBrains.DataFlow;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.Controls.TreeGrid.Revised;
using JetBrains.UI.Extensions;
using JetBrains.UI.Icons;
using JetBrains.UI.RichText;
using JetBrains.UI.Wpf;
using JetBrains.Util;
using JetBrains.Util.Concurrency;
using JetBrains.Util.dataStructures;
using JetBrains.Util.Logging;
using JetBrains.Util.PersistentMap;

namespace JetBrains.MelbeTra.Feature.Services.Tree.NewGroupingTree.Prototype
{
    /// <summary>
    /// Implements IChildrenProviderFactory and IExpandingTracker by handing out the single adapter
    /// and forwarding expand and collapse events to it.
    /// </summary>
    public class RichTextLiveTreeModelNew : RichTextLiveTreeModel, IChildrenProviderFactory, IExpandingTracker
    {
        private readonly StoredModelAdapter myStoredModelAdapter;
        private readonly ILogger myLogger = Logger.GetLogger<RichTextLiveTreeModelNew>();
        private readonly StoredModel<RichTextTreeNodeViewModel2> myStoredModel;
        /// <summary>
        /// Shared by two parties: the StoredModel calls Notify on it for changed parents, and this
        /// class suspends it and later drains it through Resume.
        /// </summary>
        private readonly StoredModelChildrenChangedNotifier myStoredModelChildrenChangedNotifier;
        /// <summary>
        /// Owns the icon table behind the StoredModel's Read and Write delegates, so this one
        /// instance must do both serializing and deserializing.
        /// </summary>
        private RichTextTreeViewModelMarshaller myMarshaller;

        /// <summary>
        /// Wraps the private write lock and runs AfterBackendLockAcquired and
        /// BeforeBackendLockReleased as its acquire and release callbacks.
        /// </summary>
        protected IPrototypeTreeModelLock BackendLock { get; private set; }

        public RichTextLiveTreeModelNew([NotNull] Lifetime lifetime, ReadWriteLock @lock, [NotNull] IThreading threading, [NotNull] IFreeThreadedThrottlingGroupingEventFactory freeThreadedThrottlingGroupingEventFactory, [NotNull] StructuredPresenter<TreeModelNode, IPresentableItem> presenter, [NotNull] IAbstractAsyncCommitService abstractAsyncCommitService, [NotNull] IGroupingEventFactory groupingEventFactory, [CanBeNull] IEqualityComparer<object> comparer = null, [CanBeNull] ILiveTreeModelComparer sorter = null, [CanBeNull] ILiveTreeModelFilter filter = null, [CanBeNull] Func<object, bool> isMeaningful = null, [CanBeNull] IAsyncRegroupingController<object> regroupingController = null) : base(lifetime, @lock, threading, freeThreadedThrottlingGroupingEventFactory, presenter, comparer, sorter, filter, isMeaningful, regroupingController, null)
        {
            myStoredModelChildrenChangedNotifier = new StoredModelChildrenChangedNotifier();
            // The same lock object is given to BackendLock, the StoredModel and the sorter. Stored
            // model reads, however, are checked against the outer lock's ReadLock, so reads and
            // writes are guarded by different locks.
            var writeLock = new ReentrantWriterPreferenceReadWriteLock(false).WriteLock;
            var writeLockWrapper = new TreeModelLockWrapper(@lock);
            BackendLock = new BackendLock(writeLock, AfterBackendLockAcquired, BeforeBackendLockReleased);
            myMarshaller = new RichTextTreeViewModelMarshaller(lifetime);
            var nodeRenderer = new RichTextTreeNodeViewModelRenderer(presenter);
            myStoredModel = new StoredModel<RichTextTreeNodeViewModel2>(writeLock, @lock.ReadLock, new UniversalMarshaller<RichTextTreeNodeViewModel2>(myMarshaller.Read, myMarshaller.Write), nodeRenderer, myStoredModelChildrenChangedNotifier, comparer);
            var shellLocks = Shell.Instance.GetComponent<IShellLocks>();
            // The refresh service receives both the backend lock and a wrapper over the outer tree
            // model lock.
            var refreshService = new NodeChildrenRefreshService(lifetime, BackendLock, writeLockWrapper, shellLocks, myStoredModel.NodesChildren, myStoredModel);
            var nodeChildrenSorter = new NodeChildrenSorter(writeLock, myStoredModel.NodesChildren, myStoredModel, refreshService);
            myNodeChildrenSortingService = new NodeChildrenSortingService(lifetime, BackendLock, shellLocks, groupingEventFactory, nodeChildrenSorter, abstractAsyncCommitService);
            var nodeRenderingService = new NodeRenderingService(lifetime, myStoredModel, shellLocks, groupingEventFactory, @lock, abstractAsyncCommitService);
            // The sorting service is created before the expansion manager that depends on it, and
            // the adapter comes last because it takes the rendering service and the expansion
            // manager.
            var expansionManager = new ExpansionManager<RichTextTreeNodeViewModel2>(myStoredModel, myNodeChildrenSortingService);
            myStoredModelAdapter = new StoredModelAdapter(myStoredModel, nodeRenderingService, expansionManager, comparer);
        }

        /// <summary>
        /// Clears the adapter's stored data before the base cleanup, with both steps run between
        /// Suspend and Resume.
        /// </summary>
        public override void CleanAll()
        {
            Suspend();
            myStoredModelAdapter.Clear();
            base.CleanAll();
            Resume();
        }

        private readonly NodeChildrenSortingService myNodeChildrenSortingService;

        protected override void OnSuspended()
        {
            // The base hook runs first, then the children-changed notifier is suspended.
            base.OnSuspended();
            AfterBackendLockAcquired();
        }

        protected override void OnResumed()
        {
            // Suspends the notifier again before the base resume runs. Collected parents are
            // drained only in BeforeBackendLockReleased.
            AfterBackendLockAcquired();
            base.OnResumed();
        }

        /// <summary>
        /// Suspends the notifier so that parents reported during a write are gathered and returned
        /// later by Resume.
        /// </summary>
        protected void AfterBackendLockAcquired()
        {
            myStoredModelChildrenChangedNotifier.Suspend();
        }

        /// <summary>
        /// Drains the parents gathered while the lock was held and marks each parent's children
        /// unsorted. Only expanded parents are queued for sorting. Collapsed parents stay marked
        /// unsorted, and ids that have no state (for example after CleanData) are skipped. Example:
        /// if the root, which InitRoot marks expanded, and a collapsed node A were both notified,
        /// the root is queued and A is only flagged.
        /// </summary>
        protected void BeforeBackendLockReleased()
        {
            var nodesToSortChildren = myStoredModelChildrenChangedNotifier.Resume();
            myLogger.Trace("BeforeBackendLockReleased {0}", string.Join(", ", nodesToSortChildren));
            foreach (var nodeId in nodesToSortChildren)
            {
                NodeState nodeState;
                if (myStoredModel.NodeStates.TryGetValue(nodeId, out nodeState))
                {
                    var children = myStoredModel.NodesChildren.Get(nodeId);
                    children.ChildrenSorted = false;
                    if (nodeState.Expanded)
                    {
                        myLogger.Trace("queue sort node {0}", nodeId);
                        myNodeChildrenSortingService.Queue(nodeId);
                    }
                    else
                    {
                        myLogger.Trace("node is not expanded {0}", nodeId);
                    }
                }
                else
                {
                    myLogger.Trace("can't find state {0}", nodeId);
                }
            }
        }

        protected override void OnChildAdded(ITreeModelNode parent, ITreeModelNode child)
        {
            base.OnChildAdded(parent, child);
            // A child of the root reaches the adapter with a null parent rather than the Root
            // object.
            myStoredModelAdapter.OnChildAdded(parent == Root ? null : parent, child);
        }

        protected override void OnChildRemoved(ITreeModelNode parent, ITreeModelNode child)
        {
            base.OnChildRemoved(parent, child);
            myStoredModelAdapter.OnChildRemoved(parent, child);
        }

        /// <summary>
        /// Polls every 100 ms until the backend write lock is taken. The lock stays held until
        /// AfterInitialize, so these two methods must always run as a pair.
        /// </summary>
        protected override void BeforeInitialize()
        {
            while (!BackendLock.TryEnterWriting())
            {
                System.Threading.Thread.Sleep(100);
            }

            base.BeforeInitialize();
            Suspend();
        }

        protected override void AfterInitialize()
        {
            // Runs the steps in the reverse order of BeforeInitialize. The lock is released last,
            // so BeforeBackendLockReleased sees every parent notified during initialization.
            Resume();
            base.AfterInitialize();
            BackendLock.ExitWriting();
        }

        /// <summary>
        /// Returns the same adapter instance that CreateParentProvider returns.
        /// </summary>
        public IChildrenProvider CreateChildrenProvider()
        {
            return myStoredModelAdapter;
        }

        public IParentProvider CreateParentProvider()
        {
            return myStoredModelAdapter;
        }

        public void Expanded(object o)
        {
            myLogger.Trace("Expanded {0}", o);
            // Tree items that are not TreeModelNodeWrapper reach the adapter as null because of
            // the as cast.
            myStoredModelAdapter.Expanded(o as TreeModelNodeWrapper);
        }

        public void Collapsed(object o)
        {
            myLogger.Trace("Expanded {0}", o);
            myStoredModelAdapter.Collapsed(o as TreeModelNodeWrapper);
            myLogger.Trace("Collapsed {0}", o);
        }
    }

    /// <summary>
    /// An immutable snapshot of a node's id, rich text and icons, produced by the renderer and the
    /// marshaller and ordered by text for sorting.
    /// </summary>
    public class RichTextTreeNodeViewModel2 : ObservableAutomation, INodeViewModel, IComparable
    {
        public RichTextTreeNodeViewModel2(NodeId id, RichText text, PresentableItemImageCollection images)
        {
            Id = id;
            Text = text;
            // Copies the images through ToList into a new collection, so that adding to or
            // removing from the source collection does not change this view model.
            Images = new PresentableItemImageCollection(images.ToList());
        }

        public NodeId Id { get; private set; }
        public RichText Text { get; private set; }
        public PresentableItemImageCollection Images { get; private set; }

        public override string ToString()
        {
            return (string) Text;
        }

        /// <summary>
        /// Compares the string forms of the two texts with the culture-sensitive string.CompareTo.
        /// The argument must be a RichTextTreeNodeViewModel2.
        /// </summary>
        public int CompareTo(object obj)
        {
            return Text.ToString().CompareTo((obj as RichTextTreeNodeViewModel2).Text.ToString());
        }
    }

    /// <summary>
    /// Lays out the node horizontally as its icons, then its rich text, then its node id as plain
    /// text.
    /// </summary>
    [View(ViewKind.SingleView)]
    public class RichTextTreeNodeViewModel2View : ViewBase<RichTextTreeNodeViewModel2>
    {
        protected override UIElement OnRenderView(RichTextTreeNodeViewModel2 viewModel)
        {
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            var imagesView = viewModel.Images.CreateView();
            panel.AddChild(imagesView);

            var presenter = new ContentPresenter { Content = viewModel.Text };
            panel.AddChild(presenter);

            var textView = new TextBlock() { Text = viewModel.Id.ToString() };
            panel.AddChild(textView);

            return panel;
        }
    }


    /// <summary>
    /// Builds view models by running the shared presenter against a throwaway item and a stub node.
    /// The presenter therefore sees only the data value and no real model, parent or children.
    /// </summary>
    public class RichTextTreeNodeViewModelRenderer : INodeViewModelRenderer<RichTextTreeNodeViewModel2>
    {
        public RichTextTreeNodeViewModelRenderer(StructuredPresenter<TreeModelNode, IPresentableItem> presenter)
        {
            myLogger = Logger.GetLogger(GetType());
            myPresenter = presenter;
            // A single PresentationState is reused across all Render calls of this renderer.
            myPresentationState = new PresentationState();
        }

        readonly ILogger myLogger;
        private readonly StructuredPresenter<TreeModelNode, IPresentableItem> myPresenter;
        private readonly PresentationState myPresentationState;

        public RichTextTreeNodeViewModel2 Render(NodeId id, object dataValue)
        {
            if (myLogger.IsTraceEnabled())
                myLogger.Trace("Render {0}", id);
            // A fresh item is used for each call, so text and icons from an earlier render cannot
            // leak into this one.
            var item = new LightweightPresentableItem();
            myPresenter.UpdateItem(dataValue, new TreeModelNodeStub(), item, myPresentationState);
            return new RichTextTreeNodeViewModel2(id, item.RichText, item.Images);
        }

        /// <summary>
        /// All properties keep their default values, and both GetItemCount overloads throw, so a
        /// presenter that relies on them fails during Render.
        /// </summary>
        private class TreeModelNodeStub : TreeModelNode, IPresentableStructureElement
        {
            public object PresentationObject { get; private set; }
            public event PropertyChangedEventHandler PropertyChanged;
            public TreeModel Model { get; private set; }
            public TreeModelNode Parent { get; private set; }
            public object DataValue { get; private set; }
            public IBindableView<TreeModelNode> Children { get; private set; }
            public IBindableCollection<TreeModelNode> ChildrenUnsorted { get; private set; }
            public bool HasChildren { get; private set; }
            public TreeModelNodeModifiers Modifiers { get; set; }
            public int GetItemCount()
            {
                throw new NotSupportedException();
            }

            public int GetItemCount<T>()
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Starts with empty text and no icons. Clear is unsupported because each item is used only
        /// once.
        /// </summary>
        class LightweightPresentableItem : IPresentableItem
        {
            public LightweightPresentableItem()
            {
                RichText = RichText.Empty;
                Images = new PresentableItemImageCollection();
            }

            public void Clear()
            {
                throw new NotSupportedException();
            }

            public RichText RichText { get; set; }
            public PresentableItemImageCollection Images { get; private set; }
        }
    }

    /// <summary>
    /// Stores each icon as a small integer assigned in first-seen order and maps it back on read.
    /// The table lives only in memory and is cleared when the lifetime ends. After that, previously
    /// written integers resolve to the placeholder icon.
    /// </summary>
    class RichTextTreeViewModelMarshaller
    {
        private readonly BidirectionalMapOnDictionary<IconId, int> myIcons;
        private int myNextIconId;

        public RichTextTreeViewModelMarshaller(Lifetime lifetime)
        {
            myIcons = new BidirectionalMapOnDictionary<IconId, int>();
            lifetime.AddAction(() => myIcons.Clear());
        }

        /// <summary>
        /// Fields must be read in exactly the order Write emits them: guid, text string, icon
        /// count, then one integer per icon.
        /// </summary>
        public RichTextTreeNodeViewModel2 Read(UnsafeReader reader)
        {
            var id = new NodeId(reader.ReadGuid());
            var text = reader.ReadString();
            var list = new List<PresentableItemImage>();
            var count = reader.ReadInt();
            for (int i = 0; i < count; i++)
            {
                var iconId = reader.ReadInt();
                IconId id2;
                // An integer that is not in the table becomes the placeholder icon instead of
                // failing the read.
                if (!myIcons.TryGetLeftByRight(iconId, out id2))
                    id2 = SpecialThemedIcons.Placeholder.Id;
                // Only the icon id is restored; no other image data is stored.
                list.Add(PresentableItemImage.Create(id2, null));
            }
            return new RichTextTreeNodeViewModel2(id, text, new PresentableItemImageCollection(list));
        }

        public void Write(UnsafeWriter writer, RichTextTreeNodeViewModel2 value)
        {
            writer.Write(value.Id.Id);
            // Text is stored as a plain string, so it comes back from Read as plain text without
            // formatting.
            writer.Write((string) value.Text);
            var icons = value.Images;
            writer.Write(icons.Count);
            foreach (var icon in icons)
            {
                int iconId;
                var s = icon.Icon;
                // Example: writing icons X, Y, X assigns X to 0 and Y to 1, then reuses 0, so the
                // output is count 3 followed by 0, 1, 0.
                if (!myIcons.TryGetRightByLeft(s, out iconId))
                {
                    iconId = myNextIconId;
                    myIcons.Add(s, myNextIconId);
                    myNextIconId++;
                }
                writer.Write(iconId);
            }
        }
    }

    /// <summary>
    /// A sorted collection whose overrides turn off property and collection change events, locking
    /// and reentrancy checks.
    /// </summary>
    public class SortedCollection<T> : SortedBindableCollection<T>
    {
        public SortedCollection(IComparer<T> comparer) : base(comparer)
        {
        }

        /// <summary>
        /// One no-op disposable is shared by every WriteLock call.
        /// </summary>
        readonly IDisposable myDisposableStub = new DisposableStub();

        class DisposableStub : IDisposable
        {
            public void Dispose()
            {
            }
        }
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
        }

        protected override IDisposable WriteLock()
        {
            return myDisposableStub;
        }

        protected override void CheckReentrancy()
        {
        }
    }

    /// <summary>
    /// Holds the node graph as dictionaries keyed by NodeId. A data value may map to several ids,
    /// and each id has a value, parent, state, optional cached view model and a children
    /// collection. Mutators and view model rendering assert the write lock, while provider queries
    /// assert the read lock.
    /// </summary>
    public class StoredModel<T> : IStoredModelChildrenManager, IChildrenProvider, IParentProvider, INodeViewModelStorage, INodeDataCleaner where T : INodeViewModel
    {
        [NotNull]
        private readonly ISync myWriteLock;
        [NotNull]
        private readonly ISync myReadLock;
        [NotNull]
        private readonly IUnsafeMarshaller<T> myViewModelMarshaller;
        [NotNull]
        private readonly INodeViewModelRenderer<T> myNodeViewModelRenderer;
        [NotNull]
        private readonly IStoredModelChildrenChangedNotifier myStoredModelChildrenChangedNotifier;

        private readonly ILogger myLogger = Logger.GetLogger<StoredModelLogger>();

        public StoredModel([NotNull] ISync writeLock, [NotNull] ISync readLock, [NotNull] IUnsafeMarshaller<T> viewModelMarshaller, [NotNull] INodeViewModelRenderer<T> nodeViewModelRenderer, [NotNull] IStoredModelChildrenChangedNotifier storedModelChildrenChangedNotifier, [CanBeNull] IEqualityComparer<object> dataComparer)
        {
            myWriteLock = writeLock;
            myReadLock = readLock;
            myViewModelMarshaller = viewModelMarshaller;
            myNodeViewModelRenderer = nodeViewModelRenderer;
            myStoredModelChildrenChangedNotifier = storedModelChildrenChangedNotifier;

            myValuesToId = new OneToListMap<object, NodeId>(dataComparer);
            myIdToValue = new Dictionary<NodeId, object>();
            myParents = new Dictionary<NodeId, NodeId>();
            myNodeStates = new Dictionary<NodeId, NodeState>();
            myNodeViewModels = new Dictionary<NodeId, T>();
            // The sort comparer uses the cached view model and renders and caches one on a miss.
            // Sorting therefore may mutate myNodeViewModels and requires write access. A node
            // without a data value compares as a null view model.
            var nodeComparer = new NodeComparer<T>(id =>
            {
                T vm;
                if (!myNodeViewModels.TryGetValue(id, out vm))
                {
                    vm = (T) CalculateViewModel(id);
                }

                return vm;
            });
            myNodesChildren = new ModelChildrenCollection(parentId => new NodeChildrenCollection(parentId, nodeComparer));

            // The root exists from the start as expanded with a null parent. It never gets an
            // IdToValue entry, which is why lookups special-case NodeId.Root.
            InitRoot();
        }

        private readonly OneToListMap<object, NodeId> myValuesToId;

        public OneToListMap<object, NodeId> ValuesToId
        {
            get { return myValuesToId; }
        }

        private readonly IDictionary<NodeId, object> myIdToValue;

        public IDictionary<NodeId, object> IdToValue
        {
            get { return myIdToValue; }
        }

        private readonly ModelChildrenCollection myNodesChildren;

        public ModelChildrenCollection NodesChildren
        {
            get { return myNodesChildren; }
        }

        private readonly IDictionary<NodeId, NodeId> myParents;
        private readonly IDictionary<NodeId, NodeState> myNodeStates;

        public IDictionary<NodeId, NodeState> NodeStates
        {
            get { return myNodeStates; }
        }

        private readonly IDictionary<NodeId, T> myNodeViewModels;

        public IDictionary<NodeId, T> NodeViewModels
        {
            get { return myNodeViewModels; }
        }

        /// <summary>
        /// Registers the child in every map with a fresh state and notifies its parent. The view
        /// model is not created here but on first sort or CalculateViewModel.
        /// </summary>
        public void OnChildAdded(object childDataValue, NodeId id, NodeId parentId)
        {
            myLogger.Trace("OnChildAdded {0} {1}", parentId, id);
            myWriteLock.AssertWriteAccess();

            myValuesToId.Add(childDataValue, id);
            myIdToValue[id] = childDataValue;
            myNodeStates[id] = new NodeState();
            var pId = parentId ?? NodeId.Root;
            myNodesChildren.Add(pId, id);
            myParents[id] = pId;
            myStoredModelChildrenChangedNotifier.Notify(pId);
        }

        /// <summary>
        /// Only detaches the id from its parent's children and notifies. Its value, state, parent
        /// and view model remain until INodeDataCleaner.CleanData removes them.
        /// </summary>
        public void OnChildRemoved([NotNull] object childDataValue, NodeId id, [CanBeNull] NodeId parentId)
        {
            myLogger.Trace("OnChildRemoved {0} {1}", parentId, id);
            myWriteLock.AssertWriteAccess();

            var pId = parentId ?? NodeId.Root;
            myNodesChildren.Remove(pId, id);
            myStoredModelChildrenChangedNotifier.Notify(pId);
        }

        /// <summary>
        /// Wipes all nodes but keeps the root's existing state object, such as its expanded flag,
        /// and restores its null parent. This relies on the root state that InitRoot set.
        /// </summary>
        public void Clear()
        {
            myValuesToId.Clear();
            myIdToValue.Clear();
            myNodesChildren.Clear();
            myParents.Clear();
            myNodeViewModels.Clear();

            var id = NodeId.Root;
            var state = myNodeStates[id];
            myNodeStates.Clear();
            myNodeStates[id] = state;
            myParents[id] = null;

            myStoredModelChildrenChangedNotifier.Notify(id);
        }

        /// <summary>
        /// A null node means the root. An unknown id returns 0 before any children collection is
        /// looked up for it.
        /// </summary>
        int IChildrenProvider.FetchCount([CanBeNull] object node)
        {
            myReadLock.AssertReadAccess();
            var id = GetId(node);
            if (id != NodeId.Root && !IdToValue.ContainsKey(id)) return 0;
            return myNodesChildren.Get(id).FetchCount();
        }

        IEnumerable<object> IChildrenProvider.FetchChildren([CanBeNull] object node, int index, int count)
        {
            myReadLock.AssertReadAccess();

            var id = GetId(node);
            return myNodesChildren.Get(id).FetchChildren(index, count);
        }

        bool IChildrenProvider.HasChildren(object node)
        {
            myReadLock.AssertReadAccess();

            var id = GetId(node);
            if (id != NodeId.Root && !IdToValue.ContainsKey(id)) return false;

            return myNodesChildren.Get(id).HasChildren();
        }

        /// <summary>
        /// Returns -1 when both arguments are null or either id is unknown. A TempNodeId child
        /// under a known parent always reports index 0.
        /// </summary>
        int IChildrenProvider.IndexOf(object parent, object child)
        {
            myReadLock.AssertReadAccess();

            if (parent == null && child == null)
            {
                return -1;
            }

            var parentId = GetId(parent);
            var id = GetId(child);

            if (parentId != NodeId.Root && !IdToValue.ContainsKey(parentId)) return -1;
            if (id is TempNodeId) return 0;
            if (!IdToValue.ContainsKey(id)) return -1;

            return myNodesChildren.Get(parentId).IndexOf(id);
        }

        INotifyCollectionChanged IChildrenProvider.GetChangeProvider([CanBeNull] object node)
        {
            myReadLock.AssertReadAccess();
            var id = GetId(node);
            if (id != NodeId.Root && !IdToValue.ContainsKey(id)) return null;
            return NodesChildren.Get(id).CollectionChanged;
        }

        /// <summary>
        /// A TempNodeId answers with its recorded parent without any lookup. The root has no
        /// IdToValue entry, so it yields null, and children of the root yield NodeId.Root.
        /// </summary>
        object IParentProvider.GetParent(object node)
        {
            myReadLock.AssertReadAccess();
            var id = GetId(node);

            var temp = id as TempNodeId;
            if (temp != null)
                return temp.ParentId;

            if (!IdToValue.ContainsKey(id)) return null;
            NodeId res;
            myParents.TryGetValue(id, out res);
            return res;
        }

        private void InitRoot()
        {
            var id = NodeId.Root;
            var state = new NodeState { Expanded = true };
            myNodeStates[id] = state;
            myParents[id] = null;
        }

        /// <summary>
        /// Null stands for the root, and any other object must be a NodeId or the assertion fails.
        /// </summary>
        private static NodeId GetId(object node)
        {
            return node != null ? Assertion.NotNull(node as NodeId) : NodeId.Root;
        }

        /// <summary>
        /// Never renders under the read lock. An unknown id gives null, and a known but not yet
        /// rendered node gives a NotCalculatedViewModel instead.
        /// </summary>
        INodeViewModel INodeViewModelStorage.TryGetViewModel(NodeId id)
        {
            myReadLock.AssertReadAccess();
            if (!IdToValue.ContainsKey(id)) return null;
            T vm;
            if (!myNodeViewModels.TryGetValue(id, out vm))
            {
                return new NotCalculatedViewModel();
            }

            return vm;
        }

        /// <summary>
        /// Returns null when the id has no data value. Otherwise it renders, caches and returns the
        /// view model, replacing any earlier cached one.
        /// </summary>
        public INodeViewModel CalculateViewModel(NodeId id)
        {
            myWriteLock.AssertWriteAccess();
            object dataValue;
            myIdToValue.TryGetValue(id, out dataValue);
            if (dataValue == null)
            {
                return null;
            }

            var vm = myNodeViewModelRenderer.Render(id, dataValue);
            myLogger.Trace("ViewModel add {0}", id);
            myNodeViewModels[id] = vm;
            return vm;
        }

        /// <summary>
        /// Renders only known nodes that have no cached view model, so repeated calls for the same
        /// id render once.
        /// </summary>
        public void CheckViewModelCalculated(NodeId id)
        {
            myWriteLock.AssertReadAccess();
            if (!IdToValue.ContainsKey(id)) return;
            T vm;
            if (!myNodeViewModels.TryGetValue(id, out vm))
            {
                CalculateViewModel(id);
            }
        }

        /// <summary>
        /// The id must exist in IdToValue, or the indexer throws KeyNotFoundException. Removal from
        /// the parent's children list is OnChildRemoved's job, not this method's.
        /// </summary>
        void INodeDataCleaner.CleanData(NodeId id)
        {
            myWriteLock.AssertReadAccess();
            var value = myIdToValue[id];
            myValuesToId.Remove(value, id);
            myIdToValue.Remove(id);
            myNodeStates.Remove(id);
            myParents.Remove(id);
            myNodeViewModels.Remove(id);
            myLogger.Trace("ViewModel remove {0}", id);
        }
    }
}
