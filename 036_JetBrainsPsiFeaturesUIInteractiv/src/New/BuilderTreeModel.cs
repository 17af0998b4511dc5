using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.BindableLinq.Aggregators;
using JetBrains.Application.UI.BindableLinq.Collections;
using JetBrains.Application.UI.BindableLinq.Extensions;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Application.UI.TreeModels.New;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.DocumentManagers;
using JetBrains.Lifetimes;
using JetBrains.Platform.BuildEvents;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New.ModelChanges;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.Threading;
using JetBrains.Util;
using JetBrains.Util.Concurrency;
using JetBrains.Util.Logging;

#nullable enable

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
    /// <summary>
    /// Tree model which represents a structure of build events.
    /// </summary>
    public class BuilderTreeModel : RichTextLiveTreeModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BuilderTreeModel"/> class.
        /// </summary>
        /// <param name="lifetime">The lifetime</param>
        /// <param name="solution">Solution which contains build events</param>
        /// <param name="threading">Threading</param>
        /// <param name="locks">Lock manager</param>
        /// <param name="lock">Read-write lock</param>
        /// <param name="presenter">StructuredPresenter which uses this tree model</param>
        /// <param name="filter">Collection change filter</param>
        /// <param name="nodeChildrenUpdaterFactory">Node update factory</param>
        public BuilderTreeModel(
            [NotNull] Lifetime lifetime,
            ISolution solution,
            [NotNull] IThreading threading,
            DocumentManager documentManager,
            BuilderFolderIconsManager builderFolderIconsManager,
            IShellLocks locks,
            ReadWriteLock @lock,
            StructuredPresenter<TreeModelNode, IPresentableItem> presenter,
            ILiveTreeModelFilter filter,
            [CanBeNull] INodeChildrenUpdaterFactory? nodeChildrenUpdaterFactory = null)
            : base(
                  lifetime,
                  @lock,
                  threading,
                  solution.GetComponent<IFreeThreadedThrottlingGroupingEventFactory>(),
                  presenter,
                  null,
                  new LiveTreeModelComparer(),
                  filter,
                  val => val is IBuilderTreeNodeValue,
                  nodeChildrenUpdaterFactory)
        {
            myLogger = Logger.GetLogger(GetType());
            myLifetime = lifetime;
            mySolution = solution;
            myDocumentManager = documentManager;
            myBuilderFolderIconsManager = builderFolderIconsManager;
            myLocks = locks;
            myNodesToUpdate = new JetHashSet<ITreeModelNode>();
            myNodesToUpdateSync = new object();
            // throttle a possible stream of update node events
            myUpdateRequiredEvent = locks.GroupingEvents[Rgc.Invariant].CreateEvent(
                lifetime,
                "Rescan",
                TimeSpan.FromMilliseconds(50),
                UpdateNodes);
            // Items are guarded by the model's own read and write locks; all edits go through the
            // change manager rather than straight into this collection.
            myEditableItems = new BindableCollection<IBuilderTreeNodeValue>(new List<IBuilderTreeNodeValue>(), @lock.ReadLock, @lock.WriteLock)
                .WithLifetime(lifetime);
            base.Items = myEditableItems;
            myBuilderModelChangeManager = new BuilderModelChangeManager(lifetime, locks, myEditableItems, solution, documentManager);
            // Clearing the items when the lifetime ends releases the tree nodes together with the
            // model.
            lifetime.AddAction(() =>
                               {
                                   myEditableItems.Clear();
                               });
        }

        /// <summary>
        /// Adds a project view model to the tree model.
        /// </summary>
        /// <param name="projectViewModel">A project view model.</param>
        public void AddProjectViewModel(ProjectBuildNodeValue projectViewModel)
        {
            myBuilderFolderIconsManager.AddProjectViewModel(projectViewModel);
            myBuilderModelChangeManager.AddChanges(new AddProjectChange(projectViewModel));
        }

        /// <summary>
        /// Removes a project view model from the tree model.
        /// </summary>
        /// <param name="projectViewModel">A project view model.</param>
        public void RemoveProjectViewModel(ProjectBuildNodeValue projectViewModel)
        {
            myBuilderFolderIconsManager.RemoveProjectViewModel(projectViewModel);
            // The project's lifetime ends before its children are deleted, which unsubscribes its
            // build-event handler. Without this, late events could re-add children to a removed
            // project. If the project's node was never created, no entry exists and nothing is
            // terminated.
            if (myProjectsData.TryGetValue(projectViewModel, out var projectData))
            {
                projectData.LifetimeDefinition.Terminate();
                myProjectsData.Remove(projectViewModel);
            }
            // Children are deleted before the project itself, in a single batch, so no event node
            // is left pointing at a missing parent.
            myBuilderModelChangeManager.AddChanges(new BuilderModelDeleteChildrenChange(projectViewModel), new RemoveProjectChange(projectViewModel));
        }

        /// <summary>
        /// Creates a new node.
        /// </summary>
        /// <param name="dataItem">A node value.</param>
        /// <returns>A new node.</returns>
        protected override ITreeModelNode CreateNode([NotNull] object dataItem)
        {
            var node = base.CreateNode(dataItem);
            if (dataItem is ProjectBuildNodeValue projectBuildNodeValue)
            {
                OnProjectBuildNodeCreated(node, projectBuildNodeValue, myUpdateRequiredEvent);
            }

            if (dataItem is BuilderFolderNodeValue builderFolderNodeValue)
            {
                myLogger.Trace("Folder: {0}", builderFolderNodeValue.Envoy);
                OnFolderNodeCreated(builderFolderNodeValue, node);
            }

            return node;
        }

        /// <summary>
        /// Resets all nodes.
        /// </summary>
        public void ResetAllNodes() => myLocks.QueueReadLock(myLifetime, "process new items", ForceRegrouping);

        public void ClearSolutionEvents() => myBuilderModelChangeManager.AddChanges(new ClearSolutionEvents());
        
        public void AddSolutionEvent(BuildEventReference ev)
        {
            // A default event kind is shown with the error icon and any other kind with the
            // warning icon.
            var kind = ev.Kind == default(BuildEventKind)
                           ? CommonThemedIcons.Error.Id
                           : CommonThemedIcons.Warning.Id;
            myBuilderModelChangeManager.AddChanges(new NewSolutionEvent(new SolutionEventNodeValue(kind)));
        }
        /// <summary>
        /// Event handler when a project build node is created.
        /// </summary>
        /// <param name="node">Tree node</param>
        /// <param name="nodeValue">Tree node value</param>
        /// <param name="updateEvent">Event which controls updates</param>
        private void OnProjectBuildNodeCreated(ITreeModelNode node, ProjectBuildNodeValue nodeValue, GroupingEvent updateEvent)
        {
            // Each project node gets a lifetime nested in the model's lifetime. Ending it, on
            // removal or with the model, detaches every subscription made below.
            var projectLifetimeDefinition = Lifetime.Define(Lifetime, "BuilderTreeModel project lifetimes");
            var lt = projectLifetimeDefinition.Lifetime;
            var pd = new ProjectData(projectLifetimeDefinition);
            myProjectsData[nodeValue] = pd;
            var viewModelLifetimes = new SequentialLifetimes(lt);

            nodeValue.ViewModel.Change.Advise(
                lt,
                () =>
                {
                    // The handler can still run after the project's lifetime has ended, so it does
                    // nothing in that case.
                    if (lt.IsTerminated)
                    {
                        return;
                    }

                    var vlt = viewModelLifetimes.Next();

                    var viewModel = nodeValue.ViewModel.Value;

                    // No build data exists for this project yet; the tree is left as it is until a
                    // view model arrives.
                    if (viewModel == null)
                    {
                        return;
                    }

                    // A new view model replaces the old one's events, so the old children are
                    // dropped before new events arrive.
                    myBuilderModelChangeManager.AddChanges(new BuilderModelDeleteChildrenChange(nodeValue));
                    
                    NotifyCollectionChangedEventHandler buildEventsOnCollectionChanged =
                        (_, args) =>
                        {
                            if (args.Action == NotifyCollectionChangedAction.Add)
                            {
                                foreach (var item in args.NewItems)
                                {
                                    var buildEvent = (item as BuildEvent).NotNull("item as BuildEvent");
                                    // Event numbers come from a counter per project that survives
                                    // view model changes. With two events added, they get 0 and 1,
                                    // and the next view model's events continue from 2.
                                    var number = pd.NextEventNumber++;
                                    myBuilderModelChangeManager.AddChanges(new BuilderModelAddChildChange(number, buildEvent, nodeValue, viewModel.Project));
                                }
                            }
                            else
                            {
                                // Only additions are supported. Clearing the events must come from
                                // a view model change, which deletes the children above.
                                Assertion.Fail("Wrong NotifyCollectionChangedAction action {0}", args.Action);
                            }
                        };

                    viewModel.BuildEvents.CollectionChanged += buildEventsOnCollectionChanged;
                    // The collection handler is a plain .NET event, so it is removed by hand when
                    // the view model is replaced or the project lifetime ends.
                    vlt.AddAction(() => viewModel.BuildEvents.CollectionChanged -= buildEventsOnCollectionChanged);
                    viewModel.ViewModelData.Change.Advise(vlt, () =>
                                                                   {
                                                                       // A change in the view model's data only refreshes
                                                                       // the project node's presentation and does not
                                                                       // rebuild its children.
                                                                       AddNodesToUpdate(node);
                                                                   });
                });
        }

        /// <summary>
        /// Event handler when a folder build node is created.
        /// </summary>
        /// <param name="builderFolderNodeValue">Tree node value</param>
        /// <param name="node">Tree node</param>
        private void OnFolderNodeCreated(BuilderFolderNodeValue builderFolderNodeValue, ITreeModelNode node)
        {
            builderFolderNodeValue.SetOnIconChanged(() =>
                                                    {
                                                        // The folder icon callback can fire after the node
                                                        // has been disposed, and updating a disposed node
                                                        // must be skipped.
                                                        if (node.IsDisposed)
                                                        {
                                                            return;
                                                        }

                                                        AddNodesToUpdate(node);
                                                    });
        }

        /// <summary>
        /// Adds a node to update.
        /// </summary>
        /// <param name="node">A tree node.</param>
        private void AddNodesToUpdate(ITreeModelNode node)
        {
            // Nodes can be queued from any thread, so the set is locked. The throttled event then
            // runs one update for a burst of changes.
            lock (myNodesToUpdateSync)
            {
                myNodesToUpdate.Add(node);
            }

            myUpdateRequiredEvent.FireIncoming();
        }

        /// <summary>
        /// Updates all nodes from <see cref="myNodesToUpdate"/> set.
        /// </summary>
        private void UpdateNodes()
        {
            // The lock is held for the whole pass, so nodes added meanwhile wait and are not lost
            // by the Clear below.
            lock (myNodesToUpdateSync)
            {
                foreach (var item in myNodesToUpdate)
                {
                    if (item.IsDisposed)
                    {
                        continue;
                    }

                    UpdateItem(item);
                }

                myNodesToUpdate.Clear();
            }
        }

        [NotNull]
        private readonly Lifetime myLifetime;
        private readonly ISolution mySolution;
        private readonly DocumentManager myDocumentManager;
        private BindableCollection<IBuilderTreeNodeValue> myEditableItems;
        private GroupingEvent myUpdateRequiredEvent;
        private JetHashSet<ITreeModelNode> myNodesToUpdate;
        private object myNodesToUpdateSync;
        private readonly Dictionary<ProjectBuildNodeValue, ProjectData> myProjectsData = new();
        private BuilderModelChangeManager myBuilderModelChangeManager;
        private readonly BuilderFolderIconsManager myBuilderFolderIconsManager;
        private readonly IShellLocks myLocks;
        private ILogger myLogger;

        /// <summary>
        /// Per-project state: the lifetime of the project's subscriptions and the counter for
        /// numbering its build events.
        /// </summary>
        private class ProjectData
        {
            public ProjectData(LifetimeDefinition lifetimeDefinition) => LifetimeDefinition = lifetimeDefinition;

            public LifetimeDefinition LifetimeDefinition { get; }
            public int NextEventNumber { get; set; }
        }
    }
}
