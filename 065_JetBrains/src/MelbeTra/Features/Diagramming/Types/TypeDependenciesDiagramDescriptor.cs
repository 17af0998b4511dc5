/*
 * Hosts a type dependency diagram: it keeps the set of type elements the user chose to show,
 * builds a dependency graph for them, and mirrors that graph onto an interactive canvas. Elements
 * come in through drag and drop, the type chooser box, external-module and referenced-type
 * commands, or selection lists. Each of these goes through undoable actions that call back into
 * AddTypeElementsCore or RemoveElement. Those two methods change the displayed set and
 * TypeDependenciesGraph, then reapply grouping. UpdateCanvas then diffs the data graph against the
 * wrapper's view model graph and keeps only edges whose dependency type is in the entities filter.
 * Grouping choice is read from and written back to solution-scoped settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Assertion = JetBrains.Util.Assertion;
using JetBrains.Annotations;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Model;
using JetBrains.Application.DataContext;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Diagramming;
using JetBrains.Application.UI.Diagramming.API;
using JetBrains.Application.UI.Progress;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.Progress;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.DataFlow;
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.Diagramming.DiagramsAPI.Graph;
using JetBrains.Diagramming.DiagramsAPI.GraphGrouping;
using JetBrains.DocumentManagers;
using JetBrains.Interop.WinApi;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Loading;
using JetBrains.MelbeTra.Features.Diagramming.Types.Actions;
using JetBrains.MelbeTra.Features.Diagramming.Types.GraphActions;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph;
using JetBrains.MelbeTra.Feature.Services.Diagrams;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeElementsDependencies;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.ProvidersAPI;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.Psi.DataContext;
using JetBrains.MelbeTra.Psi.Files;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.TextControl.TextControlsManagement;
using JetBrains.UI.DataContext;
using JetBrains.UI.Extensions;
using JetBrains.UI.Utils;
using JetBrains.Util;
using JetBrains.PsiFeatures.UIInteractive.Core.CompletionPicker;


namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
  public class TypeDependenciesDiagramDescriptor : DiagramDescriptorBase
  {
    /// <summary>
    /// Shell locks taken from the UI application; used for the reentrancy guard, read access checks
    /// and queued work.
    /// </summary>
    private readonly IShellLocks myLocks;
    private readonly IUIApplication myUIApplication;
    private readonly ISolution mySolution;
    private readonly GraphGroupingManager myGraphGroupingManager;
    /// <summary>
    /// Decides whether a newly added group starts collapsed; defaults to a function that never
    /// collapses.
    /// </summary>
    private readonly Func<IDiagramGroupNode, IDiagramGraph, bool> myShouldInitiallyCollapseFunc;
    private readonly TypeDependenciesSearcher myTypeDependenciesSearcher;
    private readonly TypeDependenciesDiagramManager myTypeDependenciesDiagramManager;
    private readonly IDragDropHelper myDragDropHelper;
    /// <summary>
    /// Dependency kinds whose edges are shown; UpdateCanvas drops relation edges whose Type is not
    /// in this set.
    /// </summary>
    private readonly JetHashSet<TypeElementDependencyType> myEntitiesFilter = new JetHashSet<TypeElementDependencyType>();
    /// <summary>
    /// Created only when the type chooser frame is found, and reset to null when the descriptor
    /// lifetime ends, hence the null-conditional use in the key handler.
    /// </summary>
    private CompletionPickerEditWpf myCompletionPickerEdit;
    /// <summary>
    /// Type elements the user asked to show; FullRefresh rebuilds the whole graph from this set, so
    /// it must track every add and remove.
    /// </summary>
    private JetHashSet<ITypeElement> myDisplayedElements;
    private DiagramTypeChooser myTypeChooser;
    private GroupingId myGroupingId;
    /// <summary>
    /// Passed to the type chooser so its popup can be placed relative to the main window.
    /// </summary>
    private readonly IMainWindowPopupWindowContext myMainWindowPopupWindowContext;

    public TypeDependenciesDiagramDescriptor(
      LifetimeDefinition definition,
      [NotNull] IUIApplication uiApplication,
      [NotNull] ISolution solution,
      [NotNull] TypesDependenciesGraph typeDependenciesGraph,
      [NotNull] TypeDependenciesDiagramWrapper wrapper,
      [NotNull] IActionManager actionManager,
      [NotNull] IActionBarManager actionBarManager,
      [NotNull] GraphGroupingManager graphGroupingManager,
      [NotNull] IMainWindowPopupWindowContext mainWindowPopupWindowContext,
      Func<IDiagramGroupNode, IDiagramGraph, bool> shouldInitiallyCollapseFunc = null)
      : base(wrapper, actionManager, definition, actionBarManager, uiApplication.ShellLocks)
    {
      myUIApplication = uiApplication;
      myLocks = uiApplication.ShellLocks;
      mySolution = solution;
      myGraphGroupingManager = graphGroupingManager;
      TypeDependenciesGraph = typeDependenciesGraph;
      // Without a supplied rule no group is ever collapsed initially, so ExecCollapseRule can call
      // the function without a null check.
      myShouldInitiallyCollapseFunc = shouldInitiallyCollapseFunc ?? ((node, graph) => false);
      // Seeds the displayed set from the type element nodes already in the given graph; nodes
      // without a type element are skipped.
      myDisplayedElements = TypeDependenciesGraph.Nodes.SelectNotNull(node => (node as ITypeElementNode)?.TypeElement).ToJetHashSet();
      myTypeDependenciesSearcher = solution.GetComponent<TypeDependenciesSearcher>();
      myTypeDependenciesDiagramManager = solution.GetComponent<TypeDependenciesDiagramManager>();
      myDragDropHelper = Shell.Instance.GetComponent<IDragDropHelper>();
      myMainWindowPopupWindowContext = mainWindowPopupWindowContext;

      // UI hooks and the type chooser are only wired when a graph control exists; without it the
      // descriptor still holds data but gets no input.
      if (JalsaTroWrapper.GraphControl != null)
      {
        InitControl(definition, wrapper);
        InitTypeChooser();
      }
      // Starts with usages, aggregation and inheritance edges all visible.
      BuildFilter();
      JalsaTroWrapper.PrintCurrentTime();
      // The grouping is stored by name in solution-scoped settings; a name that does not parse
      // back to a GroupingId falls back to no grouping.
      var groupingId = myUIApplication.Settings.BindToContextTransient(ContextRange.Smart(mySolution.ToDataContext())).GetValue((TypeDiagramSettings settings) => settings.GroupingName);
      myGroupingId = ConvertableEnumPattern<GroupingId>.FromString(groupingId) as GroupingId ?? ArchitectureGroupings.None;
    }

    /// <summary>
    /// Null when the base wrapper is not a TypeDependenciesDiagramWrapper, in which case
    /// LayoutingLocked and DragNDropAllowed would throw.
    /// </summary>
    public TypeDependenciesDiagramWrapper TypeDiagramWrapper => JalsaTroWrapper as TypeDependenciesDiagramWrapper;

    public ICollection<ITypeElement> DisplayedElements => myDisplayedElements;

    /// <summary>
    /// Replaced wholesale by FullRefresh; other members read it each time rather than caching it.
    /// </summary>
    public TypesDependenciesGraph TypeDependenciesGraph { get; private set; }
    
    public ISolution Solution { get { return mySolution; } }
    
    public ICollection<TypeElementDependencyType> EntitiesFilter => myEntitiesFilter;

    public bool LayoutingLocked
    {
      get { return TypeDiagramWrapper.LayoutingLocked; }
      set { TypeDiagramWrapper.LayoutingLocked = value; }
    }

    /// <summary>
    /// Maps onto the wrapper's reparenting switch, i.e. whether nodes may be dragged into other
    /// groups.
    /// </summary>
    public bool DragNDropAllowed
    {
      get { return TypeDiagramWrapper.ReparentingAllowed; }
      set { TypeDiagramWrapper.ReparentingAllowed = value; }
    }

    public GroupingId GroupingId
    {
      get { return myGroupingId; }
      set
      {
        // Settings are written only on a real change; the setter does not regroup the graph,
        // ApplyGrouping must be called for that.
        if (myGroupingId != value)
        {
          myGroupingId = value;
          myUIApplication.Settings.BindToContextTransient(ContextRange.Smart(mySolution.ToDataContext()))
            .SetValue((TypeDiagramSettings settings) => settings.GroupingName, myGroupingId.ToString());
        }
      }
    }

    private void InitControl(
      LifetimeDefinition definition,
      [NotNull] TypeDependenciesDiagramWrapper wrapper)
    {
      // Diagram-level data rules let actions invoked on the canvas see the selected project model
      // elements and declared elements.
      JalsaTroWrapper.GraphControl.PushHandler(this.DescriptorLifetime, GetDataRulesEventArgs.GetDataRulesEvent, new GetDataRulesEventArgs.GetDataRulesEventHandler((_, args) =>
      {
        args.DataRules.AddRule("ProjectModelElementsFromDiagram", ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS, GetProjectModelElement);
      }), false);

      JalsaTroWrapper.GraphControl.PushHandler(this.DescriptorLifetime, GetDataRulesEventArgs.GetDataRulesEvent, new GetDataRulesEventArgs.GetDataRulesEventHandler((_, args) =>
      {
        args.DataRules.AddRule("DeclaredElementsFromDiagram", PsiDataConstants.DECLARED_ELEMENTS, GetDeclaredElements);
      }), false);

      // The bracket subscribes now and unsubscribes when the lifetime ends, so drops stop reaching
      // this descriptor once it is closed.
      definition.Lifetime.AddBracket(
        () =>
        {
          wrapper.OnDrop += WrapperOnDrop;
        },
        () =>
        {
          wrapper.OnDrop -= WrapperOnDrop;
        });
      // Deleting items on the canvas is routed through an undoable remove action instead of
      // changing the graph directly.
      JalsaTroWrapper.ItemDeletedSignal.Advise(definition.Lifetime, RemoveSelectedItems);
      // KeyDown is a plain event, so the removal is registered separately on the same lifetime.
      JalsaTroWrapper.GraphControl.KeyDown += GraphControl_KeyDown;
      definition.Lifetime.AddAction(() =>
      {
        JalsaTroWrapper.GraphControl.KeyDown -= GraphControl_KeyDown;
      });
    }

    /// <summary>
    /// Supplies declared elements for the diagram's data context, preferring whatever the context
    /// already holds.
    /// </summary>
    private ICollection<IDeclaredElement> GetDeclaredElements(IDataContext dataContext)
    {
      if (mySolution == null)
        return null;
      // The context lookup runs under a read lock; the selection walk below reads only node
      // properties.
      using (ReadLockCookie.Create())
      {
        var psiElements = dataContext.GetData(PsiDataConstants.DECLARED_ELEMENTS);
        if (psiElements != null)
          return psiElements;
      }

      IGraphSelection selection = JalsaTroWrapper.Selection;
      List<IDeclaredElement> result = new List<IDeclaredElement>();
      // Type element nodes contribute their type, skipped when it is null; namespace group nodes
      // contribute their namespace.
      foreach (IModelItem graphItem in selection)
      {
        if (((ITagOwner) graphItem).Tag is ITypeElementNode typeDiagramNode)
        {
          if (typeDiagramNode.TypeElement == null)
            continue;

          result.Add(typeDiagramNode.TypeElement);
        }

        if (((ITagOwner) graphItem).Tag is NamespaceGroupNode namespaceGroupNode)
          result.Add(namespaceGroupNode.Namespace);
      }

      // Returns null instead of an empty array when the selection yields nothing.
      return result.IsEmpty() ? null : result.ToArray();
    }

    private void BuildFilter()
    {
      myEntitiesFilter.Add(TypeElementDependencyType.Usages);
      myEntitiesFilter.Add(TypeElementDependencyType.Aggregation);
      myEntitiesFilter.Add(TypeElementDependencyType.Inheritance);
    }
    
    /// <summary>
    /// Deferred to a read lock tied to the descriptor lifetime, so a removal queued after the
    /// diagram closes is dropped.
    /// </summary>
    private void RemoveSelectedItems([NotNull] ICollection<IDiagramGraphElement> selectedItems)
    {
      IShellLocksEx.ExecuteOrQueueReadLock(myLocks, this.DescriptorLifetime, "Remove Selected", () =>
      {
        var actRemove = new RemoveTypeElementAction(selectedItems, this);
        UndoHelper.DoActionAndPush(actRemove);
      });
    }

    /// <summary>
    /// Removes group nodes that are empty and non-PSI-valid declared element nodes, then lets the
    /// graph clean whatever else it considers invalid.
    /// </summary>
    public void ClearEmptyFoldersAndInvalidElements()
    {
      List<IDiagramGraphElement> list = new List<IDiagramGraphElement>();
      // Groups are visited ordered by Level; a group whose nested elements are all already queued
      // for removal is queued as well.
      foreach (IDiagramGroupNode groupNode in TypeDependenciesGraph.GroupNodes.OrderBy(node => node.Level))
      {
        if (groupNode.NestedElements.IsEmpty<IDiagramGraphElement>())
          list.Add(groupNode);
        if (groupNode.NestedElements.Except(list).IsEmpty<IDiagramGraphElement>())
          list.Add(groupNode);
      }
      foreach (IDiagramGraphNode node in TypeDependenciesGraph.Nodes)
      {
        var declaredElementNode = node as IDeclaredElementNode;
        if (declaredElementNode != null && !declaredElementNode.IsPsiValid())
          list.Add(declaredElementNode);
      }
      foreach (IDiagramGraphElement diagramGraphElement in list)
        TypeDependenciesGraph.RemoveElement(diagramGraphElement);
      TypeDependenciesGraph.CleanInvalid();
    }

    /// <summary>
    /// Makes the diagram show exactly the given set: for example, with {A, B} displayed and {B, C}
    /// requested, C is added and A removed, as two separate undo entries.
    /// </summary>
    public void ShowOnlyTheseTypeElements([NotNull] ICollection<ITypeElement> typeElementsToShow)
    {
      LocalList<ITypeElement> localList = new LocalList<ITypeElement>();
      foreach (ITypeElement typeElementToShow in typeElementsToShow)
      {
        if (!myDisplayedElements.Contains(typeElementToShow))
          localList.Add(typeElementToShow);
      }
      // The add action is only pushed when something is missing, so no empty undo entry is
      // recorded.
      if (localList.Any())
      {
        AddElementAction addElementAction = new AddElementAction(localList.ResultingList(), this);
        UndoHelper.DoActionAndPush(addElementAction);
      }
      // Displayed elements that are absent from the request are mapped to their graph nodes;
      // elements without a node are skipped.
      List<IDiagramGraphElement> list = myDisplayedElements.Except(typeElementsToShow).SelectNotNull<ITypeElement, IDiagramGraphElement>(element => TypeDependenciesGraph.GetTypeElementNode(element)).ToList();
      if (list.Any())
      {
        RemoveTypeElementAction removeTypeElementAction = new RemoveTypeElementAction(list, this);
        UndoHelper.DoActionAndPush(removeTypeElementAction);
      }
    }

    /// <summary>
    /// Redirects unmodified letter keys to the type chooser box, so typing on the canvas starts a
    /// type search.
    /// </summary>
    private void GraphControl_KeyDown(object sender, KeyEventArgs e)
    {
      e.Handled = false;
      int key = (int) e.Key;
      // Win32 virtual-key codes 17, 16 and 18 are Control, Shift and Alt; a negative GetKeyState
      // result means the key is held down.
      bool ctrlOrShiftOrAltPressed = User32Dll.GetKeyState(17) < 0 || User32Dll.GetKeyState(16) < 0 || User32Dll.GetKeyState(18) < 0;
      if (ctrlOrShiftOrAltPressed)
      {
        e.Handled = false;
      }
      else
      {
        // In the WPF Key enumeration 44 to 69 are the letters A to Z; anything else is left to the
        // canvas.
        if (key < 44 || key > 69)
          return;
        myCompletionPickerEdit?.Focus();
      }
    }

    /// <summary>
    /// Rebuilds the whole dependency graph from the displayed set and redraws it; if the search is
    /// canceled the current graph is kept.
    /// </summary>
    public void FullRefresh()
    {
      JalsaTroWrapper.ReInitColorsAndStyles();
      // Elements that became invalid are dropped before the rebuild so the search only receives
      // live elements.
      myDisplayedElements = myDisplayedElements.Where(element => element.IsValid()).ToJetHashSet();
      var taskExecutor = Shell.Instance.GetComponent<UITaskExecutor>().FreeThreaded;
      var typesDependenciesManager = mySolution.GetComponent<TypeDependenciesDiagramManager>();
      TypesDependenciesGraph typeInheritanceGraph = null;
      bool searchNotCanceled;
      // Waits for committed documents and ready caches; the user can cancel that wait too.
      using (CommitCookie.AssertCommitted(mySolution).WaitForCaches<CommitCookie>("Search", "Cancel"))
      {
        searchNotCanceled = taskExecutor.ExecuteTask("Search", TaskCancelable.Yes, (IProgressIndicator pro) =>
        {
          ReadLockCookie.Execute(() =>
          {
            // The build runs free-threaded under a read lock, with a universal compilation context
            // when none is set.
            using (CompilationContextCookie.GetExplicitUniversalContextIfNotSet())
            {
              pro.TaskName = StringUtil.Decapitalize("Rebuild Type Dependencies Map".FormatEx(new object[0]));
              typeInheritanceGraph = typesDependenciesManager.BuildTypesDiagramGraph(myDisplayedElements, pro);
            }
          });
        });
      }
      if (searchNotCanceled)
      {
        TypeDependenciesGraph = typeInheritanceGraph;
        JalsaTroWrapper.ClearGraph();
        // Undo history is cleared together with the old graph, since the recorded actions were
        // made against it.
        UndoHelper.ClearStack();
        ApplyGrouping();
        // Passing 0 as the previous node count marks this as a full relayout, unlike the -1
        // default used for incremental adds.
        UpdateCanvas(0, false);
      }
      JalsaTroWrapper.PrintCurrentTime();
    }

    protected void InitTypeChooser()
    {
      // The chooser is placed into a frame named GraphControlTypeChooser in the control tree; if
      // no such frame is present the chooser is not created.
      var typeChooserStackPanel = (JalsaTroControl.FindDescendant(o => o is Frame && ((Frame)o).Name == "GraphControlTypeChooser")) as Frame;
      if (typeChooserStackPanel != null)
      {
        myCompletionPickerEdit = new CompletionPickerEditWpf(Shell.Instance.GetComponent<CompletionPickerEditComponents>(), mySolution)
        {
          Width = 300,
          Height = 25,
          Background = Brushes.Transparent
        };
        // The chooser searches solution and library types in any language and is bound to the
        // descriptor lifetime.
        myTypeChooser = new DiagramTypeChooser(this, DescriptorLifetime, mySolution, LibrariesFlag.SolutionAndLibraries, KnownLanguage.ANY, myLocks, myMainWindowPopupWindowContext);
        myCompletionPickerEdit.Settings.Value = myTypeChooser.Settings;
        myCompletionPickerEdit.HideTreeButton();
        typeChooserStackPanel.Content = myCompletionPickerEdit;

        // Detaching the editor on lifetime end lets the frame drop it and keeps the key handler
        // from focusing a disposed box.
        DescriptorLifetime.AddAction(() =>
        {
          typeChooserStackPanel.Content = null;
          myCompletionPickerEdit = null;
        });
      }
    }
    
    /// <summary>
    /// Handles three drop payloads: project items, project references, and plain text naming a type
    /// in the last focused editor.
    /// </summary>
    private void WrapperOnDrop(object sender, DragEventArgs e)
    {
      var typeElements = new List<ITypeElement>();
      var stringPaths = myDragDropHelper.GetDroppedFiles(DefaultDragDropHelper.CF_VSSTGPROJECTITEMS, e.Data);
      if (stringPaths.Any())
      {
        // Work runs under a read lock, queued if the lock is not available now, so the drop
        // handler returns before types are collected.
        IShellLocksEx.ExecuteOrQueueReadLock(myLocks, "Incremental update types graph", () =>
        {
          JetHashSet<FileSystemPath> paths = new JetHashSet<FileSystemPath>();
          foreach (var path in stringPaths)
          {
            // Each entry is split on '|' and only the last segment is parsed as a path; entries
            // that do not parse give an empty path and are skipped.
            var splitted = path.Split('|');
            var last = splitted.Last();
            var p = FileSystemPath.TryParse(last);
            if (!p.IsEmpty)
              paths.Add(p);
          }
          // Every project item found at those paths is visited by one collector, so types from all
          // dropped files end up in a single add.
          var typeElementsCollector = new TypeElementsCollector(null);
          foreach (FileSystemPath filePath in paths)
          {
            var projectItems = mySolution.FindProjectItemsByLocation(filePath);
            foreach (var projectItem in projectItems)
              projectItem.Accept(typeElementsCollector);
          }

          typeElements = typeElementsCollector.TypeElements.Where(TypeDependenciesUtil.FilterTypeElement).ToList();
          AddTypeElements(typeElements);
        });
      }
      // Project reference drops are checked even after a project item drop, and unlike that branch
      // this one returns, so text data is ignored.
      stringPaths = myDragDropHelper.GetDroppedFiles(DefaultDragDropHelper.CF_VSREFPROJECTS, e.Data);
      if (stringPaths.Any())
      {
        IShellLocksEx.ExecuteOrQueueReadLock(myLocks, "Incremental update types graph", () =>
        {
          var typeElementsCollector = new TypeElementsCollector(null);
          foreach (var path in stringPaths)
          {
            var pathParts = path.Split('|');
            var projGuid = pathParts.First();
            // The first '|' segment is read as the project GUID; a segment that is not a valid
            // GUID makes the Guid constructor throw.
            var guid = new Guid(projGuid);
            var projects = Solution.GetProjectsByGuid(guid);
            foreach (var project in projects)
              project.Accept(typeElementsCollector);
          }
          typeElements = typeElementsCollector.TypeElements.Where(TypeDependenciesUtil.FilterTypeElement).ToList();
          AddTypeElements(typeElements);
        });
        return;
      }
      // A text drop is treated as a short type name.
      var textData = e.Data.GetData("Text") as string;
      if (textData != null)
      {
        var textControlManager = Shell.Instance.GetComponent<TextControlManager>();
        // The name is resolved against the file open in the last focused text control, looked up
        // before entering the lock.
        var textControl = textControlManager.LastFocusedTextControl.Value;
        DocumentManager documentManager = mySolution.GetComponent<DocumentManager>();
        IProjectFile projectFile = documentManager.GetProjectFile(textControl.Document);
        IShellLocksEx.ExecuteOrQueueReadLock(myLocks, "Drop from text control", () =>
        {
          var sourceFile = projectFile.ToSourceFile();
          if (sourceFile != null)
          {
            var symbolScope = Solution.GetPsiServices().Symbols.GetSymbolScope(LibrarySymbolScope.FULL, false);
            var typeElementsByShortName = symbolScope.GetElementsByShortName(textData);
            // Among all symbols with that short name, the first one declared in that editor's
            // project file wins; if it is not a type element nothing is added.
            var typeElement = typeElementsByShortName.FirstOrDefault(element => element.GetSourceFiles().SelectNotNull(file => file.ToProjectFile()).Any(file => file == projectFile)) as ITypeElement;
            if (typeElement != null)
            {
              typeElements.Add(typeElement);
            }
          }
          // AddTypeElements is called even when no type matched; it still pushes an add action
          // with an empty list.
          AddTypeElements(typeElements);
        });
      }
    }

    /// <summary>
    /// Collects leaf type nodes under the given groups and asks the manager for types they use from
    /// the referenced modules, then adds those types.
    /// </summary>
    public void AddExternalModulesDependencies( [NotNull] ICollection<IDiagramGroupNode> sourceNodes, [NotNull] ICollection<IModule> referencedModules)
    {
      List<ITypeElementNode> selectedTypeDiagramNodes = GetOnlylLeafAndAllNested(sourceNodes).OfType<ITypeElementNode>().ToList<ITypeElementNode>();
      List<ITypeElement> typeElements = myTypeDependenciesDiagramManager.AddExternalModuleDependencies(selectedTypeDiagramNodes, TypeDependenciesGraph, referencedModules);
      AddTypeElements(typeElements);
    }
    
    /// <summary>
    /// Public entry for adding types: filters them and pushes an undoable add action, whose
    /// execution reaches AddTypeElementsCore.
    /// </summary>
    public void AddTypeElements([NotNull] ICollection<ITypeElement> newTypeElements)
    {
      List<ITypeElement> elementsList = newTypeElements.Where<ITypeElement>(TypeDependenciesUtil.FilterTypeElement).ToList<ITypeElement>();
      AddElementAction typeElementsToShow = new AddElementAction(elementsList, this);
      UndoHelper.DoActionAndPush(typeElementsToShow);
    }

    /// <summary>
    /// Does the actual add; must run under the reentrancy guard. It searches dependencies only for
    /// the new elements, merging results into the existing store.
    /// </summary>
    internal void AddTypeElementsCore([NotNull] ICollection<ITypeElement> newTypeElements)
    {
      myLocks.ReentrancyGuard.AssertGuarded();
      // Invalid elements are pruned first so UpdateGraph only sees live types.
      myDisplayedElements.RemoveWhere(element => !element.IsValid());
      newTypeElements = TypeDependenciesUtil.FilterElements(newTypeElements);
      myDisplayedElements.AddRange(newTypeElements);

      TypeElementsDependenciesStore store = TypeDependenciesGraph.Store;

      // The dependency search runs single-threaded, unlike the free-threaded full rebuild in
      // FullRefresh.
      var taskExecutor = Shell.Instance.GetComponent<UITaskExecutor>().SingleThreaded;
      bool searchNotCanceled;
      using (CommitCookie.AssertCommitted(mySolution).WaitForCaches<CommitCookie>("Search", "Cancel"))
      {
        searchNotCanceled = taskExecutor.ExecuteTask("Search", TaskCancelable.Yes,
          (IProgressIndicator pro) =>
            ReadLockCookie.Execute(
              () =>
              {
                pro.TaskName = StringUtil.Decapitalize("Update Type Dependencies Map".FormatEx(new object[0]));
                myTypeDependenciesSearcher.Execute(store, newTypeElements, pro);
              }));
        // On cancel the method returns before the graph and canvas are updated.
        if (!searchNotCanceled)
          return;
      }
      // The graph is regenerated from the store for the full displayed set, not only the new
      // elements.
      myTypeDependenciesDiagramManager.UpdateGraph(store, TypeDependenciesGraph, myDisplayedElements);
      GC.Collect(3, GCCollectionMode.Forced);
      ApplyGrouping();
      UpdateCanvas(-1, false);
    }

    /// <summary>
    /// Turns graph elements back into type elements: type nodes directly, groups through their
    /// immediate nested type nodes only, not deeper levels.
    /// </summary>
    internal void AddElementsCore([NotNull] ICollection<IDiagramGraphElement> newElements)
    {
      myLocks.ReentrancyGuard.AssertGuarded();
      List<ITypeElement> newTypeElements = new List<ITypeElement>();
      foreach (IDiagramGraphElement newElement in newElements)
      {
        if (newElement is ITypeElementNode typeElementNode)
          newTypeElements.Add(typeElementNode.TypeElement);
        if (newElement is IDiagramGroupNode groupNode)
        {
          foreach (IDiagramGraphElement nestedElement in groupNode.NestedElements)
          {
            if (nestedElement is ITypeElementNode typeElementNode2)
              newTypeElements.Add(typeElementNode2.TypeElement);
          }
        }
      }
      AddTypeElementsCore(newTypeElements);
    }

    protected override string GetActionGroupName()
    {
      return "TypesDependenciesGraphToolbar";
    }

    /// <summary>
    /// Supplies project model elements for the diagram's data context; context data takes priority
    /// over the selection.
    /// </summary>
    protected IProjectModelElement[] GetProjectModelElement(IDataContext dataContext)
    {
      if (mySolution == null)
        return null;
      IProjectModelElement[] array = dataContext.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS);
      if (array != null)
        return array;
      IGraphSelection selection = JalsaTroWrapper.Selection;
      List<IProjectModelElement> result = new List<IProjectModelElement>();
      foreach (IModelItem graphItem in selection)
      {
        // Project folder groups count only while their folder is still valid; assembly groups
        // always add their assembly.
        if (((ITagOwner) graphItem).Tag is ProjectFolderGroupNode projectFolderGroupNode) {
          if (!projectFolderGroupNode.ProjectFolder.IsValid())
            continue;
          result.Add(projectFolderGroupNode.ProjectFolder);
        }
        if (((ITagOwner) graphItem).Tag is AssemblyGroupNode assemblyGroupNode)
          result.Add(assemblyGroupNode.Assembly);
      }
      return !result.IsEmpty<IProjectModelElement>() ? result.ToArray() : null;
    }

    /// <summary>
    /// Brings a type into view: expands every group containing its node, then centers, selects and
    /// zooms to it after a delay.
    /// </summary>
    public void Navigate([NotNull] ITypeElement typeElement)
    {
      var expandedSome = false;
      var diagramNode = TypeDependenciesGraph.GetTypeElementNode(typeElement);
      if (diagramNode != null)
      {
        List<IDiagramGroupNode> parentsChain = new List<IDiagramGroupNode>();
        // The parents chain comes from the view model graph, so every listed group is expanded,
        // and expanding any of them sets expandedSome.
        JalsaTroWrapper.ViewModelGraph.GetParentsChain(diagramNode, parentsChain);
        foreach (var visibleParent in parentsChain)
        {
          JalsaTroWrapper.ExpandItem(visibleParent);
          expandedSome = true;
        }
      }
      
      // The rendered canvas node is found by comparing each node's tag type element with the
      // requested one; if none matches nothing is queued.
      var node = JalsaTroWrapper.GraphControl.Graph.Nodes
        .Where(yNode =>
        {
          if (!(((ITagOwner) yNode).Tag is ITypeElementNode typeDiagramNode))
            return false;
          return DeclaredElementEqualityComparer.TypeElementComparer.Equals(typeDiagramNode.TypeElement, typeElement);
        })
        .FirstOrDefault();
      if (node == null)
        return;

      // The wait is 1000 ms after an expansion and 200 ms otherwise, giving the canvas time to lay
      // out the expanded groups first.
      myLocks.QueueAt(DescriptorLifetime, "Navigate to node", TimeSpan.FromMilliseconds(expandedSome ? 1000 : 200), () =>
      {
        JalsaTroWrapper.GraphControl.Center = node.Layout.ToPoint();
        JalsaTroWrapper.Select(new [] {diagramNode});
        JalsaTroWrapper.GraphControl.Zoom = 1.5;
      });
    }

    /// <summary>
    /// Brings the view model in line with TypeDependenciesGraph by computing a diff of elements to
    /// add and remove, then applying it and optionally laying out.
    /// </summary>
    public void UpdateCanvas(int previousNodesCount = -1, bool doNotLayout = false)
    {
      var diff = new PsiElementsGraphDiff();

      var viewModelElements = JalsaTroWrapper.ViewModelGraph.Elements().ToJetHashSet();
      // A data-model element is new when the view model lacks it, except relation edges whose
      // dependency type is filtered out.
      foreach (IDiagramGraphElement dataModelElement in TypeDependenciesGraph.Elements())
      {
        if (dataModelElement is ITypesRelationEdge relationEdge)
        {
          if (!myEntitiesFilter.Contains(relationEdge.Type))
            continue;
        }
        if (!viewModelElements.Contains(dataModelElement))
          diff.NewElements.Add(dataModelElement);
      }

      // View elements missing from the data graph, or edges of a filtered type, are removed.
      foreach (var viewModelElement in viewModelElements)
      {
        if (!TypeDependenciesGraph.Contains(viewModelElement))
          diff.ElementsToRemove.Add(viewModelElement);
        
        if (viewModelElement is ITypesRelationEdge relationEdge && !myEntitiesFilter.Contains(relationEdge.Type))
          diff.ElementsToRemove.Add(viewModelElement);
      }

      // Transitive edges are found on a clone so the data graph keeps them while the view hides
      // them.
      var resultGraph = TypeDependenciesGraph.Clone();
      var transitiveToHide = new List<IDiagramGraphEdge>();
      resultGraph.ProcessTransitiveEdges(false, TypeDependenciesDiagramManager.ShouldProcessEdge, e => transitiveToHide.Add(e));
      foreach (var transitiveEdge in transitiveToHide)
      {
        // A hidden transitive edge is removed from the additions and also scheduled for removal in
        // case it is already shown.
        if (diff.NewElements.Contains(transitiveEdge))
          diff.NewElements.Remove(transitiveEdge);
        diff.ElementsToRemove.Add(transitiveEdge);
      }

      diff.HandleInvalidPsiElements();

      // The clone given to the view drops non-PSI-valid declared element nodes and relation edges
      // outside the filter, matching the diff above.
      resultGraph.FilterGraph(element =>
      {
        if (element is IDeclaredElementNode declaredElementNode && !declaredElementNode.IsPsiValid())
          return false;
        if (element is ITypesRelationEdge relationEdge)
          return myEntitiesFilter.Contains(relationEdge.Type);
        return true;
      });

      JalsaTroWrapper.ViewModelGraph = resultGraph;
      JalsaTroWrapper.UpdateJalsaTroGraph(diff);
      // The collapse rule only sees groups that are new in this diff, so groups already on the
      // canvas keep their state.
      ExecCollapseRule(diff);
      if (doNotLayout)
        return;
      JalsaTroWrapper.QueueIncrementalLayout(diff, previousNodesCount);
    }

    /// <summary>
    /// Groups are visited ordered by Level, and each one the collapse rule accepts is collapsed.
    /// </summary>
    private void ExecCollapseRule(GraphDiff diff)
    {
      foreach (var diagramGroupNode in diff.NewElements.OfType<IDiagramGroupNode>().OrderBy(node => node.Level))
      {
        var newGroup = diagramGroupNode;
        if (newGroup != null && myShouldInitiallyCollapseFunc(newGroup, TypeDependenciesGraph))
          JalsaTroWrapper.CollapseItem(newGroup);
      }
    }

    /// <summary>
    /// Keeps the displayed set in step with the graph: a removed type node leaves the set, and a
    /// group takes all its nested types with it.
    /// </summary>
    public void RemoveElement(IDiagramGraphElement diagramGraphElement)
    {
      if (diagramGraphElement is ITypeElementNode typeElementNode && typeElementNode.TypeElement != null)
        myDisplayedElements.Remove(typeElementNode.TypeElement);
      if (diagramGraphElement is IDiagramGroupNode groupNode)
        RemoveRecursive(groupNode);
      TypeDependenciesGraph.RemoveElement(diagramGraphElement);
    }

    /// <summary>
    /// Walks a snapshot of the nested elements, removes type nodes from both the set and the graph,
    /// recurses into subgroups, and finally removes the group itself.
    /// </summary>
    private void RemoveRecursive(IDiagramGroupNode groupNode)
    {
      List<IDiagramGraphElement> list = groupNode.NestedElements.ToList();
      foreach (IDiagramGraphElement diagramGraphElement in list)
      {
        if (diagramGraphElement is ITypeElementNode typeElementNode)
        {
          if (typeElementNode.TypeElement != null)
            myDisplayedElements.Remove(typeElementNode.TypeElement);
          TypeDependenciesGraph.RemoveElement(typeElementNode);
        }
        if (diagramGraphElement is IDiagramGroupNode groupNode1)
          RemoveRecursive(groupNode1);
      }
      TypeDependenciesGraph.RemoveElement(groupNode);
    }

    /// <summary>
    /// Adds every type referenced by the selected canvas nodes; queued under a read lock tied to
    /// the solution lifetime.
    /// </summary>
    public void AddReferencedTypeElementsFromSelection()
    {
      Assertion.AssertNotNull(mySolution, "can't invoke this without solution");
      IShellLocksEx.ExecuteOrQueueReadLockEx(myLocks, mySolution.GetLifetime(), "Add referenced types", (() =>
      {
        // Canvas nodes carry their diagram node in Tag; nodes whose tag is not a diagram node are
        // skipped.
        var source = JalsaTroWrapper.Selection.OfType<INode>().SelectNotNull(node => ((ITagOwner) node).Tag as IDiagramGraphNode);
        AddAllReferenced(source);
      }));
    }

    /// <summary>
    /// Requires the reentrancy guard and read access. For each selected node, every nested type
    /// node contributes the targets the store records for it.
    /// </summary>
    public void AddAllReferenced([NotNull] IEnumerable<IDiagramGraphNode> selectedItems)
    {
      myLocks.ReentrancyGuard.AssertGuarded();
      myLocks.AssertReadAccessAllowed();
      // A hash set removes duplicates when several selected types reference the same target.
      JetHashSet<ITypeElement> referencedTypeElementNodesCollection = new JetHashSet<ITypeElement>();
      foreach (IDiagramGraphNode selectedItem in selectedItems)
      {
        IEnumerable<ITypeElementNode> nestedRecursive = JalsaTroWrapper.GetNestedItemsRecursive(selectedItem).OfType<ITypeElementNode>();
        foreach (ITypeElementNode typeElementNode in nestedRecursive)
        {
          if (typeElementNode.TypeElement != null)
          {
            IEnumerable<ITypeElement> targets = TypeDependenciesGraph.Store.GetTargets(typeElementNode.TypeElement);
            referencedTypeElementNodesCollection.AddRange(targets);
          }
        }
      }
      AddTypeElements(referencedTypeElementNodesCollection);
    }

    /// <summary>
    /// Regroups the data graph with the current GroupingId; UpdateCanvas must follow for the view
    /// to show the new groups.
    /// </summary>
    public void ApplyGrouping()
    {
      myGraphGroupingManager.GroupGraph(TypeDependenciesGraph, GroupingId);
    }

    /// <summary>
    /// Writes the view model graph, which can differ from TypeDependenciesGraph because filtered
    /// and transitive edges are hidden.
    /// </summary>
    public void Dump(TextWriter writer)
    {
      writer.WriteLine("Dump View Model Graph:");
      JalsaTroWrapper.ViewModelGraph.Dump(writer);
    }
  }
}
