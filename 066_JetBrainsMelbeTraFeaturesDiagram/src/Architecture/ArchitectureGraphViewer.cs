/*
 * Opens architecture diagrams as persistable document tabs, with two paths. Open shows a bare
 * persistent graph with no solution and no toolbox. OpenFromSolution builds a solution-bound view
 * graph and a toolbox panel, and exposes the descriptors to actions through data rules. It then
 * hands off to OpenTabView, which shows the tab, ends the descriptor lifetime when the window
 * closes, and queues a delayed check of toolbox items for the selected projects. Both paths name
 * their tab through CreateMoniker, whose numbering counter is static and so shared by every
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Graph;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Toolbox;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Graph;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Application.DataContext;
using JetBrains.Application.Settings;
using JetBrains.DataFlow;
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.IDE;
using JetBrains.ProjectModel;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.UI.Application;
using JetBrains.UI.Avalon;
using JetBrains.UI.DataContext;
using JetBrains.UI.CrossFramework;
using JetBrains.UI.PersistableDocument;
using JetBrains.UI.Extensions;
using JetBrains.Util;
using JetBrains.Threading;


namespace JetBrains.MelbeTra.Features.Diagramming.Architecture
{

    [ShellComponent]
    public class ArchitectureGraphViewer
    {
        /// <summary>
        /// Prefix of every tab moniker; CreateMoniker appends a solution name or a random name
        /// after a space.
        /// </summary>
        private const string ToolMoniker = "Architecture view for";
        /// <summary>
        /// Key under which OpenFromSolution publishes the toolbox descriptor into the data context
        /// of its grid.
        /// </summary>
        public static readonly DataConstant<ArchitectureToolboxDescriptor> ArchitectureToolboxDescriptor = new DataConstant<ArchitectureToolboxDescriptor>("ArchitectureToolBoxDescriptor");
        public static readonly DataConstant<ArchitectureGraphDescriptor> ArchitectureGraphDescriptor = new DataConstant<ArchitectureGraphDescriptor>("ArchitectureGraphDescriptor");
        private readonly IActionBarManager myActionBarManager;
        private readonly ISettingsStore mySettingsStore;
        /// <summary>
        /// Static, so numbering is shared by all viewers for the whole process; only solution-named
        /// monikers advance it, random-named ones leave it alone.
        /// </summary>
        static private int myMonikersCount;

        public ArchitectureGraphViewer( IActionBarManager actionBarManager, ISettingsStore settingsStore )
        {
            myActionBarManager = actionBarManager;
            mySettingsStore = settingsStore;
        }

        public virtual void Open( [NotNull] IArchitecturePersistentGraph persistentGraph )
        {
            // Rooted in the eternal lifetime because this path has no solution to hang it on; the
            // same definition is handed to the descriptor and to the persistable view.
            var descriptorLifetimeDefinition = Lifetime.Define( EternalLifetime.Instance, "ArchitectureGraphDescriptor" );
            var architectureWrapper = CreateArchitectureWrapper( new SimpleWrapperView( persistentGraph ), descriptorLifetimeDefinition.Lifetime, null );
            var actionManager = Shell.Instance.GetComponent<IActionManager>();
            var descriptor = CreateGraphDescriptor( null, persistentGraph, actionManager, architectureWrapper, descriptorLifetimeDefinition );
            var gridControl = new ArchitectureGrid( );
            // The toolbox column is collapsed to zero width, as this path adds no toolbox panel to
            // it.
            gridControl.Toolbox.Width = 0;
            gridControl.GraphControlContainer.Children.Add( descriptor.JalsaTroControl );
            // With an empty project list and no solution, CreateMoniker takes its random-name
            // branch.
            IPersistableView view = Shell.Instance.GetComponent<PersistableViewManager>().CreatePersistableView( descriptorLifetimeDefinition, new PersistableDocument( CreateMoniker( EmptyList< IProject >.InstanceList ) ), gridControl );
            view.Open( );
        }

        public virtual ArchitectureGraphDescriptor OpenFromSolution( [NotNull] IArchitecturePersistentGraph persistentGraph, [NotNull] ISolution solution, [NotNull] List<IProject> selectedProjects )
        {
            // Nested in the solution lifetime, so closing the solution ends the wrapper, toolbox
            // panel, data rules and detach action bound below.
            var descriptorLifetimeDefinition = Lifetime.Define( solution.GetLifetime( ), "ArchitectureGraphDescriptor" );
            var architectureWrapper = CreateArchitectureWrapper( new ArchitectureViewModelGraph( solution, persistentGraph, true, false ), descriptorLifetimeDefinition.Lifetime, solution );
            var actionManager = Shell.Instance.GetComponent<IActionManager>();
            var descriptor = CreateGraphDescriptor( solution, persistentGraph, actionManager, architectureWrapper, descriptorLifetimeDefinition );
            var gridControl = new ArchitectureGrid( );
            var toolBoxView = new ArchitectureToolBoxPanelWPF(descriptor.ToolboxDescriptor, descriptorLifetimeDefinition.Lifetime, Shell.Instance.GetComponent<IUIApplication>(), Shell.Instance.GetComponent<IActionBarManager>());
            // The WPF panel is wrapped in an EitherControl and cast to UIElement so it can be
            // added to the grid's toolbox children.
            var wrappedToolBoxView = new EitherControl( toolBoxView );
            gridControl.Toolbox.Children.Add( ( UIElement )wrappedToolBoxView );
            gridControl.GraphControlContainer.Children.Add( architectureWrapper.WindowControl );
            // The graph control is detached from the grid when the tab or the solution closes.
            descriptorLifetimeDefinition.Lifetime.AddAction( ( ) => gridControl.GraphControlContainer.Children.Clear( ) );
            // These data rules, pushed on the grid for the descriptor lifetime, let actions raised
            // inside the grid find the toolbox descriptor and, under the DiagramDescriptor key,
            // the graph descriptor.
            gridControl.PushHandler( descriptorLifetimeDefinition.Lifetime, GetDataRulesEventArgs.GetDataRulesEvent, new GetDataRulesEventArgs.GetDataRulesEventHandler( ( sender, args ) => args.DataRules.AddRule( "ArchitectureToolBoxDescriptor", ArchitectureToolboxDescriptor, dataContext => descriptor.ToolboxDescriptor ) ), false );
            gridControl.PushHandler( descriptorLifetimeDefinition.Lifetime, GetDataRulesEventArgs.GetDataRulesEvent, new GetDataRulesEventArgs.GetDataRulesEventHandler( ( sender, args ) => args.DataRules.AddRule( "ArchitectureGraphDescriptor", DefaultPlatformGraphViewer.DiagramDescriptor, dataContext => descriptor ) ), false );
            OpenTabView( solution, selectedProjects, descriptor, gridControl, toolBoxView, descriptorLifetimeDefinition );
            return descriptor;
        }

        protected virtual void OpenTabView( ISolution solution, List<IProject> selectedProjects, ArchitectureGraphDescriptor descriptor, ArchitectureGrid gridControl, ArchitectureToolBoxPanelWPF toolBoxView, LifetimeDefinition definition )
        {
            IPersistableView view = Shell.Instance.GetComponent<PersistableViewManager>().CreatePersistableView( definition, new PersistableDocument( CreateMoniker( selectedProjects, solution ) ), gridControl );
            view.Open( );
            // Closing the tab window terminates the definition, which runs the detach action and
            // drops every handler bound to its lifetime.
            view.WindowFrame.Closed.Advise( definition.Lifetime, definition.Terminate );
            // The toolbox check runs about 200 ms later, queued on the solution lifetime; it marks
            // occurrences that IsSelected accepts for the chosen projects.
            Shell.Instance.Locks.QueueAt( solution.GetLifetime( ), "QueueCheckItems", TimeSpan.FromMilliseconds( 200 ), ( ) => toolBoxView.CheckItems( occurrence => IsSelected( occurrence, selectedProjects ) ) );
        }

        private string CreateMoniker( [NotNull] IEnumerable< IProject > selectedProjects, ISolution solution = null )
        {
            // With solution "S" the first call gives "Architecture view for S", the next
            // "Architecture view for S_1", then "_2"; without a solution the first project's
            // solution name is used, and with neither a five-character random name is returned
            // unnumbered.
            var selectedProject = selectedProjects.FirstOrDefault( );
            string moniker;
            if( solution != null )
                moniker = ToolMoniker + " " + solution.Name;
            else if( selectedProject != null )
                moniker = ToolMoniker + " " + selectedProject.GetSolution( ).Name;
            else
                return ToolMoniker + " " + StringUtil.GenerateRandomName( 5 );
            if( myMonikersCount == 0 )
            {
                myMonikersCount++;
                return moniker;
            }
            var numberedMoniker = moniker + "_" + myMonikersCount;
            myMonikersCount++;
            return numberedMoniker;
        }

        /// <summary>
        /// Overridable factory; solution is null on the Open path and is passed through to the
        /// wrapper unchanged.
        /// </summary>
        protected virtual ArchitectureJalsaTroWrapper CreateArchitectureWrapper( IArcitectureViewGraph viewGraph, Lifetime lifetime, [CanBeNull] ISolution solution )
        {
            var actionBarManager = Shell.Instance.GetComponent<IActionBarManager>();
            var uiApplication = Shell.Instance.GetComponent<IUIApplication>();
            return new ArchitectureJalsaTroWrapper( viewGraph, lifetime, actionBarManager, uiApplication, solution );
        }

        /// <summary>
        /// Passes the currently open solutions from SolutionsManager together with the action bar
        /// manager and settings store injected into this component.
        /// </summary>
        protected virtual ArchitectureGraphDescriptor CreateGraphDescriptor( ISolution solution, IArchitecturePersistentGraph persistentGraph, IActionManager actionManager, ArchitectureJalsaTroWrapper jalsaTroGraphWrapperBase,
            LifetimeDefinition lifetimeDefinition )
        {
            var solutionManager = Shell.Instance.GetComponent<SolutionsManager>();
            return new ArchitectureGraphDescriptor( persistentGraph, solution, jalsaTroGraphWrapperBase, actionManager, solutionManager.Solutions, lifetimeDefinition, myActionBarManager, mySettingsStore );
        }
        
        /// <summary>
        /// True only for a ProjectItemOccurrence whose project item is an IProject found in
        /// selectedProjects; any other occurrence or item yields false.
        /// </summary>
        private bool IsSelected( IOccurrence occurrence, ICollection<IProject> selectedProjects )
        {
            var projectItemOccurrence = occurrence as ProjectItemOccurrence;
            if( projectItemOccurrence == null )
                return false;
            var project = projectItemOccurrence.ProjectItem as IProject;
            if( project == null )
                return false;
            return selectedProjects.Contains( project );
        }
    }
}
