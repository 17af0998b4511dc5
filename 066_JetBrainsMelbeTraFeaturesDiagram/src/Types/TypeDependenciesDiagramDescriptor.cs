/*
 * Runs an interactive type-dependencies diagram. It keeps a set of displayed type elements and a
 * model graph built from them, and mirrors a filtered copy of that graph into the wrapper's view
 * model and graph control. User input from drops, key presses, deletions and the type chooser is
 * turned into undoable add or remove actions pushed through UndoHelper. The internal Core methods
 * then run the dependency search under a read lock, update and regroup the model graph, and call
 * UpdateCanvas. UpdateCanvas diffs the model against the view, hides filtered and transitive
 * edges, and queues layout. myDisplayedElements and TypeDependenciesGraph must be changed
 * together, as RemoveElement and RemoveRecursive do.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Layout;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Model;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.DataContext;
using JetBrains.Application.Progress;
using JetBrains.Application.Settings;
using JetBrains.DataFlow;
using JetBrains.DocumentManagers;
using JetBrains.Interop.WinApi;
using JetBrains.UI.Icons;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.MelbeTra.Feature.Services.Diagrams;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.ProvidersAPI;
using JetBrains.MelbeTra.Feature.Services.UI.CompletionPicker;
using JetBrains.PsiFeatures.UIInteractive.Core.CompletionPicker;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Loading;
using JetBrains.MelbeTra.Features.Diagramming.Types.Actions;
using JetBrains.MelbeTra.Features.Diagramming.Types.GraphActions;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeElementsDependencies;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.Psi.DataContext;
using JetBrains.MelbeTra.Psi.Files;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.TextControl;
using JetBrains.TextControl.WinFormsImpl;
using JetBrains.Threading;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.UI.Application;
using JetBrains.UI.Avalon;
using JetBrains.UI.DataContext;
using JetBrains.UI.Diagramming.API;
using JetBrains.UI.Extensions;
using JetBrains.UI.Utils;
using JetBrains.Util;
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.Diagramming.DiagramsAPI.Graph;
using JetBrains.Diagramming.DiagramsAPI.GraphGrouping;
using JetBrains.Diagramming.Wrapper;
using GraphUtils = JetBrains.UI.Diagramming.GraphUtils;
using ViewModelGraphExtensions = JetBrains.UI.Diagramming.ViewModelGraphExtensions;

namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
    /// <summary>
    /// Constructed around an existing graph and wrapper; the control is hooked up only when the
    /// wrapper already has a GraphControl.
    /// </summary>
    public class TypeDependenciesDiagramDescriptor : DiagramDescriptorBase
    {
        /// <summary>
        /// Shell locks taken from the UI application, used to run or queue read-locked work and to
        /// assert the reentrancy guard in the Core methods.
        /// </summary>
        private IShellLocks myLocks;
        private IUIApplication myUIApplication;
        private readonly IDragDropHelper myDragDropHelper;
        private readonly TypeDependenciesDiagramManager myTypeDependenciesDiagramManager;
        private readonly TypeDependenciesSearcher myTypeDependenciesSearcher;
        /// <summary>
        /// Dependency types whose edges may appear on the canvas; BuildFilter fills it with Usages,
        /// Aggregation and Inheritance, and edges of any other type are kept off the view by
        /// UpdateCanvas. The set is exposed mutable through EntitiesFilter, and changes take effect
        /// only when UpdateCanvas next runs.
        /// </summary>
        private readonly JetHashSet<TypeElementDependencyType> myEntitiesFilter = new JetHashSet<TypeElementDependencyType>();
        private readonly ISolution mySolution;
        private readonly GraphGroupingManager myGraphGroupingManager;
        /// <summary>
        /// Asked once for each newly added group node in ExecCollapseRule; when it returns true,
        /// that group starts collapsed.
        /// </summary>
        private readonly Func<IDiagramGroupNode, IDiagramGraph, bool> myShouldInitiallyCollapseFunc;


        public TypeDependenciesDiagramDescriptor(LifetimeDefinition definition, IUIApplication uiApplication, ISolution solution, TypesDependenciesGraph typeDependenciesGraph, TypeDependenciesDiagramWrapper wrapper, [NotNull]IActionManager actionManager,
            [NotNull] IActionBarManager actionBarManager, GraphGroupingManager graphGroupingManager, Func<IDiagramGroupNode, IDiagramGraph, bool> shouldInitiallyCollapseFunc = null)
          : base(wrapper, actionManager, definition, actionBarManager, uiApplication.ShellLocks)
        {
            myUIApplication = uiApplication;
            myLocks = uiApplication.ShellLocks;
            mySolution = solution;
            myGraphGroupingManager = graphGroupingManager;
            TypeDependenciesGraph = typeDependenciesGraph;
            // With no predicate supplied, no group is ever collapsed on arrival.
            myShouldInitiallyCollapseFunc = shouldInitiallyCollapseFunc ?? ((node, graph) => false);

            // Seeds the displayed set from the graph passed in; only nodes that are
            // ITypeElementNode with a non-null TypeElement count.
            myDisplayedElements = TypeDependenciesGraph.Nodes.SelectNotNull(node => (node as ITypeElementNode)?.TypeElement).ToJetHashSet();
            myTypeDependenciesSearcher = solution.GetComponent<TypeDependenciesSearcher>();
            myTypeDependenciesDiagramManager = solution.GetComponent<TypeDependenciesDiagramManager>();
            myDragDropHelper = Shell.Instance.GetComponent<IDragDropHelper>();

            // Without a GraphControl, no data rules, drop, delete or key handlers are registered
            // and no type chooser is created, so myCompletionPickerEdit stays null.
            if (JalsaTroWrapper.GraphControl != null)
            {
                InitControl(definition, wrapper);
                InitTypeChooser();
            }

            // The filter is filled here, but the canvas is not drawn by the constructor;
            // UpdateCanvas must be called later.
            BuildFilter();

            JalsaTroWrapper.PrintCurrentTime();

            // Reads the saved grouping name from settings bound to the solution context.
            var groupingIdStr = myUIApplication.Settings.BindToContextTransient(ContextRange.Smart(mySolution.ToDataContext())).GetValue((TypeDiagramSettings s) => s.GroupingName);
            // A name that does not parse to a GroupingId falls back to ArchitectureGroupings.None;
            // the field is set directly so that nothing is written back to settings.
            myGroupingId = ConvertableEnumPattern<GroupingId>.FromString(groupingIdStr) as GroupingId ?? ArchitectureGroupings.None;
        }

        public TypeDependenciesDiagramWrapper TypeDiagramWrapper
        {
            get { return JalsaTroWrapper as TypeDependenciesDiagramWrapper; }
        }

        /// <summary>
        /// The type elements put on the diagram; FullRefresh rebuilds the graph from this set and
        /// ShowOnlyTheseTypeElements diffs against it. FullRefresh replaces the instance, so a
        /// collection obtained earlier from DisplayedElements no longer tracks it.
        /// </summary>
        private JetHashSet<ITypeElement> myDisplayedElements;

        public ICollection<ITypeElement> DisplayedElements
        {
            get { return myDisplayedElements; }
        }

        /// <summary>
        /// Replaced as a whole by FullRefresh; anything holding the old graph sees stale data.
        /// </summary>
        public TypesDependenciesGraph TypeDependenciesGraph { get; private set; }
        public ISolution Solution { get { return mySolution; } }

        public ICollection<TypeElementDependencyType> EntitiesFilter
        {
            get { return myEntitiesFilter; }
        }

        public bool LayoutingLocked
        {
            get { return TypeDiagramWrapper.LayoutingLocked; }
            set { TypeDiagramWrapper.LayoutingLocked = value; }
        }

        public bool DragNDropAllowed
        {
            get { return TypeDiagramWrapper.ReparentingAllowed; }
            set { TypeDiagramWrapper.ReparentingAllowed = value; }
        }

        private GroupingId myGroupingId;

        /// <summary>
        /// The setter persists the new grouping only when it differs; it does not regroup, so
        /// ApplyGrouping and UpdateCanvas must follow for the view to change.
        /// </summary>
        public GroupingId GroupingId
        {
            get { return myGroupingId; }
            set
            {
                if (myGroupingId != value)
                {
                    myGroupingId = value;
                    var settingsGroupingProvider = myUIApplication.Settings.BindToContextTransient(ContextRange.Smart(mySolution.ToDataContext()));
                    settingsGroupingProvider.SetValue((TypeDiagramSettings s) => s.GroupingName, myGroupingId.ToString());
                }
            }
        }

        /// <summary>
        /// Registers data rules so that actions run over the diagram can read project-model and
        /// declared elements from the current selection, and ties every handler to a lifetime.
        /// </summary>
        private void InitControl(LifetimeDefinition definition, TypeDependenciesDiagramWrapper wrapper)
        {
            JalsaTroWrapper.GraphControl.PushHandler(DescriptorLifetime, GetDataRulesEventArgs.GetDataRulesEvent, new GetDataRulesEventArgs.GetDataRulesEventHandler((sender, args) => args.DataRules.AddRule("ProjectModelElementsFromDiagram", ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS, GetProjectModelElement)), false);
            JalsaTroWrapper.GraphControl.PushHandler(DescriptorLifetime, GetDataRulesEventArgs.GetDataRulesEvent, new GetDataRulesEventArgs.GetDataRulesEventHandler((sender, args) => args.DataRules.AddRule("DeclaredElementsFromDiagram", PsiDataConstants.DECLARED_ELEMENTS, GetDeclaredElements)), false);

            // AddBracket subscribes now and unsubscribes when the lifetime ends.
            definition.Lifetime.AddBracket(() => wrapper.OnDrop += WrapperOnDrop, () => wrapper.OnDrop -= WrapperOnDrop);

            // Deletions made in the control are turned into an undoable remove via
            // RemoveSelectedItems.
            JalsaTroWrapper.ItemDeletedSignal.Advise(definition.Lifetime, RemoveSelectedItems);

            JalsaTroWrapper.GraphControl.KeyDown += GraphControl_KeyDown;
            // KeyDown is a plain event, so removal is registered explicitly on the lifetime.
            definition.Lifetime.AddAction(() => JalsaTroWrapper.GraphControl.KeyDown -= GraphControl_KeyDown);
        }

        /// <summary>
        /// Returns declared elements already in the data context when present. Otherwise it builds
        /// them from the selected nodes' tags: type element nodes give their type element and
        /// namespace group nodes give their namespace. Selecting two class nodes and one namespace
        /// group yields three elements, and an empty result yields null so the rule adds nothing.
        /// </summary>
        private ICollection<IDeclaredElement> GetDeclaredElements(IDataContext dataContext)
        {
            if (mySolution == null)
                return null;

            // Only the context lookup runs under the read lock; the selection walk below does not.
            using (ReadLockCookie.Create())
            {
                var declaredElements = dataContext.GetData(PsiDataConstants.DECLARED_ELEMENTS);
                if (declaredElements != null)
                    return declaredElements;
            }

            ISelectionModel<INode> selection = JalsaTroWrapper.GraphControl.Selection.SelectedNodes;

            var diagramElements = new List<IDeclaredElement>();

            foreach (var vItem in selection)
            {
                var node = vItem.Tag as ITypeElementNode;
                if (node != null)
                {
                    if (node.TypeElement == null)
                        continue;
                    diagramElements.Add(node.TypeElement);
                }
                var namespaceNode = vItem.Tag as NamespaceGroupNode;
                if (namespaceNode != null)
                {
                    diagramElements.Add(namespaceNode.Namespace);
                }
            }

            return diagramElements.IsEmpty() ? null : diagramElements.ToArray();
        }

        private void BuildFilter()
        {
            myEntitiesFilter.Add(TypeElementDependencyType.Usages);
            myEntitiesFilter.Add(TypeElementDependencyType.Aggregation);
            myEntitiesFilter.Add(TypeElementDependencyType.Inheritance);
        }

        /// <summary>
        /// Runs now or queues under a read lock for the descriptor's lifetime, wrapping the removal
        /// in an undoable action.
        /// </summary>
        private void RemoveSelectedItems(ICollection<IDiagramGraphElement> selectedItems)
        {
            myLocks.ExecuteOrQueueReadLock(DescriptorLifetime, "Remove Selected", () =>
            {
                var removeTypeElementAction = new RemoveTypeElementAction(selectedItems, this);
                UndoHelper.DoActionAndPush(removeTypeElementAction);
            });
        }

        /// <summary>
        /// Removes empty groups and nodes whose PSI is no longer valid from the model graph only;
        /// myDisplayedElements and the canvas are left untouched.
        /// </summary>
        public void ClearEmptyFoldersAndInvalidElements()
        {
            var invalidElements = new List<IDiagramGraphElement>();
            foreach (var node in TypeDependenciesGraph.GroupNodes.OrderBy(node => node.Level))
            {
                if (node.NestedElements.IsEmpty())
                    invalidElements.Add(node);
                // A group also counts as empty when every nested element was already marked in
                // this pass, so the cascade depends on nested groups being visited before their
                // parents in Level order.
                if (node.NestedElements.Except(invalidElements).IsEmpty())
                    invalidElements.Add(node);
            }

            foreach (var elementNode in TypeDependenciesGraph.Nodes)
            {
                var declaredElement = elementNode as IDeclaredElementNode;
                if (declaredElement != null && !declaredElement.IsPsiValid())
                    invalidElements.Add(declaredElement);
            }

            foreach (var invalidElement in invalidElements)
                TypeDependenciesGraph.RemoveElement(invalidElement);

            // CleanInvalid runs after the explicit removals.
            TypeDependenciesGraph.CleanInvalid();

        }

        /// <summary>
        /// adds needed type elements and removed unnecessary
        /// </summary>
        public void ShowOnlyTheseTypeElements(ICollection<ITypeElement> typeElementsToShow)
        {
            // Collects the requested elements that are not displayed yet. For example, with {A, B}
            // displayed and {B, C} requested, C is added here and A is removed below, as two
            // separate undo entries.
            var newElements = new LocalList<ITypeElement>();
            foreach (var psiClass in typeElementsToShow)
            {
                if (!myDisplayedElements.Contains(psiClass))
                    newElements.Add(psiClass);
            }
            if (newElements.Any())
            {
                var addElementAction = new AddElementAction(newElements.ResultingList(), this);
                UndoHelper.DoActionAndPush(addElementAction);
            }
            // Displayed elements not in the request are mapped to their graph nodes; elements
            // without a node are dropped from the removal.
            var removeFrom = myDisplayedElements.Except(typeElementsToShow).Select(element => TypeDependenciesGraph.GetTypeElementNode(element)).SelectNotNull(element => element as IDiagramGraphElement).ToList();
            if (removeFrom.Any())
            {
                var removeAction = new RemoveTypeElementAction(removeFrom, this);
                UndoHelper.DoActionAndPush(removeAction);
            }
        }

        /// <summary>
        /// Typing on the diagram moves focus to the type chooser so a search can start. e.Handled
        /// stays false, so the key also reaches other handlers.
        /// </summary>
        private void GraphControl_KeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = false;
            int key = (int)e.Key;
            // GetKeyState returns a negative value while a key is held, so any held Ctrl, Shift or
            // Alt leaves the key alone.
            bool keyDown = User32Dll.GetKeyState((int)System.Windows.Forms.Keys.ControlKey) < 0 ||
                           User32Dll.GetKeyState((int)System.Windows.Forms.Keys.ShiftKey) < 0 ||
                           User32Dll.GetKeyState((int)System.Windows.Forms.Keys.Menu) < 0;
            if (keyDown)
            {
                e.Handled = false;
                return;
            }
            // In the WPF Key enum, 44 to 69 are the letter keys A through Z; the picker is absent
            // when no control or chooser frame was found.
            if (key >= 44 && key <=69)
                myCompletionPickerEdit?.Focus();
        }

        private CompletionPickerEditWpf myCompletionPickerEdit;

        /// <summary>
        /// Rebuilds the whole model graph from the displayed set on a free-threaded, cancelable
        /// task under a read lock, after waiting for committed caches. Only on success does it swap
        /// the graph, clear the control graph and the undo history, regroup and redraw. On cancel
        /// everything stays as it was, except that invalid elements have already been pruned from
        /// the displayed set.
        /// </summary>
        public void FullRefresh()
        {
            JalsaTroWrapper.ReInitColorsAndStyles();

            // Invalid elements are dropped before the rebuild so they are not passed to
            // BuildTypesDiagramGraph.
            myDisplayedElements = myDisplayedElements.Where(element => element.IsValid()).ToJetHashSet();
            var taskExecutor = Shell.Instance.GetComponent<UITaskExecutor>().FreeThreaded;
            var typesDependenciesManager = mySolution.GetComponent<TypeDependenciesDiagramManager>();
            TypesDependenciesGraph typeInheritanceGraph = null;
            bool success;
            using (CommitCookie.AssertCommitted(mySolution).WaitForCaches("Search", "Cancel"))
            {
                success = taskExecutor.ExecuteTask("Search", TaskCancelable.Yes, pro => ReadLockCookie.Execute(() =>
                {
                    pro.TaskName = string.Format("Rebuild Type Dependencies Map".Decapitalize());
                    typeInheritanceGraph = typesDependenciesManager.BuildTypesDiagramGraph(myDisplayedElements, pro);
                }));
            }

            if (success)
            {
                TypeDependenciesGraph = typeInheritanceGraph;
                // The control graph is cleared, so the diff in UpdateCanvas treats every element
                // of the new graph as new.
                JalsaTroWrapper.ClearGraph();
                UndoHelper.ClearStack();
                ApplyGrouping();
                UpdateCanvas(0);
            }

            JalsaTroWrapper.PrintCurrentTime();
        }

        /// <summary>
        /// Looks in the control's visual tree for a Frame named GraphControlTypeChooser. If it is
        /// absent, no picker exists and the letter-key focus shortcut does nothing.
        /// </summary>
        protected void InitTypeChooser()
        {
            var typeChooserStackPanel = JalsaTroControl.FindDescendant(o => (o as Frame) != null && (o as Frame).Name == "GraphControlTypeChooser") as Frame;
            if (typeChooserStackPanel != null)
            {
                var picker = new CompletionPickerEditWpf(Shell.Instance.GetComponent<CompletionPickerEditComponents>(), DescriptorLifetime) { Width = 300, Height = 25, Background = Brushes.Transparent };
                myCompletionPickerEdit = picker;

                myTypeChooser = new DiagramTypeChooser(this, DescriptorLifetime, mySolution, LibrariesFlag.SolutionAndLibraries, KnownLanguage.ANY, myLocks);
                myCompletionPickerEdit.Settings.Value = myTypeChooser.Settings;
                myCompletionPickerEdit.HideTreeButton();
                typeChooserStackPanel.Content = myCompletionPickerEdit;
                // On lifetime end the picker is detached from the frame and the field cleared, so
                // later key presses skip it.
                DescriptorLifetime.AddAction(() =>
                {
                    typeChooserStackPanel.Content = null;
                    myCompletionPickerEdit = null;
                });
            }
        }

        /// <summary>
        /// Handles three drop formats in turn: project items given as file paths, referenced
        /// projects given as GUIDs, and plain text. The project-item branch does not return, so
        /// text in the same drop is also handled, while the project branch returns before the text
        /// is checked.
        /// </summary>
        void WrapperOnDrop(object sender, DragEventArgs e)
        {
            var typeElements = new List<ITypeElement>();


            var stringPaths = myDragDropHelper.GetDroppedFiles(DefaultDragDropHelper.CF_VSSTGPROJECTITEMS, e.Data);
            if (stringPaths.Any())
            {
                myLocks.ExecuteOrQueueReadLock("Incremental update types graph", () =>
                {
                    var fsPaths = new JetHashSet<FileSystemPath>();
                    foreach (var path in stringPaths)
                    {
                        // Each entry is split on '|' and the last part is parsed as a file path;
                        // unparsable paths are skipped, and the set removes duplicates.
                        var split = path.Split('|');
                        var str = split.Last();
                        var fsPath = FileSystemPath.TryParse(str);
                        if (!fsPath.IsEmpty)
                            fsPaths.Add(fsPath);
                    }

                    // The visitor gathers type elements from every project item at each path, and
                    // only those passing FilterTypeElement are added.
                    var typeElementsCollector = new TypeElementsCollector(null);
                    foreach (var path in fsPaths)
                    {
                        var projectItems = mySolution.FindProjectItemsByLocation(path);
                        foreach (var projectItem in projectItems)
                            projectItem.Accept(typeElementsCollector);
                    }
                    typeElements = typeElementsCollector.TypeElements.Where(TypeDependenciesUtil.FilterTypeElement).ToList();
                    AddTypeElements(typeElements);
                });

            }

            stringPaths = myDragDropHelper.GetDroppedFiles(DefaultDragDropHelper.CF_VSREFPROJECTS, e.Data);
            if (stringPaths.Any())
            {
                myLocks.ExecuteOrQueueReadLock("Incremental update types graph", () =>
                {
                    var typeElementsCollector = new TypeElementsCollector(null);
                    foreach (var path in stringPaths)
                    {
                        var split = path.Split('|');
                        var guidStr = split.First();
                        // The first '|'-separated part must be a GUID string; new Guid throws a
                        // FormatException otherwise.
                        var projectGuid = new Guid(guidStr);
                        var projects = Solution.GetProjectsByGuid(projectGuid);
                        foreach (var project in projects)
                            project.Accept(typeElementsCollector);
                    }
                    typeElements = typeElementsCollector.TypeElements.Where(TypeDependenciesUtil.FilterTypeElement).ToList();
                    AddTypeElements(typeElements);
                });

                return;
            }

            // Text is treated as a type's short name and resolved against the document in the last
            // focused text control. For example, dragging Foo from an editor showing Foo.cs adds
            // the Foo declared in that file, not another Foo elsewhere.
            var textData = e.Data.GetData("Text") as string;
            if (textData != null)
            {
                var textControlManager = Shell.Instance.GetComponent<TextControlManager>();
                var client = textControlManager.LastFocusedTextControl.Value;
                var documentManager = mySolution.GetComponent<DocumentManager>();
                // The project file is looked up before the read-locked work is queued.
                var projectFile = documentManager.GetProjectFile(client.Document);
                myLocks.ExecuteOrQueueReadLock("Drop from text control", delegate
                {
                    var psiSourceFile = projectFile.ToSourceFile();
                    if (psiSourceFile != null)
                    {
                        var symbolScope = mySolution.GetPsiServices().Symbols.GetSymbolScope(LibrarySymbolScope.FULL, false);
                        var elements = symbolScope.GetElementsByShortName(textData);
                        // Searches the full library symbol scope, keeping the first element with a
                        // source file in that project file; if that first match is not a type
                        // element, nothing is added.
                        var typeElement = elements.FirstOrDefault(element => element.GetSourceFiles().SelectNotNull(file => file.ToProjectFile()).Any(file => file == projectFile)) as ITypeElement;
                        if (typeElement != null)
                            typeElements.Add(typeElement);
                    }
                    AddTypeElements(typeElements);
                });

                return;
            }
        }

        /// <summary>
        /// Takes the type element nodes under the given groups, asks the manager for their
        /// dependencies into the referenced modules, and adds the result through the undoable path.
        /// </summary>
        public void AddExternalModulesDependencies(ICollection<IDiagramGroupNode> sourceNodes, ICollection<IModule> referencedModules)
        {
            var nodes = GetOnlylLeafAndAllNested(sourceNodes).OfType<ITypeElementNode>().ToList();
            var newTypeElements = myTypeDependenciesDiagramManager.AddExternalModuleDependencies(nodes, TypeDependenciesGraph, referencedModules);
            AddTypeElements(newTypeElements);
        }

        public void AddTypeElements(ICollection<ITypeElement> newTypeElements)
        {
            // Filtering happens here and again in AddTypeElementsCore; an add action is pushed
            // even when the filtered list is empty.
            var filteTypeElements = newTypeElements.Where(TypeDependenciesUtil.FilterTypeElement).ToList();
            var addElementAction = new AddElementAction(filteTypeElements, this);
            UndoHelper.DoActionAndPush(addElementAction);
        }

        /// <summary>
        /// Must run inside the reentrancy guard, as the assertion enforces.
        /// </summary>
        internal void AddTypeElementsCore([NotNull] ICollection<ITypeElement> newTypeElements)
        {
            // The new elements join the displayed set before the search, so a cancelled search
            // returns with them already counted as displayed but not yet in the graph.
            myLocks.ReentrancyGuard.AssertGuarded();
            myDisplayedElements.RemoveWhere(element => !element.IsValid());
            newTypeElements = TypeDependenciesUtil.FilterElements(newTypeElements);
            myDisplayedElements.AddRange(newTypeElements);
            var store = TypeDependenciesGraph.Store;
            var taskExecutor = Shell.Instance.GetComponent<UITaskExecutor>().SingleThreaded;
            bool success;
            using (CommitCookie.AssertCommitted(mySolution).WaitForCaches("Search", "Cancel"))
            {
                success = taskExecutor.ExecuteTask("Search", TaskCancelable.Yes, pro => ReadLockCookie.Execute(() =>
                {
                    pro.TaskName = string.Format("Update Type Dependencies Map".Decapitalize());
                    // The searcher fills the graph's store only for the new elements, on a
                    // single-threaded cancelable task under a read lock.
                    myTypeDependenciesSearcher.Execute(store, newTypeElements, pro);
                }));
            }

            if (!success)
                return;
            // The manager then rebuilds the model graph from the store and the full displayed set.
            myTypeDependenciesDiagramManager.UpdateGraph(store, TypeDependenciesGraph, myDisplayedElements);
            // A forced full collection runs after every successful update, so each add pays for a
            // GC pause.
            System.GC.Collect(3, GCCollectionMode.Forced);
            ApplyGrouping();
            UpdateCanvas();
        }

        /// <summary>
        /// Turns graph elements into type elements: type element nodes directly, and for group
        /// nodes only their direct type element children, without descending into nested groups.
        /// </summary>
        internal void AddElementsCore([NotNull] ICollection<IDiagramGraphElement> newElements)
        {
            myLocks.ReentrancyGuard.AssertGuarded();
            var newTypeElements = new List<ITypeElement>();
            foreach (var element in newElements)
            {
                if (element is ITypeElementNode)
                    newTypeElements.Add(((ITypeElementNode)element).TypeElement);

                if (element is IDiagramGroupNode)
                {
                    var groupNode = ((IDiagramGroupNode) element);
                    foreach (var node in groupNode.NestedElements)
                    {
                        if (node is ITypeElementNode)
                            newTypeElements.Add(((ITypeElementNode)node).TypeElement);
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
        /// Mirrors GetDeclaredElements for project-model data: context data wins; otherwise
        /// selected project folder groups with a valid folder and assembly groups are returned, and
        /// an empty result yields null.
        /// </summary>
        protected IProjectModelElement[] GetProjectModelElement(IDataContext dataContext)
        {
            if (mySolution == null)
                return null;

            var projectModelElement = dataContext.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS);
            if (projectModelElement != null)
                return projectModelElement;

            var selection = JalsaTroWrapper.Selection;

            var diagramElements = new List<IProjectModelElement>();

            foreach (var vItem in selection)
            {
                var node = vItem.Tag as ProjectFolderGroupNode;
                if (node != null)
                {
                    if (!node.ProjectFolder.IsValid())
                        continue;
                    diagramElements.Add(node.ProjectFolder);
                }
                var assemblyNode = vItem.Tag as AssemblyGroupNode;
                if (assemblyNode != null)
                {
                    diagramElements.Add(assemblyNode.Assembly);
                }
            }

            return diagramElements.IsEmpty() ? null : diagramElements.ToArray();
        }

        /// <summary>
        /// Expands every group in the node's parent chain in the view model, then finds the control
        /// node whose tag holds the same type element by TypeElementComparer. If no such node
        /// exists, nothing happens.
        /// </summary>
        public void Navigate(ITypeElement typeElement)
        {
            var fromCollapsed = false;
            var diagramNode = TypeDependenciesGraph.GetTypeElementNode(typeElement);
            if (diagramNode != null)
            {
                var groups = new List<IDiagramGroupNode>();
                ViewModelGraphExtensions.GetParentsChain(JalsaTroWrapper.ViewModelGraph, diagramNode, groups);
                foreach (var group in groups)
                {
                    JalsaTroWrapper.ExpandItem(group);
                    // Set for any group in the chain, even one already expanded, which lengthens
                    // the delay below.
                    fromCollapsed = true;
                }
            }
            var node = JalsaTroWrapper.GraphControl.Graph.Nodes.Where(yNode =>
            {
                var typeElementNode = yNode.Tag as ITypeElementNode;
                if (typeElementNode == null)
                    return false;
                return DeclaredElementEqualityComparer.TypeElementComparer.Equals(typeElementNode.TypeElement, typeElement);
            }).FirstOrDefault();
            if (node == null)
                return;

            // Waits 1000 ms when groups were expanded and 200 ms otherwise, then centres on the
            // node, selects its model node and zooms to 1.5.
            myLocks.QueueAt(DescriptorLifetime, "Navigate to node", TimeSpan.FromMilliseconds(fromCollapsed ? 1000 : 200), () =>
                {
                    JalsaTroWrapper.GraphControl.Center = new PointD(node.Layout.GetCenter());
                    JalsaTroWrapper.Select(new[] { diagramNode });
                    JalsaTroWrapper.GraphControl.Zoom = 1.5;
                });
        }

        /// <summary>
        /// Diffs the model graph against the view model. Suppose the model holds nodes A and B, a
        /// Usages edge and an Inheritance edge, and Inheritance is filtered out: the nodes and the
        /// Usages edge become new if unseen, while the Inheritance edge never becomes new and is
        /// removed if already shown.
        /// </summary>
        public void UpdateCanvas(int previousNodesCount = -1, bool doNotLayout = false)
        {
            var diffTree = new PsiElementsGraphDiff();
            var oldElements = GraphUtils.Elements(JalsaTroWrapper.ViewModelGraph).ToHashSet();
            foreach (var element in GraphUtils.Elements(TypeDependenciesGraph))
            {
                var relation = element as ITypesRelationEdge;
                // Anything that is not a relation edge, such as a node or group, always passes the
                // filter.
                if (relation == null || myEntitiesFilter.Contains(relation.Type))
                {
                    if (!oldElements.Contains(element))
                        diffTree.NewElements.Add(element);
                }
            }
            foreach (var element in oldElements)
            {
                // Old elements are removed when they are gone from the model or their edge type is
                // filtered; one element can be queued for removal by both checks.
                if (!GraphUtils.Contains(TypeDependenciesGraph, element))
                    diffTree.ElementsToRemove.Add(element);
                var relation = element as ITypesRelationEdge;
                if (relation != null && !myEntitiesFilter.Contains(relation.Type))
                    diffTree.ElementsToRemove.Add(element);
            }
            // Later steps work on a clone, so hiding edges and filtering never alter
            // TypeDependenciesGraph itself.
            var clonedGraph = TypeDependenciesGraph.Clone();
            var transitiveToHide = new List<IDiagramGraphEdge>();
                // Transitive edges found per ShouldProcessEdge are collected, dropped from the new
                // elements and always queued for removal.
                GraphUtils.ProcessTransitiveEdges(clonedGraph, false, TypeDependenciesDiagramManager.ShouldProcessEdge, e => transitiveToHide.Add(e));
            foreach (var edge in transitiveToHide)
            {
                if (diffTree.NewElements.Contains(edge))
                    diffTree.NewElements.Remove(edge);
                diffTree.ElementsToRemove.Add(edge);
            }

            diffTree.HandleInvalidPsiElements();

            // Keeps an element when the predicate returns true, dropping nodes with invalid PSI
            // and edges whose type is not in the filter.
            GraphUtils.FilterGraph(clonedGraph, element =>
            {
                var declaredElementNode = element as IDeclaredElementNode;
                if (declaredElementNode != null && !declaredElementNode.IsPsiValid())
                    return false;
                var relationship = element as ITypesRelationEdge;
                if (relationship == null)
                    return true;
                return myEntitiesFilter.Contains(relationship.Type);
            });

            // The view model must be replaced before the jalsaTro graph is updated from the diff.
            JalsaTroWrapper.ViewModelGraph = clonedGraph;
            // The control graph is updated from the diff only after the view model has been
            // replaced.
            JalsaTroWrapper.UpdateJalsaTroGraph(diffTree);

            // Collapsing happens after the jalsaTro graph holds the new groups and before layout is
            // queued.
            ExecCollapseRule(diffTree);

            // previousNodesCount is passed through unchanged; doNotLayout skips queuing layout,
            // leaving positions as they are.
            if (!doNotLayout)
                JalsaTroWrapper.QueueIncrementalLayout(diffTree, previousNodesCount);
        }

        /// <summary>
        /// Visits new group nodes in Level order and asks the predicate with the full model graph,
        /// not the filtered clone.
        /// </summary>
        private void ExecCollapseRule(GraphDiff diff)
        {
            foreach (var node in diff.NewElements.OfType<IDiagramGroupNode>().OrderBy(node => node.Level))
            {
                var newContainer = node as IDiagramGroupNode;
                if (newContainer != null && myShouldInitiallyCollapseFunc(newContainer, TypeDependenciesGraph))
                    JalsaTroWrapper.CollapseItem(newContainer);
            }
        }

        /// <summary>
        /// Keeps the displayed set in step with the graph; the canvas is not refreshed here, so
        /// UpdateCanvas must follow.
        /// </summary>
        public void RemoveElement(IDiagramGraphElement diagramGraphElement)
        {
            var node = diagramGraphElement as ITypeElementNode;
            if (node != null)
            {
                if (node.TypeElement != null)
                    myDisplayedElements.Remove(node.TypeElement);
            }

            var diagramGraphNode = diagramGraphElement as IDiagramGroupNode;
            if (diagramGraphNode != null)
                RemoveRecursive(diagramGraphNode);

            TypeDependenciesGraph.RemoveElement(diagramGraphElement);
        }

        /// <summary>
        /// Copies the nested list first because removal changes the collection being walked;
        /// children are removed depth-first and the group itself last.
        /// </summary>
        private void RemoveRecursive(IDiagramGroupNode groupNode)
        {
            var nestedElements = groupNode.NestedElements.ToList();
            foreach (var element in nestedElements)
            {
                var typeElementNode = element as ITypeElementNode;
                if (typeElementNode != null)
                {
                    if (typeElementNode.TypeElement != null)
                        myDisplayedElements.Remove(typeElementNode.TypeElement);

                    TypeDependenciesGraph.RemoveElement(typeElementNode);
                }
                var typeElementNodeGroup = element as IDiagramGroupNode;
                if (typeElementNodeGroup != null)
                    RemoveRecursive(typeElementNodeGroup);
            }
            TypeDependenciesGraph.RemoveElement(groupNode);
        }

        /// <summary>
        /// Asserts that a solution exists, then runs now or queues under a read lock bound to the
        /// solution lifetime, using the selected control nodes' tags as graph nodes.
        /// </summary>
        public void AddReferencedTypeElementsFromSelection()
        {
            Assertion.AssertNotNull(mySolution, "can't invoke this without solution");
            myLocks.ExecuteOrQueueReadLockEx(mySolution.GetLifetime(), "Add referenced types", () =>
            {
                var selectedItems = JalsaTroWrapper.Selection.OfType<INode>().SelectNotNull(node => node.Tag as IDiagramGraphNode);
                AddAllReferenced(selectedItems);
            });
        }

        /// <summary>
        /// Needs the reentrancy guard and read access. For each selected node it visits every
        /// nested type element node recursively and collects that type's targets from the store.
        /// Selecting a group holding A and B, where A has target C and B has targets C and D, adds
        /// {C, D}, because the set removes duplicates.
        /// </summary>
        public void AddAllReferenced(IEnumerable<IDiagramGraphNode> selectedItems)
        {
            myLocks.ReentrancyGuard.AssertGuarded();
            myLocks.AssertReadAccessAllowed();
            var typeElements = new JetHashSet<ITypeElement>();
            foreach (var diagramGraphNode in selectedItems)
            {
                var typeElementNodes = JalsaTroWrapper.GetNestedItemsRecursive(diagramGraphNode).OfType<ITypeElementNode>();
                foreach (var typeElementNode in typeElementNodes)
                {
                    if (typeElementNode.TypeElement != null)
                    {
                        var targets = TypeDependenciesGraph.Store.GetTargets(typeElementNode.TypeElement);
                        typeElements.AddRange(targets);
                    }
                }
            }
            AddTypeElements(typeElements);
        }

        private DiagramTypeChooser myTypeChooser;

        /// <summary>
        /// Regroups the model graph by the current GroupingId; the canvas shows the new grouping
        /// only after UpdateCanvas.
        /// </summary>
        public void ApplyGrouping()
        {
            myGraphGroupingManager.GroupGraph(TypeDependenciesGraph, GroupingId);
        }

        /// <summary>
        /// Writes the view model graph, which is the filtered clone, rather than the model graph,
        /// so the output can differ from TypeDependenciesGraph.
        /// </summary>
        public void Dump(TextWriter writer)
        {
            writer.WriteLine("Dump View Model Graph:");
            JalsaTroWrapper.ViewModelGraph.Dump(writer);
        }
    }
}
