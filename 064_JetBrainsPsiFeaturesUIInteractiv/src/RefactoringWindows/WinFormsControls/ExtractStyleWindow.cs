/*
 * A WinForms overlay view for the CSS extract-style refactoring. It holds a selector text box and
 * a checked tree that lists the property statements of the workflow's ruleset. The constructor
 * builds the tree, pre-checks statements based on the editor selection and proposes a default
 * selector. Each check change re-runs the non-empty validator under a read lock. When the data
 * model raises CommitAction, the view copies the tree's check states into its items and writes the
 * checked statements and the selector text back to the workflow.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Controls;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Application.UI.Validation;
using JetBrains.Application.UI.Tooltips;
using JetBrains.DocumentModel;
using JetBrains.PsiFeatures.UIInteractive.Core.DevExpressTreeView;
using JetBrains.UI.TreeView;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Navigation;
using JetBrains.MelbeTra.Feature.Services.Navigation.NavigationExtensions;
using JetBrains.MelbeTra.Feature.Services.Refactorings;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Css;
using JetBrains.MelbeTra.Psi.Css.CodeStyle;
using JetBrains.MelbeTra.Psi.Css.Impl;
using JetBrains.MelbeTra.Psi.Css.Tree;
using JetBrains.MelbeTra.Psi.Modules;
using JetBrains.MelbeTra.Psi.Pointers;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.MelbeTra.Refactorings.Css.Refactorings.ExtractStyle;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.RichText;
using JetBrains.UI.Validation;
using JetBrains.Util;
using JetBrains.Util.Special;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.UI.Controls.Utils;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows.WinFormsControls
{
  [ZoneMarker(typeof (ILanguageCssZone))]
  [ViewAttribute(ViewKind.Overlay)]
  public class ExtractStyleWindow : SafeUserControl, IValidatorProvider, IView<ExtractStyleDataModel>
  {
    /// <summary>
    /// Fails while no tree node is checked. It is refreshed explicitly through UpdateSync whenever
    /// a node's check state changes, not on its own.
    /// </summary>
    [NotNull] private readonly ExplicitlyManagedValidator myNotEmptyValidator;
    [NotNull] private readonly IShellLocks myShellLocks;
    [NotNull] private readonly ExtractStyleTreeView myTreeView;
    [NotNull] private readonly ExtractStyleDrivenWorkflow myWorkflow;
    private IContainer components;
    private TextBox txtSelector;
    private Panel myPropertiesPanel;

    public ExtractStyleWindow([NotNull] ExtractStyleDataModel dataModel)
      : this(dataModel.Workflow, dataModel.ShellLocks)
    {
      // CommitCheckStates must run before GetSelectedStatements, because the latter reads each
      // item's IsChecked field rather than the view's current check state.
      dataModel.CommitAction += () =>
                                  {
                                    myTreeView.CommitCheckStates();
                                    myWorkflow.PropertyStatements = myTreeView.GetSelectedStatements();
                                    myWorkflow.Selector = txtSelector.Text;
                                  };
    }

    public ExtractStyleWindow([NotNull] ExtractStyleDrivenWorkflow workflow, [NotNull] IShellLocks shellLocks)
      : base(workflow.GetComponent<IUIApplication>())
    {
      InitializeComponent();

      myWorkflow = workflow;
      myShellLocks = shellLocks;

      // The tree must exist before the validator below, which is bound to this tree and to its
      // HaveNodeSelection method.
      myTreeView = ExtractStyleTreeView.CreateTreeView(workflow, myShellLocks);
      myTreeView.Dock = DockStyle.Fill;
      myTreeView.NodeStateChanged += NodeStateHasChanged;
      myPropertiesPanel.Controls.Add(myTreeView);

      // The proposed selector is fully selected and focused, so typing replaces it outright.
      txtSelector.Text = OfferDefaultSelector();
      txtSelector.SelectAll();
      txtSelector.Focus();

      myNotEmptyValidator = new ExplicitlyManagedValidator(myTreeView, ValidatorSeverity.Error, "Selection shouldn't be empty",
        myTreeView.HaveNodeSelection, myShellLocks, Shell.Instance.GetComponent<IWindowsHookManager>(), Environment);
    }

    public IEnumerable<IValidator> Validators
    {
      get
      {
        // A new selector validator is built on each enumeration of this property; it delegates the
        // actual check to IsValidSelector.
        yield return new TextValidatorReentrantSafe(txtSelector, ValidatorSeverity.Error, "Invalid selector", IsValidSelector, myShellLocks, Shell.Instance.GetComponent<IWindowsHookManager>(), Environment);
        yield return myNotEmptyValidator;
      }
    }

    [NotNull]
    private string OfferDefaultSelector()
    {
      // Uses the trimmed text of the ruleset's declaration list, so " h1 " gives "h1". It falls
      // back to "*" when there is no pointer, the node no longer resolves, or the list contains a
      // parse error.
      var ruleset = myWorkflow.Ruleset.IfNotNull(pointer => pointer.GetTreeNode());

      return ruleset != null && !ruleset.DeclarationList.ContainsErrorElement()
               ? ruleset.DeclarationList.GetText().Trim()
               : "*";
    }

    void NodeStateHasChanged(object sender, NodeStateChangedEventArgs nodeStateChangedEventArgs)
    {
      // The callback may run later, after the window has closed, which is why it re-checks
      // IsDisposed before touching the validator or tree.
      myShellLocks.ExecuteOrQueueReadLock("ExtractStyleWindow.NodeStateHasChanged",
        () =>
          {
            if (IsDisposed)
              return;

            myNotEmptyValidator.UpdateSync();
            // Redraws every node, not just the changed one, after the validator state is updated.
            myTreeView.UpdateAllNodesPresentation();
          });
    }

    /// <summary>
    /// Parses the text as a ruleset declaration list in the PSI module of the ruleset's source
    /// file. It returns false for empty text, a missing source file, a parse error element, or a
    /// factory exception.
    /// </summary>
    private bool IsValidSelector(string text)
    {
      if (string.IsNullOrEmpty(text))
        return false;

      using (myShellLocks.UsingReadLock())
      {
        // Parsing relies on the PSI matching the document text, so uncommitted documents would
        // make the check unreliable.
        myWorkflow.PsiServices.Files.AssertAllDocumentAreCommitted();
        var sourceFile = myWorkflow.Ruleset.IfNotNull(pointer => pointer.SourceFile);
        if (sourceFile == null)
          return false;

        try
        {
          return !CssElementFactory
            .GetInstance(sourceFile.GetPsiModule(), CssLanguage.Instance)
            .CreateRulesetDeclarationList(text)
            .ContainsErrorElement();
        }
        catch (ElementFactoryException)
        {
          return false;
        }
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null)) components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.txtSelector = new System.Windows.Forms.TextBox();
      this.myPropertiesPanel = new System.Windows.Forms.Panel();
      var lblSelector = new System.Windows.Forms.Label();
      var lblProperties = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // lblSelector
      // 
      lblSelector.AutoSize = true;
      lblSelector.Location = new System.Drawing.Point(3, 4);
      lblSelector.Name = "lblSelector";
      lblSelector.Size = new System.Drawing.Size(49, 13);
      lblSelector.TabIndex = 0;
      lblSelector.Text = "&Selector:";
      // 
      // lblProperties
      // 
      lblProperties.AutoSize = true;
      lblProperties.Location = new System.Drawing.Point(3, 43);
      lblProperties.Name = "lblProperties";
      lblProperties.Size = new System.Drawing.Size(57, 13);
      lblProperties.TabIndex = 5;
      lblProperties.Text = "&Properties:";
      // 
      // txtSelector
      // 
      this.txtSelector.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
      this.txtSelector.Location = new System.Drawing.Point(22, 20);
      this.txtSelector.Name = "txtSelector";
      this.txtSelector.Size = new System.Drawing.Size(351, 20);
      this.txtSelector.TabIndex = 1;
      // 
      // myPropertiesPanel
      // 
      this.myPropertiesPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.myPropertiesPanel.Location = new System.Drawing.Point(22, 59);
      this.myPropertiesPanel.Name = "myPropertiesPanel";
      this.myPropertiesPanel.Size = new System.Drawing.Size(351, 111);
      this.myPropertiesPanel.TabIndex = 6;
      // 
      // ExtractStyleWindow
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.myPropertiesPanel);
      this.Controls.Add(this.txtSelector);
      this.Controls.Add(lblProperties);
      this.Controls.Add(lblSelector);
      this.Margin = new System.Windows.Forms.Padding(5);
      this.Name = "ExtractStyleWindow";
      this.Size = new System.Drawing.Size(396, 185);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    /// <summary>
    /// A flat checked tree with one node per ruleset property statement; each node's DataValue is
    /// an ExtractStyleItem. The items' IsChecked fields and the view's check states are stored
    /// separately and are copied one way or the other by UpdateAllNodesCheckState and
    /// CommitCheckStates.
    /// </summary>
    private class ExtractStyleTreeView : TreeModelViewChecked
    {
      [NotNull] private readonly ExtractStyleTreeController myTreeController;

      private ExtractStyleTreeView([NotNull] TreeModel model, [NotNull] ExtractStyleTreeController controller, [NotNull] IUIApplication environment)
        : base(model, controller, environment, Shell.Instance.TryGetComponent<ITooltipManager>(), Shell.Instance.GetComponent<IWindowsHookManager>(), Shell.Instance.GetComponent<IActionManager>())
      {
        myTreeController = controller;
        // Navigation requests from the view go to the controller, which jumps to the property in
        // the editor.
        Navigate += myTreeController.Navigate;
      }

      /// <summary>
      /// Copies each item's IsChecked into the view. It is called once, at creation.
      /// </summary>
      void UpdateAllNodesCheckState()
      {
        foreach (var node in Model.GetDescendants())
        {
          var item = (ExtractStyleItem) node.DataValue;
          SetNodeState(node, item.IsChecked ? CheckState.Checked : CheckState.Unchecked);
        }
      }

      /// <summary>
      /// Copies the view's check states back into the items, the reverse of
      /// UpdateAllNodesCheckState.
      /// </summary>
      public void CommitCheckStates()
      {
        foreach (var node in Model.GetDescendants())
        {
          var item = (ExtractStyleItem) node.DataValue;
          item.IsChecked = GetNodeState(node) == CheckState.Checked;
        }
      }

      /// <summary>
      /// Reads the live view state, so it reflects checks that have not yet been committed to the
      /// items.
      /// </summary>
      public bool HaveNodeSelection()
      {
        return Model.GetDescendants().Any(modelNode => GetNodeState(modelNode) == CheckState.Checked);
      }

      [NotNull]
      public IList<ITreeNodePointer<ICssPropertyStatement>> GetSelectedStatements()
      {
        var result = new List<ITreeNodePointer<ICssPropertyStatement>>();
        foreach (var node in Model.GetDescendants())
        {
          // Only the committed IsChecked field counts here, so the result depends on
          // CommitCheckStates having run first.
          var item = node.DataValue as ExtractStyleItem;
          if (item != null && item.IsChecked)
            result.Add(item.Property);
        }
        return result;
      }

      [NotNull]
      public static ExtractStyleTreeView CreateTreeView(ExtractStyleDrivenWorkflow workflow, IShellLocks shellLocks)
      {
        // Nodes are inserted with a null parent, so every statement is a root node and the list
        // stays flat. Statements without a Property are skipped.
        var model = new TreeSimpleModel();
        var ruleset = workflow.Ruleset.IfNotNull(pointer => pointer.GetTreeNode());
        if (ruleset != null && ruleset.PropertyBlock != null)
        {
          foreach (var statement in ruleset.PropertyBlock.Statements)
          {
            if (statement.Property == null) continue;
            var pointer = statement.CreateTreeElementPointer();
            model.Insert(null, new ExtractStyleItem(pointer, IsSelected(pointer, workflow)));
          }
        }

        var result = new ExtractStyleTreeView(model, new ExtractStyleTreeController(shellLocks, workflow.Solution), workflow.Solution.GetComponent<IUIApplication>())
          {
            Presenter = new ExtractStylePresenter(workflow.Solution.GetComponent<PsiIconManager>())
          };
        // Initial check states can only be applied to the built view, so this runs after
        // construction.
        result.UpdateAllNodesCheckState();
        return result;
      }

      private static bool IsSelected([NotNull] ITreeNodePointer<ICssPropertyStatement> pointer, [NotNull] ExtractStyleDrivenWorkflow workflow)
      {
        // A property is selected unless the selection intersects the property block
        // without intersecting the property itself
        DocumentRange selectionRange = workflow.SelectionRange;
        // Example: if the statements span offsets 100–200 and the selection is 150–160, a
        // statement at 140–170 stays checked and one at 180–195 is unchecked. A selection at 10–20
        // misses the block, so every statement stays checked.
        if (!selectionRange.IsValid())
          return true;

        // A bare caret without a selected range leaves every statement checked.
        if (selectionRange.IsEmpty)
          return true;

        var statement = pointer.GetTreeNode();
        if (statement == null)
          return true;

        var block = CssPropertyBlockNavigator.GetByStatement(statement);
        if (block == null || block.Statements.IsEmpty)
          return true;

        // Builds the span from the start of the first statement to the end of the last, which is
        // the block's statement area.
        var first = block.Statements.First().GetDocumentRange().TextRange;
        var last = block.Statements.Last().GetDocumentRange().TextRange;
        var range = first.SetEndTo(last.EndOffset);
        if (range.IsValid && range.StrictIntersects(selectionRange.TextRange))
        {
          return statement.GetDocumentRange().TextRange.StrictIntersects(selectionRange.TextRange);
        }

        return true;
      }

      /// <summary>
      /// Renders each item as the CSS property icon followed by "name : value" in the CSS property
      /// styles.
      /// </summary>
      private class ExtractStylePresenter : TreeModelBrowserPresenter
      {
        [NotNull] private readonly PsiIconManager myPsiIconManager;

        public ExtractStylePresenter([NotNull] PsiIconManager psiIconManager)
        {
          myPsiIconManager = psiIconManager;
          Present<ExtractStyleItem>(PresentCssProperty);
        }

        private void PresentCssProperty(ExtractStyleItem value, IPresentableItem item, TreeModelNode structureelement, PresentationState presentationState)
        {
          item.Clear();
          var property = value.Property.GetTreeNode();
          // The pointer may no longer resolve after edits, or the statement may have lost its
          // property; such nodes show red error text and an error icon instead.
          if (property == null || property.Property == null)
          {
            item.RichText = new RichText("Invalid css property", TextStyle.FromForeColor(Color.Red));
            item.Images.Add(CommonThemedIcons.Error.Id);
            return;
          }

          item.Images.Add(myPsiIconManager.GetImage(CssDeclaredElementType.Property));
          // A missing identifier is shown as "???" and a missing value as empty text.
          item.RichText = new RichText(property.Property.Identifier.IfNotNull(i => i.Name, "???"), CssTextStyle.PropertyName)
            .Append(" : ", TextStyle.Default)
            .Append(new RichText(property.Property.Value.IfNotNull(v => v.GetText(), string.Empty), CssTextStyle.PropertyValue));
        }
      }

      /// <summary>
      /// Expands all nodes from the start and disables quick search, since QuickSearchMatches
      /// always returns false.
      /// </summary>
      private class ExtractStyleTreeController : TreeViewController
      {
        [NotNull] private readonly IShellLocks myLocks;
        [NotNull] private readonly ISolution mySolution;

        public ExtractStyleTreeController([NotNull] IShellLocks locks, [NotNull] ISolution solution)
        {
          myLocks = locks;
          mySolution = solution;
        }

        public override bool ExpandNodeInitially(TreeModelNode modelNode)
        {
          return true;
        }

        public override bool QuickSearchMatches(TreeModelNode modelNode, string quickSearchText)
        {
          return false;
        }

        public void Navigate(object sender, TreeModelViewNavigateEventArgs e)
        {
          // Queued through the reentrancy guard. Documents are committed asynchronously, and
          // navigation happens only in the callback that runs after the commit.
          myLocks.ReentrancyGuard.ExecuteOrQueue("ExtractStyleTreeController.Navigate",
            () => // Don't block UI, navigate in background
              {
                using (ReadLockCookie.Create())
                {
                  mySolution.GetPsiServices().Files.CommitAllDocumentsAsync(
                    () =>
                      {
                        // The node and its pointer are resolved inside the callback so that the
                        // statement is read from committed PSI.
                        TreeModelNode modelNode = (TreeModelNode) e.ViewNode.ToModel();
                        ExtractStyleItem item = (ExtractStyleItem) modelNode.DataValue;
                        var statement = item.Property.GetTreeNode();
                        if (statement != null && statement.Property != null)
                          statement.Property.NavigateToTreeNode(true);
                      });
                }
              });
          // Marked handled at once, even though navigation runs later or may be skipped if the
          // property no longer resolves.
          e.Handled = true;
        }
      }

      /// <summary>
      /// Pairs a pointer to one property statement with its committed check state; the view's check
      /// state is kept separately.
      /// </summary>
      private class ExtractStyleItem
      {
        [NotNull] public readonly ITreeNodePointer<ICssPropertyStatement> Property;
        public bool IsChecked;

        public ExtractStyleItem([NotNull] ITreeNodePointer<ICssPropertyStatement> property, bool isChecked)
        {
          Property = property;
          IsChecked = isChecked;
        }
      }
    }
  }
}
