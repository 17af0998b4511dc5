/*
 * Opens type dependency diagrams for a solution. Each public entry point waits for caches, then
 * builds a TypesDependenciesGraph in a cancelable free-threaded task under a read lock.
 * ShowTypeDependencyGraph ties a wrapper, a descriptor and two helpers to one lifetime, applies
 * grouping, and shows the control in a hierarchy tool window whose closing ends that lifetime. A
 * null return means the wait was cancelled or no graph came out. The selection overload first
 * turns project items into type elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.DataContext;
using JetBrains.Application.Progress;
using JetBrains.DataFlow;
using JetBrains.Diagramming;
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.Diagramming.DiagramsAPI.GraphGrouping;
using JetBrains.UI.Extensions;
using JetBrains.Metadata.Reader.API;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Diagrams;
using JetBrains.MelbeTra.Feature.Services.Descriptions;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph;
using JetBrains.MelbeTra.Features.Inspections;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Files;
using JetBrains.MelbeTra.Resources.Resources;
using JetBrains.MelbeTra.Resources.Resources.Icons;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Threading;
using JetBrains.UI;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.UI.Application;
using JetBrains.UI.Avalon;
using JetBrains.UI.DataContext;
using JetBrains.UI.CrossFramework;
using JetBrains.UI.Diagramming;
using JetBrains.UI.Diagramming.API;
using JetBrains.UI.Icons;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
  [SolutionComponent]
  public class TypesRelationsViewer : ITypeRelationsViewer
  {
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

    public TypesRelationsViewer(ISolution solution,
                                HierarchyWindowRegistrar hierarchyWindowRegistrar,
                                TypeInheritanceDiagramManager inheritanceManager,
                                TypeDependenciesDiagramManager typeDependenciesManager,
                                GraphGroupingManager graphGroupingManager,
                                UITaskExecutor uiTaskExecutor,
                                IUIApplication uiApp,
                                IActionManager actionManager,
                                IActionBarManager actionBarManager)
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
    }

    /// <summary>
    /// Looks this component up from the solution's component container.
    /// </summary>
    public static TypesRelationsViewer GetInstance(ISolution solution)
    {
      return solution.GetComponent<TypesRelationsViewer>();
    }

    /// <summary>
    /// Builds a graph of the dependencies the selected project elements have on the given external
    /// modules, and titles the diagram after the type elements found in the result.
    /// </summary>
    public IDiagramDescriptor ShowDependenciesToExternalModules(
      ICollection<IProjectModelElement> sourceElements, ICollection<IModule> externalModules)
    {
      // Caches are awaited under a read lock first; if that wait is cancelled, the method returns
      // null without building anything.
      bool cachesWaited;
      using (mySolution.Locks.UsingReadLock())
        cachesWaited = mySolution.GetPsiServices().Caches.WaitForCaches("Waiting for caches to be built", "Cancel");
      if (!cachesWaited)
        return null;

      var sourceTypeElements = GetTypeElementsFromSelection(sourceElements);

      TypesDependenciesGraph typesDependenciesGraph = null;
      using (var cookie = CommitCookie.AssertCommitted(mySolution).WaitForCaches("Search", "Cancel"))
      {
        // The graph comes back through the captured local, which stays null when the task is
        // cancelled or never assigns it; the check below turns that into a null return.
        myUITaskExecutor.FreeThreaded.ExecuteTask("Search", TaskCancelable.Yes, pro =>
                                                                                {
                                                                                  ReadLockCookie.Execute(() =>
                                                                                                         {
                                                                                                           pro.TaskName = string.Format(StringUtil.Decapitalize("Build Type Dependencies Map"));
                                                                                                           typesDependenciesGraph =
                                                                                                             myTypeDependenciesManager.
                                                                                                               BuildDependencyDiagram(
                                                                                                                 sourceTypeElements,
                                                                                                                 externalModules, pro);
                                                                                                         });
                                                                                });
      }

      if (typesDependenciesGraph == null) return null;

      // An empty result is reported to the user and produces no diagram, unlike a null result,
      // which returns without any message.
      if (typesDependenciesGraph.Nodes.IsEmpty())
      {
        MessageBox.ShowInfo("No Usages were found", "");
        return null;
      }

      // Only nodes that carry a type element are kept, for the title; passing null options selects
      // the default collapse rule and leaves the descriptor's filter as it is.
      var filteredTypes = typesDependenciesGraph.Nodes.SelectNotNull(node => (node as ITypeElementNode)?.TypeElement).ToList();
      return ShowTypeDependencyGraph(filteredTypes, null, typesDependenciesGraph);
    }

    /// <summary>
    /// Expands project items such as folders or files into the type elements they contain, then
    /// runs the main overload.
    /// </summary>
    public IDiagramDescriptor ShowTypesDependencies([NotNull] ICollection<IProjectModelElement> projectModelElements,
                                                    TypeDependenciesOptions typeDependenciesOptions = null)
    {
      var typeElements = GetTypeElementsFromSelection(projectModelElements);
      return ShowTypesDependencies(typeElements, typeDependenciesOptions);
    }

    /// <summary>
    /// Returns null when the cache wait is cancelled or the build yields no graph; otherwise
    /// returns the descriptor of the opened diagram.
    /// </summary>
    [CanBeNull]
    public IDiagramDescriptor ShowTypesDependencies(
      [NotNull] ICollection<ITypeElement> typeElements, TypeDependenciesOptions typeDependenciesOptions = null)
    {
      bool cachesWaited;
      using (mySolution.Locks.UsingReadLock())
        cachesWaited = mySolution.GetPsiServices().Caches.WaitForCaches("Waiting for caches to be built", "Cancel");
      if (!cachesWaited)
        return null;

      TypesDependenciesGraph typesDependenciesGraph = null;

      using (var cookie = CommitCookie.AssertCommitted(mySolution).WaitForCaches("Search", "Cancel"))
      {
        myUITaskExecutor.FreeThreaded.ExecuteTask("Search", TaskCancelable.Yes, pro =>
                                                                                {
                                                                                  ReadLockCookie.Execute(() =>
                                                                                                         {
                                                                                                           pro.TaskName = string.Format(StringUtil.Decapitalize("Build Type Dependencies Map"));
                                                                                                           // The graph is built inside a universal module
                                                                                                           // reference compilation context, which the
                                                                                                           // external-modules path does not set up.
                                                                                                           using (
                                                                                                             CompilationContextCookie.
                                                                                                               GetOrCreate(UniversalModuleReferenceContext.Instance)) typesDependenciesGraph =
                                                                                                               myTypeDependenciesManager.
                                                                                                                 BuildTypesDiagramGraph(
                                                                                                                   typeElements, pro);
                                                                                                         });
                                                                                });
      }
      if (typesDependenciesGraph == null)
      {
        return null;
      }
      GC.Collect(3, GCCollectionMode.Forced);
      return ShowTypeDependencyGraph(typeElements, typeDependenciesOptions, typesDependenciesGraph);
    }

    private IDiagramDescriptor ShowTypeDependencyGraph(ICollection<ITypeElement> typeElements, TypeDependenciesOptions typeDependenciesOptions, TypesDependenciesGraph typesDependenciesGraph)
    {
      // This lifetime owns the diagram; it ends when the tool window closes, through the callback
      // passed in ShowInToolWindows. It is defined only once a graph was built, so a cancelled or
      // empty search leaves none behind.
      var definition = Lifetime.Define(mySolution.GetLifetime(), "TypesDependenciesDescriptor");
      // Passing null makes the wrapper start from an empty SimpleDiagramGraph; the built graph is
      // handed to the descriptor together with this wrapper.
      TypeDependenciesDiagramWrapper wrapper = CreateTypesDependenciesWrapper(null, definition.Lifetime);

      // Without options, CreateGraphDescriptor falls back to
      // TypeDependenciesOptions.CollapseBigFoldersFunc to choose which groups start collapsed.
      var descriptor = CreateGraphDescriptor(definition, typesDependenciesGraph, wrapper,
                                             typeDependenciesOptions == null ? null : typeDependenciesOptions.ShouldCollapseFunc);
      // A supplied filter replaces the descriptor's entity filter entirely rather than adding to
      // it.
      if (typeDependenciesOptions != null && typeDependenciesOptions.Filter != null)
      {
        descriptor.EntitiesFilter.Clear();
        descriptor.EntitiesFilter.AddRange(typeDependenciesOptions.Filter);
      }

      // Both helpers are built from the descriptor and attached to the wrapper, so the wrapper's
      // handlers work against this same descriptor.
      PopupHelper popupHelper = new PopupHelper(descriptor.Solution.GetComponent<IDeclaredElementDescriptionPresenter>(), descriptor);
      MoveToFolderHelper moveToFolderHelper = new MoveToFolderHelper(descriptor);
      
      wrapper.PopupHelper = popupHelper;
      wrapper.MoveToFolderHelper = moveToFolderHelper;

      // While the lifetime lasts, data requests from the window control get a rule that returns
      // this descriptor; the handler is removed with the lifetime.
      if (wrapper.WindowControl != null)
      {
        wrapper.WindowControl.PushHandler<GetDataRulesEventArgs.GetDataRulesEventHandler>(
          definition.Lifetime, GetDataRulesEventArgs.GetDataRulesEvent, (sender, args) => args.DataRules.AddRule(
            "TypeDiagramDescriptor", DefaultPlatformGraphViewer.DiagramDescriptor, _ => descriptor));
      }

      // Grouping is applied before the first canvas update, so the first drawing already shows the
      // groups.
      descriptor.ApplyGrouping();

      descriptor.UpdateCanvas(0, false);
      // Showing the window comes last, and its close callback terminates the lifetime defined
      // above.
      ShowInToolWindows(definition, typeElements, wrapper);
      return descriptor;
    }


    /// <summary>
    /// Runs one TypeElementsCollector over every item and returns all it gathered; null input
    /// yields an empty collection.
    /// </summary>
    private static ICollection<ITypeElement> GetTypeElementsFromSelection([CanBeNull] IEnumerable<IProjectModelElement> projectItems)
    {
      var typeElements = new LocalList<ITypeElement>();
      var collector = new Actions.TypeElementsCollector(null);
      if (projectItems != null)
      {
        foreach (var projectItem in projectItems)
        {
          projectItem.Accept(collector);
        }
        typeElements.AddRange(collector.TypeElements);
      }

      return typeElements.ResultingList();
    }


    /// <summary>
    /// An override must still terminate the definition when its view closes; otherwise the diagram
    /// stays alive until the solution's lifetime ends.
    /// </summary>
    protected virtual void ShowInToolWindows(LifetimeDefinition definition, ICollection<ITypeElement> typeElements,
      TypeDependenciesDiagramWrapper jalsaTroGraphWrapper)
    {
      myHierarchyWindowRegistrar.Show(jalsaTroGraphWrapper.GraphControl, GetTitle(typeElements),
                                      new Property<IconId>("TypesDependenciesDiagram",
                                                           PsiFeaturesUnsortedThemedIcons.AnalyzeReferences.Id),
                                      () => definition.Terminate());
    }

    /// <summary>
    /// A null graph, which is what ShowTypeDependencyGraph passes, is replaced by an empty
    /// SimpleDiagramGraph.
    /// </summary>
    protected virtual TypeDependenciesDiagramWrapper CreateTypesDependenciesWrapper(
      TypesDependenciesGraph typeInheritanceGraph, Lifetime lifetime)
    {
      IDiagramGraph graph = (IDiagramGraph)typeInheritanceGraph ?? new SimpleDiagramGraph();
      return new TypeDependenciesDiagramWrapper(graph, lifetime, myActionBarManager, myUIApp, mySolution);
    }

    /// <summary>
    /// One type Foo gives "Type Dependencies Diagram for Foo", several give "Type Dependencies
    /// Diagram for Foo and other elements", and none gives "Type Dependencies Diagram".
    /// </summary>
    private static string GetTitle(ICollection<ITypeElement> typeElements)
    {
      if (typeElements.IsEmpty()) return "Type Dependencies Diagram";
      string title = typeElements.Count == 1
                       ? typeElements.FirstOrDefault().ShortName
                       : string.Format("{0} and other elements", typeElements.FirstOrDefault().ShortName);
      return string.Format("Type Dependencies Diagram for {0}", title);
    }

    /// <summary>
    /// The graph must be a TypesDependenciesGraph, as the assertion checks; the descriptor receives
    /// the lifetime definition along with the wrapper and the managers.
    /// </summary>
    private TypeDependenciesDiagramDescriptor CreateGraphDescriptor(LifetimeDefinition definition,
      IDiagramGraph typeInheritanceGraph,
      TypeDependenciesDiagramWrapper wrapper, Func<IDiagramGroupNode, IDiagramGraph, bool> shouldInitiallyCollapseFunc)
    {
      var typeDependenciesGraph = typeInheritanceGraph as TypesDependenciesGraph;
      Assertion.AssertNotNull(typeDependenciesGraph, "typeDependenciesGraph");
      return new TypeDependenciesDiagramDescriptor(definition, myUIApp, mySolution, typeDependenciesGraph, wrapper,
                                                   myActionManager, myActionBarManager, myGraphGroupingManager,
                                                   shouldInitiallyCollapseFunc ??
                                                   TypeDependenciesOptions.CollapseBigFoldersFunc);
    }
  }
}
