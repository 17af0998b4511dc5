/*
 * Builds the WPF tooltip popups shown over a type-dependency diagram. It covers a single type
 * node, a project folder group, one dependency edge of each kind, and an aggregated edge that
 * bundles several dependencies between two nodes. GetToolTipContent and GetDummyEdgeToolTipContent
 * are the entry points: they pick a content builder by element or dependency kind, and each
 * builder stacks rows into a Grid through AddRowChild and the shared section helpers. Data comes
 * from the descriptor's dependency store, PSI usage searches and finder queries, and most
 * hyperlinks call back into the descriptor to add types to the diagram or navigate to them. Click
 * handlers run their action through ExecuteOrQueueReadLock bound to a lifetime. The slow usage and
 * folder scans run as background tasks under a read lock, and their continuations change the
 * already returned popup on the main thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using JetBrains.Annotations;
using JetBrains.Application.Progress;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.UI.Diagramming;
using JetBrains.UI.Diagramming.API;
using JetBrains.DataFlow;
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.DocumentManagers;
using JetBrains.IDE;
using JetBrains.Metadata.Reader.API;
using JetBrains.Metadata.Utils;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
using JetBrains.MelbeTra.Feature.Services;
using JetBrains.MelbeTra.Feature.Services.CodeCompletion.Infrastructure.AspectLookupItems.Presentations;
using JetBrains.MelbeTra.Feature.Services.Descriptions;
using JetBrains.MelbeTra.Feature.Services.Diagrams;
using JetBrains.MelbeTra.Feature.Services.Navigation;
using JetBrains.MelbeTra.Feature.Services.Navigation.ContextNavigation;
using JetBrains.MelbeTra.Feature.Services.Navigation.Descriptors;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.Misc;
using JetBrains.MelbeTra.Feature.Services.Navigation.Requests;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Feature.Services.Occurrences.OccurrenceInformation;
using JetBrains.MelbeTra.Feature.Services.Presentation;
using JetBrains.MelbeTra.Feature.Services.Util;
using JetBrains.MelbeTra.Features.Diagramming.Types.Actions;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph.Impl;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeElementsDependencies;
using JetBrains.MelbeTra.Features.Navigation.Features.FindReferencedCode;
using JetBrains.MelbeTra.Features.Navigation.Features.HighlightUsages;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Psi.Util;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.TextControl;
using JetBrains.UI.Components;
using JetBrains.UI.Controls;
using JetBrains.UI.Extensions;
using JetBrains.UI.Icons;
using JetBrains.UI.RichText;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
  public class PopupHelper
  {
    /// <summary>
    /// Shell-wide lock object. Its read-access assertion, read-lock queueing, task factory and
    /// dispatcher check are used by nearly every method here.
    /// </summary>
    [NotNull] [ItemNotNull] private readonly IShellLocks myLocks = Shell.Instance.Locks;
    private IDeclaredElementDescriptionPresenter myPresenter;
    /// <summary>
    /// Diagram descriptor that supplies the dependency store, the set of displayed elements and the
    /// add and navigate operations that the hyperlinks call.
    /// </summary>
    private readonly TypeDependenciesDiagramDescriptor myDescriptor;
    /// <summary>
    /// Row cap for the usages and references lists. The check runs before each row is drawn, so a
    /// list stops and shows a remainder label once the rendered counter exceeds this value.
    /// </summary>
    private static readonly int TypeUsagesLimit = 10;
    /// <summary>
    /// Cap on how many containing members a usages edge popup lists. Groups past it are replaced by
    /// a single "..." row.
    /// </summary>
    private static int ourMethodsLimit = 10;
    /// <summary>
    /// Popup background. Lists are striped by a local 'light' flag that each list builder flips
    /// after every row: light rows are transparent over this brush, and the others use
    /// myAlternativeRowBackground below.
    /// </summary>
    private SolidColorBrush myDefaultBackground = new SolidColorBrush (Color.FromRgb (0xFF, 0xFC, 0xF8));
    private SolidColorBrush myAlternativeRowBackground = new SolidColorBrush (Color.FromRgb (0xf5, 0xf0, 0xe8));
    /// <summary>
    /// Style loaded once in the constructor and applied to the indeterminate progress bar that
    /// RenderUsages shows while its search runs.
    /// </summary>
    private readonly Style myProgressBarStyle;


    public PopupHelper (IDeclaredElementDescriptionPresenter presenter, TypeDependenciesDiagramDescriptor descriptor)
    {
      myPresenter = presenter;
      myDescriptor = descriptor;
      // The pack URI is built from this class's own assembly name, so the XAML dictionary has to
      // be compiled into that same assembly for the lookup to resolve.
      var assembly = GetType().Assembly;
      var name = assembly.GetNameInfo().Name;
      const string relPath = "src/Types/UI/DataTemplates.xaml";
      var uri = new Uri($"pack://application:,,,/{name};Component/{relPath}");

      // BeginInit and EndInit bracket the Source assignment, so the dictionary loads from the URI
      // when initialization ends, before the style key is read on the last line.
      var res = new ResourceDictionary();
      res.BeginInit();
      res.Source = uri;
      res.EndInit();
      myProgressBarStyle = (Style)res["MetroStyleProgressBar"];
    }

    [CanBeNull]
    public UIElement GetToolTipContent(IDiagramGraphElement element, Lifetime lifetime)
    {
      // Callers must already hold read access. The validity checks, dependency-store lookups, XML
      // doc reads and finder queries in the builders run synchronously under it.
      myLocks.AssertReadAccessAllowed();

      // A universal compilation context is set only if none is active, and only for this
      // synchronous part. Background tasks started from here capture the current context
      // themselves and restore it with GetOrCreate.
      using (CompilationContextCookie.GetExplicitUniversalContextIfNotSet())
      {
        UIElement result = null;
        // Only edges that carry a dependency get content. UsagesDependency is matched by runtime
        // type first, and the remaining kinds by the Type enum. A dependency that matches no
        // branch leaves result null, which ends in the exception at the bottom.
        var edge = element as TypesRelationEdge;
        if (edge != null && edge.Dependency != null)
        {
          if (!edge.Source.IsPsiValid() || !edge.Target.IsPsiValid()) result = GetInvalidElementConent();
          
          var typeElementDepedency = edge.Dependency as UsagesDependency;
          if (typeElementDepedency != null)
          {
            result = GetUsagesDependencyContent(typeElementDepedency, edge, lifetime);
          }
          else if (edge.Dependency.Type == TypeElementDependencyType.Inheritance)
          {
            result = GetInheritanceDependencyContent(edge.Dependency, edge, lifetime);
          }
          else if (edge.Dependency.Type == TypeElementDependencyType.Aggregation)
          {
            result = GetAggregationDependencyContent(edge.Dependency, edge, lifetime);
          }
          else if (edge.Dependency.Type == TypeElementDependencyType.ReturnType)
          {
            result = GetReturnTypeDependencyContent(edge.Dependency, edge, lifetime);
          }
          else if (edge.Dependency.Type == TypeElementDependencyType.Injection)
          {
            result = GetInjectionDependencyContent(edge.Dependency, edge, lifetime);
          }
        }
        // These checks are not chained with else. Each later match overwrites result, so the
        // type-node check runs last and would win over an earlier match.
        var projectFolderNode = element as ProjectFolderGroupNode;
        if (projectFolderNode != null)
        {
          result = GetProjectFolderGroupNodeContent(projectFolderNode, lifetime);
        }
        // Assembly and namespace group nodes get no tooltip: this returns null before any
        // wrapping, while other unmatched elements fall through to the ArgumentException.
        if (element is AssemblyGroupNode || element is NamespaceGroupNode) return null;
        var typeElementNode = element as ITypeElementNode;
        if (typeElementNode != null)
        {
          result = GetTypeElementNodeContent(typeElementNode, lifetime);
        }

        // All content produced here gets a one-pixel border and an inherited foreground set
        // through TextElement, so text inside that sets no foreground of its own uses it.
        if (result != null)
        {
          Border wrapper = new Border
          {
            BorderThickness = new Thickness(1, 1, 1, 1),
            BorderBrush =
              new SolidColorBrush(Color.FromRgb(246, 241, 233)),
          };
          TextElement.SetForeground(wrapper, new SolidColorBrush(Color.FromRgb(0x65, 0x63, 0x62)));
          wrapper.Child = result;
          return wrapper;
        }
      }
      // Reached when no builder produced content, for example an edge without a dependency or an
      // element of a type not handled above.
      throw new ArgumentException("unknown element");
    }

    [NotNull]
    private UIElement GetProjectFolderGroupNodeContent([NotNull] ProjectFolderGroupNode projectFolderNode, Lifetime lifetime)
    {
      // A folder that is no longer valid gets the invalid-element message in place of a module
      // list.
      if (!projectFolderNode.ProjectFolder.IsValid()) return GetInvalidElementConent();

      // Gathers the folder's type nodes, leaf and nested. For each node, the project modules of
      // its valid usages targets are folded into a hash set, so each module appears once however
      // many types reference it. Nodes without a type element or without an entry in the
      // dependency store add nothing.
      var nodes = myDescriptor.GetOnlylLeafAndAllNested(new[] {projectFolderNode})
        .OfType<ITypeElementNode>().ToList();
      var referencedModules = new JetHashSet<IModule>();
      foreach (var node in nodes)
      {
        var typeElement = node.TypeElement;
        if (typeElement == null) continue;

        var typeDependencies = myDescriptor.TypeDependenciesGraph.Store.GetTypeDependencies(typeElement);
        if (typeDependencies == null) continue;

        var usagesDependencies = typeDependencies.TargetsToDependenciesMap.Values
          .OfType<UsagesDependency>()
          .Where(dependency => dependency.TargetTypeElement.IsValid()).ToList();
        var modules = usagesDependencies
          .Select(dependency => dependency.TargetTypeElement.Module.ContainingProjectModule).ToList();
        referencedModules.AddRange(modules);
      }

      // The folder's own project is taken out so the list shows only other modules. For example, a
      // folder in project A whose types use types from A and B lists only B.
      referencedModules.Remove(projectFolderNode.ProjectFolder.GetProject());

      Grid popupGrid = new Grid
      {
        Background = myDefaultBackground,
        ClipToBounds = true,
        ShowGridLines = false,
        MinWidth = 400,
        MaxWidth = 1000,
        HorizontalAlignment = HorizontalAlignment.Stretch
      };

      // The caption row goes in first and the modules section second. Both append rows to
      // popupGrid in call order.
      RenderGroupCaption(projectFolderNode, lifetime, nodes, popupGrid);
      RenderReferencedModulesGrid(projectFolderNode, lifetime, popupGrid, referencedModules);
      return popupGrid;
    }

    /// <summary>
    /// Adds a header row with a bold "Referenced modules" label and a link that adds every
    /// referenced type for the folder, then a one-column grid with one striped row per module. An
    /// empty set still yields the header and an empty grid.
    /// </summary>
    private void RenderReferencedModulesGrid(ProjectFolderGroupNode projectFolderNode, Lifetime lifetime, Grid popupGrid,
      JetHashSet<IModule> referencedModules)
    {
      TextBlock caption = new TextBlock
      {
        HorizontalAlignment = HorizontalAlignment.Stretch,
        VerticalAlignment = VerticalAlignment.Bottom,
        Margin = new Thickness(15, 3, 10, 3)
      };
      var sectionPresenter = new RichTextPresenter(new RichText("Referenced modules"))
      {
        FontSize = 12,
        Margin = new Thickness(0, 0, 7, 0),
        FontWeight = FontWeights.Bold,
        Background = Brushes.Transparent,
        TextWrapping = TextWrapping.Wrap,
        HorizontalAlignment = HorizontalAlignment.Left,
        TextAlignment = TextAlignment.Left,
      };
      caption.Inlines.Add(sectionPresenter);
      caption.Inlines.Add("•");

      var hyperlink = new Hyperlink(new Run("Add all referenced types"));
      // The click does not run AddAllReferenced inline. It is executed or queued under a read lock
      // tied to the popup's lifetime.
      hyperlink.OnEventC(Hyperlink.ClickEvent, new RoutedEventHandler((sender, args) =>
        myLocks.ExecuteOrQueueReadLock(lifetime, "Add all referenced types",
          () => myDescriptor.AddAllReferenced(new[] {projectFolderNode}))));

      TextBlock addAllBlock = new TextBlock
      {
        FontSize = 12,
        HorizontalAlignment = HorizontalAlignment.Right,
        TextAlignment = TextAlignment.Right,
        VerticalAlignment = VerticalAlignment.Center,
        Margin = new Thickness(7, 0, 0, 0)
      };
      addAllBlock.Inlines.Add(hyperlink);
      caption.Inlines.Add(addAllBlock);
      popupGrid.AddRowChild(string.Empty, caption);

      Grid modulesGrid = new Grid
      {
        Background = Brushes.Transparent,
        HorizontalAlignment = HorizontalAlignment.Stretch,
        Margin = new Thickness(0, 0, 0, 10)
      };
      modulesGrid.ColumnDefinitions.Add(new ColumnDefinition());

      var light = true;
      foreach (var referencedModule in referencedModules)
      {
        PresentReferencedModule(projectFolderNode, referencedModule, modulesGrid, lifetime, light);
        light = !light;
      }

      popupGrid.AddRowChild(string.Empty, modulesGrid);
    }

    /// <summary>
    /// Adds one auto-height row to the passed grid with the module icon and a hyperlink on the
    /// module name. Clicking it asks the descriptor to add dependencies from this folder to this
    /// single module only.
    /// </summary>
    private void PresentReferencedModule(ProjectFolderGroupNode projectFolderNode, IModule referencedModule,
      Grid methodsGrid, Lifetime lifetime, bool light)
    {
      TextBlock moduleBlock = new TextBlock
      {
        HorizontalAlignment = HorizontalAlignment.Stretch,
        VerticalAlignment = VerticalAlignment.Bottom,
        Margin = new Thickness(0, 2, 0, 2),
      };

      RichText moduleName = new RichText(GotoMenuItemUtil.GetModuleName(referencedModule));
      var imageModule = Shell.Instance.GetComponent<ProjectModelElementPresentationService>().GetIcon(referencedModule);
      var contentPresenter = new ContentPresenter
      {
        Content = imageModule,
        Margin = new Thickness(15, 0, 0, 0)
      };
      var container = new InlineUIContainer(contentPresenter) { BaselineAlignment = BaselineAlignment.Center };
      moduleBlock.Inlines.Add(container);

      Hyperlink hyperlink = new Hyperlink(new Run(moduleName.Text));
      hyperlink.OnEventC(Hyperlink.ClickEvent, new RoutedEventHandler((sender, args) =>
        myLocks.ExecuteOrQueueReadLock(lifetime, "NavigateFromPopup",
          () => myDescriptor.AddExternalModulesDependencies(new[] {projectFolderNode}, new[] {referencedModule}))));
      moduleBlock.Inlines.Add(hyperlink);

      // The row definition is added before the border is placed, so RowDefinitions.Count - 1 is
      // the index of this new row when Grid.Row is set.
      methodsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
      var rowBackground = light ? Brushes.Transparent : myAlternativeRowBackground;

      Border border = new Border
      {
        Background = rowBackground,
      };
      methodsGrid.AddChild(border);
      border.Set(Grid.RowProperty, methodsGrid.RowDefinitions.Count - 1);
      border.Set(Grid.ColumnProperty, 0);
      border.Child = moduleBlock;
    }

    /// <summary>
    /// Writes the caption "name • N type(s) inside" and later, asynchronously, a link to add
    /// missing items. NounUtil picks the word from the count, so a count of 1 gives "1 type inside"
    /// and 3 gives "3 types inside".
    /// </summary>
    private void RenderGroupCaption(ProjectFolderGroupNode projectFolderNode, Lifetime lifetime,
      List<ITypeElementNode> nodes, Grid popupGrid)
    {
      TextBlock caption = new TextBlock
      {
        HorizontalAlignment = HorizontalAlignment.Stretch,
        VerticalAlignment = VerticalAlignment.Bottom,
        Margin = new Thickness(15, 10, 10, 3)
      };

      var namePresenter = new RichTextPresenter(new RichText(projectFolderNode.Name))
      {
        FontSize = 16,
        Foreground = new SolidColorBrush(Color.FromRgb(0x65, 0x63, 0x62)),
        Margin = new Thickness(0, 0, 7, 0),
        Background = Brushes.Transparent,
        TextWrapping = TextWrapping.Wrap,
        HorizontalAlignment = HorizontalAlignment.Left,
        TextAlignment = TextAlignment.Left,
      };
      caption.Inlines.Add(namePresenter);
      caption.Inlines.Add("•");

      var nestedCount = GraphUtils.GetNestedItemsCount(projectFolderNode);
      var typesWord = NounUtil.ToPluralOrSingular("type", nestedCount);
      TextBlock countBlock = new TextBlock
      {
        Text = $"{nestedCount} {typesWord} inside",
        FontSize = 12,
        FontWeight = FontWeights.Bold,
        HorizontalAlignment = HorizontalAlignment.Left,
        TextAlignment = TextAlignment.Left,
        VerticalAlignment = VerticalAlignment.Center,
        Margin = new Thickness(7, 0, 7, 0)
      };
      caption.Inlines.Add(countBlock);

      // Assigned inside the task body and read by the continuation, which checks it for null so
      // that a task cancelled before assignment adds nothing.
      TypeElementsCollector collector = null;
      // The background task walks the project folder with a TypeElementsCollector seeded with the
      // type elements of the nodes already gathered. It takes a read lock, and its cancellation
      // predicate stops it when the lifetime ends or, off the UI thread, when a write lock is
      // requested.
      var task = myLocks.Tasks.Create(lifetime, () =>
        {
          var typeElements = nodes.SelectNotNull(node => node.TypeElement).ToJetHashSet();
          collector = new TypeElementsCollector(typeElements);
          projectFolderNode.ProjectFolder.Accept(collector);
        }, () => lifetime.IsTerminated || !myLocks.Dispatcher.CheckAccess() && myLocks.ContentModelLocks.IsWriteLockRequested,
        TaskCreationOptions.None, new TaskJetProperties() {TakeReadLock = true});
      // Runs on the guarded main-thread scheduler after the task. The caption was already added to
      // the grid synchronously below, so the "Add N missing item(s)" link is appended to the live
      // popup later, and only when the lifetime is alive and the collector found at least one
      // item.
      task.ContinueWith((task1) =>
      {
        if (lifetime.IsTerminated || collector == null || collector.ToAddCount == 0) return;

        caption.Inlines.Add("•");
        var itemsWord = NounUtil.ToPluralOrSingular("item", collector.ToAddCount);
        var hyperlink = new Hyperlink(new Run($"Add {collector.ToAddCount} missing {itemsWord}"));
        // The click adds the collector's TypeElements. The collector instance is captured, so the
        // click uses the elements gathered by this scan.
        hyperlink.OnEventC(Hyperlink.ClickEvent, new RoutedEventHandler((sender, args) =>
          myLocks.ExecuteOrQueueReadLock(lifetime, "Add all missing Types",
            () => myDescriptor.AddTypeElements(collector.TypeElements))));

        TextBlock addMissingBlock = new TextBlock
        {
          FontSize = 12,
          HorizontalAlignment = HorizontalAlignment.Left,
          TextAlignment = TextAlignment.Left,
          VerticalAlignment = VerticalAlignment.Center,
          Margin = new Thickness(7, 0, 0, 0)
        };
        addMissingBlock.Inlines.Add(hyperlink);
        caption.Inlines.Add(addMissingBlock);
      }, myLocks.Tasks.GuardedMainThreadScheduler);
      // The task is started only after its continuation is attached.
      myLocks.Tasks.Start(task);

      popupGrid.AddRowChild(string.Empty, caption);
    }

    /// <summary>
    /// Injection edges show the dependency's SourceDeclaredElement through the shared
    /// declared-element card in GetRichDeclaredElementPresentation.
    /// </summary>
    [NotNull]
    private UIElement GetInjectionDependencyContent(
      [NotNull] TypeElementsDependency dependency,
      [NotNull] TypesRelationEdge typeRelationEdge, Lifetime lifetime)
    {
      var injectedType = dependency.SourceDeclaredElement;
      return GetRichDeclaredElementPresentation(injectedType);
    }

    [NotNull]
    private UIElement GetReturnTypeDependencyContent(
      [NotNull] TypeElementsDependency dependency,
      [NotNull] TypesRelationEdge typeRelationEdge, Lifetime lifetime)
    {
      // The dependency must be a ReturnTypeDependency, or the assertion fails. An invalid source
      // or target type gives the invalid-element message.
      var returnTypeMember = dependency as ReturnTypeDependency;
      Assertion.AssertNotNull(returnTypeMember, "returnTypeMember != null");
      if (!dependency.TargetTypeElement.IsValid() || !dependency.SourceTypeElement.IsValid()) return GetInvalidElementConent();

      Grid popupGrid = new Grid
      {
        Background = myDefaultBackground,
        ShowGridLines = false,
        MinWidth = 450,
        MaxWidth = 1000,
        HorizontalAlignment = HorizontalAlignment.Stretch
      };

      popupGrid.AddRowChild(string.Empty, new TextBlock
      {
        Text = "Exposing APIs",
        FontSize = 12,
        Margin = new Thickness(15, 10, 10, 3),
        Background = Brushes.Transparent,
        Foreground = Brushes.Black,
        FontWeight = FontWeights.Bold,
      });

      var light = true;
      // Holds the dependency's type members, not a grid. If any single member is invalid, the
      // whole popup becomes the invalid-element message instead of just skipping that member.
      var methodsGrid = returnTypeMember.TypeMembers;
      
      // If any of this elements is invalid.
      if (methodsGrid.Any(member => !member.IsValid())) return GetInvalidElementConent();

      // MemberComparer removes repeated members so each appears once. Accessors are skipped. Each
      // remaining member gets its own striped row.
      foreach (var typeMember in methodsGrid.Distinct(DeclaredElementEqualityComparer.MemberComparer))
      {
        if (typeMember is IAccessor || !typeMember.IsValid()) continue;

        var rowBackground = light ? Brushes.Transparent : myAlternativeRowBackground;
        light = !light;

        TextBlock methodNameBlock = new TextBlock
        {
          Background = rowBackground,
          MinWidth = 450,
          MaxWidth = 1000,
          Margin = new Thickness(0, 3, 0, 3),
        };

        // Format reports through marking where the type part of the signature sits, and that span
        // alone is recoloured. For example, a type at offsets 12 to 18 gives length 6, and the
        // style is applied from offset 12.
        var language = typeMember.GetPresentationLanguage();
        var style = XmlDocPresenterUtil.MemberPresentationStyle;
        style.ShowTypeContainer = TypeContainerStyle.Short;
        RichText richText = DeclaredElementPresenter .Format(language, style, typeMember, EmptySubstitution.INSTANCE, out var marking);

        int length = marking.TypeRange.EndOffset - marking.TypeRange.StartOffset;
        richText.SetStyle(new TextStyle {ForegroundColor = System.Drawing.Color.FromArgb(199, 73, 204)}, marking.TypeRange.StartOffset, length);
        var typeElementsBlock = new RichTextPresenter(richText)
        {
          FontSize = 12,
          Background = Brushes.Transparent,
          Foreground = Brushes.Black,
          TextWrapping = TextWrapping.Wrap,
          HorizontalAlignment = HorizontalAlignment.Left,
          TextAlignment = TextAlignment.Left,
          Margin = new Thickness(15, 3, 10, 3),
        };
        methodNameBlock.Inlines.Add(typeElementsBlock);
        popupGrid.AddRowChild(string.Empty, methodNameBlock);
      }

      // Seven-pixel trailing spacer row after the member list.
      popupGrid.AddRowChild(string.Empty, new Label() {Height = 7, Background = Brushes.Transparent,});

      return popupGrid;
    }

    /// <summary>
    /// Tooltip for an edge that bundles several type relations between two diagram nodes. Under the
    /// caption, it adds one section per dependency kind in a fixed order: usages, aggregation,
    /// inheritance, constructor injection, return type. Each section header appears only when that
    /// kind has edges, and each section lists at most eight of them.
    /// </summary>
    [NotNull]
    public UIElement GetDummyEdgeToolTipContent(
      [ItemNotNull] IEnumerable<ITypesRelationEdge> diagramEdges,
      Lifetime lifetime,
      IDiagramGraphNode source,
      IDiagramGraphNode target)
    {
      Grid popupGrid = new Grid
      {
        Background = myDefaultBackground,
        ShowGridLines = false,
        MinWidth = 150,
        MaxWidth = 1500,
        HorizontalAlignment = HorizontalAlignment.Stretch,
        Margin = new Thickness(0, 0, 0, 0),
      };

      // Render caption
      RenderDummyEdgeCaption(lifetime, popupGrid, source, target, diagramEdges);

      
      // The edge sequence is materialized once with AsList. Each section then filters it by the
      // edge's Type.
      var orderedDependencies = diagramEdges.AsList();
      var usageEdges = orderedDependencies.Where(edge => edge.Type == TypeElementDependencyType.Usages);
      if (usageEdges.Any())
      {
        popupGrid.AddRowChild(string.Empty, new TextBlock
        {
          Text = "Usages",
          FontSize = 12,
          Margin = new Thickness(15, 3, 10, 3),
          Background = Brushes.Transparent,
          Foreground = Brushes.Black,
          FontWeight = FontWeights.Bold,
        });
      }
      // Usage edges are ordered by ascending usage count, so the first eight shown are those with
      // the fewest usages. For example, counts 5, 1 and 3 are listed as 1, 3, 5. The cast requires
      // every usages edge's Dependency to be a UsagesDependency.
      var orderedUsages = usageEdges
        .OrderBy(edge => ((UsagesDependency) edge.Dependency).Usages.Count)
        .ToList();

      // The descriptor's wrapper must be a TypeDependenciesDiagramWrapper, which is asserted. Each
      // section takes its arrow colour from that wrapper's edge styles.
      var wrapper = myDescriptor.JalsaTroWrapper as TypeDependenciesDiagramWrapper;
      Assertion.AssertNotNull(wrapper, "wrapper");
      
      PresentSpecificEdges(lifetime, orderedUsages, popupGrid, wrapper.DefaultWeightedEdgeColor);

      // Render aggregation dependunecies
      var aggregationEdges = orderedDependencies.Where(edge => edge.Type == TypeElementDependencyType.Aggregation).ToList();
      if (aggregationEdges.Any())
      {
        popupGrid.AddRowChild(string.Empty, new TextBlock
        {
          Text = "Aggregation Dependencies",
          FontSize = 12,
          Margin = new Thickness(15, 3, 10, 3),
          Background = Brushes.Transparent,
          Foreground = Brushes.Black,
          FontWeight = FontWeights.Bold,
        });
      }
      PresentSpecificEdges(lifetime, aggregationEdges, popupGrid, wrapper.AggregationEdgeStyle.Pen.Brush as SolidColorBrush);

      var inheritanceDependencies = orderedDependencies.Where(edge => edge.Type == TypeElementDependencyType.Inheritance).ToList();
      if (inheritanceDependencies.Any())
      {
        popupGrid.AddRowChild(string.Empty, new TextBlock
        {
          Text = "Inheritance",
          FontSize = 12,
          Margin = new Thickness(15, 3, 10, 3),
          Background = Brushes.Transparent,
          Foreground = Brushes.Black,
          FontWeight = FontWeights.Bold,
        });
      }
      PresentSpecificEdges(lifetime, inheritanceDependencies, popupGrid, wrapper.ImplementationEdgeStyle.Pen.Brush as SolidColorBrush);

      var injectionEdges = orderedDependencies.Where(edge => edge.Type == TypeElementDependencyType.Injection).ToList();
      if (injectionEdges.Any())
      {
        popupGrid.AddRowChild(string.Empty, new TextBlock
        {
          Text = "Constructor Injections",
          FontSize = 12,
          Margin = new Thickness(15, 3, 10, 3),
          Background = Brushes.Transparent,
          Foreground = Brushes.Black,
          FontWeight = FontWeights.Bold,
        });
      }
      PresentSpecificEdges(lifetime, injectionEdges, popupGrid, wrapper.InjectionTypeEdgeStyle.Pen.Brush as SolidColorBrush);

      var returnTypeDependencies = orderedDependencies.Where(edge => edge.Type == TypeElementDependencyType.ReturnType).ToList();
      if (returnTypeDependencies.Any())
      {
        popupGrid.AddRowChild(string.Empty, new TextBlock
        {
          Text = "Return Type Dependencies",
          FontSize = 12,
          Margin = new Thickness(15, 3, 10, 3),
          Background = Brushes.Transparent,
          Foreground = Brushes.Black,
          FontWeight = FontWeights.Bold,
        });
      }
      PresentSpecificEdges(lifetime, returnTypeDependencies, popupGrid, wrapper.ReturnTypeEdgeStyle.Pen.Brush as SolidColorBrush);

      popupGrid.AddRowChild(string.Empty, new Label()
      {
        Height = 7,
        Background = Brushes.Transparent,
      });

      // This path does not go through GetToolTipContent, so it builds the same one-pixel border
      // around the grid itself.
      return new Border
      {
        BorderThickness = new Thickness(1, 1, 1, 1),
        BorderBrush = new SolidColorBrush(Color.FromRgb(246, 241, 233)),
        Child = popupGrid
      };
    }

    /// <summary>
    /// Caption reading "Source depends on Target • Expand nested edges". Both names are links that
    /// navigate the diagram to the node.
    /// </summary>
    private void RenderDummyEdgeCaption(
      Lifetime lifetime, 
      Grid popupGrid,
      IDiagramGraphNode sourceNode,
      IDiagramGraphNode targetNode,
      [ItemNotNull] IEnumerable<ITypesRelationEdge> diagramEdges)
    {
      string sourceText = sourceNode.Name;
      string targetText = targetNode.Name;

      TextBlock textCaption = new TextBlock
      {
        HorizontalAlignment = HorizontalAlignment.Stretch,
        VerticalAlignment = VerticalAlignment.Bottom,
        Margin = new Thickness(15, 10, 10, 3)
      };
      var runSource = new Run(sourceText)
      {
        FontSize = 16,
        Background = Brushes.Transparent
      };
      var hyperlinkSource = new Hyperlink(runSource)
      {
        Foreground = new SolidColorBrush(Color.FromRgb(0x00, 0x9C, 0x00))
      };
      // Navigate with a node is DiagramDescriptorBase's; the descriptor's own Navigate takes a type
      // element.
      hyperlinkSource.OnEventC(Hyperlink.ClickEvent, new RoutedEventHandler((sender, args) => myLocks.ExecuteOrQueueReadLock(lifetime, "NavigateOnDiagram", () => myDescriptor.Navigate(sourceNode))));
      textCaption.Inlines.Add(hyperlinkSource);
      var runSpace = new Run(" depends on ")
      {
        FontSize = 16,
        Background = Brushes.Transparent,
        Foreground = new SolidColorBrush(Color.FromRgb(0x65, 0x63, 0x62))
      };
      textCaption.Inlines.Add(runSpace);
      var runTarget = new Run(targetText)
      {
        FontSize = 16,
        Background = Brushes.Transparent,
      };
      var hyperlinkTarget = new Hyperlink(runTarget)
      {
        Foreground = new SolidColorBrush(Color.FromRgb(0x00, 0x9C, 0x00))
      };
      hyperlinkTarget.OnEventC(Hyperlink.ClickEvent,new RoutedEventHandler((sender, args) =>myLocks.ExecuteOrQueueReadLock(lifetime, "NavigateOnDiagram", () => myDescriptor.Navigate(targetNode))));
      textCaption.Inlines.Add(hyperlinkTarget);
      textCaption.Inlines.Add(new TextBlock
      {
        Text = "•",
        Margin = new Thickness(7, 0, 0, 0),
      });

      var expandTextBlock = new TextBlock
      {
        FontSize = 12,
        Margin = new Thickness(7, 0, 0, 0),
        TextWrapping = TextWrapping.Wrap,
        HorizontalAlignment = HorizontalAlignment.Left
      };
      var run = new Run("Expand nested edges");
      var hyperlink = new Hyperlink(run);
      // The expand link hands every bundled edge to ExpandEdges under a read lock bound to the
      // popup lifetime.
      hyperlink.OnEventC(Hyperlink.ClickEvent,new RoutedEventHandler((sender, args) =>myLocks.ExecuteOrQueueReadLock(lifetime, "Expand", () =>  ExpandEdges(diagramEdges, lifetime))));

      expandTextBlock.Inlines.Add(hyperlink);
      textCaption.Inlines.Add(expandTextBlock);
      popupGrid.AddRowChild(string.Empty, textCaption);

    }

    /// <summary>
    /// For each edge, collects the chain of group nodes above both endpoints into one hash set, so
    /// a shared parent is expanded only once, and collects both endpoints for selection. After
    /// expanding each parent, selection of the endpoints is queued rather than run immediately.
    /// </summary>
    private void ExpandEdges(IEnumerable<ITypesRelationEdge> diagramEdges, Lifetime lifetime)
    {
      JetHashSet<IDiagramGroupNode> parents = new JetHashSet<IDiagramGroupNode>();
      JetHashSet<IDiagramGraphNode> itemsToSelect = new JetHashSet<IDiagramGraphNode>();
      var wrapper = myDescriptor.JalsaTroWrapper;
      foreach (var edge in diagramEdges)
      {
        var source = edge.Source;
        List<IDiagramGroupNode> parentsSource = new List<IDiagramGroupNode>();
        wrapper.ViewModelGraph.GetParentsChain(source, parentsSource);
        parents.AddRange(parentsSource);
        itemsToSelect.Add(source);
        
        var target = edge.Target;
        List<IDiagramGroupNode> parentsTarget = new List<IDiagramGroupNode>();
        wrapper.ViewModelGraph.GetParentsChain(target, parentsTarget);
        parents.AddRange(parentsTarget);
        itemsToSelect.Add(target);
      }

      foreach (var parent in parents)
      {
        wrapper.ExpandItem(parent);
      }
      
      // Selection is queued to run 100 milliseconds later on the popup lifetime instead of
      // directly after the expand calls.
      myLocks.QueueAt(lifetime, "Select expanded", TimeSpan.FromMilliseconds(100), () => wrapper.Select(itemsToSelect));
    }

    /// <summary>
    /// Does nothing for an empty list. Otherwise it adds a three-column grid to the popup before
    /// filling it, then draws one row per edge. After eight rows it adds a "..." line to the popup
    /// under the grid and stops. For example, 12 edges give 8 rows and "...".
    /// </summary>
    private void PresentSpecificEdges(Lifetime lifetime, ICollection<ITypesRelationEdge> orderedUsages, Grid popupGrid, SolidColorBrush arrowColor)
    {
      if (orderedUsages.Count == 0) return;
      Grid methodsGrid = new Grid
      {
        Background = Brushes.Transparent,
        HorizontalAlignment = HorizontalAlignment.Stretch,
        Margin = new Thickness(0, 3, 0, 3)
      };
      
      methodsGrid.ColumnDefinitions.Add(new ColumnDefinition());
      methodsGrid.ColumnDefinitions.Add(new ColumnDefinition{ Width = new GridLength(30)});
      methodsGrid.ColumnDefinitions.Add(new ColumnDefinition());
      popupGrid.AddRowChild(string.Empty, methodsGrid);

      var showedInEdges = 0;
      var light = true;
      foreach (var edge in orderedUsages)
      {
        if (showedInEdges >= 8)
        {
          TextBlock moreText = new TextBlock
          {
            Background = Brushes.Transparent,
            Foreground = Brushes.DimGray,
            FontStyle = FontStyles.Normal,
            Text = "...",
            Margin = new Thickness(35, 0, 0, 0),
          };
          popupGrid.AddRowChild(string.Empty, moreText);

          return;
        }
        PresentSpecificEdge(edge, arrowColor, methodsGrid, lifetime, light);
        light = !light;

        showedInEdges++;
      }
    }

    /// <summary>
    /// Draws one edge as "icon Source → icon Target". The arrow uses the section's edge colour. All
    /// three cells share the row's stripe colour.
    /// </summary>
    private void PresentSpecificEdge(
      ITypesRelationEdge edge,
      SolidColorBrush defaultWeightedEdgeColor,
      Grid nestedGrid, Lifetime lifetime, bool light)
    {
      var typeMember1 = edge.Source.TypeElement;
      var typeMember2 = edge.Target.TypeElement;

      // If either endpoint has no type element, no row is drawn, but the caller still flips the
      // stripe and counts the edge toward the cap of eight.
      if (typeMember1 == null || typeMember2 == null) return;
      var solution = typeMember1.GetSolution();

      var imageMethod1 = solution.GetComponent<PsiIconManager>().GetImage(typeMember1);
      var imageMethod2 = solution.GetComponent<PsiIconManager>().GetImage(typeMember2);

      TextBlock methodNameBlock = new TextBlock
      {
        HorizontalAlignment = HorizontalAlignment.Left,
        Margin = new Thickness(0, 0, 0, 0),
      };

      var contentPresenter1 = new ContentPresenter
      {
        Content = imageMethod1,
        Margin = new Thickness(15, 0, 0, 0)
      };
      var container1 = new InlineUIContainer(contentPresenter1) { BaselineAlignment = BaselineAlignment.Center };
      methodNameBlock.Inlines.Add(container1);

      var language = typeMember1.GetPresentationLanguage();
      RichText text1 =
        DeclaredElementPresenter.Format(language, PresenterStyles.TypeElementPresenterStyle, typeMember1,
          out var marking);
      methodNameBlock.Inlines.Add(text1.Text);
      var dropArrow = new TextBlock
      {
        Text = " → ",
        Foreground = defaultWeightedEdgeColor,
        HorizontalAlignment = HorizontalAlignment.Right
      };
      methodNameBlock.Inlines.Add(dropArrow);

      language = typeMember2.GetPresentationLanguage();
      var text2 = DeclaredElementPresenter.Format(language, PresenterStyles.TypeElementPresenterStyle, typeMember2,
        out marking);
      
      // Start to draw 2nd method
      TextBlock methodNameBlock2 = new TextBlock
      {
        HorizontalAlignment = HorizontalAlignment.Left,
        Margin = new Thickness(0, 0, 20, 0),
      };

      var contentPresenter2 = new ContentPresenter
      {
        Content = imageMethod2,
        Margin = new Thickness(5, 0, 5, 0)
      };
      var container2 = new InlineUIContainer(contentPresenter2) { BaselineAlignment = BaselineAlignment.Center };
      methodNameBlock2.Inlines.Add(container2);
      methodNameBlock2.Append(text2);
      // Row layout: column 0 holds the source with the arrow, column 1 is a 30-pixel filler, and
      // column 2 holds the target. Each cell is its own Border with the same background so the
      // stripe spans the whole row.
      nestedGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
      var rowBackground = light ? Brushes.Transparent : myAlternativeRowBackground;
      Border border1 = new Border
      {
        Background = rowBackground,
        Child = methodNameBlock
      };
      nestedGrid.AddChild(border1);
      border1.Set(Grid.ColumnProperty, 0);
      border1.Set(Grid.RowProperty, nestedGrid.RowDefinitions.Count - 1);

      Border separator = new Border
      {
        Background = rowBackground,
        Margin = new Thickness(0, 0, 0, 0),
        Child = methodNameBlock2
      };

      nestedGrid.AddChild(separator);
      separator.Set(Grid.ColumnProperty, 2);
      separator.Set(Grid.RowProperty, nestedGrid.RowDefinitions.Count - 1);

      Border border2 = new Border
      {
        Background = rowBackground,
      };
      nestedGrid.AddChild(border2);
      border2.Set(Grid.ColumnProperty, 1);
      border2.Set(Grid.RowProperty, nestedGrid.RowDefinitions.Count - 1);
      return;
    }

    /// <summary>
    /// Type node tooltip. Sections are added in order: caption, XML doc, base types, immediate
    /// inheritors, constructor injections, references, then usages, which are skipped for compiled
    /// elements. A type node without a type element gives the invalid-element message.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    private UIElement GetTypeElementNodeContent([NotNull] ITypeElementNode typeElementNode, Lifetime lifetime)
    {
      var typeElement = typeElementNode.TypeElement;

      // If something wrong
      if (typeElement == null) return GetInvalidElementConent();

      Grid popupGrid = new Grid
      {
        Background = myDefaultBackground,
        ClipToBounds = true,
        ShowGridLines = false,
        MinWidth = 450,
        MaxWidth = 1000,
        HorizontalAlignment = HorizontalAlignment.Stretch
      };

      // Render caption
      RenderCaption(typeElement, popupGrid, lifetime);

      // Render XML doc section
      var xmlDoc = typeElement.GetXMLDoc(true);
      if (xmlDoc != null)
      {
        // The type's XML doc is rendered to rich text and leading whitespace is trimmed before it
        // is shown in its own row.
        var contentPresenter = XmlDocRichTextPresenter.Run(xmlDoc, false, KnownLanguage.ANY, typeElement.Module);
        TextBlock textBlock = new TextBlock
        {
          Margin = new Thickness(15, 3, 10, 3),
          HorizontalAlignment = HorizontalAlignment.Stretch,
          VerticalAlignment = VerticalAlignment.Bottom
        };
        var text = contentPresenter.RichText.TrimStart();
        RichTextPresenter textDisplayer = new RichTextPresenter(text)
        {
          FontSize = 12,
          Margin = new Thickness(0, 0, 0, 0),
          Background = Brushes.Transparent,
          Foreground = Brushes.Black,
        };
        textBlock.Inlines.Add(textDisplayer);
        popupGrid.AddRowChild(string.Empty, textBlock);
      }

      // Render base types
      RenderBaseTypes(typeElement, popupGrid, lifetime);
      
      // Render Inheritors
      RenderInheritors(typeElement, popupGrid, lifetime);
      
      // Render Constructor injections
      RenderInjections(typeElement, popupGrid, lifetime);
      
      // Render References
      RenderReferences(typeElement, popupGrid, lifetime);

      // Render usages
      if (!(typeElement is ICompiledElement)) RenderUsages(typeElement, popupGrid, lifetime);
      // Ten-pixel bottom padding. Rows added later by the asynchronous usages search are appended
      // after this spacer.
      popupGrid.AddRowChild(string.Empty, new Grid
      {
        Height = 10,
        Background = Brushes.Transparent,
      });

      return popupGrid;
    }

    /// <summary>
    /// Shared fallback content: a fixed bold red message asking to refresh the diagram. Builders
    /// return it when their input is missing or no longer valid.
    /// </summary>
    private UIElement GetInvalidElementConent()
    {
      const string message = "This element is invalid. Perhaps it was modified or removed. Try to refresh the diagram";
      var popup = new Grid
      {
        Background = myDefaultBackground,
        ShowGridLines = false,
        MinWidth = 450,
        MaxWidth = 1000,
        HorizontalAlignment = HorizontalAlignment.Stretch
      };
      var text = new TextBlock
      {
        HorizontalAlignment = HorizontalAlignment.Stretch,
        VerticalAlignment = VerticalAlignment.Bottom,
        Margin = new Thickness(3, 5, 5, 10),
        Background = myDefaultBackground,
        Text = message,
        Foreground = Brushes.IndianRed,
        FontWeight = FontWeights.Bold,
      };
      popup.AddRowChild(string.Empty, text);
      return popup;
    }

    /// <summary>
    /// Lists the type's constructor-injection targets as comma-separated links under a "Constructor
    /// dependencies" header. Nothing, not even the header, is added when the type has no dependency
    /// entry or no valid injection target.
    /// </summary>
    private void RenderInjections([NotNull] ITypeElement typeElement, [NotNull] Grid popupGrid,
      Lifetime lifetime)
    {
      var isInjectionDependencyShown = false;
      TextBlock injectionsBlock = new TextBlock
      {
        Margin = new Thickness(15, 3, 10, 3),
        TextWrapping = TextWrapping.Wrap
      };
      var typeDependencies = myDescriptor.TypeDependenciesGraph.Store.GetTypeDependencies(typeElement);
      if (typeDependencies == null) return;
      var firstInjectionDependency = true;
      var allParamaters = new List<ITypeElement>();
      foreach (var typeElementsDependency in typeDependencies.TargetsToDependenciesMap.Values)
      {
        if (typeElementsDependency.Type != TypeElementDependencyType.Injection) continue;
        var targetTypeElement = typeElementsDependency.TargetTypeElement;

        if (!targetTypeElement.IsValid()) continue;
        allParamaters.Add(targetTypeElement);
        if (!isInjectionDependencyShown)
        {
          // The header is added lazily at the first valid target. Its "Add all" closure captures
          // allParamaters, which the loop keeps filling, so a click adds every target collected by
          // then.
          AddSectionWithOneHyperlink(popupGrid, lifetime, () => myDescriptor.AddTypeElements(allParamaters),
            "Constructor dependencies",
            "Add all");
          isInjectionDependencyShown = true;
        }

        Hyperlink hyperlink = new Hyperlink(new Run
        {
          Text = targetTypeElement.ShortName,
          FontStyle = FontStyles.Normal
        });
        // Clicking a target navigates to this popup's type when the target is already on the
        // diagram, and then adds the target.
        hyperlink.OnEventC(Hyperlink.ClickEvent,new RoutedEventHandler((sender,args) => myLocks.ExecuteOrQueueReadLock(lifetime, "Add Parameter", () =>
          {
            if (myDescriptor.DisplayedElements.Contains(targetTypeElement)) myDescriptor.Navigate(typeElement);
            myDescriptor.AddTypeElements(new[] { targetTypeElement });
          })));

        // Separators go before every link except the first, giving "A, B, C".
        if (!firstInjectionDependency) injectionsBlock.Append(", ");
        firstInjectionDependency = false;
        injectionsBlock.Append(hyperlink);
      }

      if (isInjectionDependencyShown) popupGrid.AddRowChild(string.Empty, injectionsBlock);
    }

    /// <summary>
    /// Shows a "Searching for Usages..." line and an indeterminate progress bar, runs the usage
    /// search in a background task, and then replaces both with the result list on the main thread.
    /// </summary>
    private void RenderUsages([NotNull] ITypeElement typeElement, [NotNull] Grid popupGrid, Lifetime lifetime)
    {
      var usages = new JetHashSet<ITypeElement>();
      TextBlock textBlockFindingUsages = new TextBlock
      {
        FontSize = 12,
        Margin = new Thickness(10, 0, 5, 5),
        Background = Brushes.Transparent,
        Foreground = Brushes.Black,
        FontWeight = FontWeights.Bold,
      };
      textBlockFindingUsages.Inlines.Add(new Run() { Text = "Searching for Usages...", FontWeight = FontWeights.Bold });
      popupGrid.AddRowChild(string.Empty, textBlockFindingUsages);
      var progress = new JetProgressBar
      {
        IsIndeterminate = true, Style = myProgressBarStyle,
        Margin = new Thickness(10, 0, 5, 10),
        MaxWidth = 300,
        Visibility = Visibility.Visible
      };
     popupGrid.AddRowChild(string.Empty, progress);

      // With a lifetime that has already ended, the placeholder rows stay and no search is
      // started.
      if (lifetime.IsTerminated) return;
      // The current compilation context is captured so the background search and later main-thread
      // code resolve in the same context.
      var context = CompilationContextCookie.GetContext();
      
      var task = myLocks.Tasks.Create(lifetime, () =>
      {
        using (CompilationContextCookie.GetOrCreate(context))
          try
          {
            // Runs a FIND_USAGES search over the type's own search domain, synchronously inside
            // the task. Each occurrence is mapped to its containing type and kept only if that
            // still resolves to a valid ITypeElement. The hash set removes duplicates, so ten
            // usages inside one class give one entry.
            var searchRequest = new SearchDeclaredElementUsagesRequest(typeElement,
              SearchPattern.FIND_USAGES,
              typeElement.GetSearchDomain());
            var searchResult = searchRequest.Search(NullProgressIndicator.Instance);
            foreach (var occurrence in searchResult)

            {
              var occ = occurrence.GetTypeElement() as IDeclaredElementEnvoy;
              if (occ != null)
                if (occ.GetValidDeclaredElement() is ITypeElement ps)
                  usages.Add(ps);
            }
          }
          catch (Exception exception)
          {
            exception.ToString();
          }
      }, () => lifetime.IsTerminated || !myLocks.Dispatcher.CheckAccess() && myLocks.ContentModelLocks.IsWriteLockRequested,
        TaskCreationOptions.None , new TaskJetProperties() {TakeReadLock = true});
       // The continuation runs on the guarded main-thread scheduler and then takes a read lock
       // before touching PSI again.
       task.ContinueWith((task1) =>
      {
        if (lifetime.IsTerminated) return;
        myLocks.ExecuteOrQueueReadLock(lifetime, "RenderUsages",
          () =>
          {
            using (CompilationContextCookie.GetOrCreate(context))
            {
              // The placeholder text and progress bar are removed from the grid before the result
              // rows are appended.
              popupGrid.RowDefinitions.RemoveAt(popupGrid.RowDefinitions.Count - 1);
              popupGrid.Children.Remove(textBlockFindingUsages);
              popupGrid.Children.Remove(progress);
              RenderUsagesCore(typeElement, popupGrid, usages, lifetime);
            }
          });
      }, myLocks.Tasks.GuardedMainThreadScheduler);
      myLocks.Tasks.Start(task);
    }

    /// <summary>
    /// Shows types that use this type, with a module column. Nothing is added when the search found
    /// no usages or when the type has no dependency entry.
    /// </summary>
    private void RenderUsagesCore([NotNull] ITypeElement typeElement, [NotNull] Grid popupGrid,
      [NotNull] [ItemNotNull] ICollection<ITypeElement> usages, Lifetime lifetime)
    {
      if (usages.Count == 0) return;

      Grid methodsGrid = new Grid
      {
        Background = Brushes.Transparent,
        HorizontalAlignment = HorizontalAlignment.Stretch,
        Margin = new Thickness(0, 0, 0, 10)
      };
      methodsGrid.ColumnDefinitions.Add(new ColumnDefinition());
      methodsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
      methodsGrid.ColumnDefinitions.Add(new ColumnDefinition());

      var typeDependencies = myDescriptor.TypeDependenciesGraph.Store.GetTypeDependencies(typeElement);
      if (typeDependencies == null) return;

      // The context is captured again so the click handlers restore it when they run later.
      var context = CompilationContextCookie.GetContext();

      // Header with two links: one adds every found using type to the diagram, and the other
      // reruns the search and opens the results in the Find Results window.
      AddSectionWithTwoHyperlinks(popupGrid, lifetime,
        () =>
        {
          using (CompilationContextCookie.GetOrCreate(context))
            myDescriptor.AddTypeElements(usages);
        },
        "Add All Usages to the Diagram",
        "Show all usages in Find Results window",
        () =>
        {
          using (CompilationContextCookie.GetOrCreate(context))
          {
            const SearchPattern searchPattern = SearchPattern.FIND_USAGES;
            var declaredElementSearchRequest = new SearchDeclaredElementUsagesRequest(typeElement,
              searchPattern,
              typeElement.GetSearchDomain());
            var searchResult = declaredElementSearchRequest.Search();

            var descriptor = new SearchUsagesDescriptor(declaredElementSearchRequest, searchResult);
            FindResultsBrowserUtil.ShowResults(descriptor);
          }
        }, "Usages");

      var renderedUsagesNumber = 0;
      var light = true;
      foreach (var targetTypeElement in usages)
      {
        // Once the rendered counter exceeds TypeUsagesLimit, a single label with the remaining
        // count replaces the rest of the list and the loop ends.
        if (renderedUsagesNumber > TypeUsagesLimit)
        {
          string title = $"And {usages.Count - TypeUsagesLimit} more usages";
          var moreLabel = new Label
          {
            Background = Brushes.Transparent,
            Foreground = Brushes.DimGray,
            FontStyle = FontStyles.Normal,
            Content = title,
            Margin = new Thickness(25, 2, 2, 3),
          };
          methodsGrid.AddRowChild(string.Empty, moreLabel);
          break;
        }

        var clrTypeName = targetTypeElement.GetClrName();
        // Predefined types are skipped and do not count toward the cap.
        if (PredefinedType.IsPredefinedType(clrTypeName)) continue;

        var name = targetTypeElement.ShortName;
        Hyperlink hyperlink = new Hyperlink(new Run {Text = name, FontStyle = FontStyles.Normal});
        // Types already on the diagram are shown in green. The flag is captured at render time and
        // decides the click behaviour.
        var isAlreadyDisplayed = myDescriptor.DisplayedElements.Contains(targetTypeElement);
        if (isAlreadyDisplayed)
          hyperlink.Foreground = Brushes.Green;
        // For a type already on the diagram, the click first navigates to this popup's type, then
        // adds the clicked type.
        var handler = new RoutedEventHandler((sender, args) => myLocks.ExecuteOrQueueReadLock(lifetime, "Add Usage", () =>
        {
          using (CompilationContextCookie.GetOrCreate(context))
          {
            if (isAlreadyDisplayed)
              myDescriptor.Navigate(typeElement);
            myDescriptor.AddTypeElements(new[] {targetTypeElement});
          }
        }));

        TextBlock textBlock = new TextBlock
        {
          HorizontalAlignment = HorizontalAlignment.Left,
          Margin = new Thickness(0, 1, 0, 1)
        };
        hyperlink.OnEventC(Hyperlink.ClickEvent,handler);

        var imageTypeElement = targetTypeElement.GetSolution().GetComponent<PsiIconManager>()
          .GetImage(targetTypeElement);
        if (imageTypeElement != null)
        {
          var contentPresenter = new ContentPresenter()
          {
            Content = imageTypeElement,
            Margin = new Thickness(15, 0, 0, 0)
          };
          var container = new InlineUIContainer(contentPresenter) { BaselineAlignment = BaselineAlignment.Center };
          textBlock.Inlines.Add(container);
        }

        textBlock.Append(hyperlink);
        methodsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

        var rowBackground = light ? Brushes.Transparent : myAlternativeRowBackground;
        light = !light;

        Border border = new Border
        {
          Background = rowBackground,
          Child = textBlock
        };
        methodsGrid.AddChild(border);
        border.Set(Grid.ColumnProperty, 0);
        border.Set(Grid.RowProperty, methodsGrid.RowDefinitions.Count - 1);

        Border separator = new Border
        {
          Background = rowBackground
        };

        methodsGrid.AddChild(separator);
        separator.Set(Grid.ColumnProperty, 1);
        separator.Set(Grid.RowProperty, methodsGrid.RowDefinitions.Count - 1);

        TextBlock namespaceTextBlock = new TextBlock
        {
          HorizontalAlignment = HorizontalAlignment.Right,
          TextAlignment = TextAlignment.Right,
          Margin = new Thickness(0, 0, 10, 0)
        };

        // The module column requires a containing project module, which is asserted, and shows its
        // name and icon right-aligned.
        var module = targetTypeElement.Module.ContainingProjectModule;
        Assertion.AssertNotNull(module, "module");
        RichText richText = new RichText(GotoMenuItemUtil.GetModuleName(module));
        var imageModule = Shell.Instance.GetComponent<ProjectModelElementPresentationService>().GetIcon(module);
        Run namespaceAndProjectRun = new Run(richText.Text)
        {
          Foreground = Brushes.DarkGray,
        };

        var contentPresenterModule = new ContentPresenter()
        {
          Content = imageModule,
          Margin = new Thickness(10, 0, 0, 0)
        };
        var containerModule = new InlineUIContainer(contentPresenterModule) { BaselineAlignment = BaselineAlignment.Center };

        namespaceTextBlock.Inlines.Add(namespaceAndProjectRun);
        namespaceTextBlock.Inlines.Add(containerModule);

        Border namespaceBorder = new Border
        {
          Background = rowBackground,
          Child = namespaceTextBlock
        };

        methodsGrid.AddChild(namespaceBorder);
        namespaceBorder.Set(Grid.ColumnProperty, 2);
        namespaceBorder.Set(Grid.RowProperty, methodsGrid.RowDefinitions.Count - 1);

        renderedUsagesNumber++;
      }

      popupGrid.AddRowChild(string.Empty, methodsGrid);
    }

    /// <summary>
    /// Caption row with the formatted type signature and a "Go to declaration" link. An invalid
    /// type is shown as "INVALID ELEMENT", but the link is still added.
    /// </summary>
    private void RenderCaption([NotNull] ITypeElement typeElement, [NotNull] Grid popupGrid, Lifetime lifetime)
    {
      var language = typeElement.GetPresentationLanguage();
      // Uses the member presentation style with the type container shown in short form.
      var style = XmlDocPresenterUtil.MemberPresentationStyle;
      style.ShowTypeContainer = TypeContainerStyle.Short;
      RichText richText = typeElement.IsValid()
        ? DeclaredElementPresenter.Format(language, style, typeElement, EmptySubstitution.INSTANCE, out var marking)
        : new RichText("INVALID ELEMENT");

      TextBlock caption = new TextBlock
      {
        HorizontalAlignment = HorizontalAlignment.Stretch,
        VerticalAlignment = VerticalAlignment.Bottom,
        Margin = new Thickness(15, 10, 10, 3)
      };

      var typeElementsBlock = new RichTextPresenter(richText)
      {
        FontSize = 16,
        Margin = new Thickness(0, 0, 7, 0),
        Background = Brushes.Transparent,
        Foreground = new SolidColorBrush(Color.FromRgb(0x65, 0x63, 0x62)),
        TextWrapping = TextWrapping.Wrap,
        HorizontalAlignment = HorizontalAlignment.Left,
        TextAlignment = TextAlignment.Left,
      };

      caption.Inlines.Add(typeElementsBlock);
      caption.Inlines.Add("•");

      TextBlock goToDeclarationBlock = new TextBlock
      {
        FontSize = 12,
        HorizontalAlignment = HorizontalAlignment.Right,
        TextAlignment = TextAlignment.Right,
        VerticalAlignment = VerticalAlignment.Center,
        Margin = new Thickness(7, 0, 0, 0),
      };
      var hyperlink = new Hyperlink(new Run("Go to declaration"));
      hyperlink.OnEventC(Hyperlink.ClickEvent,
        new RoutedEventHandler((sender, args) =>
          myLocks.ExecuteOrQueueReadLock(lifetime, "Go to Declaratinon", () => typeElement.Navigate(true))));
      goToDeclarationBlock.Inlines.Add(hyperlink);
      caption.Inlines.Add(goToDeclarationBlock);
      popupGrid.AddRowChild(string.Empty, caption);
    }


    /// <summary>
    /// Lists every base type reachable from this type, not only immediate ones, as comma-separated
    /// links. Immediate bases are shown in bold. The header with "Add all Base Types" appears only
    /// when at least one base is found.
    /// </summary>
    private void RenderBaseTypes([NotNull] ITypeElement typeElement, [NotNull] Grid popupGrid, Lifetime lifetime)
    {
      bool captionShown = false;
      TextBlock baseTypesBlock = new TextBlock
      {
        Margin = new Thickness(15, 3, 10, 3),
        TextWrapping = TextWrapping.Wrap
      };
      var isFirst = true;

      var allBaseTypes = new JetHashSet<ITypeElement>();
      // SearchAllBaseElements walks the base graph depth first. This callback returns false to
      // stop descent, which happens for a type already seen and for the object class, so shared
      // bases are listed once.
      SearchAllBaseElements(typeElement.GetPsiServices().Finder, typeElement, 0,
        delegate(IDeclaredElement element, int level)
        {
          var currentElement = element as ITypeElement;
          if (allBaseTypes.Contains(element)) return false;
          if (currentElement.IsObjectClass()) return false;
          if (!captionShown)
          {
            AddSectionWithOneHyperlink(popupGrid, lifetime, () => myDescriptor.AddTypeElements(allBaseTypes),
              "Base Types",
              "Add all Base Types");
            captionShown = true;
          }

          allBaseTypes.Add(currentElement);

          Run run = new Run {Text = element.ShortName, FontStyle = FontStyles.Normal};
          // Level 0 means an immediate base of this type, so those names are bold.
          if (level == 0) run.FontWeight = FontWeights.Bold;
          Hyperlink hyperlink = new Hyperlink(run);
          hyperlink.OnEventC(Hyperlink.ClickEvent,new RoutedEventHandler((sender, args) => 
            myLocks.ExecuteOrQueueReadLock(lifetime, "Add base type", () =>
          {
            if (myDescriptor.DisplayedElements.Contains(currentElement))
              myDescriptor.Navigate(typeElement);
            myDescriptor.AddTypeElements(new[] {currentElement});
          })));

          if (!isFirst) baseTypesBlock.Append(", ");
          isFirst = false;

          baseTypesBlock.Append(hyperlink);
          return true;
        });

      if (captionShown) popupGrid.AddRowChild(string.Empty, baseTypesBlock);
    }
  
    /// <summary>
    /// Adds a caption row "section • link". The link runs the handler under a read lock bound to
    /// the given lifetime.
    /// </summary>
    private void AddSectionWithOneHyperlink(
      [NotNull] Grid popupGrid, 
      Lifetime lifetime, 
      Action hyperlinkOnClickHandler, 
      [NotNull] string sectionName, 
      [NotNull] string hyperlinkText)
    {
      TextBlock caption = new TextBlock
      {
        HorizontalAlignment = HorizontalAlignment.Stretch,
        VerticalAlignment = VerticalAlignment.Bottom,
        Margin = new Thickness(15, 3, 10, 3)
      };
      var richText = new RichText(sectionName);

      var jetTextBox = new RichTextPresenter(richText)
      {
        FontSize = 12,
        Margin = new Thickness(0, 0, 7, 0),
        FontWeight = FontWeights.Bold,
        Background = Brushes.Transparent,
        TextWrapping = TextWrapping.Wrap,
        HorizontalAlignment = HorizontalAlignment.Left,
        TextAlignment = TextAlignment.Left,
      };
      caption.Inlines.Add(jetTextBox);
      caption.Inlines.Add("•");

      TextBlock addAllHyperlink = new TextBlock
      {
        FontSize = 12,
        HorizontalAlignment = HorizontalAlignment.Right,
        TextAlignment = TextAlignment.Right,
        VerticalAlignment = VerticalAlignment.Center,
        Margin = new Thickness(7, 0, 0, 0)
      };
      var hyperlink = new Hyperlink(new Run(hyperlinkText));
      hyperlink.OnEventC(Hyperlink.ClickEvent,
        new RoutedEventHandler((sender, args) => {
          myLocks.ExecuteOrQueueReadLock(lifetime, "Add all Base Types", hyperlinkOnClickHandler);
        }));
      addAllHyperlink.Inlines.Add(hyperlink);
      caption.Inlines.Add(addAllHyperlink);

      popupGrid.AddRowChild(string.Empty, caption);
    }

    /// <summary>
    /// Lists immediate inheritors found by the finder in the type's search domain and filtered by
    /// TypeDependenciesUtil.FilterElements. Nothing is added for the object class or when no
    /// inheritor remains.
    /// </summary>
    private void RenderInheritors(ITypeElement typeElement, Grid popupGrid, Lifetime lifetime)
    {
      if (typeElement.IsObjectClass()) return;
      var isInheritorsShown = false;
      TextBlock inheritorsBlock = new TextBlock
      {
        Margin = new Thickness(15, 3, 10, 3),
        TextWrapping = TextWrapping.Wrap
      };
      var finder = typeElement.GetPsiServices().Finder;
      var immediateInheritors = new List<ITypeElement>();
      immediateInheritors.AddRange(finder.FindImmediateInheritors(typeElement, typeElement.GetSearchDomain(), NullProgressIndicator.Instance));
      immediateInheritors = TypeDependenciesUtil.FilterElements(immediateInheritors);

      var firstInheritor = true;
      var showedInheritors = 0;
      foreach (var inheritor in immediateInheritors)
      {
        // After 71 names, the list ends with ", ... (N total)", where N is the full filtered
        // count.
        if (showedInheritors > 70)
        {
          string text = $", ... ({immediateInheritors.Count} total)";
          inheritorsBlock.Inlines.Add(text);
          break;
        }
        showedInheritors++;
        if (!isInheritorsShown)
        {
          // "Add all immediate inheritors" adds the whole filtered list, including names past the
          // display cap.
          AddSectionWithOneHyperlink(popupGrid, lifetime, () => myDescriptor.AddTypeElements(immediateInheritors),
            "Immediate inheritors", "Add all immediate inheritors");
          isInheritorsShown = true;
        }

        Hyperlink hyperlink = new Hyperlink(new Run
        {
          Text = inheritor.ShortName,
          FontStyle = FontStyles.Normal
        });
        hyperlink.OnEventC(Hyperlink.ClickEvent,new RoutedEventHandler((sender, args) => myLocks.ExecuteOrQueueReadLock(lifetime, "Add inheritor", () =>
          {
            if (myDescriptor.DisplayedElements.Contains(inheritor))
              myDescriptor.Navigate(typeElement);
            myDescriptor.AddTypeElements(new[] {inheritor});
          })));

        if (!firstInheritor) inheritorsBlock.Append(", ");
        firstInheritor = false;
        inheritorsBlock.Append(hyperlink);
      }

      if (isInheritorsShown) popupGrid.AddRowChild(string.Empty, inheritorsBlock);
    }

    /// <summary>
    /// Lists the types this type uses, taken from its valid usages dependencies in the store, with
    /// usage counts and module names. The section header appears whenever the type has a dependency
    /// entry, even if no valid target remains.
    /// </summary>
    private void RenderReferences([NotNull] ITypeElement typeElement, [NotNull] Grid popupGrid, Lifetime lifetime)
    {
      Grid methodsGrid = new Grid
      {
        Background = Brushes.Transparent,
        HorizontalAlignment = HorizontalAlignment.Stretch,
        Margin = new Thickness(0, 0, 0, 3)
      };
      methodsGrid.ColumnDefinitions.Add(new ColumnDefinition());
      methodsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
      methodsGrid.ColumnDefinitions.Add(new ColumnDefinition());

      var typeDependencies = myDescriptor.TypeDependenciesGraph.Store.GetTypeDependencies(typeElement);
      if (typeDependencies == null) return;


      var typeElementsDependencies = typeDependencies.TargetsToDependenciesMap.Values
        .OfType<UsagesDependency>()
        .Where(dependency => dependency.TargetTypeElement.IsValid()).ToList();


      var context = CompilationContextCookie.GetContext();

      // The first link adds every listed target to the diagram. The second runs a referenced-code
      // search for this type and shows it in Find Results.
      AddSectionWithTwoHyperlinks(popupGrid, lifetime,
        () =>
        {
          using (CompilationContextCookie.GetOrCreate(context))
          {
            var typeElements = typeElementsDependencies
              .Select(dependency => dependency.TargetTypeElement).ToList();

            myDescriptor.AddTypeElements(typeElements);
          }
        },
        "Add all used types to the diagram",
        "Show all used types in Find Results window",
        () =>
        {
          using (CompilationContextCookie.GetOrCreate(context))
          {
            var referencedCodeRequest = new SearchSymbolReferencedCodeRequest(typeElement);
            var typesUsagesSearchResult = referencedCodeRequest.Search();
            var descriptor = new FindReferencedCodeDescriptor(referencedCodeRequest, typesUsagesSearchResult);
            FindResultsBrowserUtil.ShowResults(descriptor);
          }
        }, "References");

      // Sorted by descending weighted usage count. Targets whose containing module is not an
      // IAssembly count four times. For example, 3 usages of a project type weigh 12 and rank
      // above 10 usages of an assembly type.
      typeElementsDependencies.Sort((dep1, dep2) =>
      {
        var usagesCount1 = dep1.Usages.Count;
        var module1 = dep1.TargetTypeElement.Module.ContainingProjectModule;
        if (!(module1 is IAssembly)) usagesCount1 *= 4;

        var usagesCount2 = dep2.Usages.Count;
        var module2 = dep2.TargetTypeElement.Module.ContainingProjectModule;
        if (!(module2 is IAssembly)) usagesCount2 *= 4;

        return usagesCount2.CompareTo(usagesCount1);
      });
      var renderedUsagesNumber = 0;
      var light = true;
      foreach (var usagesDependency in typeElementsDependencies)
      {
        if (renderedUsagesNumber > TypeUsagesLimit)
        {
          string title = $"And {typeElementsDependencies.Count - TypeUsagesLimit} more types are used";
          var moreLabel = new Label
          {
            Background = Brushes.Transparent,
            Foreground = Brushes.DimGray,
            FontStyle = FontStyles.Normal,
            Content = title,
            Margin = new Thickness(25, 2, 2, 5),
          };
          methodsGrid.AddRowChild(string.Empty, moreLabel);
          break;
        }

        var targetTypeElement = usagesDependency.TargetTypeElement;
        var clrTypeName = targetTypeElement.GetClrName();
        // Predefined types other than string are skipped and not counted toward the cap.
        if (ShouldBeFilteredOut(clrTypeName)) continue;

        var name = targetTypeElement.ShortName;
        // Appends the usage count as " ×N" when the map holds a usages dependency for this target.
        var text = GetAdditionalText(typeDependencies.TargetsToDependenciesMap[targetTypeElement]);
        var additionalText = text.IsNullOrEmpty() ? string.Empty : $" {text}";
        TextBlock textBlockAdditional = new TextBlock
        {
          Text = additionalText,
          FontSize = 12,
          FontWeight = FontWeights.SemiBold,
        };
        Hyperlink hyperlink = new Hyperlink(new Run {Text = name, FontStyle = FontStyles.Normal});
        var isAlreadyDisplayed = myDescriptor.DisplayedElements.Contains(targetTypeElement);
        if (isAlreadyDisplayed)
          hyperlink.Foreground = Brushes.Green;
        var handler = new RoutedEventHandler((sender, args) => myLocks.ExecuteOrQueueReadLock(lifetime, "Add Usage", () =>
        {
          if (isAlreadyDisplayed)
            myDescriptor.Navigate(typeElement);
          myDescriptor.AddTypeElements(new[] {targetTypeElement});
        }));

        TextBlock textBlock = new TextBlock
        {
          HorizontalAlignment = HorizontalAlignment.Left,
          Margin = new Thickness(0, 1, 0, 1),
        };
        hyperlink.OnEventC(Hyperlink.ClickEvent,handler);

        var imageTypeElement = targetTypeElement.GetSolution().GetComponent<PsiIconManager>()
          .GetImage(targetTypeElement);
        if (imageTypeElement != null)
        {
          var contentPresenter = new ContentPresenter()
          {
            Content = imageTypeElement,
            Margin = new Thickness(15, 0, 0, 0)
          };
          var container = new InlineUIContainer(contentPresenter) { BaselineAlignment = BaselineAlignment.Center };
          textBlock.Inlines.Add(container);
        }

        textBlock.Append(hyperlink);
        textBlock.Inlines.Add(textBlockAdditional);
        methodsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

        var rowBackground = light ? Brushes.Transparent : myAlternativeRowBackground;
        light = !light;

        Border border = new Border
        {
          Background = rowBackground,
        };
        border.Set(Grid.RowProperty, methodsGrid.RowDefinitions.Count - 1);
        border.Child = textBlock;
        methodsGrid.AddChild(border);
        border.Set(Grid.ColumnProperty, 0);
        
        Border separator = new Border
        {
          Background = rowBackground
        };

        methodsGrid.AddChild(separator);
        separator.Set(Grid.ColumnProperty, 1);
        separator.Set(Grid.RowProperty, methodsGrid.RowDefinitions.Count - 1);

        TextBlock namespaceTextBlock = new TextBlock
        {
          HorizontalAlignment = HorizontalAlignment.Right,
          TextAlignment = TextAlignment.Right,
          Margin = new Thickness(0, 0, 10, 0)
        };

        var module = targetTypeElement.Module.ContainingProjectModule;
        Assertion.AssertNotNull(module, "module");
        RichText moduleName = new RichText(GotoMenuItemUtil.GetModuleName(module));
        var imageModule = Shell.Instance.GetComponent<ProjectModelElementPresentationService>().GetIcon(module);
        Run namespaceAndProjectRun = new Run(moduleName.Text)
        {
          Foreground = Brushes.DarkGray,
        };

        var contentPresenterModule = new ContentPresenter()
        {
          Content = imageModule,
          Margin = new Thickness(10, 0, 0, 0)
        };
        var containerModule = new InlineUIContainer(contentPresenterModule) { BaselineAlignment = BaselineAlignment.Center };

        namespaceTextBlock.Inlines.Add(namespaceAndProjectRun);
        namespaceTextBlock.Inlines.Add(containerModule);

        Border namespaceBorder = new Border
        {
          Background = rowBackground,
          Child = namespaceTextBlock
        };
        methodsGrid.AddChild(namespaceBorder);
        namespaceBorder.Set(Grid.ColumnProperty, 2);
        namespaceBorder.Set(Grid.RowProperty, methodsGrid.RowDefinitions.Count - 1);
        renderedUsagesNumber++;
      }

      popupGrid.AddRowChild(string.Empty, methodsGrid);
    }

    /// <summary>
    /// Returns true for predefined types except string. For example, int is filtered out, while
    /// string and user types are kept.
    /// </summary>
    private static bool ShouldBeFilteredOut(IClrTypeName clrTypeName)
    {
      return PredefinedType.IsPredefinedType(clrTypeName) && !clrTypeName.Equals(PredefinedType.STRING_FQN);
    }

    /// <summary>
    /// Like the one-link helper but with two links separated by "•". The parameters come in an
    /// uncommon order: first handler, first text, second text, second handler, then the section
    /// name.
    /// </summary>
    private void AddSectionWithTwoHyperlinks(
      [NotNull] Grid popupGrid,
      Lifetime lifetime,
      Action firstHyperlinkOnClickHandler, 
      [NotNull] string firstHyperlinkText,
      [NotNull] string secondHyperlinkText,
      Action secondHyperlinkHandler,
      string sectionName)
    {
      TextBlock caption = new TextBlock
      {
        HorizontalAlignment = HorizontalAlignment.Stretch,
        VerticalAlignment = VerticalAlignment.Bottom,
        Margin = new Thickness(15, 3, 10, 8)
      };
      var richText = new RichText(sectionName);

      var jetTextBox = new RichTextPresenter(richText)
      {
        FontSize = 12,
        Margin = new Thickness(0, 0, 7, 0),
        FontWeight = FontWeights.Bold,
        Background = Brushes.Transparent,
        TextWrapping = TextWrapping.Wrap,
        HorizontalAlignment = HorizontalAlignment.Left,
        TextAlignment = TextAlignment.Left,
      };
      caption.Inlines.Add(jetTextBox);
      caption.Inlines.Add("•");

      TextBlock findUsagesBlock = new TextBlock
      {
        FontSize = 12,
        TextAlignment = TextAlignment.Left,
        TextWrapping = TextWrapping.Wrap,
        HorizontalAlignment = HorizontalAlignment.Left,
        Margin = new Thickness(7, 0, 7, 0)
      };
      var findUsagesHyperlink = new Hyperlink(new Run(firstHyperlinkText));
      findUsagesHyperlink.OnEventC(Hyperlink.ClickEvent,
        new RoutedEventHandler((sender, args) => {
          myLocks.ExecuteOrQueueReadLock(lifetime, "FirstHandler", firstHyperlinkOnClickHandler);
        }));
      findUsagesBlock.Inlines.Add(findUsagesHyperlink);
      caption.Inlines.Add(findUsagesBlock);

      TextBlock delimeterBlock = new TextBlock
      {
        Text = "•",
        FontSize = 12,
        TextAlignment = TextAlignment.Left,
        TextWrapping = TextWrapping.Wrap,
        HorizontalAlignment = HorizontalAlignment.Left,
        Margin = new Thickness(0, 0, 0, 0)
      };
      caption.Inlines.Add(delimeterBlock);

      TextBlock showInDocumentBlock = new TextBlock
      {
        FontSize = 12,
        TextAlignment = TextAlignment.Left,
        HorizontalAlignment = HorizontalAlignment.Left,
        Margin = new Thickness(7, 0, 0, 0),
      };
      var showInDocumentHyperlink = new Hyperlink(new Run(secondHyperlinkText));
      showInDocumentHyperlink.OnEventC(Hyperlink.ClickEvent,
        new RoutedEventHandler((sender, args) => {
          myLocks.ExecuteOrQueueReadLock(lifetime, "SecondHandler", secondHyperlinkHandler);
        }));
      showInDocumentBlock.Inlines.Add(showInDocumentHyperlink);
      caption.Inlines.Add(showInDocumentBlock);

      popupGrid.AddRowChild(string.Empty, caption);
    }   


    /// <summary>
    /// Returns "×N" for the first usages dependency in the collection, where N is its usage count.
    /// Returns an empty string when there is none.
    /// </summary>
    [CanBeNull]
    private string GetAdditionalText(
      ICollection<TypeElementsDependency> dependencies)
    {
      foreach (var dependency in dependencies)
      {
        var usagesDep = dependency as UsagesDependency;
        if (usagesDep != null)
          return $"×{usagesDep.Usages.Count}";
      }

      return string.Empty;
    }

    /// <summary>
    /// Recursive depth-first walk over immediate base elements. The element is cast to
    /// ITypeElement. Only valid bases are passed to fProcess with the current depth, and the walk
    /// descends into a base only when fProcess returns true.
    /// </summary>
    [SuppressMessage("MelbeTra", "IdentifierTypo")]
    private void SearchAllBaseElements([NotNull] IFinder finder,
      [CanBeNull] IDeclaredElement declaredElement, int level, [NotNull] Func<IDeclaredElement, int, bool> fProcess)
    {
      foreach (var element in finder.FindImmediateBaseElements((ITypeElement) declaredElement, NullProgressIndicator.Instance, false))
        if (element.IsValid() && fProcess(element, level))
          SearchAllBaseElements(finder, element, level + 1, fProcess);
    }

    /// <summary>
    /// Caption reading "Source Inherits Target" or "Source Implements Target", with both names
    /// linking to diagram navigation. A "Go to declaration" link opens the source's extends list at
    /// the target. For a non-immediate inheritance dependency, the types in between are listed
    /// below.
    /// </summary>
    [NotNull]
    private UIElement GetInheritanceDependencyContent([NotNull] TypeElementsDependency dependency,
      [NotNull] TypesRelationEdge typeRelationEdge, Lifetime lifetime)
    {
      var sourceElement = typeRelationEdge.Source.TypeElement;
      var targetElement = typeRelationEdge.Target.TypeElement;
      if (sourceElement == null || targetElement == null) return GetInvalidElementConent();

      Grid popupGrid = new Grid
      {
        Background = myDefaultBackground,
        ShowGridLines = false,
        MinWidth = 250,
        MaxWidth = 7000,
        HorizontalAlignment = HorizontalAlignment.Stretch
      };

      // Render caption
      var inhOrImpl = targetElement is IInterface ? "Implements" : "Inherits";
      // Implements is chosen when the target is an interface, otherwise Inherits.
      string sourceText = typeRelationEdge.Source.Name;
      string targetText = typeRelationEdge.Target.Name;

      TextBlock textCaption = new TextBlock
      {
        HorizontalAlignment = HorizontalAlignment.Stretch,
        VerticalAlignment = VerticalAlignment.Bottom,
        Margin = new Thickness(15, 3, 10, 3)
      };
      var runSource = new Run(sourceText)
      {
        FontSize = 16,
        Background = Brushes.Transparent
      };
      var hyperlinkSource = new Hyperlink(runSource)
      {
        Foreground = new SolidColorBrush(Color.FromRgb(0x00, 0x9C, 0x00))
      };
      hyperlinkSource.OnEventC(Hyperlink.ClickEvent,new RoutedEventHandler((sender, args) => myLocks.ExecuteOrQueueReadLock(lifetime, "NavigateOnDiagram", () => myDescriptor.Navigate(typeRelationEdge.Source.TypeElement))));
      textCaption.Inlines.Add(hyperlinkSource);
      var runSpace = new Run($" {inhOrImpl} ")
      {
        FontSize = 16,
        Background = Brushes.Transparent,
        Foreground = new SolidColorBrush(Color.FromRgb(0x65, 0x63, 0x62))
      };
      textCaption.Inlines.Add(runSpace);
      var runTarget = new Run(targetText)
      {
        FontSize = 16,
        Background = Brushes.Transparent,
      };
      var hyperlinkTarget = new Hyperlink(runTarget)
      {
        Foreground = new SolidColorBrush(Color.FromRgb(0x00, 0x9C, 0x00))
      };
      hyperlinkTarget.OnEventC(Hyperlink.ClickEvent,new RoutedEventHandler((sender, args) => myLocks.ExecuteOrQueueReadLock(lifetime, "NavigateOnDiagram", () => myDescriptor.Navigate(typeRelationEdge.Target.TypeElement))));

      var goToDeclarationBlock = new TextBlock
      {
        Margin = new Thickness(0, 0, 7, 0),
      };
      goToDeclarationBlock.Inlines.Add(hyperlinkTarget);
      textCaption.Inlines.Add(goToDeclarationBlock);

      var hyperlink = new Hyperlink(new Run("Go to declaration"));
      // The link opens the source's extends list at the dependency's target type through
      // NavigateToExtendsListService.
      hyperlink.OnEventC(Hyperlink.ClickEvent,new RoutedEventHandler((sender, args) =>myLocks.ExecuteOrQueueReadLock(lifetime, "NavigateOnDiagram", () =>NavigateToExtendsListService.Navigate(sourceElement, dependency.TargetTypeElement))));

      TextBlock setInheritanceTextBlock = new TextBlock
      {
        Margin = new Thickness(7, 0, 0, 0),
      };
      setInheritanceTextBlock.Inlines.Add(hyperlink);

      var inheritanceTypeDependency = dependency as InheritanceTypeDependency;
      // The link appears only for non-compiled sources whose dependency is either not an
      // InheritanceTypeDependency or is immediate.
      if (!(sourceElement is ICompiledElement))
      {
        if (inheritanceTypeDependency == null
            || inheritanceTypeDependency.IsImmediate)
        {
          textCaption.Append("•");
          textCaption.Inlines.Add(setInheritanceTextBlock);
        }
      }
      popupGrid.AddRowChild(string.Empty, textCaption);

      // Non-immediate inheritance gets an "Inherits through" or "Implements through" section
      // listing the types in between.
      if (inheritanceTypeDependency != null &&
          !inheritanceTypeDependency.IsImmediate) RendeIntermediateInheritors(dependency, lifetime, inhOrImpl, popupGrid);
      
      popupGrid.AddRowChild(string.Empty, new Label() {Height = 7, Background = Brushes.Transparent,});

      return popupGrid;
    }

    /// <summary>
    /// Lists the types on the inheritance paths from the dependency's source to its target as bold
    /// links. Each link adds that one type. An extra link to add all of them appears when there are
    /// more than three.
    /// </summary>
    private void RendeIntermediateInheritors(TypeElementsDependency dependency, Lifetime lifetime, string inhOrImpl, Grid grid)
    {
      TextBlock typesBlock = new TextBlock
      {
        Text = $"{inhOrImpl} through",
        Margin = new Thickness(15, 3, 10, 3),
        FontWeight = FontWeights.Bold
      };
      grid.AddRowChild(string.Empty, typesBlock);

      TextBlock inheritorsBlock = new TextBlock
      {
        Margin = new Thickness(15, 3, 10, 3),
        TextWrapping = TextWrapping.Wrap
      };
      grid.AddRowChild(string.Empty, inheritorsBlock);

      // TypeElementComparer removes types reached on several paths, so each appears once.
      var types = new JetHashSet<ITypeElement>(DeclaredElementEqualityComparer.TypeElementComparer);
      var targetTypeElement = dependency.SourceTypeElement;
      GetIntermediateElements(dependency.TargetTypeElement, targetTypeElement, types,
        new JetHashSet<ITypeElement>(DeclaredElementEqualityComparer.TypeElementComparer));

      var firstIntermediateInheritor = true;
      foreach (var intermediateInheritor in types)
      {
        Hyperlink hyperlink2 = new Hyperlink(new Run
        {
          Text = intermediateInheritor.ShortName,
          FontStyle = FontStyles.Normal,
          FontWeight = FontWeights.Bold
        });

        hyperlink2.OnEventC(Hyperlink.ClickEvent,new RoutedEventHandler((sender, args) =>
        myLocks.ExecuteOrQueueReadLock(lifetime, "Add inheritor", () =>
        {
          myDescriptor.AddTypeElements(new[] {intermediateInheritor});
        })));

        if (!firstIntermediateInheritor) inheritorsBlock.Append(", ");
        firstIntermediateInheritor = false;

        inheritorsBlock.Append(hyperlink2);
      }

      // The bulk-add link is shown only for four or more intermediate types.
      if (types.Count > 3)
      {
        Hyperlink addAllHyperlink = new Hyperlink(new Run("Add Intermediate Inheritors to the Diagram")
        {
          FontWeight = FontWeights.Bold,
        });
        addAllHyperlink.OnEventC(Hyperlink.ClickEvent,new RoutedEventHandler((sender, args) =>
          myLocks.ExecuteOrQueueReadLock(lifetime, "Add Intermediate Inheritors to the Diagram", () =>
          {
            myDescriptor.AddTypeElements(types);
          })));

        TextBlock addAll = new TextBlock
        {
          Margin = new Thickness(10, 10, 5, 10),
          TextWrapping = TextWrapping.Wrap
        };
        addAll.Inlines.Add(addAllHyperlink);
        grid.AddRowChild(string.Empty, addAll);
      }
    }

    /// <summary>
    /// Depth-first walk up the super types. stack holds the types on the current path below
    /// currentElement. When a super type equals the target, everything on the path is copied into
    /// result. For example, for C : B : A with target A starting from C, B goes on the stack, B's
    /// super type A matches, and result becomes {B}. Interfaces skip the object class.
    /// </summary>
    private void GetIntermediateElements(
      [NotNull] ITypeElement targetTypeElement,
      [NotNull] ITypeElement currentElement,
      [NotNull] JetHashSet<ITypeElement> result,
      [NotNull] JetHashSet<ITypeElement> stack)
    {
      var superTypes = currentElement.GetSuperTypes();
      foreach (var superType in superTypes)
      {
        var typeElement = superType.GetTypeElement();
        if (typeElement == null) continue;
        if (currentElement is IInterface && typeElement.IsObjectClass()) continue;

        if (DeclaredElementEqualityComparer.TypeElementComparer.Equals(targetTypeElement, typeElement))
          result.AddRange(stack);
        else
        {
          stack.Add(typeElement);
          GetIntermediateElements(targetTypeElement, typeElement, result, stack);
        }
      }

      // Backtracking: currentElement leaves the path before returning, so sibling branches start
      // from the correct path.
      stack.Remove(currentElement);
    }

    /// <summary>
    /// Usages edge tooltip: caption "Source depends on Target", a header "N Usage(s)" linking to
    /// Find Results, and the containing members grouped with counts, largest group first. At most
    /// ourMethodsLimit groups are shown.
    /// </summary>
    [NotNull]
    private UIElement GetUsagesDependencyContent([NotNull] UsagesDependency usagesDependency,
      [NotNull] TypesRelationEdge typeRealtionEdge, Lifetime lifetime)
    {
      if (!usagesDependency.TargetTypeElement.IsValid() || !usagesDependency.SourceTypeElement.IsValid()) return GetInvalidElementConent();
      Grid popupGrid = new Grid
      {
        Background = myDefaultBackground,
        ClipToBounds = true,
        ShowGridLines = false,
        MinWidth = 400,
        MaxWidth = 1000,
        HorizontalAlignment = HorizontalAlignment.Stretch
      };

      RenderDependencyEdgeCaption(typeRealtionEdge, popupGrid, lifetime, " depends on ");

      var solution = usagesDependency.TargetTypeElement.GetSolution();
      var psiServices = solution.GetPsiServices();
      var allResults = usagesDependency.Usages;
      var searchDomain = psiServices.SearchDomainFactory.CreateSearchDomain(solution, false);
      string word = NounUtil.ToPluralOrSingular("Usage", allResults.Count);
      var headerText
        = $"{allResults.Count} {word}";

      // Show all usages uses the dependency's stored occurrences through
      // PredefinedOccurrencesRequest rather than a new search, over a search domain for the whole
      // solution.
      AddSectionWithOneHyperlink(popupGrid, lifetime,
        () =>
        {
          var searchRequest = new PredefinedOccurrencesRequest(allResults,
            usagesDependency.TargetTypeElement, searchDomain);
          SearchUsagesDescriptor descriptor = new SearchUsagesDescriptor(searchRequest, allResults);
          FindResultsBrowserUtil.ShowResults(descriptor);
        },
        headerText,
        "Show all usages");

      Grid grid = new Grid
      {
        Background = Brushes.Transparent,
        HorizontalAlignment = HorizontalAlignment.Stretch,
        Margin = new Thickness(0, 0, 0, 10)
      };

      grid.ColumnDefinitions.Add(new ColumnDefinition());
      popupGrid.AddRowChild(string.Empty, grid);

      // Occurrences are grouped by containing type member and sorted by group size, descending.
      // For example, member M1 with 4 usages is listed before M2 with 1.
      var groupedUsages = usagesDependency.Usages
        .GroupBy(occurrence => occurrence.GetTypeMember()).ToList();
      groupedUsages.Sort((grouping1, grouping2) =>
      {
        var count1 = grouping1.Count();
        var count2 = grouping2.Count();
        return count2.CompareTo(count1);
      });

      var showedInMethodsNumber = 0;
      var light = true;
      foreach (var usageGroup in groupedUsages)
      {
        // Groups whose key is null are skipped without counting toward the cap.
        if (showedInMethodsNumber >= ourMethodsLimit)
        {
          TextBlock moreText = new TextBlock
          {
            Background = Brushes.Transparent,
            Foreground = Brushes.DimGray,
            FontStyle = FontStyles.Normal,
            Text = "...",
            Margin = new Thickness(25, 2, 2, 0),
          };
          popupGrid.AddRowChild(string.Empty, moreText);
          break;
        }

        var envoy = usageGroup.Key;
        if (envoy != null)
        {
          PresentUsagesInTypeMember(usagesDependency, envoy, usageGroup, grid, lifetime, light);
          light = !light;

          showedInMethodsNumber++;
        }
      }

      return popupGrid;
    }

    /// <summary>
    /// Adds one row "icon member ×N" for a group of usages. No row is added when the envoy no
    /// longer resolves to a valid ITypeMember. The member name is a link that opens the member and
    /// highlights these occurrences.
    /// </summary>
    private void PresentUsagesInTypeMember(UsagesDependency usagesDependency, IDeclaredElementEnvoy containingTypeMember,
      IGrouping<IDeclaredElementEnvoy, IOccurrence> typeMemberGroup, Grid grid, Lifetime lifetime, bool light)
    {
      TextBlock methodNameBlock = new TextBlock
      {
        HorizontalAlignment = HorizontalAlignment.Stretch,
        VerticalAlignment = VerticalAlignment.Bottom,
        Margin = new Thickness(0, 2, 0, 2),
      };

      if (!(containingTypeMember.GetValidDeclaredElement() is ITypeMember typeMember)) return;
      var typeMemberUsages = typeMemberGroup.ToList();
      var image = typeMember.GetSolution().GetComponent<PsiIconManager>().GetImage(typeMember);
      if (image != null)
      {
        var contentPresenter = new ContentPresenter() { 
          Content = image,
          Margin = new Thickness(15, 0, 0, 0)
        };
        var container = new InlineUIContainer(contentPresenter) { BaselineAlignment = BaselineAlignment.Center };
        methodNameBlock.Inlines.Add(container);
      }

      var language1 = typeMember.GetPresentationLanguage();
      var richText1 =
        DeclaredElementPresenter.Format(language1, TypeDependenciesDiagramWrapper.StyleMemberName, typeMember,
          out _);
      Hyperlink methodHyperlink1 = new Hyperlink(new Run(richText1));
      // The member must have a source file, which is asserted. That file is captured for the
      // click, which calls HighlightSpecificOccurrences.
      var sourceFile = typeMember.GetSourceFiles().FirstOrDefault();
      Assertion.AssertNotNull(sourceFile, "SOURCEFILE");
      methodHyperlink1.OnEventC(Hyperlink.ClickEvent,
        new RoutedEventHandler((sender, args) => myLocks.ExecuteOrQueueReadLock(lifetime, "NavigateFromPopup", () =>
        {
          HighlightSpecificOccurrences(usagesDependency, typeMember, sourceFile, typeMemberUsages);
        })));
      methodNameBlock.Inlines.Add(methodHyperlink1);

      var textBlockAdditionalMethodInfo = new TextBlock
      {
        Text = $" ×{typeMemberUsages.Count}",
        FontSize = 12,
        FontWeight = FontWeights.SemiBold,
        Margin = new Thickness(0, 0, 10, 0)
      };
      methodNameBlock.Inlines.Add(textBlockAdditionalMethodInfo);

      grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
      var rowBackground = light ? Brushes.Transparent : myAlternativeRowBackground;

      Border border = new Border
      {
        Background = rowBackground,
      };
      grid.AddChild(border);
      border.Set(Grid.RowProperty, grid.RowDefinitions.Count - 1);

      border.Set(Grid.ColumnProperty, 0);
      border.Child = methodNameBlock;

      return;
    }

    /// <summary>
    /// Navigates to the member in its source file's resolve context, then queues a read-lock
    /// action. That action finds the project file of the member's first navigation declaration,
    /// opens its document in a simple text control, and highlights the given occurrences of the
    /// dependency's target type there.
    /// </summary>
    private void HighlightSpecificOccurrences([NotNull] UsagesDependency usagesDependency,
      [NotNull] ITypeMember typeMember, [NotNull] IPsiSourceFile sourceFile,
      ICollection<IOccurrence> typeMemberUsages)
    {
      var solution = sourceFile.GetSolution();
      var shell = Shell.Instance;
      var locks = shell.Locks;
      using (CompilationContextCookie.GetOrCreate(sourceFile.GetResolveContext()))
        typeMember.Navigate(true);

      // This queued action has no lifetime argument. It returns early when the declaration's
      // project element is not a valid project file.
      locks.ExecuteOrQueueReadLock(  "Highlight occurrences in a separate document", () =>
      {
        using (CompilationContextCookie.GetOrCreate(sourceFile.GetResolveContext()))
        {
          var navigationDeclarations = typeMember.GetNavigationDeclarations();
          var keyTypeMemberChoosenDeclaration = navigationDeclarations.FirstOrDefault();
          Assertion.AssertNotNull(keyTypeMemberChoosenDeclaration, "can't get the single declaration");
          var projectModelElementEnvoy = keyTypeMemberChoosenDeclaration.GetProjectModelElementEnvoy();

          Assertion.AssertNotNull(projectModelElementEnvoy, "projectModelElementEnvoy != null");
          if (!(projectModelElementEnvoy.GetValidProjectElement() is IProjectFile projectFile)) return;

          var document = solution.GetComponent<DocumentManager>().GetOrCreateDocument(projectFile);
          Assertion.AssertNotNull(document, "document != null");

          var textControl = shell.GetComponent<ITextControlManager>().CreateSimpleTextControl(document);
          Assertion.AssertNotNull(textControl, "textControl != null");

          // The search request covers only the source file's domain and targets the dependency's
          // target type. It goes into the descriptor passed to the highlighter along with the
          // prepared occurrences.
          var searchRequest =
            new SearchSingleFileDeclaredElementRequest(new[] {new DeclaredElementInstance(usagesDependency.TargetTypeElement)},
              new[] {new DeclaredElementInstance(usagesDependency.TargetTypeElement)},
              solution.GetComponent<SearchDomainFactory>().CreateSearchDomain(sourceFile));
          SearchUsagesDescriptor descriptor = new SearchUsagesDescriptor(searchRequest, typeMemberUsages);

          shell.GetComponent<HighlightUsagesProvider>()
            .HighlightOccurrences(typeMemberUsages, solution, textControl, descriptor);
        }
      });
    }

    /// <summary>
    /// Caption "Source middleText Target". Both names link to diagram navigation for their type
    /// element.
    /// </summary>
    private void RenderDependencyEdgeCaption(TypesRelationEdge typeRelationEdge, Grid grid, Lifetime lifetime, string middleText)
    {
      string sourceText = typeRelationEdge.Source.Name;
      string targetText = typeRelationEdge.Target.Name;

      TextBlock textCaption = new TextBlock
      {
        HorizontalAlignment = HorizontalAlignment.Stretch,
        VerticalAlignment = VerticalAlignment.Bottom,
        Margin = new Thickness(15, 10, 10, 3)
      };
      var runSource = new Run(sourceText)
      {
        FontSize = 16,
        Background = Brushes.Transparent
      };
      var hyperlinkSource = new Hyperlink(runSource)
      {
        Foreground = new SolidColorBrush(Color.FromRgb(0x00, 0x9C, 0x00))
      };
      hyperlinkSource.OnEventC(Hyperlink.ClickEvent,new RoutedEventHandler((sender, args) => myLocks.ExecuteOrQueueReadLock(lifetime, "NavigateOnDiagram", () => myDescriptor.Navigate(typeRelationEdge.Source.TypeElement))));
      textCaption.Inlines.Add(hyperlinkSource);
      var runSpace = new Run(middleText)
      {
        FontSize = 16,
        Background = Brushes.Transparent,
        Foreground = new SolidColorBrush(Color.FromRgb(0x65, 0x63, 0x62))
      };
      textCaption.Inlines.Add(runSpace);
      var runTarget = new Run(targetText)
      {
        FontSize = 16,
        Background = Brushes.Transparent,
      };
      var hyperlinkTarget = new Hyperlink(runTarget)
      {
        Foreground = new SolidColorBrush(Color.FromRgb(0x00, 0x9C, 0x00))
      };
      hyperlinkTarget.OnEventC(Hyperlink.ClickEvent,new RoutedEventHandler((sender, args) => myLocks.ExecuteOrQueueReadLock(lifetime, "NavigateOnDiagram", () => myDescriptor.Navigate(typeRelationEdge.Target.TypeElement))));

      textCaption.Inlines.Add(hyperlinkTarget);
      grid.AddRowChild(string.Empty, textCaption);
    }

    /// <summary>
    /// Aggregation edges present the dependency's SourceDeclaredElement through the shared
    /// declared-element card.
    /// </summary>
    [NotNull]
    private UIElement GetAggregationDependencyContent([NotNull] TypeElementsDependency dependency,
      [NotNull] TypesRelationEdge typeRelationEdge, Lifetime lifetime)
    {
      var aggregationType = dependency.SourceDeclaredElement;

      return GetRichDeclaredElementPresentation(aggregationType);
    }


    /// <summary>
    /// Card with the formatted declaration, its name underlined in green, and a "Go to declaration"
    /// link. A null or invalid element gives the invalid-element message.
    /// </summary>
    [NotNull]
    private UIElement GetRichDeclaredElementPresentation([CanBeNull] IClrDeclaredElement declaredElement)
    {
      if (declaredElement == null) return GetInvalidElementConent();

      Grid popupGrid = new Grid
      {
        Background = myDefaultBackground,
        ShowGridLines = false,
        MinWidth = 150,
        MaxWidth = 1000,
        HorizontalAlignment = HorizontalAlignment.Stretch,
      };
      if (!declaredElement.IsValid()) return GetInvalidElementConent();

      var textBlock = new TextBlock
      {
        Background = myDefaultBackground,
        MinWidth = 450,
        MaxWidth = 1000,
        Margin = new Thickness(18, 6, 13, 6)
      };
      var language = declaredElement.GetPresentationLanguage();
      var style = XmlDocPresenterUtil.MemberPresentationStyle;
      style.ShowTypeContainer = TypeContainerStyle.Short;
      RichText richText = DeclaredElementPresenter.Format(language, style, declaredElement, EmptySubstitution.INSTANCE,
        out var marking);
      // marking locates the name inside the formatted text. Its length is EndOffset minus
      // StartOffset, and the style is applied from StartOffset.
      int length = marking.NameRange.EndOffset - marking.NameRange.StartOffset;
      richText.SetStyle(new TextStyle {ForegroundColor = System.Drawing.Color.FromArgb(0x00, 0x9C, 0x00), Effect = TextStyle.EffectStyle.Underline}, marking.NameRange.StartOffset, length);

      var jetTextBox = new RichTextPresenter(richText)
      {
        FontSize = 16,
        Background = Brushes.Transparent,
        Foreground = Brushes.Black,
        TextWrapping = TextWrapping.Wrap,
        HorizontalAlignment = HorizontalAlignment.Left,
        TextAlignment = TextAlignment.Left,
        Margin = new Thickness(0, 0, 7, 0),
      };
      textBlock.Inlines.Add(jetTextBox);
      textBlock.Append("•");

      var goToDeclarationBlock = new TextBlock()
      {
        HorizontalAlignment = HorizontalAlignment.Right,
        TextAlignment = TextAlignment.Right,
        VerticalAlignment = VerticalAlignment.Center,
        Margin = new Thickness(7, 0, 0, 0),
        FontSize = 12,
      };
      var hyperlink = new Hyperlink(new Run("Go to declaration"){FontWeight = FontWeights.Bold});
      // This click is bound to the descriptor's lifetime, not the popup's, so it follows the
      // diagram rather than the tooltip.
      hyperlink.OnEventC(Hyperlink.ClickEvent,new RoutedEventHandler((sender, args) => myLocks.ExecuteOrQueueReadLock(myDescriptor.DescriptorLifetime, "Go to Declaratinon", () => declaredElement.Navigate(true)
      )));
      goToDeclarationBlock.Inlines.Add(hyperlink);
      textBlock.Inlines.Add(goToDeclarationBlock);

      popupGrid.AddRowChild(string.Empty, textBlock);
      return popupGrid;
    }
  }
}
