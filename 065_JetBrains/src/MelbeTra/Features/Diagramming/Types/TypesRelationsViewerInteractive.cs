/*
 * Builds type-dependency graphs on a worker thread and shows them as interactive diagrams in a
 * hierarchy tool window. Each public entry point first waits for PSI caches under a read lock. It
 * then runs a cancelable free-threaded task that builds the graph under a read lock and a
 * compilation context, and a null graph ends the call with null. ShowTypeDependencyGraph defines a
 * solution-bound lifetime, creates the wrapper and the descriptor, attaches helpers and data
 * rules, applies grouping and opens the window. Closing that window terminates the lifetime.
 * Subclasses can override how the wrapper is created and how the window is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.DataContext;
using JetBrains.Application.Progress;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Diagramming;
using JetBrains.Application.UI.Diagramming.API;
using JetBrains.Application.UI.Diagramming.DataContexts;
using JetBrains.Application.UI.Diagramming.View;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.Progress;
using JetBrains.DataFlow;
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.Diagramming.DiagramsAPI.GraphGrouping;
using JetBrains.Diagramming.Impl;
using JetBrains.DocumentManagers.Transactions;
using JetBrains.Metadata.Reader.API;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Descriptions;
using JetBrains.MelbeTra.Feature.Services.Diagrams;
using JetBrains.MelbeTra.Features.Diagramming.Resources;
using JetBrains.MelbeTra.Features.Diagramming.Types.Actions;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph;
using JetBrains.MelbeTra.Features.Inspections;
using JetBrains.MelbeTra.Features.Navigation.Features.FindUsages;
using JetBrains.MelbeTra.Features.Navigation.Features.NavigateFromHere;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp.Impl;
using JetBrains.MelbeTra.Psi.Exceptions;
using JetBrains.MelbeTra.Psi.Files;
using JetBrains.MelbeTra.Resources.Resources.Icons;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.DataContext;
using JetBrains.UI.Extensions;
using JetBrains.UI.KeyHandling;
using JetBrains.Util;
using JetBrains.Util.dataStructures;

namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
  [ZoneMarker(typeof(IUIInteractiveEnvZone))]
  [SolutionComponent]
  public class TypesRelationsViewerInteractive : TypesRelationsViewer
  {
    /// <summary>
    /// In the shown code only this constant's name is used, as the id of the data rules added for
    /// the window and graph controls; those rules answer
    /// DefaultPlatformGraphViewer.DiagramDescriptor.
    /// </summary>
    public static readonly DataConstant<TypeDependenciesDiagramDescriptor> TypeDiagramDescriptor =
      new DataConstant<TypeDependenciesDiagramDescriptor>("TypeDiagramDescriptor");

    private const string ToolMoniker = "Type Inheritance view for";
    private readonly ISolution mySolution;
    private readonly UITaskExecutor myUITaskExecutor;
    private readonly IUIApplication myUIApp;
    private readonly IActionManager myActionManager;
    private readonly IActionBarManager myActionBarManager;
    private readonly HierarchyWindowRegistrar myHierarchyWindowRegistrar;
    private readonly TypeInheritanceDiagramManager myInheritanceManager;
    private readonly TypeDependenciesDiagramManager myTypeDependenciesManager;
    private readonly GraphGroupingManager myGraphGroupingManager;
    private readonly IMainWindowPopupWindowContext myMainWindowPopupWindowContext;

    /// <summary>
    /// Only stores the injected solution components; no work happens until a Show method is called.
    /// </summary>
    public TypesRelationsViewerInteractive(
      ISolution solution,
      HierarchyWindowRegistrar hierarchyWindowRegistrar,
      TypeInheritanceDiagramManager inheritanceManager,
      TypeDependenciesDiagramManager typeDependenciesManager,
      GraphGroupingManager graphGroupingManager,
      UITaskExecutor uiTaskExecutor,
      IUIApplication uiApp,
      IActionManager actionManager,
      IActionBarManager actionBarManager,
      IMainWindowPopupWindowContext mainWindowPopupWindowContext)
    {
      mySolution = solution;
      myHierarchyWindowRegistrar = hierarchyWindowRegistrar;
      myInheritanceManager = inheritanceManager;
      myTypeDependenciesManager = typeDependenciesManager;
      myGraphGroupingManager = graphGroupingManager;
      myUITaskExecutor = uiTaskExecutor;
      myUIApp = uiApp;
      myActionManager = actionManager;
      myActionBarManager = actionBarManager;
      myMainWindowPopupWindowContext = mainWindowPopupWindowContext;
    }


    /// <summary>
    /// Returns null if the cache wait is cancelled, if no graph is built, or if the graph has no
    /// nodes; in the last case the user is told first.
    /// </summary>
    public IDiagramDescriptor ShowDependenciesToExternalModules(
      ICollection<IProjectModelElement> sourceElements,
      ICollection<IModule> externalModules)
    {
      using (mySolution.Locks.UsingReadLock())
      {
        // A false result ends the call with null before any type elements are collected or any
        // graph is built.
        bool g = mySolution.GetPsiServices().Caches.WaitForCaches("Waiting for caches to be built", "Cancel");
        if (g == false)
          return null;
      }

      // Project items are turned into type elements here, before the background task starts; the
      // task only captures the resulting collection.
      var sourceTypeElements = GetTypeElementsFromSelection(sourceElements);
      TypesDependenciesGraph typesDependenciesGraph = null;
      using (var c = CommitCookie.AssertCommitted(mySolution).WaitForCaches("Search", "Cancel"))
      {
        // The graph variable is read right after this call, so the code depends on ExecuteTask
        // returning only once the task has finished or been cancelled.
        myUITaskExecutor.FreeThreaded.ExecuteTask("Search", TaskCancelable.Yes,
          pro =>
          {
            ReadLockCookie.Execute(() =>
            {
              // Keeps an existing compilation context, or installs the universal one, for the
              // duration of the graph build.
              using var context = CompilationContextCookie.GetExplicitUniversalContextIfNotSet();
              pro.TaskName = "Build Type Dependencies Map".Decapitalize();
              typesDependenciesGraph =
                myTypeDependenciesManager.BuildDependencyDiagram(sourceTypeElements, externalModules, pro);
            });
          });
      }

      // A null graph here means the task was canceled or produced nothing.
      if (typesDependenciesGraph == null)
        return null;

      // Stopping here means an empty search opens no window and defines no lifetime.
      if (typesDependenciesGraph.Nodes.IsEmpty())
      {
        MessageBox.ShowInfo("No Usages were found");
        return null;
      }

      // Only nodes that are ITypeElementNode contribute; for example, a graph with three type
      // nodes and one other node yields three elements, which feed the window title.
      var typeElements = typesDependenciesGraph.Nodes.SelectNotNull(node => (node as ITypeElementNode)?.TypeElement)
        .ToList();
      // Null options mean no entity filter and the default CollapseBigFoldersFunc collapse rule.
      return ShowTypeDependencyGraph(typeElements, null, typesDependenciesGraph);
    }

    /// <summary>
    /// Lets project-model selections such as projects or folders be diagrammed by first reducing
    /// them to the type elements they contain.
    /// </summary>
    public IDiagramDescriptor ShowTypesDependencies(ICollection<IProjectModelElement> projectModelElements,
      TypeDependenciesOptions typeDependenciesOptions = null)
    {
      var sourceTypeElements = GetTypeElementsFromSelection(projectModelElements);
      return ShowTypesDependencies(sourceTypeElements, typeDependenciesOptions);
    }

    /// <summary>
    /// Unlike the external-modules variant, this overload does not check for an empty graph, so a
    /// graph with no nodes still opens a window.
    /// </summary>
    [CanBeNull]
    public override IDiagramDescriptor ShowTypesDependencies(ICollection<ITypeElement> typeElements,
      TypeDependenciesOptions typeDependenciesOptions = null)
    {
      using (mySolution.Locks.UsingReadLock())
      {
        bool g = mySolution.GetPsiServices().Caches.WaitForCaches("Waiting for caches to be built", "Cancel");
        if (g == false)
          return null;
      }

      TypesDependenciesGraph typesDependenciesGraph = null;
      using (var c = CommitCookie.AssertCommitted(mySolution).WaitForCaches("Search", "Cancel"))
      {
        myUITaskExecutor.FreeThreaded.ExecuteTask("Search", TaskCancelable.Yes,
          pro =>
          {
            ReadLockCookie.Execute(() =>
            {
              pro.TaskName = "Build Type Dependencies Map".Decapitalize();
              using var context = CompilationContextCookie.GetOrCreate(UniversalModuleReferenceContext.Instance);
              typesDependenciesGraph = myTypeDependenciesManager.BuildTypesDiagramGraph(typeElements, pro);
            });
          });
      }

      if (typesDependenciesGraph == null)
        return null;

      GC.Collect(3, GCCollectionMode.Forced);
      return ShowTypeDependencyGraph(typeElements, typeDependenciesOptions, typesDependenciesGraph);
    }

    /// <summary>
    /// Turns a finished graph into a live diagram; every object it creates is tied to one lifetime
    /// definition, so closing the window releases them together.
    /// </summary>
    private IDiagramDescriptor ShowTypeDependencyGraph(ICollection<ITypeElement> typeElements,
      TypeDependenciesOptions typeDependenciesOptions, TypesDependenciesGraph typesDependenciesGraph)
    {
      // This lifetime is bound to the solution and owns the wrapper, the data-rule handlers and
      // the descriptor. The tool window's close callback terminates it. It is defined only once a
      // graph was built, so a cancelled or empty search leaves none behind.
      var definition = Lifetimes.Define(mySolution.GetLifetime(), "TypesDependenciesDescriptor");
      // The wrapper receives a null graph, so it starts with an empty SimpleDiagramGraph; the real
      // graph is handed to the descriptor instead.
      var wrapper = CreateTypesDependenciesWrapper(null, definition.Lifetime);
      // When the options or their callback are null, CreateGraphDescriptor falls back to
      // TypeDependenciesOptions.CollapseBigFoldersFunc.
      Func<IDiagramGroupNode, IDiagramGraph, bool> shouldInitiallyCollapseFunc =
        typeDependenciesOptions?.ShouldCollapseFunc;
      var descriptor = CreateGraphDescriptor(definition, typesDependenciesGraph, wrapper, shouldInitiallyCollapseFunc);

      // A caller-supplied filter replaces the descriptor's whole initial filter rather than being
      // merged with it.
      if (typeDependenciesOptions?.Filter != null)
      {
        descriptor.EntitiesFilter.Clear();
        descriptor.EntitiesFilter.AddRange(typeDependenciesOptions.Filter);
      }

      // Both helpers are built from the descriptor and stored on the wrapper.
      var popupHelper = new PopupHelper(descriptor.Solution.GetComponent<IDeclaredElementDescriptionPresenter>(),
        descriptor);
      var moveToFolderHelper = new MoveToFolderHelper(descriptor);

      wrapper.PopupHelper = popupHelper;
      wrapper.MoveToFolderHelper = moveToFolderHelper;

      // Either control may be null, so each is checked separately; the handler is removed when the
      // lifetime ends, so the descriptor cannot be resolved after the window closes.
      if (wrapper.WindowControl != null)
        wrapper.WindowControl.PushHandler<GetDataRulesEventArgs.GetDataRulesEventHandler>(definition.Lifetime,
          GetDataRulesEventArgs.GetDataRulesEvent,
          (sender, args) =>
          {
            args.DataRules.AddRule(nameof(TypeDiagramDescriptor), DefaultPlatformGraphViewer.DiagramDescriptor,
              dataContext => descriptor);
          }, false);
      if (wrapper.GraphControl != null)
        wrapper.GraphControl.PushHandler<GetDataRulesEventArgs.GetDataRulesEventHandler>(definition.Lifetime,
          GetDataRulesEventArgs.GetDataRulesEvent,
          (sender, args) =>
          {
            args.DataRules.AddRule(nameof(TypeDiagramDescriptor), DefaultPlatformGraphViewer.DiagramDescriptor,
              dataContext => descriptor);
          }, false);

      // Grouping and the canvas update run before the window is shown.
      descriptor.ApplyGrouping();
      descriptor.UpdateCanvas(0, false);
      // The close callback passed on here is what terminates the lifetime defined above.
      ShowInToolWindows(definition, typeElements, wrapper);

      return descriptor;
    }

    /// <summary>
    /// A null selection yields an empty list; otherwise every item is visited by one shared
    /// collector and its gathered type elements are copied out once at the end.
    /// </summary>
    private static ICollection<ITypeElement> GetTypeElementsFromSelection(
      [CanBeNull] IEnumerable<IProjectModelElement> projectItems)
    {
      var sourceTypeElements = new LocalList<ITypeElement>();
      var collector = new TypeElementsCollector(null);
      if (projectItems != null)
      {
        foreach (var projectModelElement in projectItems)
          projectModelElement.Accept(collector);
        sourceTypeElements.AddRange(collector.TypeElements);
      }

      return sourceTypeElements.ResultingList();
    }

    /// <summary>
    /// Uses the analyze-references icon and a title derived from the source elements; overrides
    /// must keep terminating the definition on close, or the diagram's lifetime never ends.
    /// </summary>
    protected virtual void ShowInToolWindows(LifetimeDefinition definition, ICollection<ITypeElement> typeElements,
      TypeDependenciesDiagramWrapper jalsaTroGraphWrapper)
    {
      myHierarchyWindowRegistrar.Show(jalsaTroGraphWrapper.WindowControl, GetTitle(typeElements),
        PsiFeaturesUnsortedThemedIcons.AnalyzeReferences.Id, () => definition.Terminate());
    }

    /// <summary>
    /// A null graph is replaced by an empty SimpleDiagramGraph, so the wrapper is never built
    /// without a graph.
    /// </summary>
    protected virtual TypeDependenciesDiagramWrapper CreateTypesDependenciesWrapper(
      TypesDependenciesGraph typeInheritanceGraph, Lifetime lifetime)
    {
      return new TypeDependenciesDiagramWrapper((IDiagramGraph) typeInheritanceGraph ?? new SimpleDiagramGraph(),
        lifetime, myActionBarManager, myUIApp, mySolution);
    }

    /// <summary>
    /// Examples: an empty collection gives "Type Dependencies Diagram"; one element named Foo gives
    /// "Type Dependencies Diagram for Foo"; two or more give "Type Dependencies Diagram for Foo and
    /// other elements", with Foo taken from the collection's enumeration order.
    /// </summary>
    private static string GetTitle(ICollection<ITypeElement> typeElements)
    {
      if (typeElements.IsEmpty())
        return "Type Dependencies Diagram";

      string name;
      if (typeElements.Count == 1)
      {
        // A null first element makes the name null, which interpolates as an empty string, giving
        // "Type Dependencies Diagram for ".
        name = typeElements.FirstOrDefault()?.ShortName;
      }
      else
      {
        name = $"{typeElements.FirstOrDefault()?.ShortName} and other elements";
      }


      return $"Type Dependencies Diagram for {name}";
    }

    /// <summary>
    /// The graph is typed as IDiagramGraph, but the descriptor needs a TypesDependenciesGraph, so
    /// the cast result is asserted non-null before use.
    /// </summary>
    private TypeDependenciesDiagramDescriptor CreateGraphDescriptor(LifetimeDefinition definition,
      IDiagramGraph typeInheritanceGraph, TypeDependenciesDiagramWrapper wrapper,
      Func<IDiagramGroupNode, IDiagramGraph, bool> shouldInitiallyCollapseFunc)
    {
      TypesDependenciesGraph typeDependenciesGraph = typeInheritanceGraph as TypesDependenciesGraph;
      typeDependenciesGraph.AssertNotNull();

      return new TypeDependenciesDiagramDescriptor(definition, myUIApp,
        mySolution, typeDependenciesGraph, wrapper, myActionManager, myActionBarManager, myGraphGroupingManager,
        myMainWindowPopupWindowContext, shouldInitiallyCollapseFunc ??
                                        TypeDependenciesOptions.CollapseBigFoldersFunc);
    }
  }
}
