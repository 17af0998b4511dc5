/*
 * Runs a coupling scan for an architecture diagram and shows its progress. CalculateCoupling
 * builds a read-only label and a thin busy indicator and places them in the Grid that holds the
 * diagram control. It then subscribes to the CouplingHelper signals under a lifetime of its own
 * and starts the scan on the descriptor's ProjectsToRescan. Each finished project reaches
 * UpdateReferences, which writes usage counts onto that project's outgoing reference edges under a
 * read lock and restyles only those edges. Done or Interrupted removes the progress controls, Done
 * also refreshes all styles, and then the scan lifetime is terminated.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Diagramming.API;
using JetBrains.DataFlow;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Graph;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Util;
using zaldaNia.Canvas.Model;
using zaldaNia.jalsaTro.UI.Model;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.CodeMetrics
{
  [ZoneMarker(typeof (IUIInteractiveEnvZone))]
  [SolutionComponent]
  public class CodeMetricsManager
  {
    /// <summary>
    /// Used to resolve edge references to project-model elements and as the lifetime for the queued
    /// style updates.
    /// </summary>
    private readonly ISolution mySolution;

    public CodeMetricsManager(ISolution solution)
    {
      mySolution = solution;
    }

    /// <summary>
    /// Must run under the shell reentrancy guard, which the first line asserts; the scan itself
    /// runs in the background and reports back through the helper's signals.
    /// </summary>
    public virtual void CalculateCoupling(
      ArchitectureGraphDescriptor architectureGraphDescriptor)
    {
      Shell.Instance.Locks.ReentrancyGuard.AssertGuarded();
      CouplingHelper couplingHelper = architectureGraphDescriptor.CouplingHelper;
      // brush1 colours the label text and brush2 the indicator bar, and each is picked by
      // IsDarkTheme.
      Brush brush1 = architectureGraphDescriptor.ArchitectureJalsaTroWrapper.IsDarkTheme ? (Brush) Brushes.DarkGray : (Brush) Brushes.Black;
      Brush brush2 = architectureGraphDescriptor.ArchitectureJalsaTroWrapper.IsDarkTheme ? (Brush) new SolidColorBrush(System.Windows.Media.Color.FromRgb((byte) 123, (byte) 189, byte.MaxValue)) : (Brush) new SolidColorBrush(System.Windows.Media.Color.FromRgb((byte) 50, (byte) 116, (byte) 175));
      // The label is read-only, not focusable and has a transparent border, so it only displays
      // text; the left margin of 70 offsets it from the Grid's left edge.
      TextBox processingProjectLabel = new TextBox();
      processingProjectLabel.Background = (Brush) Brushes.Transparent;
      processingProjectLabel.Foreground = brush1;
      processingProjectLabel.Height = 20.0;
      processingProjectLabel.Margin = new System.Windows.Thickness(70.0, 0.0, 0.0, 0.0);
      processingProjectLabel.VerticalAlignment = System.Windows.VerticalAlignment.Top;
      processingProjectLabel.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
      processingProjectLabel.BorderBrush = (Brush) Brushes.Transparent;
      processingProjectLabel.IsReadOnly = true;
      processingProjectLabel.Focusable = false;
      TextBox textBox = processingProjectLabel;
      JetBrains.UI.Controls.TreeGrid.Primitives.MetroBusyIndicatorPresentation busyIndicatorPresentation = new JetBrains.UI.Controls.TreeGrid.Primitives.MetroBusyIndicatorPresentation();
      busyIndicatorPresentation.IndicatorBrush = brush2;
      busyIndicatorPresentation.Background = (Brush) Brushes.Transparent;
      // A height of 2 with top alignment makes the indicator a thin bar along the top edge of the
      // Grid.
      busyIndicatorPresentation.Height = 2.0;
      busyIndicatorPresentation.VerticalAlignment = System.Windows.VerticalAlignment.Top;
      JetBrains.UI.Controls.TreeGrid.Primitives.MetroBusyIndicatorPresentation busyIndicator = busyIndicatorPresentation;
      // The progress UI is added only when the jalsaTro control sits in a Grid; otherwise the scan
      // still runs and only the visible progress is skipped.
      Grid container = architectureGraphDescriptor.JalsaTroControl.Parent as Grid;
      if (container != null)
      {
        // This removes progress controls left by an earlier run, so repeated calls do not stack
        // indicators; it removes every TextBox and busy indicator in the Grid, not only ones
        // created here.
        this.CleanContainer(container);
        IAddChild addChild = container;
        addChild.AddChild((object) busyIndicator);
        busyIndicator.IsBusy = true;
        addChild.AddChild((object) textBox);
      }
      // All handlers are tied to a lifetime nested in the descriptor lifetime, so they are detached
      // when the scan ends or when the diagram goes away even if the scan has not finished.
      LifetimeDefinition calculationLifetimeDefinition = Lifetimes.Define(architectureGraphDescriptor.DescriptorLifetime, "CalculateCoupling");
      // Each finished project updates the weights on its own edges while the scan goes on, so the
      // diagram fills in project by project.
      couplingHelper.ProjectCalculationFinished.Advise(calculationLifetimeDefinition.Lifetime, (Action<ProjectReferencesCoupling>) (couplingData => this.UpdateReferences(architectureGraphDescriptor, couplingData)));
      couplingHelper.ProjectIsBeingAnalyzed.Advise(calculationLifetimeDefinition.Lifetime, (Action<IProject>) (project => this.HighlightProject(project, textBox)));
      // Interrupted and Done can both run on a null container when no Grid was found; they then
      // skip removing the progress controls.
      couplingHelper.Interrupted.Advise(calculationLifetimeDefinition.Lifetime, (Action<bool>) (project =>
      {
        this.Interrupted(busyIndicator, container, textBox);
        // Terminating after cleanup detaches all four handlers, so whichever of Interrupted or
        // Done fires first ends the subscription.
        calculationLifetimeDefinition.Terminate();
      }));
      couplingHelper.Done.Advise(calculationLifetimeDefinition.Lifetime, (Action<bool>) (project =>
      {
        this.Finish(busyIndicator, container, textBox, architectureGraphDescriptor);
        calculationLifetimeDefinition.Terminate();
      }));
      // The scan starts only after every handler is attached, so no signal can fire before its
      // handler is in place.
      couplingHelper.CalculateCoupling(architectureGraphDescriptor.ProjectsToRescan);
    }

    /// <summary>
    /// Matching children are collected first and removed afterwards, because removing them inside
    /// the foreach would change Children while it is being enumerated.
    /// </summary>
    private void CleanContainer(Grid container)
    {
      LocalList<System.Windows.UIElement> localList = new LocalList<System.Windows.UIElement>();
      foreach (object child in container.Children)
      {
        switch (child)
        {
          case JetBrains.UI.Controls.TreeGrid.Primitives.MetroBusyIndicatorPresentation _ :
          case System.Windows.Controls.TextBox _:
            System.Windows.UIElement uiElement = child as System.Windows.UIElement;
            localList.Add(uiElement);
            break;
        }
      }
      foreach (System.Windows.UIElement element in localList.ResultingList())
        container.Children.Remove(element);
    }

    /// <summary>
    /// Only undoes the UI added by CalculateCoupling; Finish reuses it before it refreshes styles.
    /// </summary>
    private void Interrupted(
      JetBrains.UI.Controls.TreeGrid.Primitives.MetroBusyIndicatorPresentation busyIndicator,
      Grid container,
      TextBox processingProjectLabel)
    {
      if (container == null)
        return;
      container.Children.Remove((System.Windows.UIElement) busyIndicator);
      container.Children.Remove((System.Windows.UIElement) processingProjectLabel);
    }

    private void Finish(
      JetBrains.UI.Controls.TreeGrid.Primitives.MetroBusyIndicatorPresentation busyIndicator,
      Grid container,
      TextBox processingProjectLabel,
      ArchitectureGraphDescriptor descriptor)
    {
      Interrupted(busyIndicator, container, processingProjectLabel);
      // The refresh with no arguments restyles the whole diagram once the last weights are in.
      descriptor.ArchitectureJalsaTroWrapper.RefreshStyles();
    }

    private void HighlightProject(IProject project, TextBox processingProjectLabel)
    {
      processingProjectLabel.Text = "Processing project " + project.Name + "...";
    }

    /// <summary>
    /// Runs once for each scanned project. The descriptor is told the project was rescanned even
    /// when the project has no node in the graph; only the edge update is skipped in that case.
    /// </summary>
    protected virtual void UpdateReferences(
      ArchitectureGraphDescriptor descriptor,
      ProjectReferencesCoupling couplingData)
    {
      descriptor.ProjectRescanned(couplingData.Owner);
      IArchitectureProjectNode projectNode = descriptor.ViewGraph.PersistentOwner.TryGetGraphElement((IProjectElement) couplingData.Owner) as IArchitectureProjectNode;
      if (projectNode == null)
        return;
      // The edge update runs through ExecuteOrQueueEx and is bound to the solution lifetime, so it
      // is dropped if the solution closes first.
      Shell.Instance.Locks.ExecuteOrQueueEx(this.mySolution.GetLifetime(), "UpdateGraphStyles", (Action) (() =>
      {
        using (ReadLockCookie.Create())
        {
          List<IDiagramGraphElement> diagramGraphElementList = new List<IDiagramGraphElement>();
          foreach (IDiagramGraphEdge diagramGraphEdge in projectNode.Outcoming)
          {
            // An edge gets a weight only if it is a module-to-module reference whose project-model
            // reference is valid and resolves to a project; other edges keep their weight.
            if (diagramGraphEdge is IArchitectureModuleToModuleReference toModuleReference && toModuleReference.GetProjectModelElement(this.mySolution) is IProjectToProjectReference projectElement && projectElement.IsValid() && projectElement.ResolveResult() is IProject project)
            {
              // The key is expected because ProjectReferencesCoupling seeds a zero entry for every
              // project the owner's references resolve to. For example, 3 counted usages of
              // project B give the edge to B a Weight of 3, and a referenced project with no
              // usages gives 0.
              int num = couplingData.ReferencesWeight[project];
              toModuleReference.Weight = num;
              diagramGraphElementList.Add((IDiagramGraphElement) toModuleReference);
            }
          }
          // Only the edges changed here are restyled, not the whole graph.
          descriptor.ArchitectureJalsaTroWrapper.RefreshStyles((IEnumerable<IDiagramGraphElement>) diagramGraphElementList);
        }
      }));
    }
  }
}
