/*
 * Shows the solution's user-visible projects as root occurrences in a tree browser tied to an
 * architecture graph descriptor, and turns the projects checked there into graph input.
 * CheckProjects hands the new and current lists to an undoable action pushed on the graph
 * descriptor's undo helper, while SetCheckedProjectsCore stores a list, notifies the graph
 * descriptor and optionally raises CheckedProjectsChange. BindToUserInput builds a new view graph
 * from the checked projects and the active grouping, diffs it against the old one and hands that
 * diff to the wrapper. The graph descriptor's rebind event reloads the roots and requests a
 * structural tree update.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Settings;
using JetBrains.DataFlow;
using JetBrains.IDE;
using JetBrains.IDE.TreeBrowser;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.MelbeTra.Feature.Services.Tree.SectionsManagement;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Graph;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Graph.GraphActions;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Util;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Grouping;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Loading;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Utils;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Text;
using JetBrains.Threading;
using JetBrains.UI.Diagramming.API;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.Toolbox
{
	public class ArchitectureToolboxDescriptor : OccurrenceBrowserDescriptor
	{
		private readonly ArchitectureGraphDescriptor myGraphDescriptor;

		/// <summary>
		/// Created on the solution's lifetime and fired with the new checked list from
		/// SetCheckedProjectsCore, only when its fireEvent argument is true.
		/// </summary>
		internal readonly ISignal<IList<IProject>> CheckedProjectsChange;

		/// <summary>
		/// Starts empty, so GetUserInput builds graph input with an empty scope until projects are
		/// checked.
		/// </summary>
		private List<IProject> myCheckedProjects = new List<IProject>();

		public ArchitectureToolboxDescriptor(ArchitectureGraphDescriptor graphDescriptor, ISolution solution)
			: base(solution)
		{
			myGraphDescriptor = graphDescriptor;

			// Only projects passing IsProjectFromUserView become roots, the same filter Rebind
			// applies.
			var moduleElements = solution.GetAllProjects().Where(project => project.IsProjectFromUserView()).ToList();
			var rootNodes = moduleElements.Select(project => (IOccurrence)new ProjectItemOccurrence(project));
			var componentModelLifetime = solution.GetLifetime();
			CheckedProjectsChange = new Signal<IList<IProject>>(componentModelLifetime,
				"Architecture descriptor model change signal");

			// The subscription is tied to the browser's own lifetime, while the signal above lives
			// as long as the solution.
			graphDescriptor.RebindEvent.Outgoing.Advise(myLifetime, Rebind);

			SetResults(rootNodes.ToList());

			// CheckSelectedProjects queues its work through these locks, so it relies on this
			// assignment.
			myLocks = Shell.Instance.Locks;
		}

		/// <summary>
		/// With projects A and B this yields "A and other", with only A it yields "A", and with an
		/// empty array the fixed unresolved text.
		/// </summary>
		private static string GetName([NotNull] IProjectModelElement[] selectedProjects)
		{
			var currentProject = selectedProjects.FirstOrDefault();
			if (currentProject != null)
			{
				if (selectedProjects.Length > 1)
					return string.Format("{0} and other", currentProject.Name);

				return currentProject.Name;
			}

			return "Unresolved scope";
		}

		private void Rebind()
		{
			// The read lock covers only enumerating projects and replacing the results; the
			// structure update is requested after it is released.
			using (ReadLockCookie.Create())
			{
				var moduleElements = mySolution.GetAllProjects().Where(project => project.IsProjectFromUserView()).ToList();
				var rootNodes = moduleElements.Select(project => (IOccurrence)new ProjectItemOccurrence(project));
				SetResults(rootNodes.ToList());
			}

			RequestUpdate(UpdateKind.Structure, true);
		}

		/// <summary>
		/// The getter reads through the solution's data context, while the setter writes through a
		/// transient binding scoped to the whole application.
		/// </summary>
		protected override int DefaultGroupingIndex
		{
			get
			{
				var settingsStore = Shell.Instance.GetComponent<ISettingsStore>();
				var selectedProjectDataContext = mySolution.ToDataContext();
				return settingsStore.GetValue(selectedProjectDataContext, (DiagramSettings s) => s.GroupingIndex);
			}
			set
			{
				var transient = Shell.Instance.GetComponent<ISettingsStore>().BindToContextTransient(ContextRange.ApplicationWide);
				transient.SetValue((DiagramSettings s) => s.GroupingIndex, value);
			}
		}

		public override TreeModel Model
		{
			get
			{
				// Expects exactly one section; if there is none, FirstOrDefault makes the model
				// null.
				Logger.Assert(OccurrenceSections.Count == 1, "OccurrenceSections.Count == 1");

				return OccurrenceSections.Select(section => section.Model).FirstOrDefault();
			}
		}

		public override string ActionBarID
		{
			get { return "ArchitectureToolbar"; }
		}

		protected override void GroupChangeCommitted(object sender, System.EventArgs e)
		{
			base.GroupChangeCommitted(sender, e);
			// Runs after the base handling so the graph descriptor refreshes grouping once the new
			// grouping is committed.
			GraphDescriptor.RefreshGroupingEvent.FireIncoming();
		}

		public override string ContextMenuID
		{
			get { return "GraphContextMenu"; }
		}

		public ArchitectureGraphDescriptor GraphDescriptor
		{
			get { return myGraphDescriptor; }
		}

		internal void BindToUserInput()
		{
			var userInput = GetUserInput(myCheckedProjects);

			var manager = mySolution.GetComponent<IArchitectureGraphManager>();
			// The old view graph's node count is captured before the wrapper receives the new
			// graph and is passed on to the incremental layout.
			var prevCount = GraphDescriptor.ViewGraph.Nodes.Count;
			var newGraph = manager.GetViewModel(GraphDescriptor.PersistentGraph, userInput);

			// The diff has to be computed against the old view graph before the wrapper is given
			// the new one, since both the jalsaTro update and the layout work from this diff.
			var sourceGraphDiff = GraphDescriptor.ViewGraph.GetDiff(newGraph);

			var wrapper = GraphDescriptor.ArchitectureJalsaTroWrapper;
			wrapper.ViewModelGraph = newGraph;

			// The jalsaTro graph is updated first and the incremental layout is queued after it, so
			// the layout runs on the nodes this diff added.
			wrapper.UpdateJalsaTroGraph(sourceGraphDiff, GraphDescriptor.CouplingCalculationEnabled);
			wrapper.QueueIncrementalLayout(sourceGraphDiff, prevCount);
		}

		protected virtual GraphInputSettings GetUserInput(List<IProject> scope)
		{
			// Any active grouping that is not an ArchitectureGrouping, including null, falls back
			// to solution folders.
			var architectureGrouping = ActiveGrouping as ArchitectureGrouping;
			var currentGroupingId = architectureGrouping != null
				                        ? architectureGrouping.GroupingId
				                        : ArchitectureGroupings.SolutionFolders;

			// The scope is copied, so later changes to the checked list do not alter input already
			// built.
			return new GraphInputSettings(scope.ToList(), GraphDescriptor.IncludeTransitive, currentGroupingId,
			                              GraphDescriptor.ShowDiff, GraphDescriptor.ShowPossiblePaths);
		}

		private IdentifierMatcher myMatcher;
		private IShellLocks myLocks;

		/// <summary>
		/// The cached matcher is reused only while the filter text is equal; any other text
		/// replaces it.
		/// </summary>
		private IdentifierMatcher GetOrCreateMatcher(string text)
		{
			if (myMatcher != null && myMatcher.Filter == text)
				return myMatcher;

			myMatcher = new IdentifierMatcher(text);
			return myMatcher;
		}

		/// <summary>
		/// Quick search is turned off, and matching always reports no match.
		/// </summary>
		public override bool QuickSearchSupported
		{
			get { return false; }
		}

		public override bool QuickSearchMatches(TreeModelNode modelNode, string quickSearchText)
		{
			return false;
		}


		/// <summary>
		/// The setter swaps the list directly, without the refresh, rescan or change notification
		/// that SetCheckedProjectsCore performs.
		/// </summary>
		public List<IProject> CheckedProjects
		{
			get { return myCheckedProjects; }
			set { myCheckedProjects = value; }
		}

		public void CheckProjects(List<IProject> value, bool fireEvent = true)
		{
			// The action receives both the new list and the current one.
			var checkProjectsAction = new CheckProjectsGraphAction(value, myCheckedProjects, this, fireEvent);
			GraphDescriptor.UndoHelper.DoActionAndPush(checkProjectsAction);
		}

		internal void SetCheckedProjectsCore(List<IProject> modules, bool fireEvent = true)
		{
			// Order kept here: store the list, refresh grouping, stop coupling work, request a
			// rescan, then notify listeners.
			myCheckedProjects = modules;
			GraphDescriptor.RefreshGroupingEvent.FireIncoming();
			GraphDescriptor.CouplingHelper.Stop();
			GraphDescriptor.RescanEvent.FireIncoming();
			if (fireEvent)
			{
				CheckedProjectsChange.Fire(myCheckedProjects);
			}
		}

		public List<IProject> GetCheckedProjects()
		{
			return myCheckedProjects;
		}

		public void CheckSelectedProjects(ICollection<IProject> projects)
		{
			// Runs now or later on the solution's lifetime; the checked set comes from the
			// wrapper's selected leaf nodes rather than from the parameter.
			myLocks.ExecuteOrQueueEx(mySolution.GetLifetime(), "Check selected items", () =>
				{
					using (ReadLockCookie.Create())
					{
						var visualElements = GraphDescriptor.ArchitectureJalsaTroWrapper.GetSelectedLeafNodes().ToHashSet();
						// Nodes that do not resolve to a module are dropped by SelectNotNull, yet
						// every selected node is reselected below.
						CheckProjects(visualElements.SelectNotNull(node => node.TryGetModuleFromElement(mySolution)).ToList());

						GraphDescriptor.ArchitectureJalsaTroWrapper.Select(visualElements);
					}
				});
		}

		public override bool Navigate([NotNull] TreeModelNode node, PopupWindowContextSource windowContext,
		                              bool transferFocus, TabOptions options = TabOptions.Default)
		{
			// Only a project item occurrence whose project has an element in the current view
			// graph is handled by selecting that element; everything else goes to the base
			// navigation.
			var occurrence = node.DataValue as ProjectItemOccurrence;

			if (occurrence != null)
			{
				var module = occurrence.ProjectItem;
				if (module != null)
				{
					var moduleModelElement = GraphDescriptor.ViewGraph.TryGetGraphElement(module);
					if (moduleModelElement != null)
					{
						GraphDescriptor.ArchitectureJalsaTroWrapper.Select(new[] {moduleModelElement});
						return true;
					}
				}
			}
			return base.Navigate(node, windowContext, transferFocus, options);
		}

		/// <summary>
		/// Rebinding is delegated to the graph descriptor, which may in turn raise the rebind event
		/// this browser listens to.
		/// </summary>
		protected internal virtual void RebindToSolution(ISolution solution)
		{
			GraphDescriptor.RebindToSolution(solution);
		}
	}
}
