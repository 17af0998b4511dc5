/*
 * Computes project coupling for an open architecture diagram and shows progress on top of the
 * graph. CalculateCoupling must run under the shell reentrancy guard. It puts a busy indicator and
 * a status label into the grid that hosts the graph control, subscribes to the coupling helper's
 * events for one run, and then starts the calculation for the descriptor's ProjectsToRescan. Each
 * finished project goes to UpdateReferences, which writes new weights onto that project's outgoing
 * edges under a read lock. Done or Interrupted removes the progress elements and ends the run;
 * Done also refreshes all graph styles.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Markup;
using JetBrains.Annotations;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Graph;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Graph;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.DataFlow;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
using JetBrains.UI.Diagramming.API;
using JetBrains.UI.TreeGrid.Primitives;
using JetBrains.Util;
using JetBrains.Threading;
using System.Windows.Media;
using System.Windows;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.CodeMetrics
{
    [SolutionComponent]
    public class CodeMetricsManager
    {
        private readonly ISolution mySolution;

        public CodeMetricsManager( [NotNull] ISolution solution )
        {
            mySolution = solution;
        }

        public virtual void CalculateCoupling( [NotNull] ArchitectureGraphDescriptor architectureGraphDescriptor )
        {
            // The check runs first, so a call from outside the reentrancy guard fails before any
            // UI is built or any event is advised.
            Shell.Instance.Locks.ReentrancyGuard.AssertGuarded();

            var couplingHelper = architectureGraphDescriptor.CouplingHelper;            
            
            // Theme-dependent brushes: the dark theme gets a lighter label colour and a lighter
            // blue indicator.
            var processColor = architectureGraphDescriptor.ArchitectureJalsaTroWrapper.IsDarkTheme ? Brushes.DarkGray : Brushes.Black ;
            var buisyIndicalatorColor = architectureGraphDescriptor.ArchitectureJalsaTroWrapper.IsDarkTheme ? new SolidColorBrush( Color.FromRgb(123, 189, 255) ) : new SolidColorBrush( Color.FromRgb(50, 116, 175) );

            // Read-only, non-focusable label along the top of the grid, inset 70 px from the left;
            // HighlightProject rewrites its text for each project analysed.
            var processingProjectLabel = new TextBox
            {
                Background = Brushes.Transparent,
                Foreground = processColor,
                Height = 20,
                Margin = new Thickness( 70, 0, 0, 0 ),
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                BorderBrush = Brushes.Transparent,
                IsReadOnly = true,
                Focusable = false
            };

            // A 2 px strip along the top edge of the grid, switched to busy once it is attached.
            var busyIndicator = new MetroBusyIndicatorPresentation
            {
                IndicatorBrush = buisyIndicalatorColor, 
                Background = Brushes.Transparent,
                Height = 2,
                VerticalAlignment = VerticalAlignment.Top
            };

            // Progress UI is shown only when the graph control sits directly in a Grid; otherwise
            // the calculation still runs, and Interrupted returns early on the null container.
            var container = architectureGraphDescriptor.JalsaTroControl.Parent as Grid;
            if( container != null )
            {
                // Clears elements left over from an earlier run so indicators don't stack when the
                // calculation is started again.
                CleanContainer( container );

                var addParent = ( IAddChild )container;
                addParent.AddChild( busyIndicator );
                busyIndicator.IsBusy = true;
                addParent.AddChild( processingProjectLabel );
            }

            // All handlers are bound to a lifetime nested in the descriptor lifetime, so events stop
            // once this run is done or interrupted, or the diagram closes. They are subscribed before
            // the calculation starts so that no early event is missed.
            var runDefinition = Lifetime.Define( architectureGraphDescriptor.DescriptorLifetime, "CalculateCoupling" );
            var runLifetime = runDefinition.Lifetime;
            couplingHelper.ProjectCalculationFinished.Advise( runLifetime, couplingData => UpdateReferences( architectureGraphDescriptor, couplingData ) );
            couplingHelper.ProjectIsBeingAnalyzed.Advise( runLifetime, project => HighlightProject( project, processingProjectLabel ) );
            couplingHelper.Interrupted.Advise( runLifetime, project => { Interrupted( busyIndicator, container, processingProjectLabel ); runDefinition.Terminate(); } );
            couplingHelper.Done.Advise( runLifetime, project => { Finish( busyIndicator, container, processingProjectLabel, architectureGraphDescriptor ); runDefinition.Terminate(); } );
            couplingHelper.CalculateCoupling( architectureGraphDescriptor.ProjectsToRescan );
        }

        /// <summary>
        /// Removes every busy indicator and every TextBox child of the grid; items are collected
        /// first and removed afterwards so the Children collection is not changed while it is being
        /// enumerated.
        /// </summary>
        private void CleanContainer( Grid container )
        {
            var removeElements = new LocalList<UIElement>();
            foreach( var element in container.Children )
            {
                if( element is MetroBusyIndicatorPresentation || element is TextBox )
                {
                    var elementToRemove = element as UIElement;
                    removeElements.Add( elementToRemove );
                }
            }
            foreach( var element in removeElements.ResultingList() )
            {
                container.Children.Remove( element );
            }
        }

        private void Interrupted( MetroBusyIndicatorPresentation busyIndicator, Grid container, TextBox processingProjectLabel )
        {
            if( container == null )
                return;
            container.Children.Remove( busyIndicator );
            container.Children.Remove( processingProjectLabel );
        }

        private void Finish( MetroBusyIndicatorPresentation busyIndicator, Grid container, TextBox processingProjectLabel, ArchitectureGraphDescriptor descriptor )
        {
            Interrupted( busyIndicator, container, processingProjectLabel );
            // Once all edge weights are in, a full style refresh follows the per-edge refreshes
            // done in UpdateReferences.
            descriptor.ArchitectureJalsaTroWrapper.RefreshStyles( );
        }

        private void HighlightProject( IProject project, TextBox processingProjectLabel )
        {
            processingProjectLabel.Text = string.Format( "Processing project {0}...", project.Name );
        }

        /// <summary>
        /// The owner is marked as rescanned first, even when it has no project node in the graph.
        /// </summary>
        protected virtual void UpdateReferences( ArchitectureGraphDescriptor descriptor, ProjectReferencesCoupling couplingData )
        {
            descriptor.ProjectRescanned( couplingData.Owner );

            var graph = descriptor.ViewGraph.PersistentOwner;
            var projectNode = graph.TryGetGraphElement( couplingData.Owner ) as IArchitectureProjectNode;
            if( projectNode == null )
                return;

            // Runs now or later on the solution lifetime, under a read lock, because the edges'
            // project-to-project references are resolved against the project model.
            Shell.Instance.Locks.ExecuteOrQueueEx( mySolution.GetLifetime( ), "UpdateGraphStyles", ( ) =>
            {
                using( ReadLockCookie.Create( ) )
                {
                    var elementsToRefresh = new List<IDiagramGraphElement>();
                    // Only module-to-module edges whose reference is valid and resolves to an
                    // IProject get a new weight; any other edge is skipped.
                    foreach( IDiagramGraphEdge edge in projectNode.Outcoming )
                    {
                        var moduleToModule = edge as IArchitectureModuleToModuleReference;
                        if( moduleToModule == null )
                            continue;

                        var reference = moduleToModule.GetProjectModelElement( mySolution ) as IProjectToProjectReference;
                        if( reference == null || !reference.IsValid( ) )
                            continue;
                        var moduleReference = reference.ResolveResult( ) as IProject;
                        if( moduleReference == null )
                            continue;

                        // The weight is read from the coupling data by the referenced project and
                        // stored on the edge.
                        var weight = couplingData.ReferencesWeight[ moduleReference ];
                        moduleToModule.Weight = weight;
                        elementsToRefresh.Add(moduleToModule);
                    }

                    // Only the edges that changed are restyled here.
                    descriptor.ArchitectureJalsaTroWrapper.RefreshStyles(elementsToRefresh);
                }
            } );
        }

        
    }
}
