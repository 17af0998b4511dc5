/*
 * Edits the parameters of an extract-method refactoring in a DevExpress tree list with four
 * columns: a pass check box, an editable name, the type, and the modifier. Each node stores one
 * ExtractMethodParameter in its Tag and holds no cell data. OnGetNodeDisplayValue reads the shown
 * values from that parameter, and OnCellValueChanged writes edits back to it. UpdateList rebuilds
 * the nodes from the parameters' ordered content, and MoveUp and MoveDown call it after each
 * reorder. FocusChanged and ModelUpdated tell the host when the focus moves or a parameter
 * changes.
 */
using System;
using System.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using JetBrains.Application.UI.Validation;
using JetBrains.Psi.Features.UI.DevExpressTreeView;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Refactorings.ExtractMethod;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows.WinFormsControls
{
  internal class VbParametersListControl : SafeTreeList
  {
    /// <summary>
    /// The refactoring whose Parameters collection is both shown and reordered here.
    /// </summary>
    private readonly IExtractMethod myExtractMethod;
    /// <summary>
    /// The language used to format each parameter's kind in the Modifier column.
    /// </summary>
    private readonly PsiLanguageType myLanguageType;
    /// <summary>
    /// The check-box editor for column 0. Its CheckedChanged handler commits the value at once.
    /// </summary>
    private readonly RepositoryItemCheckEdit myRepositoryCheckBox;
    /// <summary>
    /// The text editor for the Name column. Its style uses highlight colors, and OnShownEditor
    /// switches the active editor to window colors while a name is edited.
    /// </summary>
    private readonly RepositoryItemTextEdit myRepositoryItemTextEdit;
    /// <summary>
    /// Reset to null each time an editor is shown. OnHiddenEditor removes it from the form
    /// validators if it is set.
    /// </summary>
    private IValidator myValidator;
    public VbParametersListControl(
      IExtractMethod extractMethod, PsiLanguageType languageType)
      : base(Shell.Instance.GetComponent<JetBrains.Application.UI.Components.IUIApplication>())
    {
      myExtractMethod = extractMethod;
      myLanguageType = languageType;
      myRepositoryCheckBox = new RepositoryItemCheckEdit();
      myRepositoryCheckBox.BeginInit();
      myRepositoryCheckBox.AutoHeight = false;
      myRepositoryCheckBox.CheckedChanged += MyRepositoryCheckBox_OnCheckedChanged;
      myRepositoryCheckBox.EndInit();

      myRepositoryItemTextEdit = new RepositoryItemTextEdit();
      myRepositoryItemTextEdit.BeginInit();
      myRepositoryItemTextEdit.AutoHeight = false;
      myRepositoryItemTextEdit.Style.ForeColor = SystemColors.HighlightText;
      myRepositoryItemTextEdit.Style.BackColor = SystemColors.Highlight;
      myRepositoryItemTextEdit.EndInit();

      ShownEditor += OnShownEditor;
      HiddenEditor += OnHiddenEditor;
      ValidatingEditor += OnValidatingEditor;

      OptionsView.ShowButtons = false;
      OptionsView.ShowRoot = false;
      OptionsView.AutoWidth = true;
      OptionsView.ShowColumns = true;
      OptionsView.ShowIndicator = false;
      OptionsView.ShowHorzLines = true;
      OptionsView.ShowVertLines = true;
      OptionsView.ShowFocusedFrame = false;

      OptionsBehavior.Editable = true;
      OptionsBehavior.AutoSelectAllInEditor = true;
      OptionsBehavior.CloseEditorOnLostFocus = true;
      OptionsBehavior.ShowToolTips = true;

      // The editors are added to the tree's own repository so the columns below can use them as
      // ColumnEdit.
      RepositoryItems.AddRange(new RepositoryItem[] {myRepositoryCheckBox, myRepositoryItemTextEdit});
      ShowButtonMode = DevExpress.XtraTreeList.ShowButtonModeEnum.Default;
      GetNodeDisplayValue += OnGetNodeDisplayValue;
      CellValueChanged += OnCellValueChanged;

      TreeListColumn checkColumn = new TreeListColumn();
      checkColumn.Options = (ColumnOptions) 48;
      checkColumn.VisibleIndex = 0;
      checkColumn.Width = 20;
      checkColumn.ColumnEdit = myRepositoryCheckBox;

      TreeListColumn nameColumn = new TreeListColumn();
      nameColumn.Caption = "Name";
      nameColumn.VisibleIndex = 1;
      nameColumn.Options = (ColumnOptions) 34;
      nameColumn.ColumnEdit = myRepositoryItemTextEdit;

      TreeListColumn typeColumn = new TreeListColumn();
      typeColumn.Caption = "Type";
      typeColumn.VisibleIndex = 2;
      // Type and Modifier have no ColumnEdit, so only the check box and Name columns use the
      // custom editors.
      typeColumn.Options = (ColumnOptions) 10;

      TreeListColumn modifierColumn = new TreeListColumn();
      modifierColumn.Caption = "Modifier";
      modifierColumn.VisibleIndex = 3;
      modifierColumn.Options = (ColumnOptions) 10;

      Columns.AddRange(new[]
        {
          checkColumn, nameColumn, typeColumn, modifierColumn
        });

      // FocusedNodeChanged is attached only after this first fill, so focus changes made during it
      // do not reach OnFocusedNodeChanged.
      UpdateList();

      FocusedNodeChanged += OnFocusedNodeChanged;
    }
    public event EventHandler FocusChanged;
    public event EventHandler ModelUpdated;
    public void MoveUp()
    {
      // Assumes a node is focused; MoveUpEnabled reports whether one is, and whether it can move.
      ExtractMethodParameter param = (ExtractMethodParameter) FocusedNode.Tag;
      myExtractMethod.Parameters.MoveUp(param);
      // After the rebuild, UpdateList moves the focus back to the node that holds the moved
      // parameter.
      UpdateList();
    }
    public void MoveDown()
    {
      ExtractMethodParameter param = (ExtractMethodParameter) FocusedNode.Tag;
      myExtractMethod.Parameters.MoveDown(param);
      UpdateList();
    }
    public bool MoveUpEnabled
    {
      // With 3 nodes, index 0 cannot move up and index 2 cannot move down. With no focused node,
      // neither move is enabled.
      get { return FocusedNode != null && Nodes.IndexOf(FocusedNode) > 0; }
    }
    public bool MoveDownEnabled
    {
      get { return FocusedNode != null && Nodes.IndexOf(FocusedNode) < Nodes.Count - 1; }
    }

    private void OnFocusedNodeChanged(object sender, DevExpress.XtraTreeList.FocusedNodeChangedEventArgs e)
    {
      if (FocusChanged != null)
        FocusChanged(this, EventArgs.Empty);
    }
    private void OnCellValueChanged(object sender, DevExpress.XtraTreeList.CellValueChangedEventArgs e)
    {
      // The edited value is applied to the parameter of every selected node, not only the edited
      // one. Column 0 sets Pass, column 1 sets Name, and edits in other columns change nothing.
      foreach (TreeListNode node in Selection)
      {
        ExtractMethodParameter param = (ExtractMethodParameter)node.Tag;

        if (e.Column.AbsoluteIndex == 0)
          param.Pass = (bool)e.Value;
        else if (e.Column.AbsoluteIndex == 1)
          param.Name = (string) e.Value;
      }
      InvokeModelUpdated();
      // Repaints, so the display values are read again from the updated parameters.
      Refresh();
    }
    private void MyRepositoryCheckBox_OnCheckedChanged(object sender, EventArgs e)
    {
      // Commits the check box value right away instead of when the editor closes, then returns
      // focus to the tree list.
      PostEditor();
      Focus();
    }
    public void UpdateList()
    {
      // Remembers the focused parameter so the node holding the same instance can be focused again
      // after the rebuild. If that parameter is gone, no node is refocused here.
      ExtractMethodParameter param = null;
      if (FocusedNode != null)
        param = (ExtractMethodParameter)FocusedNode.Tag;
      // BeginUpdate and EndUpdate hold back repainting while all nodes are replaced.
      BeginUpdate();
      Nodes.Clear();
      foreach (ExtractMethodParameter p in myExtractMethod.Parameters.OrderedContent)
      {
        // Nodes get no cell values. Everything shown comes from the Tag through
        // OnGetNodeDisplayValue.
        TreeListNode node = AppendNode(EmptyList<Object>.InstanceList, null);
        node.Tag = p;

        if (p == param)
          FocusedNode = node;
      }
      EndUpdate();

      // Raised after each rebuild, whether or not the focus changed.
      if (FocusChanged != null)
        FocusChanged(this, EventArgs.Empty);
    }
    private void OnGetNodeDisplayValue(object sender, DevExpress.XtraTreeList.GetNodeDisplayValueEventArgs e)
    {
      ExtractMethodParameter param = (ExtractMethodParameter)e.Node.Tag;

      switch (e.Column.AbsoluteIndex)
      {
        case 0:
          e.Value = param.Pass;
          break;
        case 1:
          e.Value = param.Name;
          break;
        case 2:
          e.Value = param.TypePresented;
          break;
        case 3:
          // The kind is formatted for the language given to the constructor.
          e.Value = DeclaredElementPresenter.Format(myLanguageType, param.Kind);
          break;
        // Any other column index leaves the display value unset.
        default:
          {
            return;
          }
      }
    }
    private void InvokeModelUpdated()
    {
      if (ModelUpdated != null)
        ModelUpdated(this, EventArgs.Empty);
    }
    private void OnHiddenEditor(object sender, EventArgs e)
    {
      var focusedColumn = FocusedColumn;
      // Acts only when the focused column is the Type column (index 2) and a validator is stored.
      if (focusedColumn != null && focusedColumn.AbsoluteIndex == 2)
      {
        var validators = Shell.Instance.GetComponent<FormValidators>().GetOrCreate(this);
        if (myValidator != null)
          validators.Validators.Remove(myValidator);
      }
    }
    private void OnValidatingEditor(object sender, BaseContainerValidateEditorEventArgs e)
    {
      var focusedColumn = FocusedColumn;
      // For the Name column, sets the message DevExpress shows if the edited value is rejected.
      if (focusedColumn != null && focusedColumn.AbsoluteIndex == 1)
        e.ErrorText = "Parameter name should be a valid identifier";
    }
    private void OnShownEditor(object sender, EventArgs e)
    {
      myValidator = null;
      var focusedColumn = FocusedColumn;
      // While a name is edited, the editor uses normal window colors instead of its highlight
      // style.
      if (focusedColumn != null && focusedColumn.AbsoluteIndex == 1)
      {
        ActiveEditor.BackColor = SystemColors.Window;
        ActiveEditor.ForeColor = SystemColors.WindowText;
      }
    }
  }
}
