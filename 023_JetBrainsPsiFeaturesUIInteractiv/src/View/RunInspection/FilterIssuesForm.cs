/*
 * Shows a modal dialog in which the user ticks which issue types to show, using a live tree of
 * checkable nodes built from every issue type the manager knows. The nested descriptor owns the
 * model, its read/write lock and the lifetime, and fills the model with the issue types, three
 * group providers (language, highlighting group, compound item), a filter and a comparer. A node's
 * checkbox change is copied to every other node of the same issue type. Callers set the unchecked
 * types with SetDisabledItems, show the dialog, then read the result with GetDisabledItems.
 * Disposing the form terminates the descriptor's lifetime.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using JetBrains.Annotations;
using JetBrains.Application.I18n;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.BindableLinq.Collections;
using JetBrains.Application.UI.BindableLinq.Dependencies;
using JetBrains.Application.UI.BindableLinq.Extensions;
using JetBrains.Application.UI.BindableLinq.Interfaces;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Application.UI.TreeModels.New;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.IDE.ResultList;
using JetBrains.IDE.TreeBrowser;
using JetBrains.Lifetimes;
using JetBrains.Platform.UIInteractive.Ide.TreeGridBrowser.Revised;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.Resources;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.Issues;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.Resources;
using JetBrains.MelbeTra.Feature.Services.Daemon;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.MelbeTra.Feature.Services.Tree.GroupingManagement;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.Controls.TreeGrid.Revised;
using JetBrains.UI.CrossFramework;
using JetBrains.UI.Extensions;
using JetBrains.UI.Icons;
using JetBrains.UI.RichText;
using JetBrains.Util;
using JetBrains.Util.Concurrency;
using JetBrains.MelbeTra.Feature.Services.BrowserCommon;
using Key = System.Windows.Input.Key;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.RunInspection
{
  internal class FilterIssuesForm : Form
  {
    /// <summary>
    /// Icon added next to issue types that need whole-solution analysis while that analysis is
    /// switched off.
    /// </summary>
    private static readonly IconId ourNAImage =
      SolutionAnalysisThemedIcons.SolutionAnalysisNA.Id;

    /// <summary>
    /// Owns the lifetime, lock and tree model that the panel and both item methods depend on.
    /// </summary>
    [NotNull]
    private readonly FilterIssuesDescriptor myDescriptor;

    private IContainer components;
    private Button myOkButton;
    private Button myCancelButton;
    private Panel myTreePanel;
    private Label label1;
    private Button myCheckAllButton;
    private Button myUncheckAllButton;
    private Button myDefaultsButton;

    public FilterIssuesForm([NotNull]ISolution solution,
                            [NotNull]HighlightingSettingsManager highlightingSettingsManager,
                            [NotNull]IssueTypesManager issueTypesManager,
                            bool solutionAnalysisEnabled,
                            [NotNull]IUIApplication uiapp)
    {
      // Created before the controls because the tree panel below is built on this descriptor's
      // lifetime.
      myDescriptor = new FilterIssuesDescriptor(solution,
                                                issueTypesManager,
                                                highlightingSettingsManager,
                                                solutionAnalysisEnabled);

      InitializeComponent(Shell.Instance.GetComponent<IUIApplication>());

      // Terminating the lifetime tears down the model, its bindable item collection and the panel
      // created on it.
      Disposed += (sender, args) => myDescriptor.LifetimeDefinition.Terminate();
      // InitializeComponent also attaches an OK handler that sets the result and closes, so a
      // click runs both.
      myOkButton.Click += (a, b) => DialogResult = DialogResult.OK;

      var treeView =
        new FilterIssuesPanel(myDescriptor.LifetimeDefinition.Lifetime,
                              myDescriptor,
                              Shell.Instance.GetComponent<IUIApplication>());

      // The tree view is a WPF element (it raises Loaded and WPF key events), so it is wrapped
      // before being added to the WinForms panel.
      myTreePanel.Controls.Add(new EitherControl(treeView));

      treeView.KeyDown += (sender, args) =>
        {
          // Each selected node is flipped; the model's change handler then copies the new value to
          // the type's other nodes. Marking the event handled stops further processing of Space.
          if (args.Key == Key.Space)
          {
            // Entire purpose of this is to enable us to toggle through the checkboxes
            // via keyboard only.
            foreach (CheckedRichTextLiveTreeNode node in treeView.GetSelectedNodes())
              node.IsChecked.Value = !node.IsChecked.Value;

            args.Handled = true;
          }
        };

      // Declared as null first so the lambda can refer to itself and unsubscribe, making the focus
      // call run only on the first Loaded.
      RoutedEventHandler loaded = null;
      loaded = (sender, args) =>
        {
          // Has to be done here on load as there's async stuff going on in view initialisation.
          treeView.GridView.Focus();
          treeView.Loaded -= loaded;
        };
      treeView.Loaded += loaded;

      myCheckAllButton.Click += (a, b) =>
        {
          // Sets every node in the grid's items source; the model's propagation handler keeps
          // duplicate nodes of a type in agreement.
          using (treeView.GridView.UsingAccessBrackets())
            foreach (CheckedRichTextLiveTreeNode node in ItemsProjectionIterator.Enumerate(treeView.GridView.GetItemsSource()))
              node.IsChecked.Value = true;
        };

      myUncheckAllButton.Click += (a, b) =>
        {
          using (treeView.GridView.UsingAccessBrackets())
            foreach (CheckedRichTextLiveTreeNode node in ItemsProjectionIterator.Enumerate(treeView.GridView.GetItemsSource()))
              node.IsChecked.Value = false;
        };

      // Reads DefaultIssueTypesToHide, so the caller must assign it before this button can be
      // used.
      myDefaultsButton.Click += (a, b) =>
        {
          using (treeView.GridView.UsingAccessBrackets())
          {
            // Unfortunately, if we didn't do this, we'd have to enumerate through
            // groups and items of groups. This works for now and keeps expansion and
            // selection state intact, but here be dragons.
            var lifetimeRootNodes = new HashSet<object>();
            // Collects every node reachable from the items source together with its descendants,
            // giving the set of nodes the view currently holds.
            foreach (object item in ItemsProjectionIterator.Enumerate(treeView.GridView.GetItemsSource()))
            {
              // Skips an item already added as a descendant of an earlier item, so its subtree is
              // not walked twice.
              if (!lifetimeRootNodes.Contains(item))
                lifetimeRootNodes.AddRange(((TreeModelNode) item).GetSelfAndDescendants());
            }

            // For example, if the hidden set holds type A, every held node of A is unchecked and
            // every held node of any other type is checked.
            var expectedDisabledIssueTypes = new JetHashSet<IIssueType>(DefaultIssueTypesToHide);
            foreach (var item in myDescriptor.TreeModel.Items)
              foreach (var node in myDescriptor.TreeModel.GetNodes(item))
              {
                // Nodes the model reports but that are not in the collected set are left
                // untouched.
                if (lifetimeRootNodes.Contains(node))
                  ((CheckedRichTextLiveTreeNode) node).IsChecked.Value = !expectedDisabledIssueTypes.Contains(item);
              }
          }
        };
    }

    /// <summary>
    /// Set by the caller; only the Defaults button reads it.
    /// </summary>
    public IEnumerable<IIssueType> DefaultIssueTypesToHide { get; set; }

    /// <summary>
    /// Every issue type not in items is checked. Types that are in items are unchecked.
    /// </summary>
    public void SetDisabledItems([NotNull] IEnumerable<IIssueType> items)
    {
      // Hashing the input makes each lookup constant time and collapses duplicates in items.
      var itemsSet = new JetHashSet<IIssueType>(items);
      foreach (IIssueType item in myDescriptor.TreeModel.Items)
      {
        // For example, with items {A}, all nodes of A become unchecked and all nodes of B become
        // checked.
        var isChecked = !itemsSet.Contains(item);
        foreach (var node in myDescriptor.TreeModel.GetNodes(item))
          ((CheckedRichTextLiveTreeNode) node).IsChecked.Value = isChecked;
      }
    }

    [NotNull, ItemNotNull]
    public IEnumerable<IIssueType> GetDisabledItems()
    {
      // Lazy iterator: checked states are read when the result is enumerated, not when this method
      // is called.
      foreach (IIssueType item in myDescriptor.TreeModel.Items)
      {
        var nodes = myDescriptor.TreeModel.GetNodes(item);
        foreach (var node in nodes)
        {
          var checkedStatus = ((CheckedRichTextLiveTreeNode) node).IsChecked.Value;
          if (checkedStatus == false)
          {
            // Yields once per unchecked node, so a type shown under several parents can appear
            // more than once.
            yield return item;
          }
        }
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the fixed layout: the tree panel stretches with the form, Check all, Uncheck all and
    /// Defaults are anchored bottom-left, and OK and Cancel are anchored bottom-right.
    /// </summary>
    private void InitializeComponent(IUIApplication uiapp)
    {
      myOkButton = new Button();
      myCancelButton = new Button();
      myTreePanel = new Panel();
      label1 = new Label();
      myCheckAllButton = new Button();
      myUncheckAllButton = new Button();
      myDefaultsButton = new Button();
      SuspendLayout();
      // 
      // myOkButton
      // 
      myOkButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      myOkButton.Location = new Point(294, 446);
      myOkButton.Name = "myOkButton";
      myOkButton.Size = new Size(75, 23);
      myOkButton.TabIndex = 0;
      myOkButton.Text = Strings.OK_Button_Text;
      myOkButton.UseVisualStyleBackColor = true;
      myOkButton.Click += (o, args) =>
        {
          DialogResult = DialogResult.OK;
          Close();
        };
      // 
      // myCancelButton
      // 
      myCancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      myCancelButton.DialogResult = DialogResult.Cancel;
      myCancelButton.Location = new Point(375, 446);
      myCancelButton.Name = "myCancelButton";
      myCancelButton.Size = new Size(75, 23);
      myCancelButton.TabIndex = 1;
      myCancelButton.Text = Strings.Cancel_Button_Text;
      myCancelButton.UseVisualStyleBackColor = true;
      myCancelButton.Click += (o, args) =>
        {
          DialogResult = DialogResult.Cancel;
          Close();
        };
      // 
      // myTreePanel
      // 
      myTreePanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      myTreePanel.Location = new Point(12, 25);
      myTreePanel.Name = "myTreePanel";
      myTreePanel.Size = new Size(438, 384);
      myTreePanel.TabIndex = 2;
      // 
      // label1
      // 
      label1.SetFontLive(uiapp);
      label1.AutoSize = true;
      label1.Location = new Point(12, 8);
      label1.Name = "label1";
      label1.Size = new Size(103, 13);
      label1.TabIndex = 3;
      label1.Text = Strings.IssueTypesToShow_Text;
      myCheckAllButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
      myCheckAllButton.Location = new Point(12, 415);
      myCheckAllButton.Name = "myCheckAllButton";
      myCheckAllButton.Size = new Size(75, 23);
      myCheckAllButton.TabIndex = 4;
      myCheckAllButton.Text = Strings.CheckAll_Button_Text;
      myCheckAllButton.UseVisualStyleBackColor = true;
      myUncheckAllButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
      myUncheckAllButton.Location = new Point(93, 415);
      myUncheckAllButton.Name = "myUncheckAllButton";
      myUncheckAllButton.Size = new Size(75, 23);
      myUncheckAllButton.TabIndex = 5;
      myUncheckAllButton.Text = Strings.UncheckAll_Button_Text;
      myUncheckAllButton.UseVisualStyleBackColor = true;
      myDefaultsButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
      myDefaultsButton.Location = new Point(174, 415);
      myDefaultsButton.Name = "myDefaultsButton";
      myDefaultsButton.Size = new Size(75, 23);
      myDefaultsButton.TabIndex = 6;
      myDefaultsButton.Text = Strings.Defaults_Button_Text;
      myDefaultsButton.UseVisualStyleBackColor = true;
      // 
      // FilterIssuesForm
      // 
      AcceptButton = myOkButton;
      AutoScaleDimensions = new SizeF(96F, 96F);
      AutoScaleMode = AutoScaleMode.Dpi;
      ClientSize = new Size(462, 481);
      Controls.Add(myDefaultsButton);
      Controls.Add(myUncheckAllButton);
      Controls.Add(myCheckAllButton);
      Controls.Add(label1);
      Controls.Add(myTreePanel);
      Controls.Add(myCancelButton);
      Controls.Add(myOkButton);
      MaximizeBox = false;
      MinimizeBox = false;
      Name = "FilterIssuesForm";
      ShowIcon = false;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.CenterScreen;
      Text = Strings.FilterIssues_Text;
      CancelButton = myCancelButton;
      AcceptButton = myOkButton;
      this.SetFontLive(uiapp);
      ResumeLayout(false);
      PerformLayout();
    }

    /// <summary>
    /// Supplies the shell's action bar, result list, window hook and focus components to the base
    /// browser view; it adds no behaviour of its own.
    /// </summary>
    private class FilterIssuesPanel : TreeModelBrowserView
    {
      public FilterIssuesPanel(Lifetime lifetime, [NotNull] FilterIssuesDescriptor descriptor, [NotNull] IUIApplication environment)
        : base(lifetime, descriptor, environment, Shell.Instance.GetComponent<IActionBarManager>(), Shell.Instance.GetComponent<ResultListManager>(), Shell.Instance.GetComponent<IWindowsHookManager>(), Shell.Instance.GetComponent<IFrameFocusHelper>())
      {
      }
    }

    /// <summary>
    /// Describes the browser: it builds the checkable model, switches off the action bar and
    /// preview, and lets quick search appear only on demand.
    /// </summary>
    private class FilterIssuesDescriptor : LiveTreeModelBrowserDescriptor
    {
      [NotNull] private readonly HighlightingSettingsManager myHighlightingSettingsManager;
      [NotNull] private readonly CheckedRichTextLiveTreeModel myModel;
      public readonly bool SolutionAnalysisEnabled;

      public FilterIssuesDescriptor([NotNull] ISolution solution,
                                    [NotNull] IssueTypesManager issueTypesManager,
                                    [NotNull] HighlightingSettingsManager highlightingSettingsManager,
                                    bool solutionAnalysisEnabled)
        : base(solution)
      {
        myHighlightingSettingsManager = highlightingSettingsManager;
        SolutionAnalysisEnabled = solutionAnalysisEnabled;

        // The presenter keeps a reference to this descriptor and reads its settings manager and
        // analysis flag, both assigned just above.
        myModel = new FilterIssuesLiveTreeModel(LifetimeDefinition.Lifetime, RwLock,
          solution.GetComponent<IThreading>(),
          new Presenter(this));

        // The order of the providers gives the nesting of the group levels: language, then
        // highlighting group, then compound item.
        var grouping = GroupingManager.LiveTreeGroupProvider<IIssueType, object>
          .Convert(new TreeModelGrouping<IIssueType>(
            "ByCategory".NON_LOCALIZABLE(),
            new ITreeGroupProvider<IIssueType>[]
            {new LanguageProvider(myHighlightingSettingsManager), new GroupProvider(), new CompoundItemGroupProvider()}
            ));

        // Group providers, items, filter and comparer are all assigned under the write lock of the
        // same lock whose read lock guards the item collection.
        using (RwLock.WriteLock.Using())
        {
          myModel.GroupProviders = grouping.Providers;
          // The collection over all issue types is bound to the descriptor's lifetime and read
          // under the read lock.
          myModel.Items = new BindableCollection<IIssueType>(issueTypesManager.AllIssueTypes, RwLock.ReadLock).WithLifetime(LifetimeDefinition.Lifetime);
          myModel.Filter.Value = new Filter();
          myModel.Comparer.Value = new Comparer(highlightingSettingsManager);
        }
      }

      /// <summary>
      /// Returning false adds no actions; ActionBarID returns null.
      /// </summary>
      public override bool CustomizeActionBar(IActionBar bar)
      {
        return false;
      }

      public override string ActionBarID
      {
        get { return null; }
      }

      /// <summary>
      /// Grouping is set directly on the model above, so this property and DefaultGroupingIndex
      /// throw NotSupportedException if accessed.
      /// </summary>
      protected override LiveTreeModelGrouping<object>[] Groupings
      {
        get { throw new System.NotSupportedException(); }
      }

      protected override int DefaultGroupingIndex
      {
        get { throw new System.NotSupportedException(); }
        set { throw new System.NotSupportedException(); }
      }

      public override PreviewSupport PreviewSupport
      {
        get { return PreviewSupport.Disabled; }
      }

      public override TreeModel Model
      {
        get { return myModel; }
      }

      public override QuickSearchVisibilityBehavior QuickSearchVisibilityBehavior
      {
        get { return QuickSearchVisibilityBehavior.OnlyOnDemand; }
      }

      public HighlightingSettingsManager HighlightingSettingsManager
      {
        get { return myHighlightingSettingsManager; }
      }

      public override StructuredPresenter<TreeModelNode, IPresentableItem> Presenter
      {
        get { return myModel.Presenter; }
      }

      public override LiveTreeGroupModel<object> TreeModel
      {
        get { return myModel; }
      }

      public override bool QuickSearchSupported
      {
        get { return true; }
      }

      /// <summary>
      /// Checkable tree model that keeps all nodes of one issue type in the same checked state.
      /// </summary>
      private class FilterIssuesLiveTreeModel : CheckedRichTextLiveTreeModel
      {
        [NotNull] private readonly IThreading myThreading;
        /// <summary>
        /// Re-entrancy guard used by the checkbox handlers; it is touched only on the main thread,
        /// as asserted.
        /// </summary>
        private bool myIsInUpdateMode;

        public FilterIssuesLiveTreeModel(Lifetime lifetime, [NotNull] NoContentLockInsideReadWriteLock @lock,
                                         [NotNull] IThreading threading, [NotNull] Presenter presenter)
          : base(lifetime, @lock, threading, presenter, null, null)
        {
          myThreading = threading;
        }

        /// <summary>
        /// Each added node gets a handler on its IsChecked property that copies a change to the
        /// other nodes of the same issue type.
        /// </summary>
        protected override void OnChildAdded(ITreeModelNode parent, ITreeModelNode child)
        {
          base.OnChildAdded(parent, child);
          var isChecked = ((CheckedRichTextLiveTreeNode) child).IsChecked;
          isChecked.PropertyChanged += (sender, args) =>
            {
              myThreading.AssertMainThread();
              // Setting the other nodes raises their own PropertyChanged; the flag makes those
              // nested calls return at once, so only the node the user changed drives propagation
              // and the calls do not recurse.
              if (myIsInUpdateMode)
                return;

              myIsInUpdateMode = true;

              try
              {
                // Nodes for languages, groups and compound-item names hold no IIssueType and
                // return here; the finally block still clears the flag.
                var issue = child.DataValue as IIssueType;
                if (issue == null)
                  return;

                foreach (var node in GetNodes(issue))
                  ((CheckedRichTextLiveTreeNode) node).IsChecked.Value = isChecked.Value;
              }
              finally
              {
                myIsInUpdateMode = false;
              }
            };
        }
      }
    }

    #region Comparer, Filter

    /// <summary>
    /// Orders language nodes before group nodes before all other nodes, then by ordinal text.
    /// </summary>
    private class Comparer : ILiveTreeModelComparer
    {
      [NotNull] private readonly HighlightingSettingsManager myHighlightingSettingsManager;

      public Comparer([NotNull] HighlightingSettingsManager highlightingSettingsManager)
      {
        myHighlightingSettingsManager = highlightingSettingsManager;
      }

      /// <summary>
      /// For example, a language node (order -1) sorts before a Group node (0), and two issue types
      /// (1 each) are compared by their displayed titles.
      /// </summary>
      public int Compare(ITreeModelNode x, ITreeModelNode y)
      {
        int xOrder = Order(x);
        int yOrder = Order(y);
        if (xOrder != yOrder)
          return xOrder.CompareTo(yOrder);

        return string.CompareOrdinal(ToString(x), ToString(y));
      }

      public IEnumerable<IDependencyDefinition> Dependencies
      {
        get { return EmptyList<IDependencyDefinition>.InstanceList; }
      }

      private static int Order(ITreeModelNode node)
      {
        if (node.DataValue is PsiLanguageType)
          return -1;

        if (node.DataValue is Group)
          return 0;

        // Issue types and string nodes (compound-item names and the fallback language label) share
        // order 1.
        return 1;
      }

      private string ToString(ITreeModelNode node)
      {
        if (node.DataValue is PsiLanguageType type)
          return type.PresentableName;

        if (node.DataValue is string value)
          return value;

        if (node.DataValue is Group group)
          return myHighlightingSettingsManager.GetGroupTitleByGroupId(group.GroupId);

        // Any data value that is not a language, string or Group is cast to IIssueType, which
        // throws for any other type.
        var issueType = (IIssueType) node.DataValue;
        // When an issue type has no leaf text, its group title is used, matching how the presenter
        // labels it.
        return issueType.LeafPresentation ?? myHighlightingSettingsManager.GetGroupTitleByGroupId(issueType.GroupId);
      }
    }

    /// <summary>
    /// Hides static issue types from two groups and includes every other node.
    /// </summary>
    private class Filter : ILiveTreeModelFilter
    {
      public IEnumerable<IDependencyDefinition> Dependencies
      {
        get { return EmptyList<IDependencyDefinition>.InstanceList; }
      }

      public LiveTreeModelFilterMatchResult Matches(ITreeModelNode node)
      {
        var issueType = node.DataValue as IIssueType;
        // Only static issue types are checked; other issue types and group nodes, whose value is
        // not an IIssueType, fall through and are included.
        if (issueType is StaticIssueType staticIssueType)
        {
          var groupId = staticIssueType.GroupId;
          if (groupId != RegisterStaticHighlightingsGroupAttribute
                .GetGroupIdString(typeof(HighlightingGroupIds.IdentifierHighlightings)) &&
              groupId != "MelbeTraValidatorErrors")
            return LiveTreeModelFilterMatchResult.IncludeItem;

          return LiveTreeModelFilterMatchResult.ExcludeItem;
        }

        return LiveTreeModelFilterMatchResult.IncludeItem;
      }
    }

    #endregion

    #region Group providers

    /// <summary>
    /// Groups an issue type under the languages that implement its inspection.
    /// </summary>
    private class LanguageProvider : ITreeGroupProvider<IIssueType>
    {
      [NotNull] private readonly HighlightingSettingsManager myManager;

      public LanguageProvider([NotNull] HighlightingSettingsManager manager)
      {
        myManager = manager;
      }

      public object ExtractGroupObject(IIssueType issueType)
      {
        IEnumerable<PsiLanguageType> languages = EmptyList<PsiLanguageType>.InstanceList;

        // The two checks are independent; if both matched, the static lookup would replace the
        // configurable one.
        if (issueType is ConfigurableIssueType configurableIssueType)
        {
          languages = myManager.GetInspectionImplementations(configurableIssueType.ConfigurableSeverityId);
        }

        if (issueType is StaticIssueType staticIssueType)
        {
          languages = myManager.GetInspectionImplementations(staticIssueType.GroupId);
        }

        // A type with no implementing language is placed under the localized text for other issue
        // types.
        if (!languages.IsEmpty())
          return languages;

        return Strings.Other_Issue_Types_Text;
      }
    }

    // This is a bit fragile, and means making sure that container/group names are the same as group ids
    private class GroupProvider : ITreeGroupProvider<IIssueType>
    {
      /// <summary>
      /// Returns null when the type has no leaf text or no group id; otherwise it returns a new
      /// Group whose equality by id makes types with the same id compare equal.
      /// </summary>
      public object ExtractGroupObject(IIssueType issueType)
      {
        if (issueType.LeafPresentation == null)
          return null;

        if (issueType.GroupId == null)
          return null;

        return new Group(issueType.GroupId);
      }
    }

    /// <summary>
    /// Returns the type's compound item name, which may be null.
    /// </summary>
    private class CompoundItemGroupProvider : ITreeGroupProvider<IIssueType>
    {
      public object ExtractGroupObject(IIssueType issueType)
      {
        return issueType.CompoundItemName;
      }
    }

    #endregion

    #region Presenter

    /// <summary>
    /// Registers one presentation routine for each kind of value a node can hold: issue type,
    /// Group, string and language.
    /// </summary>
    private class Presenter : StructuredPresenter<TreeModelNode, IPresentableItem>
    {
      [NotNull] private readonly FilterIssuesDescriptor myOwner;

      public Presenter([NotNull] FilterIssuesDescriptor owner)
      {
        myOwner = owner;
        Present<IIssueType>(PresentIssueType);
        Present<Group>(PresentGroup);
        Present<string>(PresentCompoundItem);
        Present<PsiLanguageType>(PresentLanguageType);
      }

      private void PresentLanguageType(PsiLanguageType value, IPresentableItem item,
                                       TreeModelNode structureelement, PresentationState presentationState)
      {
        var richText = new RichText(value.PresentableName.NON_LOCALIZABLE());
        richText.SetStyle(JetFontStyles.Bold);
        item.RichText = richText;
      }

      private void PresentIssueType(IIssueType value, IPresentableItem item,
                                    TreeModelNode structureelement, PresentationState presentationState)
      {
        // Images are cleared before the optional NA icon is added, so presenting a node again does
        // not stack icons.
        var richText = new RichText(value.LeafPresentation ?? myOwner.HighlightingSettingsManager.GetGroupTitleByGroupId(value.GroupId));
        item.Images.Clear();
        if (value.SolutionAnalysisMode == SolutionAnalysisMode.WholeSolution && !myOwner.SolutionAnalysisEnabled)
        {
          item.Images.Add(ourNAImage, Strings.AnalyzeErrorsInWholeSolutionOptionShould_Text);
        }

        item.RichText = richText;
      }

      private void PresentGroup(Group value, IPresentableItem item, TreeModelNode structureelement,
                                PresentationState presentationState)
      {
        var richText = new RichText(myOwner.HighlightingSettingsManager.GetGroupTitleByGroupId(value.GroupId));
        item.Images.Clear();
        item.RichText = richText;
      }

      private void PresentCompoundItem(string value, IPresentableItem item, TreeModelNode structureelement,
                                       PresentationState presentationState)
      {
        var richText = new RichText(value.NON_LOCALIZABLE());
        // Only a top-level string node, such as the fallback language label, is shown in bold;
        // nested compound-item names stay plain.
        if (structureelement.Parent == null)
          richText.SetStyle(JetFontStyles.Bold);
        item.RichText = richText;
      }
    }

    #endregion

    #region Complex types

    /// <summary>
    /// Group key compared by GroupId, so separate instances built for the same id match in hash
    /// sets and dictionaries.
    /// </summary>
    private class Group
    {
      public Group([NotNull] string groupId) => GroupId = groupId;

      [NotNull] public string GroupId { get; }

      public bool Equals(Group other)
      {
        if (other == null)
          return false;
        if (ReferenceEquals(this, other))
          return true;
        return Equals(other.GroupId, GroupId);
      }

      public override bool Equals(object obj)
      {
        if (obj == null)
          return false;
        if (ReferenceEquals(this, obj))
          return true;
        // The exact type check makes an instance of a subclass never equal to a Group.
        if (obj.GetType() != typeof(Group))
          return false;
        return Equals((Group) obj);
      }

      public override int GetHashCode()
      {
        return GroupId.GetHashCode();
      }
    }

    #endregion
  }
}
