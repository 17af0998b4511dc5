/*
 * A WinForms panel for the move-to-folder refactoring page that mirrors a MoveToFolderModel. The
 * target folder text, the option checkboxes and the file-layout radio buttons are read from the
 * model at construction and written back when they change. A tree view shows the hierarchy items.
 * Leaf items' IncludedProperty values are copied into the tree at startup, and every item's
 * IncludedProperty is read back from the tree whenever a node or the radio selection changes.
 * After that, validation and node presentation are refreshed under a read lock. Subscriptions live
 * for the workflow executer lifetime, and the end of that lifetime disposes this control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Components.UIApplication;
using JetBrains.UI.Validation;
using JetBrains.Application.UI.Controls;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Application.UI.Validation;
using JetBrains.DataFlow;
using JetBrains.PsiFeatures.UIInteractive.Core.CompletionPicker;
using JetBrains.UI.TreeView;
using JetBrains.MelbeTra.Feature.Services.Refactorings;
using JetBrains.MelbeTra.Feature.Services.UI;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Refactorings.Move.MoveToFolder;
using JetBrains.MelbeTra.Refactorings.Move.MoveToFolder.Impl;
using JetBrains.MelbeTra.Refactorings.Move.MoveToFolder.Pages;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Rider.Model.Refactorings;
using JetBrains.UI.RichText;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows.WinFormsControls
{
  [View(ViewKind.Panel)]
  public class MoveToFolderPageControl : SafePanel, IValidatorProvider, IView<MoveToFolderViewModel>
  {
    /// <summary>
    /// Unpacks the view model into the workflow, tree model, model and page for the main
    /// constructor.
    /// </summary>
    public MoveToFolderPageControl(MoveToFolderViewModel automation)
      : this(automation.Workflow, automation.TreeModel, automation.Model, automation.MoveToFolderPage)
    {
    }

    private readonly MoveToFolderTreeView myTreeView;
    private readonly MoveToFolderWorkflow myWorkflow;
    private readonly MoveToFolderModel myModel;
    private readonly MoveToFolderPage myPage;

    /// <summary>
    /// Validates the target folder edit. Its message is replaced from the model's
    /// TextfieldValidationResult on each validation, and it is the only entry in Validators.
    /// </summary>
    private readonly TargetFolderValidator myFolderValidator;

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;

    private TableLayoutPanel myNamePanel = new TableLayoutPanel();
    private Panel myFolderPanel;

    private CheckBox myCheckFixNamespaces;
    private CheckBox myCheckSearchInRelatedFiles;
    private CheckBox myCheckFixVisibility;
    private TableLayoutPanel myNewFilesPanel;
    private RadioButton myRadioPreserveHierarchy;
    private RadioButton myRadioMakeFlat;
    private Label label1;
    private CompletionPickerEdit myTargetFolderEdit;
    private Label label3;
    private TableLayoutPanel myButtonCreateFolderPanel = new TableLayoutPanel();
    private Label label2;
    private TableLayoutPanel myTreePanel;
    private Panel myPanel;
    private Button myButtonCreateFolder;
    private TableLayoutPanel myOptionsPanel;

    /// <summary>
    /// The order of steps matters here. The folder edit must exist before InitializeComponent,
    /// because the layout code sets its properties and places it in a panel. The checkbox, radio
    /// and button bindings must follow InitializeComponent, because those controls are created
    /// there.
    /// </summary>
    public MoveToFolderPageControl(MoveToFolderWorkflow workflow,
      TreeModel treeModel, MoveToFolderModel model, MoveToFolderPage page)
      : base(Shell.Instance.GetComponent<UIApplication>())
    {
      myTreeView = new MoveToFolderTreeView(treeModel, new MoveToFolderTreeController(workflow), workflow, page, model);
      myWorkflow = workflow;

      myModel = model;
      myPage = page;

      myTargetFolderEdit = new CompletionPickerEdit(myWorkflow.GetComponent<CompletionPickerEditComponents>(), myWorkflow.Solution);
      Shell shell = Shell.Instance;
      myTargetFolderEdit.Settings.Value = ChooseProjectFolderController.ConfigureFolderChooser(
        this.DefineWinFormsLifetime(), shell.GetComponent<IShellLocks>(), myWorkflow.Solution);
      // Seeds the edit from the model before advising, so later text changes are pushed to
      // FolderName while the workflow lifetime lasts.
      myTargetFolderEdit.Text.Value = myModel.FolderName.Value;
      Lifetime lifetime = myWorkflow.WorkflowExecuterLifetime;
      myTargetFolderEdit.Text.Change.Advise_HasNew(lifetime, () => myModel.FolderName.Value = myTargetFolderEdit.Text.Value);

      // Binds the model to a locally created protocol stub under the workflow lifetime.
      var protocol = new LocalProtocolStub(shell.GetComponent<IShellLocks>());
      model.Identify(protocol.Identities, RdId.TestValue);
      model.Bind(lifetime, protocol, "MoveToFodlerPage::LocalProtocolStub");

      InitializeComponent();

      myFolderValidator = new TargetFolderValidator(
        myTargetFolderEdit, ValidatorSeverity.Error, "Folder doesn't exist", TargetFolderChanged,
        shell.GetComponent<IShellLocks>(), shell.GetComponent<IWindowsHookManager>(), shell.GetComponent<IUIApplication>());

      myCheckFixNamespaces.Checked = myModel.FixNamespaces.Value;
      myCheckFixNamespaces.Visible = myModel.FixNamespacesVisible;
      myCheckFixNamespaces.CheckedChanged += (sender, args) => myModel.FixNamespaces.Value = myCheckFixNamespaces.Checked;

      myCheckFixVisibility.Checked = myModel.FixVisibility.Value;
      myCheckFixVisibility.CheckedChanged += (sender, args) => myModel.FixVisibility.Value = myCheckFixVisibility.Checked;

      myCheckSearchInRelatedFiles.Visible = myModel.SearchInRelatedFilesVisible;
      myCheckSearchInRelatedFiles.Checked = myModel.SearchInRelatedFiles.Value;
      myCheckSearchInRelatedFiles.CheckedChanged += (sender, args) => myModel.SearchInRelatedFiles.Value = myCheckSearchInRelatedFiles.Checked;

      myTreeView.Dock = DockStyle.Fill;

      // Seeds the tree before NodeStateHasChanged is attached, so this seeding is not handled by
      // that handler.
      SetAllItemsChecked();
      myTreeView.NodeStateChanged += NodeStateHasChanged;

      // Starts disabled, then follows CreateEnabled for the rest of the lifetime.
      myButtonCreateFolder.Enabled = false;
      myModel.CreateEnabled.Advise(lifetime, b => myButtonCreateFolder.Enabled = b);
      myButtonCreateFolder.Click += (sender, args) => myModel.CreateClicked.Fire();

      myPanel.Controls.Add(myTreeView);

      myRadioMakeFlat.Checked = myModel.MoveToSeparateFiles.Value;
      myRadioPreserveHierarchy.Checked = !myModel.MoveToSeparateFiles.Value;
      // Only the preserve radio writes MoveToSeparateFiles, storing the inverse of its own state.
      // The flat radio's handler only commits check states and refreshes the tree.
      myRadioPreserveHierarchy.CheckedChanged += (sender, args) => myModel.MoveToSeparateFiles.Value = !myRadioPreserveHierarchy.Checked;

      // Any new validation string re-runs the validator, which calls TargetFolderChanged to pick
      // up the message.
      myModel.TextfieldValidationResult.Advise(lifetime, s => myFolderValidator.Update());
      myRadioMakeFlat.CheckedChanged += RadioCheckedChanged;

      // Ends the control together with the workflow lifetime.
      lifetime.AddAction(Dispose);
      // Called once with null arguments to commit the seeded check states and run the first
      // validation and presentation pass.
      RadioCheckedChanged(null, null);

    }

    /// <summary>
    /// Only leaf items, those with no children, get an explicit state. For example, a leaf whose
    /// IncludedProperty is true gets Checked on each of its tree nodes.
    /// </summary>
    private void SetAllItemsChecked()
    {
      foreach (var hierarchyItem in myWorkflow.AllHierarchyItems().
        Where(x => x.Children.Count == 0))
      {
        foreach (var treeNode in myTreeView.Model.GetNodes(hierarchyItem))
          myTreeView.SetNodeState(treeNode, hierarchyItem.IncludedProperty.Value? CheckState.Checked: CheckState.Unchecked);
      }
    }

    /// <summary>
    /// Writes every item, parents included, from its nodes' states. If an item has several nodes,
    /// the last one visited decides the value.
    /// </summary>
    private void CommitCheckStates()
    {
      foreach (var hierarchyItem in myWorkflow.AllHierarchyItems())
      {
        foreach (var treeNode in myTreeView.Model.GetNodes(hierarchyItem))
          hierarchyItem.IncludedProperty.Value = (myTreeView.GetNodeState(treeNode) == CheckState.Checked);
      }
    }

    private void RadioCheckedChanged(object sender, EventArgs eventArgs)
    {
      CommitCheckStates();
      // The refresh may run later than this call, so it returns early once the control is
      // disposed.
      Shell.Instance.Locks.ExecuteOrQueueReadLock("MoveToFolderPageControl.TargetFolderChanged", () =>
      {
        if (IsDisposed)
          return;

        myTreeView.UpdateValidation();
        myTreeView.UpdateAllNodesPresentation();
      });
    }

    /// <summary>
    /// Serves as the validator's validity predicate and ignores newText. An empty result string
    /// returns true. Any non-empty string becomes the shown message and returns false.
    /// </summary>
    private bool TargetFolderChanged(string newText)
    {
      myFolderValidator.SetMessage(myModel.TextfieldValidationResult.Value);
      return myModel.TextfieldValidationResult.Value == "";
    }

    /// <summary>
    /// Commits check states like RadioCheckedChanged, but also asserts that documents are committed
    /// and updates the PSI caches before revalidating.
    /// </summary>
    private void NodeStateHasChanged(object sender, NodeStateChangedEventArgs e)
    {
      CommitCheckStates();
      Shell.Instance.Locks.ExecuteOrQueueReadLock("MoveToFolderPageControl.NodeStateHasChanged", () =>
      {
        if (IsDisposed)
          return;

        myWorkflow.PsiServices.Files.AssertAllDocumentAreCommitted(null);
        myWorkflow.PsiServices.Caches.Update();

        myTreeView.UpdateValidation();
        myTreeView.UpdateAllNodesPresentation();
      });
    }


    #region Implementation of IValidationProvider

    public IEnumerable<IValidator> Validators => new IValidator[] {myFolderValidator};

    /// <summary>
    /// The tree view is disposed whether or not disposing is true.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
        components.Dispose();
      myTreeView.Dispose();
      base.Dispose(disposing);
    }

    #endregion

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.label1 = new System.Windows.Forms.Label();
      this.label3 = new System.Windows.Forms.Label();
      this.myRadioPreserveHierarchy = new System.Windows.Forms.RadioButton();
      this.myRadioMakeFlat = new System.Windows.Forms.RadioButton();
      this.myCheckFixNamespaces = new System.Windows.Forms.CheckBox();
      this.myCheckSearchInRelatedFiles = new System.Windows.Forms.CheckBox();
      this.label2 = new System.Windows.Forms.Label();
      this.myPanel = new System.Windows.Forms.Panel();
      this.myButtonCreateFolder = new System.Windows.Forms.Button();
      this.myCheckFixVisibility = new System.Windows.Forms.CheckBox();
      this.myNewFilesPanel = new System.Windows.Forms.TableLayoutPanel();
      this.myOptionsPanel = new System.Windows.Forms.TableLayoutPanel();
      this.myTreePanel = new System.Windows.Forms.TableLayoutPanel();
      this.myFolderPanel = new System.Windows.Forms.Panel();
      var marginLeft30Right10 = new Padding(30, 5, 10, 5);
      var marginLeft7 = new Padding(7, 0, 0, 5);
      this.myNamePanel.SuspendLayout();
      this.myButtonCreateFolderPanel.SuspendLayout();
      this.myFolderPanel.SuspendLayout();
      this.myNewFilesPanel.SuspendLayout();
      this.myOptionsPanel.SuspendLayout();
      this.myTreePanel.SuspendLayout();
      this.SuspendLayout();
      //
      // label1
      //
      this.label1.AutoSize = true;
      this.label1.Name = "label1";
      this.label1.TabIndex = 1;
      this.label1.Text = "&Target folder:";
      this.label1.Dock = DockStyle.Fill;
      //
      // label3
      //
      this.label3.AutoSize = true;
      this.label3.Name = "label3";
      this.label3.TabIndex = 5;
      this.label3.Text = "Specify how to create new files:";
      //
      // myRadioPreserveHierarchy
      //
      this.myRadioPreserveHierarchy.AutoSize = true;
      this.myRadioPreserveHierarchy.Name = "myRadioPreserveHierarchy";
      this.myRadioPreserveHierarchy.TabIndex = 6;
      this.myRadioPreserveHierarchy.TabStop = true;
      this.myRadioPreserveHierarchy.Text = "Preserve &hierarchy of folders and file names";
      this.myRadioPreserveHierarchy.UseVisualStyleBackColor = true;
      myRadioPreserveHierarchy.Margin = new Padding(30, 5, 0, 0);
      //
      // myRadioMakeFlat
      //
      this.myRadioMakeFlat.AutoSize = true;
      this.myRadioMakeFlat.Name = "myRadioMakeFlat";
      this.myRadioMakeFlat.TabIndex = 7;
      this.myRadioMakeFlat.TabStop = true;
      this.myRadioMakeFlat.Text = "Put classes into &separate files";
      this.myRadioMakeFlat.UseVisualStyleBackColor = true;
      myRadioMakeFlat.Margin = marginLeft30Right10;
      //
      // myCheckFixNamespaces
      //
      this.myCheckFixNamespaces.AutoSize = true;
      this.myCheckFixNamespaces.Name = "myCheckFixNamespaces";
      this.myCheckFixNamespaces.TabIndex = 9;
      this.myCheckFixNamespaces.Text = "&Fix namespaces";
      this.myCheckFixNamespaces.UseVisualStyleBackColor = true;
      myCheckFixNamespaces.Margin = marginLeft7;
      //
      // myCheckSearchInRelatedFiles
      //
      this.myCheckSearchInRelatedFiles.AutoSize = true;
      this.myCheckSearchInRelatedFiles.Name = "myCheckFixNamespaces";
      this.myCheckSearchInRelatedFiles.TabIndex = 10;
      this.myCheckSearchInRelatedFiles.Text = "&Search in related files";
      this.myCheckSearchInRelatedFiles.UseVisualStyleBackColor = true;
      myCheckSearchInRelatedFiles.Margin = marginLeft7;
      //
      // label2
      //
      this.label2.AutoSize = true;
      this.label2.Name = "label2";
      this.label2.TabIndex = 12;
      this.label2.Text = "Specify set of classes to move:";
      this.label2.Margin = new Padding(4, 0, 0, 3);
      //
      // myPanel
      //
      this.myPanel.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
      this.myPanel.Name = "myPanel";
      this.myPanel.TabIndex = 9;
      //
      // myTargetFolderEdit
      //
      this.myTargetFolderEdit.AcceptsTab = true;
      this.myTargetFolderEdit.Dock = System.Windows.Forms.DockStyle.Fill;
      this.myTargetFolderEdit.Name = "myTargetFolderEdit";
      this.myTargetFolderEdit.TabIndex = 2;
      myTargetFolderEdit.AutoSize = true;
      myTargetFolderEdit.Margin = marginLeft30Right10;
      //
      //  myButtonCreateFolderPanel
      //
      this.myButtonCreateFolderPanel.Controls.Add(this.myButtonCreateFolder);
      this.myButtonCreateFolderPanel.AutoSize = true;
      this.myButtonCreateFolderPanel.Dock = System.Windows.Forms.DockStyle.Right;
      //
      // myButtonCreateFolder
      //
      this.myButtonCreateFolder.Name = "myButtonCreateFolder";
      this.myButtonCreateFolder.TabIndex = 3;
      this.myButtonCreateFolder.Text = "&Create this folder";
      this.myButtonCreateFolder.UseVisualStyleBackColor = true;
      myButtonCreateFolder.AutoSize = true;
      myButtonCreateFolder.Dock = DockStyle.Top;
      myButtonCreateFolder.MinimumSize = new System.Drawing.Size(75, 26);
      //
      // myCheckFixVisibility
      //
      this.myCheckFixVisibility.AutoSize = true;
      this.myCheckFixVisibility.Name = "myCheckFixVisibility";
      this.myCheckFixVisibility.TabIndex = 10;
      this.myCheckFixVisibility.Text = "&Allow change internal visibility to public when it is required";
      this.myCheckFixVisibility.UseVisualStyleBackColor = true;
      myCheckFixVisibility.Margin = marginLeft7;
      //
      // myTreePanel
      //
      myTreePanel.Dock = DockStyle.Fill;
      myNewFilesPanel.Dock = DockStyle.Top;
      myOptionsPanel.Dock = DockStyle.Top;
      myNamePanel.Dock = DockStyle.Top;
      myFolderPanel.Dock = DockStyle.Fill;
      myTreePanel.AutoSize = true;
      myNewFilesPanel.AutoSize = true;
      myNamePanel.AutoSize = true;
      myOptionsPanel.AutoSize = true;
      myFolderPanel.AutoSize = true;
      myPanel.Margin = marginLeft7;
      // myTreePanel
      myTreePanel.Controls.Add(myPanel, 0, 1);
      myTreePanel.Controls.Add(label2, 0, 0);
      //
      // myNewFilesPanel
      //
      this.myNewFilesPanel.TabIndex = 4;
      //
      // myTreePanel
      //
      this.myTreePanel.TabIndex = 11;
      //
      // myOptionsPanel
      //
      this.myOptionsPanel.TabIndex = 8;
      myOptionsPanel.Controls.Add(myCheckFixNamespaces, 0, 0);
      myOptionsPanel.Controls.Add(myCheckFixVisibility, 0, 1);
      myOptionsPanel.Controls.Add(myCheckSearchInRelatedFiles, 0, 2);
      myNewFilesPanel.Controls.Add(myRadioMakeFlat, 0, 2);
      myNewFilesPanel.Controls.Add(myRadioPreserveHierarchy, 0, 1);
      myNewFilesPanel.Controls.Add(label3, 0, 0);
      myFolderPanel.MinimumSize = myButtonCreateFolder.PreferredSize;
      var myTargetFolderEditPaenl = new TableLayoutPanel();
      myTargetFolderEditPaenl.Dock = DockStyle.Fill;
      myTargetFolderEditPaenl.AutoSize = true;
      myTargetFolderEditPaenl.Controls.Add(myTargetFolderEdit);
      myFolderPanel.Controls.Add(myTargetFolderEditPaenl);
      this.myFolderPanel.Controls.Add(myButtonCreateFolderPanel);
      //
      // MoveToFolderPageControl
      //
      this.Controls.Add(this.myTreePanel);
      this.Controls.Add(this.myOptionsPanel);
      this.Controls.Add(this.myNewFilesPanel);
      this.Controls.Add(this.myNamePanel);
      myNamePanel.TabIndex = 0;
      myNamePanel.Controls.Add(myFolderPanel, 0, 1);
      myNamePanel.Controls.Add(label1, 0, 0);
      myOptionsPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
      myOptionsPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
      myNewFilesPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
      myNewFilesPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
      myNewFilesPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
      myTreePanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
      myTreePanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
      myNamePanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
      myNamePanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
      this.Name = "MoveToFolderPageControl";
      this.AutoSize = true;

      this.myButtonCreateFolderPanel.ResumeLayout(false);
      this.myFolderPanel.ResumeLayout(false);
      this.myNamePanel.ResumeLayout(false);
      this.myNewFilesPanel.ResumeLayout(false);
      this.myOptionsPanel.ResumeLayout(false);
      this.myTreePanel.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    /// <summary>
    /// A text validator whose message can be replaced after construction. The message passed in the
    /// constructor is only the initial one.
    /// </summary>
    private class TargetFolderValidator : TextValidatorReentrantSafe
    {
      public TargetFolderValidator(Control control, ValidatorSeverity severity, RichText message, Func<string, bool> funcIsValid, IShellLocks locks, IWindowsHookManager windowsHookManager, IUIApplication environment) : base(control, severity, message, funcIsValid, locks, windowsHookManager, environment)
      {
      }

      /// <summary>
      /// Wraps the plain string in RichText for display.
      /// </summary>
      public void SetMessage(string message)
      {
        Message = new RichText(message);
      }
    }
  }
}
